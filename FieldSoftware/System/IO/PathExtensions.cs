/*
 * Joins any number of path parts left to right with Path.Combine; no parts gives an empty string,
 * and one part comes back unchanged.
 */
using System.IO;

namespace System.IO
{
    public static class PathExtensions
    {
        public static string CombinePaths(params string[] paths)
        {
            var combinedPath = string.Empty;
            if (paths.Length > 0) combinedPath = paths[0];
            for (var i = 1; i < paths.Length; i++)
                combinedPath = Path.Combine(combinedPath, paths[i]);
            return combinedPath;
        }
    }
}
