/*
 * Declares managed shapes for native connection-monitor records: a detailed connection status, and
 * a destination record holding a GUID and a description. The two records marshal their strings
 * differently. The status record marshals them as pointers to wide strings, and the destination
 * record marshals its description as a fixed inline buffer. ToString renders the status as one
 * "name:value" line per field, for example "dwVer:1".
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CalvaVo.FieldSoftware.Native
{

    public class ConnMonitorConnectionDetailedStatus
    {
        #region Fields (15)

        public IntPtr pNext;

        public uint dwVer;

        public uint dwParams;

        public UnmanagedConnectionType dwType;

        public UInt32 dwSubtype;

        public uint dwFlags;

        public uint dwSecure;

        public Guid guidDestNet;

        public Guid guidSourceNet;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszDescription;

        [MarshalAs(UnmanagedType.LPWStr)]
        public string pszAdapterName;

        public uint dwConnectionStatus;

        public SYSTEMTIME lastConnectionTime;

        public uint dwSignalQuality;

        public uint pIPAddr;
        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("pNext:").AppendLine(pNext.ToString());
            builder.Append("dwVer:").AppendLine(dwVer.ToString());
            builder.Append("dwParams:").AppendLine(dwParams.ToString());
            builder.Append("dwType:").AppendLine(dwType.ToString());
            builder.Append("dwSubtype:").AppendLine(dwSubtype.ToString());
            builder.Append("dwFlags:").AppendLine(dwFlags.ToString());
            builder.Append("dwSecure:").AppendLine(dwSecure.ToString());
            builder.Append("guidDestNet:").AppendLine(guidDestNet.ToString());
            // Description and adapter name are written only when HasValue() is true, so the output
            // can have fewer lines; guidSourceNet is never written.
            if ( pszDescription.HasValue() )
            {
                builder.Append("pszDescription:").AppendLine(pszDescription);
            }
            if (pszAdapterName.HasValue())
            {
                builder.Append("pszAdapterName:").AppendLine(pszAdapterName);
            }
            builder.Append("dwConnectionStatus:").AppendLine(dwConnectionStatus.ToString());
            builder.Append("lastConnectionTime:").AppendLine(lastConnectionTime.ToString());
            builder.Append("dwSignalQuality:").AppendLine(dwSignalQuality.ToString());
            builder.Append("pIPAddr:").AppendLine(pIPAddr.ToString());
            return builder.ToString();
        }

        #endregion Methods
    }


    public class CONNMONITOR_DESTINATION_INFO
    {
        public Guid guid;

        /// <summary>
        /// ByValTStr embeds 128 characters in the record itself rather than a pointer, so longer
        /// text is cut to fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szDescription;
    }
}
