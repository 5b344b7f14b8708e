/*
 * Checks the path-based processor on its own. A 900x600 PNG resized by a profile with height 0
 * should come out at 450x300 in the given folder. It is named after the profile and keeps its .png
 * ending, while its bytes are JPEG.
 */
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.FileManagementService.ImageThumbnailGenerator.FakeRemoveSoon;
using GALREVAN.Framework.Images;
using SixLabors.ImageSharp;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    public class ImageThumbnailProcessorTests
    {
        [Fact]
        public async Task GenerateThumbnailFromPathAsync_KeepsTheAspectRatioForHeightZero_AndWritesAJpeg()
        {
            var storage = Directory.CreateTempSubdirectory().FullName;
            var image = Module.MakeImage(Path.Combine(storage, "cat.png"), 900, 600);
            var folder = Path.Combine(storage, "out");
            using var provider = Module.Build(storage, "http://127.0.0.1:1/", new());

            var name = await provider.GetRequiredService<IImageThumbnailProcessor>().GenerateThumbnailFromPathAsync(
                image, new ThumbnailProfile { Name = "wide", Width = 450, Height = 0, ImageQuality = 80 }, folder);

            // The name is the source's base name plus "_" and the profile name, with the source's
            // extension kept.
            Assert.Equal("cat_wide.png", name);
            // Height 0 takes the height from the source ratio: 600 * 450 / 900 = 300.
            Assert.Equal("450x300", Module.Size(Path.Combine(folder, name)));
            Assert.Equal("JPEG", Image.DetectFormat(Path.Combine(folder, name)).Name);
        }
    }
}
