/*
 * Joins path parts, creates the directory when it does not yet exist, and returns its
 * DirectoryInfo in either case.
 */
using System.IO;

namespace System.IO
{
    public static class DirectoryInfoExtensions
    {
        #region Methods (1)

        // Public Methods (1) 

        public static DirectoryInfo EnsureDirectoryLocation(params string[] paths)
        {
            string path = PathExtensions.CombinePaths(paths);
            DirectoryInfo locateDirectory = new DirectoryInfo(path);
            if (!locateDirectory.Exists)
            {
                locateDirectory.Create();
            }
            return locateDirectory;
        }

        #endregion Methods
    }
}
