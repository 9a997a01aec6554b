/*
 * Wraps a raw window handle as a WinForms IWin32Window so that a WinForms dialog can take a WPF
 * window as its owner.
 */
using System;
using System.Windows.Forms;

namespace UCDataDetail
{
    public class SelectFolder : IWin32Window
    {
        private IntPtr _handle;
        public SelectFolder(IntPtr handle)
        {
            _handle = handle;
        }
        #region IWin32Window 成员

        IntPtr IWin32Window.Handle
        {
            get { return _handle; }
        }
        #endregion
    }
}
