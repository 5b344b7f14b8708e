/*
 * Turns stored files and image URLs into thumbnail output directories and passes the image work to
 * the injected IImageThumbnailProcessor. URL-based methods remove StorageUrl from the address to
 * get a relative directory and place it under the configured OutputFolder. The file-based method
 * takes its directory from the metadata file path, or from a URL rewritten to StoragePath. Batch
 * methods call the single-URL methods one at a time, in input order.
 */
using Microsoft.Extensions.Logging;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Common;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.FileManagementService.ImageThumbnailGenerator.FakeRemoveSoon;
using GALREVAN.Framework.Images;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Implement
{
    public class NodeImageThumbnailProcessor : INodeImageThumbnailProcessor
    {
        private readonly IImageThumbnailProcessor _imageThumbnailProcessor;
        private readonly ThumbnailConfiguration _thumbnailConfiguration;
        private readonly FileSettings _fileSettings;
        private readonly ILogger<NodeImageThumbnailProcessor> _logger;

        public NodeImageThumbnailProcessor(
            ThumbnailConfiguration thumbnailConfiguration
            , FileSettings fileSettings
            , IImageThumbnailProcessor imageThumbnailProcessor
            , ILogger<NodeImageThumbnailProcessor> logger)
        {
            _thumbnailConfiguration = thumbnailConfiguration;
            _fileSettings = fileSettings;
            _logger = logger;
            _imageThumbnailProcessor = imageThumbnailProcessor;
        }

        public virtual async Task<string> GenerateThumbnailAsync(string imgUrl, ThumbnailProfile thumbnailProfile)
        {
            var thumbnailPath = Path.Combine(_thumbnailConfiguration.OutputFolder, BuildThumbnailPath(imgUrl));
            // Nothing here catches, unlike the all-profiles overload, so any failure reaches the
            // caller.
            return await _imageThumbnailProcessor.GenerateThumbnailAsync(imgUrl, thumbnailProfile, thumbnailPath);
        }

        public async Task<List<string>> GenerateThumbnailsAsync(List<string> imgUrls)
        {
            var res = new List<string>();

            // Runs sequentially. An error logged inside the single-URL method's try adds nothing
            // to the result, and the remaining URLs still run.
            foreach (var imgUrl in imgUrls)
            {
                res.AddRange(await GenerateThumbnailAsync(imgUrl));
            }

            return res;
        }

        public virtual async Task<List<string>> GenerateThumbnailAsync(string imgUrl)
        {
            // Computed before the try, so an exception from BuildThumbnailPath is neither logged
            // nor caught here.
            var thumbnailPath = BuildThumbnailPath(imgUrl);
            var outputFolder = Path.Combine(_thumbnailConfiguration.OutputFolder, thumbnailPath);

            try
            {
                if (!string.IsNullOrEmpty(imgUrl))
                {
                    _logger.LogInformation($"Generating thumbnail for {imgUrl}.");

                    return await _imageThumbnailProcessor.GenerateThumbnailsAsync(imgUrl, outputFolder);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Cannot generate thumb image using image url {imgUrl}.");
            }
            return new List<string>();
        }

        public virtual async Task<List<string>> GenerateThumbnailAsync(FileEntity fileInfo)
        {
            var fileMetadata = fileInfo.FileMetadataObject;
            // Passed on without OutputFolder, unlike the URL overloads. It is also computed
            // outside the try, so its exceptions are not logged here.
            var thumbnailPath = BuildThumbnailPath(fileInfo);

            try
            {
                // Returns an empty list when the metadata has no file path; exceptions are logged
                // and rethrown, so that the caller can retry from the image URL.
                if (!string.IsNullOrEmpty(fileMetadata.FilePath))
                {
                    return await _imageThumbnailProcessor.GenerateThumbnailsFromPathAsync(fileMetadata.FilePath, thumbnailPath);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Cannot generate thumb image using image path {fileMetadata.FilePath}.");
                throw;
            }
            return new List<string>();
        }

        public virtual List<string> GetThumbnailUrls(string imageUrl)
        {
            // Gives one URL per configured profile, in Profiles order, without checking whether
            // the files exist. With no profiles it returns an empty list.
            return _thumbnailConfiguration.Profiles.Select(x => GetThumbnailUrl(imageUrl, x)).ToList();
        }

        public virtual async Task<List<string>> GenerateThumbnailsAsync(List<string> imgUrls, ThumbnailProfile thumbnailProfile)
        {
            var res = new List<string>();

            foreach (var imgUrl in imgUrls)
            {
                // Results line up index by index with imgUrls. An exception stops the loop and
                // discards the results collected so far.
                res.Add(await GenerateThumbnailAsync(imgUrl, thumbnailProfile));
            }

            return res;
        }

        public virtual string GetThumbnailUrl(string imageUrl, ThumbnailProfile thumbnailProfile)
        {
            var thumbnailPath = BuildThumbnailPath(imageUrl);
            var thumbnailFileName = _imageThumbnailProcessor.BuildThumbnailFileName(imageUrl, thumbnailProfile);
            return Path.Combine(_fileSettings.StorageUrl, Path.Combine(thumbnailPath, thumbnailFileName));
        }

        public virtual string BuildThumbnailPath(string imgUrl)
        {
            // Replace removes every occurrence of StorageUrl, not only a leading one. For
            // StorageUrl S and the address S + "/a/b.png", GetDirectoryPath receives "/a/b.png".
            // StorageUrl must be non-empty, because string.Replace throws on an empty old value.
            return imgUrl.Replace(_fileSettings.StorageUrl, "").GetDirectoryPath();
        }

        public virtual string BuildThumbnailPath(FileEntity fileInfo)
        {
            var fileMetadata = fileInfo.FileMetadataObject;

            // Uses FilePath when it contains StoragePath; otherwise ImageUrl, then AbsoluteUri,
            // each rewritten from StorageUrl to StoragePath; otherwise an empty string. An empty
            // StoragePath makes Contains true, so FilePath is always chosen. Null metadata or a
            // null FilePath throws NullReferenceException.
            return (fileMetadata.FilePath.Contains(_fileSettings.StoragePath)
                    ? fileMetadata.FilePath
                    : !string.IsNullOrEmpty(fileInfo.ImageUrl)
                            ? fileInfo.ImageUrl.Replace(_fileSettings.StorageUrl, _fileSettings.StoragePath)
                            : !string.IsNullOrEmpty(fileMetadata.AbsoluteUri)
                                    ? fileMetadata.AbsoluteUri.Replace(_fileSettings.StorageUrl, _fileSettings.StoragePath)
                                    : string.Empty)
                                            .GetDirectoryPath();
        }
    }
}
