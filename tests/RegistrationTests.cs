/*
 * Checks how the registration binds ThumbnailConfiguration. A ThumbnailConfiguration section
 * supplies OutputFolder and Profiles as given. Without one, the folder is built under
 * FileSettings:StoragePath, and the profiles are xs 300x200 and sm 540x360, both at quality 80.
 */
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Framework.Images;

namespace GALREVAN.FileManagementService.ImageThumbnailGenerator.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void Register_TakesTheThumbnailConfigurationSection_ElseDefaultsUnderStoragePath()
        {
            using var given = Module.Build("/storage", "http://127.0.0.1:1/", new()
            {
                ["ThumbnailConfiguration:OutputFolder"] = "/thumbnails",
                ["ThumbnailConfiguration:Profiles:0:Name"] = "lg",
                ["ThumbnailConfiguration:Profiles:0:Width"] = "1200"
            });
            var configuration = given.GetRequiredService<ThumbnailConfiguration>();
            Assert.Equal("/thumbnails", configuration.OutputFolder);
            var profile = Assert.Single(configuration.Profiles);
            // Profiles from the section replace the defaults rather than adding to them, so only
            // lg remains.
            Assert.Equal(("lg", 1200), (profile.Name, profile.Width));

            using var defaults = Module.Build("/storage", "http://127.0.0.1:1/", new());
            configuration = defaults.GetRequiredService<ThumbnailConfiguration>();
            // Only the prefix is checked; the folder's exact name below StoragePath is left open.
            Assert.StartsWith("/storage", configuration.OutputFolder);
            Assert.Equal(new[] { "xs 300x200 80", "sm 540x360 80" },
                configuration.Profiles.Select(p => $"{p.Name} {p.Width}x{p.Height} {p.ImageQuality}"));
        }
    }
}
