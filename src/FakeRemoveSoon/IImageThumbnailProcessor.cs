/*
 * Declares thumbnail generation for an image read from a URL or a local path. An image can be
 * resized to one given profile or to every configured profile, and overloads without an output
 * folder use a default. File-name builders are exposed so callers can predict the names produced.
 */
using GALREVAN.Framework.Images;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.FakeRemoveSoon
{
    public interface IImageThumbnailProcessor
    {
        Task<List<string>> GenerateThumbnailsAsync(string imageUrl);

        Task<List<string>> GenerateThumbnailsAsync(string imageUrl, string outputPath);

        Task<string> GenerateThumbnailAsync(string imageUrl, ThumbnailProfile profile);

        Task<string> GenerateThumbnailAsync(string imageUrl, ThumbnailProfile profile, string outputPath);

        Task<List<string>> GenerateThumbnailsFromPathAsync(string imagePath);

        Task<List<string>> GenerateThumbnailsFromPathAsync(string imagePath, string outputPath);

        Task<string> GenerateThumbnailFromPathAsync(string imagePath, ThumbnailProfile profile);

        Task<string> GenerateThumbnailFromPathAsync(string imagePath, ThumbnailProfile profile, string outputPath);

        /// <summary>
        /// Gives the name that generation writes, so callers can find output without generating it.
        /// </summary>
        string BuildThumbnailFileName(string imageUrlOrPath, ThumbnailProfile profile);

        string BuildThumbnailFileName(string imageUrlOrPath, ThumbnailProfile profile, string extension);
    }
}
