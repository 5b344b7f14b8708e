/*
 * Generates thumbnails for a file right after an upload is saved, when the file's application has
 * this turned on. It first asks the node thumbnail processor to work from the stored file. If that
 * throws, it logs the failure and tries once more from an image URL taken from the entity or its
 * metadata. Errors from the second attempt are logged and caught, and the returned paths are
 * discarded in both attempts.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Common;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Configuration;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator
{
    public class ImageThumbnailGeneratorInterceptor : IFileUploadAfterSaveInterceptor
    {
        private readonly INodeImageThumbnailProcessor _imageThumbnailProcessor;
        private readonly IConfiguration _configuration;
        private readonly FileSettings _fileSettings;
        private readonly ILogger<ImageThumbnailGeneratorInterceptor> _logger;

        public ImageThumbnailGeneratorInterceptor(
            INodeImageThumbnailProcessor imageThumbnailProcessor
            , FileSettings fileSettings
            , IConfiguration configuration
            , ILogger<ImageThumbnailGeneratorInterceptor> logger)
        {
            _configuration = configuration;
            _fileSettings = fileSettings;
            _logger = logger;
            _imageThumbnailProcessor = imageThumbnailProcessor;
        }

        public int Order => 7;

        public virtual async Task Intercept(FileEntity fileInfo, string filePath, RequestUser actor)
        {
            // The setting is looked up by application id. A missing value counts as disabled, so
            // each application must opt in.
            var isGenerateThumbnail = _configuration.GetSetting<bool?>(fileInfo.ApplicationId.ToString(), "GenerateThumbnailImage");

            if (!isGenerateThumbnail.HasValue || !isGenerateThumbnail.Value)
            {
                return;
            }

            // Returns only when both conditions hold: the type is not ImageFile and FileUrl is
            // empty. An image without a FileUrl, or any file with one, continues.
            if (!fileInfo.Type.Equals(FileTypeEnum.ImageFile.ToString())
                    && string.IsNullOrEmpty(fileInfo.FileUrl))
            {
                return;
            }

            try
            {
                // The entity overload rethrows its errors, which is what lets the catch below fall
                // back to URL-based generation.
                await _imageThumbnailProcessor.GenerateThumbnailAsync(fileInfo);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Cannot generate thumb image using image path {fileInfo.Name}.");
                var fileMetadata = fileInfo.FileMetadataObject;

                // No second attempt is made without metadata, even if the entity's ImageUrl is
                // set.
                if (fileMetadata == null)
                {
                    return;
                }

                // Prefers the entity's ImageUrl, then the metadata AbsoluteUri. If both are empty,
                // the second attempt is skipped.
                var imageUrl = !string.IsNullOrEmpty(fileInfo.ImageUrl) ? fileInfo.ImageUrl
                            : (!string.IsNullOrEmpty(fileMetadata.AbsoluteUri) ? fileMetadata.AbsoluteUri : string.Empty);

                try
                {
                    if (!string.IsNullOrEmpty(imageUrl))
                    {
                        await _imageThumbnailProcessor.GenerateThumbnailAsync(imageUrl);
                    }
                }
                catch (Exception ex1)
                {
                    _logger.LogError(ex1, $"Cannot generate thumb image using image url {imageUrl}.");
                }
            }
        }
    }
}
