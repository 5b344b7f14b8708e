// Stand-in for the file management service's string helpers.
namespace GALREVAN.FileManagementService.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// The directory part of a path or URL path, or "" where there is none.
        /// </summary>
        public static string GetDirectoryPath(this string path)
        {
            return Path.GetDirectoryName(path) ?? string.Empty;
        }
    }
}
