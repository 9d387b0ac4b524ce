/*
 * Declares the Win32 calls that format a byte count and read a volume's sizes, each in its own
 * NativeMethods class so the two namespaces don't clash, plus a POINT that converts to a
 * System.Drawing.Point.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Days.LrdUtility
{
    internal static class NativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr StrFormatByteSize64(ulong qdw, StringBuilder pszBuf, uint cchBuf);
    }
}

namespace Tools
{
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable,
            out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
    }

    /// <summary>
    /// Win32 POINT in screen pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public static implicit operator System.Drawing.Point(POINT p)
        {
            return new System.Drawing.Point(p.X, p.Y);
        }
    }
}
