namespace System.IO
{
    /// <summary>
    /// Extensions to <see cref="FileInfo" />.
    /// </summary>
    public static class FileInfoExtensions
    {
        /// <summary>
        /// Creates the parent directory when it is missing, but never the file itself.
        /// </summary>
        public static FileInfo EnsureFileLocation(params string[] paths)
        {
            var information = new FileInfo(PathExtensions.CombinePaths(paths));
            if (!information.Directory.Exists)
            {
                information.Directory.Create();
            }
            return information;
        }

        /// <summary>
        /// The same, called on the array of path parts.
        /// </summary>
        public static FileInfo EnsureFileLocation(this Collections.Generic.IEnumerable<string> paths)
        {
            return EnsureFileLocation(Linq.Enumerable.ToArray(paths));
        }
    }
}
