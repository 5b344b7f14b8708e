// Stand-in for the file management service's metadata of a stored file.
namespace GALREVAN.FileManagementService.Entities
{
    public class FileMetadata
    {
        public string FilePath { get; set; }

        public string AbsoluteUri { get; set; }
    }
}
