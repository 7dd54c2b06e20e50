/*
 * Wraps a COM component created from a fixed CLSID: it initializes it with the install path, the
 * folder from CreateHardEDI and the Etrade directory, then checks the target file and passes the
 * result as text to DosFLDM.
 */
using System;
using System.Runtime.InteropServices;

using GalveVia;
using ValdaLor;

//クリアリング１１依存用のラッパー
namespace JalleLioContract
{
	public static partial class class_CLContract
	{
		//[コンパイラにスタック破損について通知します] 
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public static void CheckDataExpFile(string Target)
        {
            // Init must run before CheckDataExpFile on the same instance.
            try
            {
                //ライレス用のハードegini移行ファルダ参照
                string EDIFolder_Raires = class_Path_And_Name.Dir.CreateHardEDI();


                // いろんな処理
                var FilMCont = (CLCONTRACTLib.CryptCtrl)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("B334A80E-E2CC-11D5-9B41-00004C97C718")));

                //開始処理前チェック
                //ライレス用のハードegini移行ファルダ参照
                FilMCont.Init(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, EDIFolder_Raires, class_Path_And_Name.Dir.Etrade);                


                class_Developer_LorviDor.DosFLDM(FilMCont.CheckDataExpFile(Target).ToString(), 253, "CheckDataExpFile");
            }
            catch (Exception e)
            {
                //エラー
                Console.WriteLine("Exception! ({0})", e.HResult);
                // Failures only reach the console, so callers get no sign of them; the attribute
                // above also lets corrupted-state exceptions land here.
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }


            return;

        }
        


    }
}
