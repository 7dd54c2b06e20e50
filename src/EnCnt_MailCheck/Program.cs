/*
 * Runs as a single-instance tray program that checks a POP3 mailbox on a timer and, when messages
 * arrive from senders not matching any MComp<n> Address, shows their count in the tray and mails a
 * summary by SMTP. Main takes a named mutex without waiting and exits if it is already held;
 * otherwise it builds ResidentTest, whose constructor sets up the tray icon and menu, reads
 * MailCheck.ini, starts the timer and runs a first check. Each check downloads every message into
 * the static msgList and mailCnt. NotificationEmail reads those two fields together with the ini
 * loaded by the check, so it can only run after a check has filled them. It labels known subject
 * codes, leaves out lines already recorded in MailSetting.ini, mails the new ones, and records
 * what it saw. IniFile reads and writes INI values through the Win32 profile-string functions.
 */
using EnCnt_MailCheck;
using MailKit;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using VALMEVIO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using static VALMEVIO.class_GalveVia_Aggregate;


namespace EnCnt_MailCheck
{
    static class Program
    {
        public const int TRUE = 1;
        public const int FALSE = 0;

        /// <summary>
        /// These are prefixes of INI section names; a number from 1 to 999 is appended, as in
        /// "MComp1" or "OComp12", and each section's Address key is compared with message senders.
        /// </summary>
        public const string SEC_JISHA_HEAD = "MComp";
        public const string SEC_TASYA_HEAD = "OComp";
        static string ToStr(object obj) => VALMEVIO.class_GalveVia_Aggregate.ToStr(obj);
        public static String msg;

        /// <summary>
        /// icon is the only tray icon ever made visible; icon1, icon2 and icon3 just hold the idle,
        /// new-mail and checking images, which are copied into icon.
        /// </summary>
        public static NotifyIcon icon;
        public static NotifyIcon icon1;
        public static NotifyIcon icon2;
        public static NotifyIcon icon3;

        /// <summary>
        /// OnCheck fills msgList and mailCnt, and NotificationEmail reads them; after a complete
        /// download mailCnt equals msgList.Count.
        /// </summary>
        public static List<MimeKit.MimeMessage> msgList;
        public static Pop3Client client;

