// Stand-in for the file management service's hook that runs after an upload is saved.
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Business;

namespace GALREVAN.FileManagementService.Business
{
    public interface IFileUploadAfterSaveInterceptor
    {
        int Order { get; }

        Task Intercept(FileEntity fileInfo, string filePath, RequestUser actor);
    }
}
