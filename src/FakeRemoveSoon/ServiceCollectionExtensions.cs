using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.FakeRemoveSoon
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the image processor and the IHttpClientFactory that it downloads sources with.
        /// </summary>
        public static IServiceCollection RegisterImageThumbnailProcessorComponents(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddHttpClient();
            services.AddSingleton<IImageThumbnailProcessor, ImageThumbnailProcessor>();

            return services;
        }
    }
}