        /// <summary>
        /// Each form field stays null until its window is first opened, and the handlers replace an
        /// instance once it has been disposed.
        /// </summary>
        public static frm_MailCheck frm_mail = null;
        public static frm_Settings frm_setting = null;
        public static frm_MailSettings frm_MailSettings = null;
        public static int mailCnt;
        public static int Port;
        /// <summary>
        /// ini points at MailCheck.ini and is reassigned on every check or settings reload; ini2
        /// points at MailSetting.ini and is opened by NotificationEmail.
        /// </summary>
        public static IniFile ini;
        public static IniFile ini2;
        /// <summary>
        /// A popUp value of "ON" makes OnCheck open the mail list after a check that finds new
        /// mail; Server and Port are the POP3 endpoint read from section MComp1.
        /// </summary>
        public static string popUp = null;
        public static string Server = null;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so every scheduled check runs on
        /// that thread as well.
        /// </summary>
        public static System.Windows.Forms.Timer form_timer;
        /// <summary>
        /// This form is never shown; constructing it creates the tray icon and its handlers, and
        /// Main then runs the message loop without any main form.
        /// </summary>
        private class ResidentTest : Form
        {
            public ResidentTest()
            {
                ShowInTaskbar = false;

                icon = new NotifyIcon();
                icon1 = new NotifyIcon();
                icon2 = new NotifyIcon();
                icon3 = new NotifyIcon();

                if (File.Exists(@"C:\JalleLio\EnCnt_MailCheck.ico"))
                {
                    icon1.Icon = new Icon(@"C:\JalleLio\EnCnt_MailCheck.ico");
                    icon2.Icon = new Icon(@"C:\JalleLio\Get.ico");
                    icon3.Icon = new Icon(@"C:\JalleLio\Receive.ico");
                }
                else
                {
                    icon1.Icon = new Icon(@"C:\JalleLio\EnCnt_MailCheck.ico");
                    icon2.Icon = new Icon(@"C:\JalleLio\Get.ico");
                    icon3.Icon = new Icon(@"C:\JalleLio\Receive.ico");
                }
                // The visible icon starts with the idle image; OnCheck swaps it for the checking
                // image and then the new-mail image by copying Icon references.
                icon.Icon = icon1.Icon;
                icon.BalloonTipText = "JalleLio新着ﾒｰﾙ\r\n「メールは届いていません。」";
                icon.DoubleClick += new System.EventHandler(Start_Click);

                // The right-click menu for the tray icon, where each item calls one handler below;
                // a double-click on the icon opens the mail list like the second item.
                ContextMenuStrip menu = new ContextMenuStrip();

                ToolStripMenuItem checkitem = new ToolStripMenuItem();
                ToolStripMenuItem openitem = new ToolStripMenuItem();
                ToolStripMenuItem settingitem = new ToolStripMenuItem();
                ToolStripMenuItem appitem = new ToolStripMenuItem();
                ToolStripMenuItem appitem2 = new ToolStripMenuItem();
                ToolStripMenuItem closeitem = new ToolStripMenuItem();

                checkitem.Text = "今すぐチェック(&C)";
                checkitem.ShortcutKeys = Keys.C | Keys.Alt;
                checkitem.ShowShortcutKeys = false;
                checkitem.Click += new System.EventHandler(Check_Now);
                menu.Items.Add(checkitem);

                openitem.Text = "&メール一覧の表示(&D)";
                openitem.ShortcutKeys = Keys.D | Keys.Alt;
                openitem.ShowShortcutKeys = false;
                openitem.Click += new System.EventHandler(Start_Click);
                menu.Items.Add(openitem);

                settingitem.Text = "設定(&S)";       
                settingitem.ShortcutKeys = Keys.S | Keys.Alt;
                settingitem.ShowShortcutKeys = false;
                settingitem.Click += new System.EventHandler(Start_Settings);
                menu.Items.Add(settingitem);

                appitem.Text = "JalleLioを起動(&E)";
                appitem.ShortcutKeys = Keys.E | Keys.Alt;
                appitem.ShowShortcutKeys = false;
                appitem.Click += new System.EventHandler(Start_JalleLio);
                menu.Items.Add(appitem);

                appitem2.Text = "お知らせメール設定(&F)";
                appitem2.ShortcutKeys = Keys.F | Keys.Alt;
                appitem2.ShowShortcutKeys = false;
                appitem2.Click += new System.EventHandler(Start_MailSetting);
                menu.Items.Add(appitem2);

                closeitem.Text = "終了(&X)";
                closeitem.ShortcutKeys = Keys.X | Keys.Alt;
                closeitem.ShowShortcutKeys = false;
                closeitem.Click += new System.EventHandler(Close_Click);
                menu.Items.Add(closeitem);

                icon.ContextMenuStrip = menu;
                // Setting Visible puts the icon in the notification area, and Close_Click clears
                // it again before exiting.
                icon.Visible = true;

                string defini = "";
                if (File.Exists(@"C:\JalleLio\MailCheck.ini"))
                {
                    defini = @"C:\JalleLio\MailCheck.ini";
                }
                else
                {
                    defini = @"C:\JalleLio\MailCheck.ini";
                }

                ini = new IniFile(defini);

                string defInterval = ini["MailCheck", "Timer"];
                string ExInterval = ini["MailCheck", "Interval"];

                // When the Interval key is empty, a default of 3000 is written through class_ini;
                // the timer itself is driven by the Timer key, which start() reads.
                if (ExInterval.Equals("") || ExInterval.Equals(null))
                {
                    class_ini defIni = new class_ini(defini, "MailCheck");
                    defIni.fn_setValue("Interval", 3000);
                }

                popUp = ini["MailCheck", "PopUp"];
                Server = ini["MComp1", "PopServer"];
                // TryParse leaves Port at 0 when the value is missing or not numeric; start()
                // parses the same value again strictly.
                int.TryParse(ini["MComp1", "Port"], out Port);

                // start() runs before the first check. If Port or Timer does not parse, start()
                // shows a settings error and creates no timer, yet OnCheck below still runs once.
                start();
                OnCheck();
            }

