// Stand-in for GALREVAN.Framework's thumbnail profile.
namespace GALREVAN.Framework.Images
{
    public class ThumbnailProfile
    {
        public string Name { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int ImageQuality { get; set; }
    }
}
