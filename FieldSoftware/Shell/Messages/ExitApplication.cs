namespace CalvaVo.FieldSoftware.Shell.Messages
{
    /// <summary>
    /// Indcates that the application should be shutdown
    /// </summary>
    public class ExitApplication
    {
    }
}
