/*
 * Runs a command-line dispatcher: the first argument picks one action, any further arguments are
 * that action's parameters, and results are written to the console. Main wraps the work in a
 * catch-all handler, so an exception ends the run with its HResult, message and stack trace
 * printed rather than escaping. Every command except SetRegistry first needs
 * class_Share.bol_SetCurrentDirectory to return true. Many cases check the argument count
 * themselves and do nothing when it doesn't match.
 */
using System;
using ValdaLor;
using System.Windows.Forms;
namespace SYVOTRO_M_WRAPPER {
    class Program {

        /// <summary>
        /// Windows Forms needs a single-threaded apartment, and several commands show a dialog or
        /// run a form on this thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            try {
                _Main(args);
            } catch (Exception E) {
                // The exception is caught here and Main then returns normally, so callers must
                // read the console output to learn of the failure.
                Console.WriteLine("Exception! ({0})", E.HResult);
                Console.WriteLine(E.Message);
                Console.WriteLine(E.StackTrace);
            }
        }

        /// <summary>
        /// The real dispatch lives here so the handler in Main covers every path, including the
        /// form and service commands.
        /// </summary>
        private static void _Main(string[] args) {
            // With no arguments there is nothing to dispatch, so it returns without printing
            // anything, not even End.
            if (args.Length == 0) return;

            // SetRegistry is checked before the working-directory step, so that step never runs
            // for it, and it skips the closing End line.
            if (args[0] == "SetRegistry") {

                ValdaLor.class_Share.SetRegistry();

            } else {
                // Every other command depends on this step. On false the process exits with no
                // output at all, so a silent run with no exception printed means this step
                // returned false.
                if (!ValdaLor.class_Share.bol_SetCurrentDirectory()) return;

                switch (args[0]) {
                    /// 動作検証系(RSMail.DLLの必要なものが中心)
                    case "str_Decryption_S":
                        // This command and RSMailDecryptPasswd print the returned string only when
                        // exactly one value follows the command name. Any other count is ignored
                        // without a message.
                        if (args.Length == 2) Console.WriteLine(ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(args[1]));
                        break;
                    case "fn_Cert_Azure_To_Local":
                        ValdaLor.class_Share.fn_Cert_Azure_To_Local();
                        break;
                    case "keyget":
                        // A null result prints nothing; otherwise each entry goes on its own line.
                        string[] strA_PrivateKeyPassword = class_Share.strA_GetPrivateKeyPassword();
                        if (strA_PrivateKeyPassword != null) {
                            foreach (string S in strA_PrivateKeyPassword) Console.WriteLine(S);
                        }
                        break;
                    case "GetKeySerialNumber":
                        // With exactly one value, it echoes the company name after ToWide and then
                        // prints the lookup result. Any other count prints the two usage lines
                        // instead.
                        if (args.Length == 2) {
                            Console.WriteLine("会社名:{0}", VALMEVIO.class_GalveVia_Aggregate.ToWide(args[1]));
                            Console.WriteLine("Result:{0}", class_RSMail_DLL_Declare.GetKeySerialNumber(args[1], true));
                        } else {
                            VALMEVIO.class_Developer_LorviDor.DosFLDM("引数には 会社名 を選択して下さい。");
                            VALMEVIO.class_Developer_LorviDor.DosFLDM("日本語の会社名をキーにKEYMANAGEからシリアルナンバーを検索します。");
                        }
                        break;
                    case "set_p7":
                        // It needs exactly two values after the command, in the order shown by the
                        // echo labels: certificate password, then company name. Otherwise the case
                        // does nothing.
                        if (args.Length == 3) {
                            // Console.Clear throws an IOException when output is redirected, and
                            // Main then reports it.
                            Console.Clear();
                            Console.WriteLine("PKCS7 CertPass : " + args[1]);
                            Console.WriteLine("PKCS7 CompName : " + args[2]);

                            // Directory setup is checked again here. Unlike the check before the
                            // switch, a failure prints a registry error, and the return skips the
                            // End line.
                            if (!ValdaLor.class_Share.bol_SetCurrentDirectory()) {
                                Console.WriteLine("Registry access Error.");
                                return;
                            }
                            Console.WriteLine("RSMailImportPKCS7/Result:{0}", class_RSMail_DLL_Declare.RSMailImportPKCS7(args[1], args[2], true));
                        }
                        break;

                    case "set_p12":
                        // The argument order differs from set_p7: file path first, then password.
                        if (args.Length == 3) {
                            Console.Clear();
                            Console.WriteLine("PKCS12 FilePath : " + args[1]);
                            Console.WriteLine("PKCS12 CertPass : " + args[2]);

                            if (!ValdaLor.class_Share.bol_SetCurrentDirectory()) {
                                Console.WriteLine("Registry access Error.");
                                return;
                            }
                            Console.WriteLine("RSMailImportPKCS12/Result:{0}", class_RSMail_DLL_Declare.RSMailImportPKCS12(args[1], args[2]));
                        }
                        break;
                    case "RSMailDecryptPasswd":
                        if (args.Length == 2) Console.WriteLine(ValdaLor.class_RSMail_DLL_Declare.RSMailDecryptPasswd(args[1]));
                        break;
                    case "rsmailtest":
                        ValdaLor.class_RSMail_DLL_Declare.動作検証();
                        break;
                    case "cinetMailReceiveAndSave":
                        ValdaLor.class_RSMail_DLL_Declare.cinetMailReceiveAndSave();
                        break;
                    case "cinetFunc":
                        ValdaLor.class_RSMail_DLL_Declare.cinetFunc(-1);
                        break;
                    case "frm_PrivateCertImport":
                        // The using block disposes the form after ShowDialog returns, because a
                        // form shown modally is not disposed when it closes.
                        using (ValdaLor.frm.frm_PrivateCertImport FPCI = new ValdaLor.frm.frm_PrivateCertImport()) {
                            FPCI.ShowDialog();
                        }
                        break;
                    case "2170001_SetRegAndEnv":
                        break;
                    case "2170001_SetFiles_CreateDelete":
                        break;
                    case "2170001_SetDB":
                        break;
                    case "GENPON":
                        class_Share.fn_GENPON_output_ALL();
                        break;
                    case "ssp_adduser":
                        // Visual styles and the text rendering default must be set before the
                        // first window is created. Run then blocks until the form closes, and only
                        // after that is End printed.
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        Application.Run(new frm_ssp_adduser());
                        break;
                    case "kill":
                        {
                            class_Share.fn_KILL_JalleLioAPP();
                        }
                        break;
                    case "DeleteHardEDI":
                        class_Share.DeleteHardEDI();
                        break;
                    case "MoveFileDataComplete_CreateFile":
                        class_Share.fn_MoveFileDataComplete_CreateFile();
                        break;
                    case "kill_all":
                        class_Share.fn_KILL_ALL_JalleLioAPP();
                        break;
                    case "rerun_TaskApp":
                        class_Share.fn_rerun_TaskApp();
                        break;
                    case "set_ini":
                        class_Share.fn_set_ini();
                        break;
                    case "fn_set_ini_mail":
                        class_Share.fn_set_ini_mail();
                        break;
                    case "insert_NendM":
                        Console.WriteLine();
                        // Two values after the command call bol_Insert_NendoM with 4 as its third
                        // argument, while three values pass the third one through. So
                        // "insert_NendM A B" behaves like "insert_NendM A B 4". Any other count
                        // prints only the blank line.
                        if (args.Length == 3) Console.WriteLine(class_Share.bol_Insert_NendoM(VALMEVIO.class_GalveVia_Aggregate.int_Parse(args[1]), VALMEVIO.class_GalveVia_Aggregate.int_Parse(args[2]), 4));
                        if (args.Length == 4) Console.WriteLine(class_Share.bol_Insert_NendoM(VALMEVIO.class_GalveVia_Aggregate.int_Parse(args[1]), VALMEVIO.class_GalveVia_Aggregate.int_Parse(args[2]), VALMEVIO.class_GalveVia_Aggregate.int_Parse(args[3])));
                        break;
                    case "set_shortcut": {
                            // The separator brackets each of the three shortcut calls so their
                            // output can be told apart. The _p, _s and _d variants below each run
                            // one call without separators.
                            string SPARETOR = "*************************************************";
                            Console.WriteLine(SPARETOR);
                            class_Share.fn_set_shortcut_ProgramFolder();
                            Console.WriteLine(SPARETOR);
                            class_Share.fn_set_shortcut_Startup();
                            Console.WriteLine(SPARETOR);
                            class_Share.fn_set_shortcut_Desktop();
                            Console.WriteLine(SPARETOR);
                        }
                        break;
                    case "set_shortcut_p": {
                            class_Share.fn_set_shortcut_ProgramFolder();
                        }
                        break;
                    case "set_shortcut_s": {
                            class_Share.fn_set_shortcut_Startup();
                        }
                        break;
                    case "set_shortcut_d": {
                            class_Share.fn_set_shortcut_Desktop();
                        }
                        break;
                    case "backup":
                        // A new class_SQL is built on the local connection string for each call.
                        // The single argument goes to bol_BackUp, and its result is printed.
                        // Restore follows the same pattern.
                        if (args.Length == 2) Console.WriteLine(
                            "Backup : " + new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString).bol_BackUp(args[1]));
                        break;
                    case "restore":
                        if (args.Length == 2) Console.WriteLine(
                            "Restore : " + new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString).bol_Restore(args[1]));
                        break;
                    case "get_settings":
                        if (args.Length == 2) VALMEVIO.class_GalveVia_Aggregate.Output_SettingsFile(args[1]);
                        break;
                    case "service_run":
                        {
                            ValdaLor.class_ServiceRun_XmlArgs c = new ValdaLor.class_ServiceRun_XmlArgs();
                            // args[1] is deserialized into c, whose DisplayName and ServiceName
                            // then select the service.
                            VALMEVIO.class_sXML.fn_Deserialize(args[1], ref c);

                            System.ServiceProcess.ServiceController[] Array_scController = System.ServiceProcess.ServiceController.GetServices(Environment.MachineName);
                            for (int ecnt = 0; ecnt < Array_scController.Length; ecnt++) {
                                System.ServiceProcess.ServiceController scController = Array_scController[ecnt];
                                // Both the display name and the service name must match. Only the
                                // first match is started, and Start does not wait, so the service
                                // may still be starting when End prints.
                                if (scController.DisplayName == c.DisplayName && scController.ServiceName == c.ServiceName) {
                                    scController.Start();
                                    break;
                                }
                            }
                        }
                        break;
                    case "global_ip":
                        {
                            ValdaLor.class_GlobalIP_XmlArgs c = new ValdaLor.class_GlobalIP_XmlArgs();
                            VALMEVIO.class_sXML.fn_Deserialize(args[1], ref c);

                            // This case uses the cloud connection string, unlike backup and
                            // restore. Insert_Update is called for two named values before
                            // Insert_Update_from targets t_run_log with a run_log_id condition
                            // built from the XML, and only that last result is printed.
                            VALMEVIO.class_SQL clsSQL = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Cloud_JalleLio_ConnectionString);
                            clsSQL.Insert_Update("global_ip", VALMEVIO.class_InformationGet.p_str_Get_WAN_IP, System.Data.SqlDbType.NVarChar);
                            clsSQL.Insert_Update("global_ip_host_name", VALMEVIO.class_InformationGet.str_Get_WAN_IP_HostName, System.Data.SqlDbType.NVarChar);
                            Console.WriteLine("\r\nResult : " + clsSQL.Insert_Update_from("t_run_log", "run_log_id = " + c.p_lng_run_log_id, true));
                        }
                        break;
                    case "attach_replace":
                        {
                            VALMEVIO.class_SQL clsSQL = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);
                            clsSQL.bol_SQL("update 添付技術資料情報 set 送信前対象パス =  REPLACE(送信前対象パス, 'C:\\JalleLio', 'C:\\JalleLio')");
                        }
                        break;

                    default:
                        // Unknown commands print this message and then still reach the End line.
                        Console.WriteLine("認識しません。");
                        break;
                }
                // End is printed after every case that does not return early, including the cases
                // with empty bodies.
                Console.WriteLine("\r\nEnd.");
            }
        }

    }


}
