/*
 * Starts the Windows Forms message loop with frm_CertUpdate as the main form; the application
 * exits when that form closes.
 */
using System;
using System.Windows.Forms;

namespace JalleLio_CertUpdate_201801
{
    static class Program
    {
        /// <summary>アプリケーションのメイン エントリ ポイントです。</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, or Windows Forms throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frm_CertUpdate());
        }
    }
}
