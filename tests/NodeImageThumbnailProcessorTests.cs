/*
 * Exercises the URL-based processor against real HTTP. xUnit creates a new instance for each test,
 * so every test gets a fresh temp StoragePath holding cat.png and dog.png, its own ImageServer and
 * its own container. It checks batch generation with all profiles and with one profile, and how a
 * missing source is handled in each case. It also checks the precedence used to find a thumbnail
 * folder and the thumbnail URLs derived from a source URL.
 */
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Images;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    /// <summary>
    /// StoragePath holds app/cat.png and app/dog.png, and StorageUrl serves it.
    /// </summary>
    public sealed class NodeImageThumbnailProcessorTests : IDisposable
    {
        /// <summary>
        /// The trailing slash lets tests build paths as _storage + "app/cat.png" and expect folders
        /// such as _storage + "app".
        /// </summary>
        private readonly string _storage = Directory.CreateTempSubdirectory().FullName + "/";
        private readonly ImageServer _server;
        private readonly ServiceProvider _provider;
        private readonly INodeImageThumbnailProcessor _processor;
        private readonly string _outputFolder;

        public NodeImageThumbnailProcessorTests()
        {
            Module.MakeImage(Path.Combine(_storage, "app", "cat.png"), 900, 600);
            Module.MakeImage(Path.Combine(_storage, "app", "dog.png"), 900, 600);
            // The server's Url also becomes StorageUrl, so every URL path below it matches a path
            // under _storage.
            _server = new ImageServer(_storage);
            _provider = Module.Build(_storage, _server.Url, new());
            _processor = _provider.GetRequiredService<INodeImageThumbnailProcessor>();
            _outputFolder = _provider.GetRequiredService<ThumbnailConfiguration>().OutputFolder;
        }

        public void Dispose()
        {
            _provider.Dispose();
            _server.Dispose();
        }

        [Fact]
        public async Task GenerateThumbnailsAsync_GivesEveryProfileForEachUrl_AndNothingForAMissingOne()
        {
            var names = await _processor.GenerateThumbnailsAsync(
                new List<string> { _server.Url + "app/cat.png", _server.Url + "app/missing.png", _server.Url + "app/dog.png" });

            // The missing URL adds no names instead of failing the batch. Names keep URL order
            // and, within each URL, the configured profile order xs then sm.
            Assert.Equal(new[] { "cat_xs.png", "cat_sm.png", "dog_xs.png", "dog_sm.png" }, names);
        }

        [Fact]
        public async Task GenerateThumbnailsAsync_WithOneProfile_WritesUnderOutputFolder_AndThrowsOnAMissingUrl()
        {
            var profile = new ThumbnailProfile { Name = "md", Width = 450, Height = 300, ImageQuality = 80 };

            var names = await _processor.GenerateThumbnailsAsync(new List<string> { _server.Url + "app/cat.png", _server.Url + "app/dog.png" }, profile);

            Assert.Equal(new[] { "cat_md.png", "dog_md.png" }, names);
            // The output mirrors the URL's folder, app, under OutputFolder rather than
            // StoragePath.
            Assert.Equal("450x300", Module.Size(Path.Combine(_outputFolder, "app", "cat_md.png")));
            // With a single profile, the server's 404 surfaces as HttpRequestException, unlike the
            // all-profile overload above.
            await Assert.ThrowsAsync<HttpRequestException>(() =>
                _processor.GenerateThumbnailsAsync(new List<string> { _server.Url + "app/cat.png", _server.Url + "app/missing.png" }, profile));
        }

        [Fact]
        public void BuildThumbnailPath_TakesFilePathUnderStorage_ElseImageUrl_ElseAbsoluteUri_ElseEmpty()
        {
            string Folder(string filePath, string imageUrl, string absoluteUri) => _processor.BuildThumbnailPath(new FileEntity
            {
                ImageUrl = imageUrl,
                FileMetadataObject = new FileMetadata { FilePath = filePath, AbsoluteUri = absoluteUri }
            });

            // FilePath under StoragePath wins, giving its directory without a trailing slash.
            Assert.Equal(_storage + "app", Folder(_storage + "app/cat.png", _server.Url + "img/cat.png", _server.Url + "abs/cat.png"));
            // A FilePath outside storage falls through to ImageUrl, whose path below StorageUrl is
            // mapped onto StoragePath.
            Assert.Equal(_storage + "img", Folder("/elsewhere/cat.png", _server.Url + "img/cat.png", _server.Url + "abs/cat.png"));
            // With no ImageUrl, AbsoluteUri is mapped the same way.
            Assert.Equal(_storage + "abs", Folder("/elsewhere/cat.png", null, _server.Url + "abs/cat.png"));
            // With no usable source, the result is an empty string rather than null.
            Assert.Equal("", Folder("/elsewhere/cat.png", null, null));
        }

        [Fact]
        public void GetThumbnailUrls_GivesOneUrlPerProfileBelowStorageUrl()
        {
            // app/2024/cat.png exists nowhere; the URLs are computed from the string alone, one
            // per profile in profile order.
            Assert.Equal(new[] { _server.Url + "app/2024/cat_xs.png", _server.Url + "app/2024/cat_sm.png" },
                _processor.GetThumbnailUrls(_server.Url + "app/2024/cat.png"));
        }
    }
}
