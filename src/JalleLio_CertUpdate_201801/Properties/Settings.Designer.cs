namespace JalleLio_CertUpdate_201801.Properties
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("PASSWORD_PLACEHOLDER")]
		public string strC_Password
		{
			get
			{
				return ((string)(this["strC_Password"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("info@support.example")]
		public string strC_MailTo
		{
			get
			{
				return ((string)(this["strC_MailTo"]));
			}
		}

		// 自社の送信設定が使えない場合の代替送信の値 (App.config)
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string strC_SmtpServer
		{
			get
			{
				return ((string)(this["strC_SmtpServer"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public int intC_SmtpPort
		{
			get
			{
				return ((int)(this["intC_SmtpPort"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string strC_SmtpAccount
		{
			get
			{
				return ((string)(this["strC_SmtpAccount"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string strC_SmtpPassword
		{
			get
			{
				return ((string)(this["strC_SmtpPassword"]));
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public string strC_SmtpAddress
		{
			get
			{
				return ((string)(this["strC_SmtpAddress"]));
			}
		}
	}
}
