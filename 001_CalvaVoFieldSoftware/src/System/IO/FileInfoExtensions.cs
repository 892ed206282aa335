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
    }
}
