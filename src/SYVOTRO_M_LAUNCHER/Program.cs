/*
 * Starts the launcher's main window. Outside debug mode, an already running SYVOTRO_M_MAIN process
 * is brought to the front instead, and a named mutex lets only one launcher instance run. Errors
 * during startup, or unhandled exceptions on the UI thread, are shown in two message boxes, the
 * message first and then the stack trace, before the application exits.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using System.Threading;

using Microsoft.CSharp;

using ValdaLor;

using VALMEVIO;
namespace SYVOTRO_M_LAUNCHER {
    static class Program {
        [STAThread]
        static void Main() {
            // In debug mode the process scan, mutex and error handlers are skipped, so several
            // copies can run at the same time.
            if(class_Developer_LorviDor.bol_Debug) {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frm_Main());
            } else {
                Process[] objProcesses = Process.GetProcesses(Environment.MachineName);
                foreach(Process objProcess in objProcesses) {
                    // Case-insensitive substring match: any process whose name contains
                    // SYVOTRO_M_MAIN counts, and the launcher exits after activating it, without
                    // showing the login window.
                    if(objProcess.ProcessName.ToUpper().IndexOf("SYVOTRO_M_MAIN") >= 0) {
                        //アクティブ化
                        class_Standard_Win32API.fn_ShowWindow_Activate1("SYVOTRO_M_MAIN");
                        return;
                    }
                }
                // Registered before the mutex check, so UI-thread exceptions from frm_Main go to
                // the handler below rather than to the catch block.
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                try {
                    // WaitOne with a zero timeout tests the named mutex without blocking. The
                    // using block keeps the mutex held until Application.Run returns.
                    using(Mutex mutex = new Mutex(false, "SYVOTRO_M_LAUNCHER")) {
                        if(!mutex.WaitOne(0, false)) {
                            VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("多重起動はできません。\r\nプログラムを終了します。");
                            Application.Exit();
                            return;
                        }
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new frm_Main());
                    }
                } catch(Exception ex) {
                    VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("予期せぬエラーが発生しました。\r\n\r\n" + ex.Message);
                    VALMEVIO.class_GalveVia_Aggregate.MsgBox_E(ex.StackTrace);
                    Application.Exit();
                }
            }
        }
        /// <summary>
        /// Application.Exit sits in finally, so it still runs if showing either message box throws.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
            try {
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("予期せぬエラーが発生しました。\r\n\r\n" + e.Exception.Message);
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_E(e.Exception.StackTrace);
            } finally {
                Application.Exit();
            }
        }
    }
}
