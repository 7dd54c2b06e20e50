/*
 * Wraps a native CryptCtrl component so that each public static call builds a fresh instance,
 * initializes it against a temporary working directory, runs one operation and disposes it. Every
 * call goes through UseCryptCtrl.Execute, which catches any exception, including access
 * violations, and returns a default supplied by the caller. The Get methods pass the returned
 * object to CryptObjectExecute, which reads its getters through late binding and writes each value
 * to the HardEDI log. GENPON_ClearFile_ALL_Export separately dumps the clear-signature images of
 * every row of a database table into a timestamped folder.
 */
using System;
using System.Linq;
using System.Text;



using System.IO;
using System.Web;
using System.Reflection;

using System.Runtime.ExceptionServices;

using VALMEVIO;
using ValdaLor;

namespace JalleLioContract
{
    public  class class_CLContract
    {

        /// <summary>
        /// Scopes one CryptCtrl instance: the constructor creates the work directory and calls
        /// Init, and Dispose drops the instance and, by default, removes that directory.
        /// </summary>
        private class UseCryptCtrl : IDisposable
        {
            private string tempDir = "";
            /// <summary>
            /// Copied from the constructor argument, which defaults to true, so the directory is
            /// deleted unless the caller passes false.
            /// </summary>
            private bool cls_bol_tempDirDelete = false;
            public CLCONTRACTLib.CryptCtrl _CryptCtrl;


            //ここから始まり
            public UseCryptCtrl(bool bol_tempDirDelete = true)
            {
                cls_bol_tempDirDelete = bol_tempDirDelete;

                // 設定
                tempDir = ValdaLor.class_Path_And_Name.Dir.CreateHardEDI();

                _CryptCtrl = new CLCONTRACTLib.CryptCtrl();
                // Init receives the install path, the new temp directory and the Etrade directory,
                // and must run before any other CryptCtrl method is used.
                _CryptCtrl.Init(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath, tempDir, ValdaLor.class_Path_And_Name.Dir.Etrade);
            }

            #region IDisposable メンバー

            /// <summary>
            /// Guards Dispose so that a second call does nothing.
            /// </summary>
            bool disposedValue = false;        // 重複する呼び出しを検出するには
            protected virtual void Dispose(bool disposing)
            {
                if (!this.disposedValue)
                {
                    if (disposing)
                    {
                        // Only the managed reference is cleared here; nothing else is done to the
                        // object in this code.
                        _CryptCtrl = null;

                        if (cls_bol_tempDirDelete) VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(tempDir, false, true, false);
                    }
                }
                // Set outside the disposing branch, so even Dispose(false) marks the instance as
                // finished.
                this.disposedValue = true;
            }
            // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
            public void Dispose()
            {
                // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool Removing) に記述します。
                Dispose(true);
            }
            #endregion
            /// <summary>
            /// The attribute lets an AccessViolationException raised in native code reach the catch
            /// below instead of ending the process on .NET Framework. Any failure yields Default;
            /// for example CheckData passes -1, so a crash gives -1, which is not 0, and the method
            /// returns false.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            public T Execute<T>(dl_T_CryptCtrl<T> a, T Default)
            {
                try
                {
                    return a();
                }
                catch (AccessViolationException ex)
                {
                    // This is the delegate's own method name; for a lambda it is a generated name,
                    // not the public method that called Execute.
                    string methodName = a.GetMethodInfo().Name;
                    Console.WriteLine("【AccessViolationException】");
                    Console.WriteLine("Exception! ({0})", ex.HResult);
                    Console.WriteLine(" *** ERROR:{0} ***", methodName);
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                    return Default;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Exception! ({0})", ex.HResult);
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                    // ErrorMes is queried in its own try so that a failure there cannot stop
                    // Default from being returned.
                    try
                    {
                        Console.WriteLine("_CryptCtrl.ErrorMes():{0}", _CryptCtrl.ErrorMes());
                    }
                    catch { }
                    return Default;
                }
            }
        }
        /// <summary>
        /// Parameterless delegate whose result Execute returns or replaces with the default.
        /// </summary>
        private delegate T dl_T_CryptCtrl<T>();

