// Does the file management service's part: builds its container and runs the after-save
// interceptors for one stored file given on the command line.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.FileManagementService.ImageThumbnailGenerator;
using GALREVAN.Framework.Business;

var configuration = new ConfigurationBuilder()
    .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "appsettings.json"))
    .AddCommandLine(args)
    .Build();

var services = new ServiceCollection()
    .AddLogging(logging => logging.AddConsole())
    .AddSingleton<IConfiguration>(configuration)
    .AddSingleton(configuration.GetSection("FileSettings").Get<FileSettings>())
    .RegisterImageThumbnailGeneratorComponents(configuration);

var filePath = configuration["FilePath"];
var imageUrl = configuration["ImageUrl"];
var fileInfo = new FileEntity
{
    ApplicationId = configuration.GetValue<Guid>("ApplicationId"),
    Name = Path.GetFileName(filePath ?? imageUrl),
    Type = configuration["Type"],
    FileUrl = imageUrl,
    ImageUrl = imageUrl,
    FileMetadataObject = new FileMetadata { FilePath = filePath, AbsoluteUri = imageUrl }
};

// Disposing the provider flushes the console log.
using (var provider = services.BuildServiceProvider())
{
    foreach (var interceptor in provider.GetServices<IFileUploadAfterSaveInterceptor>().OrderBy(x => x.Order))
    {
        await interceptor.Intercept(fileInfo, filePath, new RequestUser());
    }
}
