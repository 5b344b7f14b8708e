/*
 * Drives the after-save interceptor as the file service would. The first test checks that
 * thumbnails are gated per application by the setting keyed id:GenerateThumbnailImage, and that
 * they are written beside a readable stored image. The second test passes no readable file. It
 * shows that the interceptor then downloads ImageUrl from the local ImageServer and writes under
 * ThumbnailConfiguration.OutputFolder, and that it does nothing when there is no URL either.
 */
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Images;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    public class InterceptorTests
    {
        [Fact]
        public async Task Intercept_WritesEveryProfileBesideTheStoredImage_OnlyForApplicationsThatAskForIt()
        {
            var storage = Directory.CreateTempSubdirectory().FullName;
            var image = Module.MakeImage(Path.Combine(storage, "app", "cat.png"), 900, 600);
            // Each application id gets its own top-level setting, so the same container can both
            // decline and ask.
            Guid asks = Guid.NewGuid(), declines = Guid.NewGuid();
            using var provider = Module.Build(storage, "http://127.0.0.1:1/", new()
            {
                [$"{asks}:GenerateThumbnailImage"] = "true",
                [$"{declines}:GenerateThumbnailImage"] = "false"
            });
            var interceptor = provider.GetRequiredService<IFileUploadAfterSaveInterceptor>();
            // Only ApplicationId varies. FilePath names the image already on disk under
            // StoragePath, so thumbnails are made from it.
            FileEntity Upload(Guid applicationId) => new()
            {
                ApplicationId = applicationId,
                Name = "cat.png",
                Type = "ImageFile",
                FileMetadataObject = new FileMetadata { FilePath = image }
            };

            await interceptor.Intercept(Upload(declines), image, new RequestUser());
            // A single file means the declining application got no thumbnails next to cat.png.
            Assert.Single(Directory.GetFiles(Path.Combine(storage, "app")));

            await interceptor.Intercept(Upload(asks), image, new RequestUser());
            // The default profiles xs 300x200 and sm 540x360 match the 3:2 source, so each file is
            // exactly its profile size.
            Assert.Equal("300x200", Module.Size(Path.Combine(storage, "app", "cat_xs.png")));
            Assert.Equal("540x360", Module.Size(Path.Combine(storage, "app", "cat_sm.png")));
        }

        [Fact]
        public async Task Intercept_WithoutAReadableStoredFile_DownloadsImageUrlIntoOutputFolder_AndSkipsWhenThereIsNoUrl()
        {
            // The trailing slash lets storage + "app/2024/gone.png" form a path under StoragePath.
            // The server serves this same folder, so URL paths below StorageUrl map onto it.
            var storage = Directory.CreateTempSubdirectory().FullName + "/";
            Module.MakeImage(Path.Combine(storage, "app", "2024", "cat.png"), 900, 600);
            Module.MakeImage(Path.Combine(storage, "app", "2024", "dog.png"), 900, 600);
            var applicationId = Guid.NewGuid();
            using var server = new ImageServer(storage);
            using var provider = Module.Build(storage, server.Url, new() { [$"{applicationId}:GenerateThumbnailImage"] = "true" });
            var interceptor = provider.GetRequiredService<IFileUploadAfterSaveInterceptor>();
            var outputFolder = provider.GetRequiredService<ThumbnailConfiguration>().OutputFolder;
            FileEntity Upload(string imageUrl, string filePath = null) => new()
            {
                ApplicationId = applicationId,
                Name = "cat.png",
                Type = "ImageFile",
                ImageUrl = imageUrl,
                FileMetadataObject = new FileMetadata { FilePath = filePath }
            };

            // With no ImageUrl and no file, nothing is generated; the output folder is not even
            // created.
            await interceptor.Intercept(Upload(null), null, new RequestUser());
            Assert.False(Directory.Exists(outputFolder));

            // The filePath argument is null in every call here, so the source comes from ImageUrl.
            // Thumbnails land under OutputFolder at the URL's folder below StorageUrl, app/2024.
            await interceptor.Intercept(Upload(server.Url + "app/2024/cat.png"), null, new RequestUser());
            // Order() sorts the names, so the order in which files are written does not matter.
            Assert.Equal(new[] { "cat_sm.png", "cat_xs.png" },
                Directory.GetFiles(Path.Combine(outputFolder, "app", "2024")).Select(Path.GetFileName).Order());

            // FilePath lies under StoragePath but names no file, so the interceptor still
            // downloads dog.png from its URL.
            await interceptor.Intercept(Upload(server.Url + "app/2024/dog.png", storage + "app/2024/gone.png"), null, new RequestUser());
            Assert.True(File.Exists(Path.Combine(outputFolder, "app", "2024", "dog_xs.png")));
        }
    }
}
