// Stand-in for GALREVAN.Framework's thumbnail configuration.
namespace GALREVAN.Framework.Images
{
    public class ThumbnailConfiguration
    {
        public string OutputFolder { get; set; }

        public List<ThumbnailProfile> Profiles { get; set; }
    }
}