            /// <summary>
            /// Reloads MailCheck.ini, so changes made to the file since startup apply to this
            /// check, then checks at once; the timer interval is not touched.
            /// </summary>
            private void Check_Now(object sender, EventArgs e)
            {
                string defini = "";
                if (File.Exists(@"C:\JalleLio\MailCheck.ini"))
                {
                    defini = @"C:\JalleLio\MailCheck.ini";
                }
                else
                {
                    defini = @"C:\JalleLio\MailCheck.ini";
                }

                ini = new IniFile(defini);

                string defInterval = ini["MailCheck", "Timer"];
                string ExInterval = ini["MailCheck", "Interval"];

                if (ExInterval.Equals("") || ExInterval.Equals(null))
                {
                    class_ini defIni = new class_ini(defini, "MailCheck");
                    defIni.fn_setValue("Interval", 3000);
                }

                popUp = ini["MailCheck", "PopUp"];
                Server = ini["MComp1", "PopServer"];
                int.TryParse(ini["MComp1", "Port"], out Port);

                OnCheck();
            }
            /// <summary>
            /// Creates the mail list and opens it modally when it is missing or disposed; an
            /// existing live instance is simply made visible.
            /// </summary>
            private void Start_Click(object sender, EventArgs e)
            {
                if (frm_mail == null || frm_mail.IsDisposed)
                {
                    frm_mail = new frm_MailCheck();
                    frm_mail.ShowDialog();
                }
                else
                {
                    if (frm_mail != null)
                    {
                        if (frm_mail.IsDisposed != true)
                        {
                            if (frm_mail.Visible != true)
                            {
                                frm_mail.Visible = true;
                            }
                        }
                        else
                        {
                            frm_mail.ShowDialog();
                        }
                    }
                }
            }

            /// <summary>
            /// Opens a new settings dialog only when none exists or the previous one has been
            /// disposed; a live instance is left as it is.
            /// </summary>
            private void Start_Settings(object sender, EventArgs e)
            {
                if (frm_setting == null)
                {
                    frm_setting = new frm_Settings();
                    frm_setting.ShowDialog();
                }
                else
                {
                    if (frm_setting.IsDisposed)
                    {
                        frm_setting = new frm_Settings();
                        frm_setting.ShowDialog();
                    }
                }
            }

            /// <summary>
            /// Starts the launcher executable from the fixed install folder.
            /// </summary>
            private void Start_JalleLio(object sender, EventArgs e)
            {
                string str_LauncherPath = "";
                if (File.Exists(@"C:\JalleLio\SYVOTRO_M_LAUNCHER.exe"))
                {
                    str_LauncherPath = @"C:\JalleLio\SYVOTRO_M_LAUNCHER.exe";
                }
                else
                {
                    str_LauncherPath = @"C:\JalleLio\SYVOTRO_M_LAUNCHER.exe";
                }

                System.Diagnostics.Process.Start(str_LauncherPath);
            }

            /// <summary>
            /// Follows the same rule as Start_Settings: a new dialog is opened only when there is
            /// none or the previous one has been disposed.
            /// </summary>
            private void Start_MailSetting(object sender, EventArgs e)
            {
                if (frm_MailSettings == null)
                {
                    frm_MailSettings = new frm_MailSettings();
                    frm_MailSettings.ShowDialog();
                }
                else
                {
                    if (frm_MailSettings.IsDisposed)
                    {
                        frm_MailSettings = new frm_MailSettings();
                        frm_MailSettings.ShowDialog();
                    }
                }
            }


            /// <summary>
            /// Hiding the icon before Application.Exit ends the message loop; Main then returns
            /// from Application.Run and releases the mutex.
            /// </summary>
            private void Close_Click(object sender, EventArgs e)
            {
                icon.Visible = false;
                Application.Exit();
            }

