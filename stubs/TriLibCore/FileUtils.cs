// Stand-in for the TriLibCore model-loading library: file name helpers.
using System.IO;

namespace TriLibCore.Utils
{
    public static class FileUtils
    {
        // The extension of a path or URL (query string ignored), lower-case, with or without the dot.
        public static string GetFileExtension(string path, bool includeDot = true)
        {
            var extension = Path.GetExtension((path ?? "").Split('?')[0]).ToLowerInvariant();
            return includeDot || extension.Length == 0 ? extension : extension.Substring(1);
        }
    }
}
