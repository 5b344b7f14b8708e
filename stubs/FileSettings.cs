// Stand-in for the file management service's storage settings.
namespace GALREVAN.FileManagementService.Business
{
    public class FileSettings
    {
        public string StorageUrl { get; set; }

        public string StoragePath { get; set; }
    }
}