            private void start()
            {
                try
                {
                    string defini = "";
                    if (File.Exists(@"C:\JalleLio\MailCheck.ini"))
                    {
                        defini = @"C:\JalleLio\MailCheck.ini";
                    }
                    else
                    {
                        defini = @"C:\JalleLio\MailCheck.ini";
                    }

                    ini = new IniFile(defini);

                    string defInterval = ini["MailCheck", "Timer"];
                    string ExInterval = ini["MailCheck", "Interval"];

                    if (ExInterval.Equals("") || ExInterval.Equals(null))
                    {
                        class_ini defIni = new class_ini(defini, "MailCheck");
                        defIni.fn_setValue("Interval", 3000);
                    }

                    popUp = ini["MailCheck", "PopUp"];
                    Server = ini["MComp1", "PopServer"];
                    Port = int.Parse(ini["MComp1", "Port"]);

                    // Timer is given in minutes; for example, Timer=5 gives 5 × 60000 = 300000 ms
                    // between checks.
                    int interval = int.Parse(defInterval);
                    interval = interval * 60000;
                    // A new timer is created on each call, and start() is called only from the
                    // constructor.
                    form_timer = new System.Windows.Forms.Timer();
                    form_timer.Tick += new System.EventHandler(TimerEventProcessor);
                    form_timer.Interval = interval;
                    form_timer.Start();

                }
                catch (Exception e) when (e is IOException || e is FormatException)
                {
                    // Only IO and format errors are reported here; after a failed parse no timer
                    // exists, so later checks happen only from the menu.
                    MessageBox.Show("設定ファイルが無効です", "",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }

            }

            private void TimerEventProcessor(Object myObject,
                                            EventArgs myEventArgs)
            {
                // Each tick runs one full check.
                OnCheck();
            }

            /// <summary>
            /// Connects to the POP3 server from section MComp1, downloads every message and counts
            /// those whose sender matches an MComp&lt;n&gt; Address. The remainder sets the icon,
            /// tooltip and balloon. When some remain, NotificationEmail is called and, with popUp
            /// ON, the mail list is reopened. Any failure shows one error box and leaves the icon
            /// showing the checking image set at the start.
            /// </summary>
            private void OnCheck()
            {
                try
                {
                    int MyMsgCnt = 0;
                    int mailCount = 0;
                    icon.Icon = icon3.Icon; 
                    icon.BalloonTipText = "JalleLioﾒｰﾙﾁｪｯｸ\r\n「メールチェック中です...」";
                    icon.ShowBalloonTip(3000);

                    // The stored Password value is passed through str_Decryption_S before it is
                    // used as the POP3 password.
                    NetworkCredential credential = new NetworkCredential(ini["MComp1", "Account"], ToStr(ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(ini["MComp1", "Password"])));
                
                    if (Server.Contains("gmail.com"))
                    {
                        credential = new NetworkCredential("recent:" + ini["MComp1", "Account"], ToStr(ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(ini["MComp1", "Password"])));
                    }

                    // client is the static field; the using block disposes it at the end, so the
                    // field is left holding a disposed client.
                    using (client = new Pop3Client())
                    {
                        string SSLvalue = ToStr(ini["MComp1", "SSLCheck"]);
                        if (SSLvalue == "1")
                        {
                            client.ServerCertificateValidationCallback = (s, c, h, none) => true;
                        }

                        CancellationTokenSource cancel = new CancellationTokenSource();

                        // PopSSL=1 uses TLS from the moment of connecting; any other value,
                        // including an empty one, connects without encryption.
                        string Ssl_Tls_Check = ToStr(ini["MComp1", "PopSSL"]);
                        if (Ssl_Tls_Check == "1")
                        {
                            client.Connect(Server, Port, MailKit.Security.SecureSocketOptions.SslOnConnect);
                        }
                        else
                        {
                            client.Connect(Server, Port, MailKit.Security.SecureSocketOptions.None);
                        }
                        // XOUTH2は最初にRemove
                        client.AuthenticationMechanisms.Remove("XOAUTH2");

                        // APOP認証処理
                        string AuthAPOP = ToStr(ini["Auth", "APOP"]);
                        // When APOP is 0 or missing, both the mechanism and the capability flag
                        // are cleared so that Authenticate does not attempt APOP.
                        if (AuthAPOP == "0"  || AuthAPOP == "")  // 接続先がAPOP非対応or 使わない時
                        {
                            client.AuthenticationMechanisms.Remove("APOP");

                            // APOPを削除した上で機能フラグからもAPOPを外す
                            client.Capabilities &= ~Pop3Capabilities.Apop;
                        }
                                                

                        client.Authenticate(credential, cancel.Token);

                        mailCnt = client.Count;

                        msgList = new List<MimeKit.MimeMessage>();
                        // Every message on the server is downloaded on each check, at indexes 0 to
                        // Count−1. Nothing is marked for deletion, so the same messages return on
                        // later checks and are filtered by the SentMail record in
                        // NotificationEmail.
                        for (int i = 0; i < client.Count; i++)
                        {
                            msgList.Add(client.GetMessage(i));
                        }

                        for (int i = 0; i < mailCnt; i++)
                        {
                            var mime = msgList[i];

                            // Compares the sender text with Address in MComp1 through MComp999; an
                            // absent section reads as an empty string and so never matches a
                            // non-empty sender.
                            for (int j = 1; j < 1000; j++)
                            {
                                if (mime.From.ToString() == ini[SEC_JISHA_HEAD + Convert.ToString(j), "Address"])
                                {
                                    MyMsgCnt++;
                                }
                            }
                        }

                        // The remainder is mailCnt − MyMsgCnt; for example, with 5 messages
                        // downloaded and 2 from MComp addresses, "3通" is shown and
                        // NotificationEmail is called.
                        if (client.Count < 1 || mailCnt - MyMsgCnt == 0)
                        {
                            icon.Icon = icon1.Icon;
                            icon.Text = "JalleLio新着ﾒｰﾙ\r\n「メールは届いていません。」";
                            icon.BalloonTipText = "JalleLio新着ﾒｰﾙ\r\n「メールは届いていません。」";
                            // With no new mail, an unshown mail list form is prepared, so a later
                            // Start_Click shows it by setting Visible rather than by calling
                            // ShowDialog.
                            if (frm_mail == null)
                            {
                                frm_mail = new frm_MailCheck();
                            }
                            else if(frm_mail.IsDisposed)
                            {
                                frm_mail = new frm_MailCheck();
                            }
                        }
                        else
                        {
                            string str = $"JalleLio新着ﾒｰﾙﾁｪｯｸ\r\n「メールが{mailCnt - MyMsgCnt}通届いています」";
                            icon.Icon = icon2.Icon;
                            icon.Text = str;
                            icon.BalloonTipText = str;
                            NotificationEmail();
                        }
                        // The count is kept for the popup test below, which runs after the using
                        // block has disposed client.
                        mailCount = client.Count;
                        icon.ShowBalloonTip(5000);

                        client.Disconnect(true);

                    }

                    if (popUp == "ON")
                    {
                        // Any existing mail form is closed and replaced, so the list reflects this
                        // check; ShowDialog blocks OnCheck until the user closes the window.
                        if (mailCount - MyMsgCnt > 0)
                        {
                            if (frm_mail == null)
                            {
                                frm_mail = new frm_MailCheck();
                                frm_mail.Visible = false;
                                frm_mail.ShowDialog();
                            }
                            else if (frm_mail.IsDisposed)
                            {
                                frm_mail = new frm_MailCheck();
                                frm_mail.Visible = false;
                                frm_mail.ShowDialog();
                            }
                            else if (!frm_mail.IsDisposed)
                            {
                                if (frm_mail != null)
                                {
                                    frm_mail.Close();
                                    frm_mail.Dispose();
                                }
                                frm_mail = new frm_MailCheck();
                                frm_mail.Visible = false;
                                frm_mail.ShowDialog();
                            }

                        }
                    }
                }
                catch (Exception ee)
                {
                    // The message box appends the exception text, including errors rethrown by
                    // NotificationEmail.
                    MessageBox.Show("メールサーバーのログインに失敗しました" + ee.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        /// <summary>
        /// Builds one line for each downloaded message whose sender matches no MComp&lt;n&gt;
        /// Address and whose Subject is a known code; the line holds a label, the sender and the
        /// first 20 characters of the date. Lines not yet in the SentMail/SentMail value of
        /// MailSetting.ini are mailed to every valid MailTarget. After a send, SentMail is
        /// overwritten with all lines from this check, so entries drop out once their messages
        /// leave the server.
        /// </summary>
        public static void NotificationEmail()
        {         
            string defini = "";
            if (File.Exists(@"C:\JalleLio\MailCheck.ini"))
            {
                defini = @"C:\JalleLio\MailCheck.ini";
            }
            else
            {
                defini = @"C:\JalleLio\MailCheck.ini";
            }

            string defini2 = "";
            if (File.Exists(@"C:\JalleLio\MailSetting.ini"))
            {
                defini2 = @"C:\JalleLio\MailSetting.ini";
            }
            else
            {
                defini2 = @"C:\JalleLio\MailSetting.ini";
            }

            ini2 = new IniFile(defini2);
            string SndMessage = "";
            string NotifyMessage = "";
            string WriteMessage = "";

            for (int i = 0; i < mailCnt; i++)
            {
                var mime = msgList[i];

                // n stops at the first matching MComp section, so reaching 1000 means no section
                // matched; only those unmatched senders go on to get a line.
                int n = 1;
                for ( ; n < 1000; n++)
                {
                    if (mime.From.ToString() == ToStr(ini[SEC_JISHA_HEAD + Convert.ToString(n), "Address"]))
                    {
                        break;
                    }
                }
                if (n < 1000)
                {
                    continue;
                }

                // Subjects must match exactly; CINT9001 and any unlisted subject are skipped
                // without producing a line.
                if (mime.Subject == "CINT0305")
                {
                    SndMessage = "建築見積依頼";
                }
                else if (mime.Subject == "CINT0306")
                {
                    SndMessage = "建築見積回答";
                }
                else if (mime.Subject == "CINT0303")
                {
                    SndMessage = "設備見積依頼";
                }
                else if (mime.Subject == "CINT0304")
                {
                    SndMessage = "設備見積回答";
                }
                else if (mime.Subject == "CINT0307")
                {
                    SndMessage = "設備機器見積依頼";
                }
                else if (mime.Subject == "CINT0308")
                {
                    SndMessage = "設備機器見積回答";
                }
                else if (mime.Subject == "CINT0301")
                {
                    SndMessage = "購買見積依頼";
                }
                else if (mime.Subject == "CINT0302")
                {
                    SndMessage = "購買見積回答";
                }
                else if (mime.Subject == "CINT0309")
                {
                    SndMessage = "見積不採用通知";
                }
                else if (mime.Subject == "CINT0502")
                {
                    SndMessage = "確定注文";
                }
                else if (mime.Subject == "CINT0506")
                {
                    SndMessage = "注文請け";
                }
                else if (mime.Subject == "CINT0503")
                {
                    SndMessage = "鑑部合意変更申込";
                }
                else if (mime.Subject == "CINT0507")
                {
                    SndMessage = "鑑部合意変更承諾";
                }
                else if (mime.Subject == "CINT0504")
                {
                    SndMessage = "合意解除申込";
                }
                else if (mime.Subject == "CINT0508")
                {
                    SndMessage = "合意解除承諾";
                }
                else if (mime.Subject == "CINT0505")
                {
                    SndMessage = "合意打切申込";
                }
                else if (mime.Subject == "CINT0509")
                {
                    SndMessage = "合意打切承諾";
                }
                else if (mime.Subject == "CINT0514")
                {
                    SndMessage = "一方的解除通知";
                }
                else if (mime.Subject == "CINT0515")
                {
                    SndMessage = "一方的打切通知";
                }
                else if (mime.Subject == "CINT0904")
                {
                    SndMessage = "出来高要請";
                }
                else if (mime.Subject == "CINT0902")
                {
                    SndMessage = "出来高報告";
                }
                else if (mime.Subject == "CINT0903")
                {
                    SndMessage = "出来高確認";
                }
                else if (mime.Subject == "CINT1104")
                {
                    SndMessage = "請求";
                }
                else if (mime.Subject == "CINT1108")
                {
                    SndMessage = "請求確認";
                }
                else if (mime.Subject == "CINT1204")
                {
                    SndMessage = "立替金報告";
                }
                else if (mime.Subject == "CINT1208")
                {
                    SndMessage = "立替金確認";
                }
                else if (mime.Subject == "CINT9001")
                {
                    continue;
                }
                else if (mime.Subject == "EDIT0002")
                {
                    SndMessage = "技術資料のみ";
                }
                else
                {
                    continue;
                }


                // The first 20 characters of the culture-formatted date identify the message
                // within the recorded lines.
                String date = mime.Date.ToString().Substring(0, 20);
                // Appends the Name from the OComp<n> section whose Address matches. The loop stops
                // at the first section with an empty Address and then shows only the raw sender,
                // so OComp sections must be numbered without gaps.
                for (int j = 1; j < 1000; j++)
                {
                    if (mime.From.ToString() == ToStr(ini[SEC_TASYA_HEAD + Convert.ToString(j), "Address"]))
                    {
                        SndMessage = SndMessage + "\t From:" + ToStr(ini[SEC_TASYA_HEAD + Convert.ToString(j), "Name"]) + " <" + mime.From.ToString() + ">";
                        break;
                    }
                    else if (ToStr(ini[SEC_TASYA_HEAD + Convert.ToString(j), "Address"]) == "")
                    {
                        SndMessage = SndMessage + "\t From:" + mime.From.ToString();
                        break;
                    }
                }
                // A line counts as already notified when its label, sender and trimmed date appear
                // anywhere in the recorded SentMail text.
                bool result = ToStr(ini2["SentMail", "SentMail"]).Contains(SndMessage + "\t 受信日時:" + date.TrimEnd());
                if (result == true)
                {
                }
                else
                {
                    // NotifyMessage collects only the new lines, separated by CRLF, while
                    // WriteMessage collects every line separated by tabs, which keeps the stored
                    // INI value on one line.
                    NotifyMessage = NotifyMessage + SndMessage + "\t 受信日時:" + date + "\r\n";
                }
                WriteMessage = WriteMessage + SndMessage + "\t 受信日時:" + date + "\t";
                

            }

            // When every line has already been recorded, nothing is sent and SentMail stays
            // unchanged.
            if (NotifyMessage != "")
            {
                
                try
                {
                    using (var clients = new SmtpClient())
                    {
                        bool chk = false;
                        // Sending requires at least one of Target1 to Target10 to hold a valid
                        // address; otherwise nothing is sent and SentMail is not updated.
                        for (int j = 1; j < 11; j++)
                        {
                            if (IsValidMailAddress(ToStr(ini2["MailTarget", "Target" + Convert.ToString(j)])))
                            {
                                chk = true;
                            }
                        }

                        if (chk == true)
                        {
                            // The timeout is in milliseconds, so 30000 means 30 seconds for each
                            // SMTP operation.
                            clients.Timeout = 30000;

                            string SSLvalue = ToStr(ini["MComp1", "SSLCheck"]);
                            if (SSLvalue == "1")
                            {
                                clients.ServerCertificateValidationCallback = (s, c, h, none) => true;
                            }

                            // SmtpSSL=2 uses STARTTLS when the server offers it, 1 uses TLS from
                            // connect, and any other value uses no encryption. A non-numeric
                            // SmtpPort makes int.Parse throw, and the exception reaches OnCheck's
                            // error box.
                            string SSL_Check = ToStr(ini["MComp1", "SmtpSSL"]);
                            if (SSL_Check == "2")
                            {
                                clients.Connect(ToStr(ini["MComp1", "SmtpServer"]), int.Parse(ToStr(ini["MComp1", "SmtpPort"])), MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);
                            }
                            else if (SSL_Check == "1")
                            {
                                clients.Connect(ToStr(ini["MComp1", "SmtpServer"]), int.Parse(ToStr(ini["MComp1", "SmtpPort"])), MailKit.Security.SecureSocketOptions.SslOnConnect);
                            }
                            else
                            {
                                clients.Connect(ToStr(ini["MComp1", "SmtpServer"]), int.Parse(ToStr(ini["MComp1", "SmtpPort"])), MailKit.Security.SecureSocketOptions.None);
                            }

                            // PLAIN or CRAM-MD5 removes the other two of PLAIN, CRAM-MD5 and
                            // DIGEST-MD5; any other value leaves the list as the server offered
                            // it.
                            string Smtp_Algo = ToStr(ini["Auth", "VerifyAlgorithm"]);
                            if (Smtp_Algo == "PLAIN")
                            {
                                clients.AuthenticationMechanisms.Remove("CRAM-MD5");
                                clients.AuthenticationMechanisms.Remove("DIGEST-MD5");
                            }
                            else if (Smtp_Algo == "CRAM-MD5")
                            {
                                clients.AuthenticationMechanisms.Remove("PLAIN");
                                clients.AuthenticationMechanisms.Remove("DIGEST-MD5");
                            }

                            string SmtpIns_Check = ToStr(ini["MComp1", "SmtpAUTH"]);

                            // SmtpAUTH=0 skips the login, and any other value, including an empty
                            // one, logs in with the decrypted SmtpPassword.
                            if (SmtpIns_Check != "0")
                                clients.Authenticate(ToStr(ini["MComp1", "SmtpAccount"]), ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(ToStr(ini["MComp1", "SmtpPassword"])));
                            {
                                MimeMessage message = new MimeMessage();
                                // The sender is the MComp1 Address, with an empty display name.
                                message.From.Add(new MailboxAddress("", ToStr(ini["MComp1", "Address"])));
                                message.Subject = "CI-NET新着お知らせメール";
                                var plain = new TextPart("plain")
                                {
                                    Text = NotifyMessage
                                };
                                message.Body = plain;


                                // Uses the same validity test as the check above, so every target
                                // that passed it becomes a recipient.
                                for (int j = 1; j < 11; j++)
                                {
                                    if (IsValidMailAddress(ToStr(ini2["MailTarget", "Target" + Convert.ToString(j)])))
                                    {
                                        message.To.Add(new MailboxAddress("", ToStr(ini2["MailTarget", "Target" + Convert.ToString(j)])));
                                    }
                                }
                                clients.Send(message);
                                clients.Disconnect(true);
                                // SentMail is replaced only after Send returns, so a failed send
                                // leaves the same lines to be offered again at the next check.
                                class_ini SentMail = new class_ini(defini2, "SentMail");
                                SentMail.fn_setValue("SentMail", WriteMessage);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // The rethrow keeps the original exception, which OnCheck's catch then
                    // reports.
                    throw;
                }
            }
        }

        public static bool IsValidMailAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            try
            {
                var mail = new System.Net.Mail.MailAddress(address);
            }
            catch (System.FormatException)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// A timeout of 0 makes WaitOne return at once, so a second start finds the mutex held and
        /// exits. An abandoned mutex, left by an owner thread that ended without releasing it,
        /// counts as acquired.
        /// </summary>
        static void Main()
        {
            string mutexName = "EnCnt_MailCheck";
            const int TIMEOUT_MS = 0;

            Mutex myMutex = new Mutex(false, mutexName);
            bool hasHandle = false;
            try
            {
                try
                {
                    hasHandle = myMutex.WaitOne(TIMEOUT_MS, false);
                }
                catch (AbandonedMutexException)
                {
                    hasHandle = true;
                }
                if (!hasHandle)
                    return;
                else
                {
                    ResidentTest app = new ResidentTest();
                    // Run with no form keeps the message loop going until Close_Click calls
                    // Application.Exit; app itself is never shown.
                    Application.Run();
                }

            }
            finally
            {
                // The mutex is released only when this process owns it, since ReleaseMutex on a
                // mutex it does not own throws.
                if (hasHandle)
                    myMutex.ReleaseMutex();
                myMutex.Close();
            }

        }

        /// <summary>
        /// Binds one INI file path to the kernel32 profile-string functions. Reads use a
        /// 256-character buffer, so values longer than 255 characters come back truncated.
        /// </summary>
        public class IniFile
        {
            private string filePath;

            //INIファイル読み込み

            [DllImport("kernel32.dll")]
            private static extern int GetPrivateProfileString(string lpApplicationName,
                string lpKeyName, string lpDefault, StringBuilder lpReturnedstring,
                int nSize, string lpFileName);

            [DllImport("kernel32.dll")]
            private static extern int WritePrivateProfileString(string lpApplicationName,
                string lpKeyName, string lpstring, string lpFileName);

            public IniFile(string filePath)
            {
                this.filePath = filePath;
            }

            public string this[string section, string key]
            {
                get
                {
                    StringBuilder sb = new StringBuilder(256);
                    // A missing section or key returns the empty default, so this getter never
                    // returns null.
                    GetPrivateProfileString(section, key, string.Empty, sb, sb.Capacity, filePath);
                    return sb.ToString();
                }
                set
                {
                    // Under the Win32 rules for WritePrivateProfileString, assigning null deletes
                    // the key instead of writing a value.
                    WritePrivateProfileString(section, key, value, filePath);
                }
            }

            /// <summary>
            /// Behaves like the indexer, except that defaultvalue is returned when the section or
            /// key is missing.
            /// </summary>
            public string GetValue(string section, string key, string defaultvalue)
            {
                StringBuilder sbrtn = new StringBuilder(256);

                GetPrivateProfileString(section, key, defaultvalue, sbrtn, sbrtn.Capacity, filePath);
                return sbrtn.ToString();
            }
        }

    }
}
