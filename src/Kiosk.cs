/*
 * Minimizes the given Form1 by first giving it a normal, bordered window with caption buttons,
 * then calling the Windows CE ShowWindow function on its handle.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace mbrowser
{
    public static class Kiosk
    {
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_SHOW = 5;
        private const int SW_MINIMIZE = 6;
        private const int SW_SHOWMINNOACTIVATE = 7;
        private const int SW_SHOWNA = 8;
        private const int SW_RESTORE = 9;
        private const int GW_HWNDNEXT = 2;
        private const int GW_HWNDPREV = 3;
        private const int SW_MINIMIZED = 6;


        /// <summary>
        /// ShowWindow comes from coredll.dll, the Windows CE system library, so this P/Invoke binds
        /// only on that platform.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);


        public static void Minimize(Form1 ff)
        {
            // Border, state and caption buttons are set through managed properties before the
            // native call, so minimizing acts on a normal dialog-style window.
            ff.FormBorderStyle = FormBorderStyle.FixedDialog;
            ff.WindowState = FormWindowState.Normal;
            ff.ControlBox = true;
            ff.MinimizeBox = true;
            ff.MaximizeBox = true;

            // The ShowWindow return value is ignored.
            ShowWindow(ff.Handle, SW_MINIMIZE);
        }
    }
}
