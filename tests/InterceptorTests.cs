using Microsoft.Extensions.DependencyInjection;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Business;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    public class InterceptorTests
    {
        [Fact]
        public async Task Intercept_WritesEveryProfileBesideTheStoredImage_OnlyForApplicationsThatAskForIt()
        {
            var storage = Directory.CreateTempSubdirectory().FullName;
            var image = Module.MakeImage(Path.Combine(storage, "app", "cat.png"), 900, 600);
            Guid asks = Guid.NewGuid(), declines = Guid.NewGuid();
            using var provider = Module.Build(storage, "http://127.0.0.1:1/", new()
            {
                [$"{asks}:GenerateThumbnailImage"] = "true",
                [$"{declines}:GenerateThumbnailImage"] = "false"
            });
            var interceptor = provider.GetRequiredService<IFileUploadAfterSaveInterceptor>();
            FileEntity Upload(Guid applicationId) => new()
            {
                ApplicationId = applicationId,
                Name = "cat.png",
                Type = "ImageFile",
                FileMetadataObject = new FileMetadata { FilePath = image }
            };

            await interceptor.Intercept(Upload(declines), image, new RequestUser());
            Assert.Single(Directory.GetFiles(Path.Combine(storage, "app")));

            await interceptor.Intercept(Upload(asks), image, new RequestUser());
            Assert.Equal("300x200", Module.Size(Path.Combine(storage, "app", "cat_xs.png")));
            Assert.Equal("540x360", Module.Size(Path.Combine(storage, "app", "cat_sm.png")));
        }
    }
}
