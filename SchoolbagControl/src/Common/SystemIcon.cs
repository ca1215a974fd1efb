/*
 * Fetches shell icons for a file extension or for a folder through SHGetFileInfo and returns
 * managed Icon copies. Both public getters go through Get, which asks the shell by attributes
 * only, so the named path need not exist. The native handle is copied into a managed Icon and
 * destroyed at once, so the caller owns only the returned Icon. When the shell gives no icon, a
 * copy of the system WinLogo icon is returned instead.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 系统图标：文件（按文件名的扩展名）和文件夹的 Shell 图标
    /// </summary>
    public static class SystemIcon
    {
        /// <summary>
        /// Sequential Unicode layout matching the shell's structure, with fixed string buffers of
        /// 260 and 80 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// 释放图标转位图时 GetHbitmap 得到的 GDI 位图句柄
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 文件图标（文件不必存在，按扩展名取）
        /// </summary>
        public static Icon GetIcon(string fileName, bool isLarge)
        {
            return Get(fileName, FILE_ATTRIBUTE_NORMAL, isLarge);
        }

        /// <summary>
        /// 文件夹图标
        /// </summary>
        public static Icon GetDirectoryIcon(bool isLarge)
        {
            return Get("folder", FILE_ATTRIBUTE_DIRECTORY, isLarge);
        }

        private static Icon Get(string path, uint attributes, bool isLarge)
        {
            SHFILEINFO info = new SHFILEINFO();
            // SHGFI_USEFILEATTRIBUTES makes the shell go by the name's extension and the given
            // attribute without touching the disk; large is 0x0, so only the small flag changes
            // the request.
            uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (isLarge ? SHGFI_LARGEICON : SHGFI_SMALLICON);
            SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info), flags);
            if (info.hIcon == IntPtr.Zero) return (Icon)SystemIcons.WinLogo.Clone();
            // Clone gives an Icon independent of the native handle, which is destroyed on the next
            // line.
            Icon icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
            DestroyIcon(info.hIcon);
            return icon;
        }
    }
}
