/*
 * Generates JPEG-encoded thumbnails by loading an image once and passing it to a shared protected
 * routine that resizes a copy per profile and saves it. The image comes either from bytes
 * downloaded with a factory-created HTTP client or from a file on disk. Overloads without an
 * output folder fall back to the configured OutputFolder, and batch methods go through the
 * configured Profiles one at a time. Only file names, not full paths, are returned, built from the
 * source name and the profile name.
 */
using Microsoft.Extensions.Configuration;
using GALREVAN.Framework.Configuration;
using GALREVAN.Framework.Images;

using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Processing;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.FakeRemoveSoon
{
    public class ImageThumbnailProcessor : IImageThumbnailProcessor
    {
        /// <summary>
        /// Supplies the default output folder and the profile list for the batch methods.
        /// </summary>
        private readonly ThumbnailConfiguration _configuration;
        private readonly IHttpClientFactory _httpClientFactory;

        public ImageThumbnailProcessor(ThumbnailConfiguration thumbnailConfiguration, IHttpClientFactory httpClientFactory)
        {
            _configuration = thumbnailConfiguration;
            _httpClientFactory = httpClientFactory;
        }

        public virtual Task<List<string>> GenerateThumbnailsAsync(string imageUrl)
        {
            return GenerateThumbnailsAsync(imageUrl, _configuration.OutputFolder);
        }

        public virtual async Task<List<string>> GenerateThumbnailsAsync(string imageUrl, string outputPath)
        {
            using var client = _httpClientFactory.CreateClient();
            // Reads the whole response into memory; a failing status makes GetByteArrayAsync
            // throw, so no thumbnail is written.
            var imageArray = await client.GetByteArrayAsync(imageUrl);
            using var image = Image.Load(imageArray);
            var result = new List<string>();

            // Profiles run one after another against the same decoded image, which works because
            // the shared routine resizes a clone and leaves the original intact.
            foreach (var profile in _configuration.Profiles)
            {
                result.Add(await GenerateThumbnailAsync(image, imageUrl, profile, outputPath));
            }

            return result;
        }

        public virtual Task<string> GenerateThumbnailAsync(string imageUrl, ThumbnailProfile profile)
        {
            return GenerateThumbnailAsync(imageUrl, profile, _configuration.OutputFolder);
        }

        public virtual async Task<string> GenerateThumbnailAsync(string imageUrl, ThumbnailProfile profile, string outputPath)
        {
            using var client = _httpClientFactory.CreateClient();
            var imageArray = await client.GetByteArrayAsync(imageUrl);
            using var image = Image.Load(imageArray);

            return await GenerateThumbnailAsync(image, imageUrl, profile, outputPath);
        }

        public virtual Task<List<string>> GenerateThumbnailsFromPathAsync(string imagePath)
        {
            return GenerateThumbnailsFromPathAsync(imagePath, _configuration.OutputFolder);
        }

        public virtual async Task<List<string>> GenerateThumbnailsFromPathAsync(string imagePath, string outputPath)
        {
            using var image = await Image.LoadAsync(imagePath);
            var result = new List<string>();

            foreach (var profile in _configuration.Profiles)
            {
                result.Add(await GenerateThumbnailAsync(image, imagePath, profile, outputPath));
            }

            return result;
        }

        public virtual Task<string> GenerateThumbnailFromPathAsync(string imagePath, ThumbnailProfile profile)
        {
            return GenerateThumbnailFromPathAsync(imagePath, profile, _configuration.OutputFolder);
        }

        public virtual async Task<string> GenerateThumbnailFromPathAsync(string imagePath, ThumbnailProfile profile, string outputPath)
        {
            using var image = await Image.LoadAsync(imagePath);

            return await GenerateThumbnailAsync(image, imagePath, profile, outputPath);
        }

        protected virtual async Task<string> GenerateThumbnailAsync(Image image, string imageUrlOrPath, ThumbnailProfile profile, string outputPath)
        {
            // Clone keeps the caller's image unchanged for later profiles; in ImageSharp a Width
            // or Height of 0 keeps the aspect ratio from the other dimension.
            using var output = image.Clone(ctx => ctx.Resize(profile.Width, profile.Height));
            string outputFileName = BuildThumbnailFileName(imageUrlOrPath, profile);
            string outputPathWithFileName = Path.Combine(outputPath, outputFileName);

            var jpegEncoder = new SixLabors.ImageSharp.Formats.Jpeg.JpegEncoder
            {
                Quality = profile.ImageQuality
            };

            // Creates the folder and any missing parents before saving; it does nothing if the
            // folder already exists.
            Directory.CreateDirectory(outputPath);
            await output.SaveAsync(outputPathWithFileName, jpegEncoder);

            // Only the name is returned, so callers must combine it with outputPath themselves.
            return outputFileName;
        }

        public virtual string BuildThumbnailFileName(string imageUrlOrPath, ThumbnailProfile profile)
        {
            // The extension is taken from the source string with its leading dot, or is empty if
            // there is none.
            var fileExtension = Path.GetExtension(imageUrlOrPath);

            return BuildThumbnailFileName(imageUrlOrPath, profile, fileExtension);
        }

        public virtual string BuildThumbnailFileName(string imageUrlOrPath, ThumbnailProfile profile, string extension)
        {
            // For example, photos/cat.png with profile Name small gives cat_small.png.
            return $"{Path.GetFileNameWithoutExtension(imageUrlOrPath)}_{profile.Name}{extension}";
        }
    }
}
