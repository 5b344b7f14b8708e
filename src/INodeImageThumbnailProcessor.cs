/*
 * Declares the thumbnail operations the upload interceptor relies on: generating thumbnails from a
 * stored file or from image URLs, for all configured profiles or one given profile, and computing
 * thumbnail URLs and directories without generating anything.
 */
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Images;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator
{
    public interface INodeImageThumbnailProcessor
    {
        Task<List<string>> GenerateThumbnailAsync(string imgUrl);

        Task<List<string>> GenerateThumbnailsAsync(List<string> imgUrls);

        Task<List<string>> GenerateThumbnailAsync(FileEntity fileInfo);

        Task<List<string>> GenerateThumbnailsAsync(List<string> imgUrls, ThumbnailProfile thumbnailProfile);

        Task<string> GenerateThumbnailAsync(string imgUrl, ThumbnailProfile thumbnailProfile);

        string GetThumbnailUrl(string imageUrl, ThumbnailProfile thumbnailProfile);

        List<string> GetThumbnailUrls(string imageUrl);

        string BuildThumbnailPath(string imgUrl);

        string BuildThumbnailPath(FileEntity fileInfo);
    }
}
