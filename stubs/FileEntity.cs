// Stand-in for the file management service's stored file.
namespace GALREVAN.FileManagementService.Entities
{
    public class FileEntity
    {
        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string FileUrl { get; set; }

        public string ImageUrl { get; set; }

        public FileMetadata FileMetadataObject { get; set; }
    }
}
