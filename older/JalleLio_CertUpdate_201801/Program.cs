/*
 * Starts the Windows Forms message loop with visual styles on and runs frm_CertUpdate as its main
 * form.
 */
using System;
using System.Windows.Forms;

namespace JalleLio_CertUpdate_201801
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new frm_CertUpdate());
		}
	}
}
