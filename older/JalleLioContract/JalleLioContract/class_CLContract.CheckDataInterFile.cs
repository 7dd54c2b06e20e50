/*
 * Runs a content check of an interface file through the CLCONTRACTLib CryptCtrl component, passes
 * the result as text to a developer output routine, and prints any exception to the console
 * instead of rethrowing it.
 */
using System;

namespace JalleLioContract
{
    //CLCONTRACTライブラリのクラス
    public static partial class class_CLContract
    {
        /// <summary>
        /// インターフェースファイル内容チェック
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public static void CheckDataInterFile(string Target)
        {
            // On .NET Framework, the HandleProcessCorruptedStateExceptions attribute lets this
            // catch also receive corrupted-state exceptions raised inside the component.
            try
            {
                // The directory returned here is passed to Init as its second argument.
                string tempDir = ValdaLor.class_Path_And_Name.Dir.CreateHardEDI();

                //CLCONTRACTライブラリにアタッチ
                CLCONTRACTLib.CryptCtrl classCryptCtrl = new CLCONTRACTLib.CryptCtrl();

                #region CLCONTRACTライブラリを生成
                //初期化
                classCryptCtrl.Init(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath, tempDir, ValdaLor.class_Path_And_Name.Dir.Etrade);
                #endregion CLCONTRACTライブラリを生成

                //チェック内容を出力する
                GalveVia.class_Developer_MuRaCaMi.DosFLDM(classCryptCtrl.CheckDataInterFile(Target).ToString());
            }
            catch (System.Exception ex) 
            {
                // 例外が発生したときに実行
                System.Console.WriteLine("Exception! ({0})", ex.HResult);
                // After logging, the method returns normally, so callers see no failure.
                System.Console.WriteLine(ex.Message);
                System.Console.WriteLine(ex.StackTrace);
            }
        }
    }
}