        /// <summary>
        /// Each getter is called through dynamic binding in the order written. If any getter
        /// throws, the later ones, Terminate included, are skipped and the exception is printed.
        /// The caller parameter is filled in with the calling method's name.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static void CryptObjectExecute(dynamic v, [System.Runtime.CompilerServices.CallerMemberName] string caller = null)
        {
            try
            {
                class_HardEDI write_EDI = new class_HardEDI();
                write_EDI.Write("MethodInfo={0}", args: caller);
                write_EDI.Write("get_info={0}", args: v.get_info());
                write_EDI.Write("get_data={0}", args: v.get_data());
                write_EDI.Write("get_header={0}", args: v.get_header());

                write_EDI.Write("get_recvdate={0}", args: v.get_recvdate());
                write_EDI.Write("get_writedate={0}", args: v.get_writedate());


                write_EDI.Write("get_outputdate={0}", args: v.get_outputdate());
                write_EDI.Write("get_fromaddress={0}", args: v.get_fromaddress());
                write_EDI.Write("get_toaddress={0}", args: v.get_toaddress());
                write_EDI.Write("get_createdate={0}", args: v.get_createdate());
                write_EDI.Write("get_bpid={0}", args: v.get_bpid());
                write_EDI.Write("get_sender={0}", args: v.get_sender());
                write_EDI.Write("get_receiver={0}", args: v.get_receiver());
                write_EDI.Write("get_tecfolder={0}", args: v.get_tecfolder());
                write_EDI.Write("get_clearfile ={0}", args: v.get_clearfile());
                // Terminate is called last, after all values have been read.
                write_EDI.Write("Terminate={0}", args: v.Terminate());
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception! ({0})", ex.HResult);
                Console.WriteLine(ex.Message);
                Console.WriteLine(ex.StackTrace);
            }
        }
        #region CryptCtrl From 送信中継サーバー接続系業務共通ＤＬＬ
        /// <summary>
        /// Returns true only when CryptCtrl returns 0; any other code, or an exception, gives
        /// false.
        /// </summary>
        public static bool CheckData(string Target) //送受信拡張子作成前に行う処理
        {
            using (var v = new UseCryptCtrl())
            {
                return v.Execute(() => { return v._CryptCtrl.CheckData(Target); }, -1) == 0;
            }
        }
        public static void GetCIDataFromClearFile(string Target)
        {
            using (var v = new UseCryptCtrl())
            {
                // If the call fails, the result is null and the dump is skipped.
                var x = v.Execute(() => v._CryptCtrl.GetCIDataFromClearFile(Target), null);
                if (x != null)
                {
                    CryptObjectExecute(x);
                }
            }
        }
        /// <summary>
        /// The bytes are passed to GetCIDataFromInterFile and only the clear-file text is returned;
        /// the result is null on any exception.
        /// </summary>
        public static string GetCIDataFromClearFile(byte[] Target)//テキスト返し  byte[]で
        {
            using (var v = new UseCryptCtrl())
            {
                return v.Execute<string>(() =>
                {
                    dynamic x = v._CryptCtrl.GetCIDataFromInterFile(Target);
                    return x.get_clearfile();
                }, null);
            }
        }

        public static byte[] get_clearfile_FromInterFile(string FilePath)
        {
            try
            {
                using (StreamReader getFile = new StreamReader(FilePath))
                {
                    // Each doubled line break is collapsed once: "a\r\n\r\nb" becomes "a\r\nb",
                    // and "\n\n\n" becomes "\n\n", because Replace does not rescan its output.
                    string _TEXT = getFile.ReadToEnd().Replace("\r\n\r\n", "\r\n").Replace("\r\r", "\r").Replace("\n\n", "\n");
                    using (UseCryptCtrl v = new UseCryptCtrl())
                    {
                        string Result = v.Execute<string>(() =>
                        {
                            dynamic x = v._CryptCtrl.GetCIDataFromInterFile(System.Text.Encoding.UTF8.GetBytes(_TEXT));
                            return x.get_clearfile();
                        }, null);
                        // If extraction failed, Result is null and GetBytes throws, so the outer
                        // catch returns null both for read errors and for extraction errors.
                        return System.Text.Encoding.UTF8.GetBytes(Result);
                    }
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Same 0-means-success check, applied to an exp file.
        /// </summary>
        public static bool CheckDataExpFile(string Target)
        {
            using (var v = new UseCryptCtrl())
            {
                return v.Execute(() => { return v._CryptCtrl.CheckDataExpFile(Target); }, -1) == 0;
            }
        }
        public static void GetCIDataFromExpFile(string Target)
        {
            using (var v = new UseCryptCtrl())
            {
                var x = v.Execute(() => v._CryptCtrl.GetCIDataFromExpFile(Target), null);
                if (x != null)
                {
                    CryptObjectExecute(x);
                }
            }
        }
        /// <summary>
        /// Same 0-means-success check, applied to an inter file.
        /// </summary>
        public static bool CheckDataInterFile(string Target)
        {
            using (var v = new UseCryptCtrl())
            {
                return v.Execute(() => { return v._CryptCtrl.CheckDataInterFile(Target); }, -1) == 0;
            }
        }
        public static void GetCIDataFromInterFile(string Target)
        {
            using (var v = new UseCryptCtrl())
            {
                var x = v.Execute(() => v._CryptCtrl.GetCIDataFromInterFile(Target), null);
                if (x != null)
                {
                    CryptObjectExecute(x);
                }
            }
        }
        #endregion
        /// <summary>
        /// 取り扱い注意です　(フォルダー指定を省略するとデスクトップエクスポートです）
        /// </summary>
        public static void GENPON_ClearFile_ALL_Export(string str_DirPath = null)
        {
            // With no folder given, the export goes to the desktop.
            if (str_DirPath == null)
            {
                str_DirPath = VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop;
            }

            // The timestamp runs down to milliseconds, so each run writes to its own new folder.
            string div_path = Path.Combine(str_DirPath, "GENPON_ClearFile_ALL_Export_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(div_path);


            VALMEVIO.class_SQL a_Class_SQL = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);
            // Loads every row of the 原本 table into memory at once.
            System.Data.DataTable dt = a_Class_SQL.dttb_SQL_Select("select * from 原本");

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                try
                {
                    // Each file is named by its 原本ＩＤ with a .txt extension; rows whose image is
                    // DBNull fail the byte[] cast and are silently skipped.
                    string ffpn = div_path + "\\" + dr["原本ＩＤ"].ToString() + ".txt";
                    VALMEVIO.class_GalveVia_Aggregate.Save_byteA_To_BinaryFile((byte[])dr["クリア署名部ファイルイメージ"], ffpn);
                }
                catch (Exception)
                {
                }

            }
        }

    }
}
