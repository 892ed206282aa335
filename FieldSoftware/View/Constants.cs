namespace CalvaVo.FieldSoftware.View
{
    public static class Constants
    {
        /// <summary>
        /// Results of WM_NCHITTEST.
        /// </summary>
        public enum HitTests
        {
            HTNOWHERE = 0,
            HTCLIENT = 1,
            HTCAPTION = 2
        }

        public const int WM_NCHITTEST = 0x0084;
    }
}
