/*
 * Build writes the storage path and URL into the caller's dictionary as FileSettings keys, then
 * registers the same services as the example. It uses in-memory configuration and logging without
 * a console. MakeImage and Size let tests create sources and check outputs by their pixel
 * dimensions only.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.FileManagementService.Business;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    /// <summary>
    /// Builds the container as the example host does, and makes the images that tests read.
    /// </summary>
    public static class Module
    {
        public static ServiceProvider Build(string storagePath, string storageUrl, Dictionary<string, string> settings)
        {
            // These keys overwrite any same-named entries the caller passed.
            settings["FileSettings:StoragePath"] = storagePath;
            settings["FileSettings:StorageUrl"] = storageUrl;
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();

            return new ServiceCollection()
                .AddLogging()
                .AddSingleton<IConfiguration>(configuration)
                .AddSingleton(configuration.GetSection("FileSettings").Get<FileSettings>())
                .RegisterImageThumbnailGeneratorComponents(configuration)
                .BuildServiceProvider();
        }

        public static string MakeImage(string path, int width, int height)
        {
            // Parent folders are created so callers can name nested paths like app/2024/cat.png
            // directly.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The image is blank; tests only read its size and format.
            using var image = new Image<Rgb24>(width, height);
            image.SaveAsPng(path);

            // The path is returned so a call can be used inline as the source argument.
            return path;
        }

        public static string Size(string path)
        {
            // Identify reads the header for dimensions without decoding the pixels.
            var info = Image.Identify(path);

            return $"{info.Width}x{info.Height}";
        }
    }
}
