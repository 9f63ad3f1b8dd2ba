/*
 * Wraps the Windows GetShortPathName call to turn a long path into its 8.3 short form, which
 * PatchInformation uses when it copies and starts the binary patch.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace CumulativePatch
{
    class PathHelper
    {
        [DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpszShortPath,
            uint cchBuffer);

        public static string ToShortPathName(string longName)
        {
            uint bufferSize = 256;
            StringBuilder shortName = new StringBuilder((int)bufferSize);
            // Whatever the 256-character buffer holds is returned, and the call's result code is
            // not read.
            GetShortPathName(longName, shortName, bufferSize);
            return shortName.ToString();
        }
    }
}
