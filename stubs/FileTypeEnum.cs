// Stand-in for the file management service's file types.
namespace GALREVAN.FileManagementService.Common
{
    public enum FileTypeEnum
    {
        ImageFile
    }
}
