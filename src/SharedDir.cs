/*
 * Connects a remote disk share through WNetAddConnection2 in mpr.dll with the given credentials,
 * leaving lpLocalName null so no local drive name is assigned.
 */
using System;
using System.Runtime.InteropServices;

namespace TntLib
{
    static class SharedDir
    {
        private const int RESOURCETYPE_DISK = 1;

        /// <summary>
        /// Sequential layout keeps the field order the native NETRESOURCE structure expects, so
        /// fields must not be reordered.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public String lpLocalName;
            public String lpRemoteName;
            public String lpComment;
            public String lpProvider;
        }

        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(NETRESOURCE netResource, String password, String username, int flags);

        public static bool ConnectShared(String path, String user, String password, out int error)
        {
            NETRESOURCE nr = new NETRESOURCE();
            nr.dwType = RESOURCETYPE_DISK;
            nr.lpRemoteName = path;
            // Flags 0 asks for a connection that is not remembered; the native code goes to error
            // and only zero counts as success.
            error = WNetAddConnection2(nr, password, user, 0);
            return error == 0;
        }
    }
}
