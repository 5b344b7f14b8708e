/*
 * Registers the thumbnail feature for dependency injection. It adds the underlying image processor
 * components, resolves a thumbnail configuration from settings or from built-in defaults, and
 * registers the configuration, the node processor and the upload interceptor as singletons. The
 * configuration is read once here, so later settings changes do not reach the registered instance.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.ImageThumbnailGenerator.FakeRemoveSoon;
using GALREVAN.FileManagementService.ImageThumbnailGenerator.Implement;
using GALREVAN.Framework.Images;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterImageThumbnailGeneratorComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.RegisterImageThumbnailProcessorComponents(configuration);

            // Get returns null when the section is absent, which is what triggers the defaults.
            var thumbnailConfiguration = configuration.GetSection("ThumbnailConfiguration").Get<ThumbnailConfiguration>();

            if (thumbnailConfiguration == null)
            {
                // Without a "FileSettings" section there is no StoragePath, and OutputFolder is
                // "\thumbnails2".
                var fileSettings = configuration.GetSection("FileSettings").Get<FileSettings>();

                // The defaults are two 3:2 profiles at quality 80, 300x200 and 540x360. The output
                // folder is a thumbnails2 folder appended to StoragePath with a backslash.
                thumbnailConfiguration = new ThumbnailConfiguration
                {
                    OutputFolder = $"{fileSettings?.StoragePath}\\thumbnails2",
                    Profiles = new List<ThumbnailProfile>
                    {
                        new ThumbnailProfile
                        {
                            Name = "xs",
                            Width = 300,
                            Height = 200,
                            ImageQuality= 80
                        },
                        new ThumbnailProfile
                        {
                            Name = "sm",
                            Width = 540,
                            Height = 360,
                            ImageQuality= 80
                        }
                    }
                };
            }

            services.AddSingleton(thumbnailConfiguration);
            services.AddSingleton<INodeImageThumbnailProcessor, NodeImageThumbnailProcessor>();
            // AddSingleton adds a registration and does not replace one, so this interceptor sits
            // alongside any other IFileUploadAfterSaveInterceptor registrations.
            services.AddSingleton<IFileUploadAfterSaveInterceptor, ImageThumbnailGeneratorInterceptor>();

            return services;
        }
    }
}
