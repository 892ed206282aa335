namespace CalvaVo.FieldSoftware.Communications.Ftp
{
    /// <summary>
    /// Selects which FTP operation to run on the remote file.
    /// </summary>
    public enum FtpFileAction
    {
        Store,
        Append, // appending to an existing file on the remote host.
        Delete,
        Retrieve
    }
}
