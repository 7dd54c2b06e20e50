/*
 * Supplies one settings instance, made when the class is first used and returned by Default. The
 * class declares no settings of its own.
 */
namespace MailSendRecive.My
{
    // VB の My.Settings (My Project\Settings.settings) に当たるクラス。設定項目は無い
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed partial class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so it can be shared across threads.
        /// </summary>
        private static MySettings defaultInstance = (MySettings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings());

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
