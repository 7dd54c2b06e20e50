/*
 * Wraps MailKit SMTP and POP3 clients behind flat methods that return status as ref string codes
 * instead of throwing. To send, a caller logs in with SmtpLogin, calls SendMail any number of
 * times, and ends with SmtpLogout. To receive, it calls PopLogin, then RecvCount, then RecvMail or
 * RecvMailBuffer plus GetMailContents, and DelMail, and ends with PopLogOut. Each client lives in
 * a field that its login sets and its logout nulls, so a call made out of order fails on a null
 * client and returns that method's catch-all code. The last error, with the exception text, is
 * kept for GetErrorInfo, and the login's debug flag turns on two append-only log files.
 */
using MailKit.Net.Smtp;
using MailKit.Net.Pop3;
using MailKit;
using MailKit.Security;
using MimeKit;
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Text;
using System.Net;
using System.IO;

namespace MailSendRecive
{

    /// <summary>
    /// No COM class interface is generated for this type; its public methods take int flags and
    /// hand back results and status codes through ref parameters.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]

    public class MailSendRecive
    {
        /// <summary>
        /// Charset used for outgoing address names, subject and body, and for counting the bytes of
        /// a received message in RecvMailBuffer.
        /// </summary>
        private const string MailCharset = "ISO-2022-JP";
        private SmtpClient MailKitClientSmtp;
        private Pop3Client MailKitClientPop;
        /// <summary>
        /// Last error as read by GetErrorInfo: code, user-facing message and exception message;
        /// each mail operation clears all three on entry.
        /// </summary>
        private string errCode;
        private string errInfo;
        private string errDetail;

        /// <summary>
        /// Text of the message last fetched by RecvMailBuffer, handed out by GetMailContents;
        /// cleared at the start of each RecvMailBuffer, so a failed fetch leaves it empty.
        /// </summary>
        string gMailContents;

        /// <summary>
        /// Set from the debug flag of the most recent SmtpLogin or PopLogin and kept for every
        /// later call; DebugLog writes only while it is true.
        /// </summary>
        bool gDebug;
        /// <summary>
        /// Base name for both log files, fixed at construction with the day formatted as yyyyMMdd;
        /// DebugLog adds .log and the protocol logger adds _MAILKIT.log. The path is relative, so
        /// the files land in the current directory.
        /// </summary>
        string gDebugLogFile;
        /// <summary>
        /// MailKit protocol logger of whichever login ran last, typed as object and disposed by
        /// late binding in either logout; the SMTP and POP sides share this one field.
        /// </summary>
        object gLogger;

        /// <summary>
        /// Starts with empty error and buffer state and debugging off, so DebugLog writes nothing
        /// before a login.
        /// </summary>
        public MailSendRecive()
        {
            errCode = string.Empty;
            errInfo = string.Empty;
            errDetail = string.Empty;
            gMailContents = string.Empty;

            gDebug = false;
            gDebugLogFile = "MailSendReceive_" + Strings.Format(DateAndTime.Now, "yyyyMMdd");
            gLogger = null;
        }

        /// <summary>
        /// Stores the three values that GetErrorInfo reads back.
        /// </summary>
        private void SetErrorInfo(string strErrorCode, string strErrInfo, string strErrDetail)
        {
            errCode = strErrorCode;
            errInfo = strErrInfo;
            errDetail = strErrDetail;
        }

        /// <summary>
        /// Certificate check installed when nSSLCheckFlag is 0: it accepts any server certificate
        /// whatever the policy errors, so the TLS handshake goes ahead without validation.
        /// </summary>
        private bool OnRemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// Connects the SMTP client and authenticates if a user name is given. strSSLFlg picks the
        /// transport: 1 uses TLS from the first byte, 2 connects in plain text and then upgrades
        /// with STARTTLS, and any other value uses no TLS. strErrCode is 0 on success, 110 on a
        /// connect failure, 120 on an authentication failure and 199 on any other failure.
        /// </summary>
        public void SmtpLogin(string strServer, int strPort, int strSSLFlg, string strUser, string strPwd, string strAuthType, int nSSLCheckFlag, int nDebugFlag, ref string strErrCode, ref string strErrInfo)
        {
            try
            {

                // The flag is read before anything is logged so that this call's own log lines
                // follow the new setting; only 1 turns debugging on.
                if (nDebugFlag == 1)
                {
                    gDebug = true;
                }
                else
                {
                    gDebug = false;
                }

                // Outputs are reset first, so a success leaves code 0 and an empty message.
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("SmtpLogin", "Start", "");
                DebugLog("SmtpLogin", "Server", strServer);
                DebugLog("SmtpLogin", "PortNo", Conversions.ToString(strPort));
                DebugLog("SmtpLogin", "User", strUser);
                // Only a fixed mask is logged for the password.
                DebugLog("SmtpLogin", "Pwd", "********");
                DebugLog("SmtpLogin", "AuthType", strAuthType);

                // Clearing here means a later GetErrorInfo reflects only this call.
                SetErrorInfo(string.Empty, string.Empty, string.Empty);
                if (nSSLCheckFlag == 0)
                {
                    DebugLog("SmtpLogin", "SSLCheck OFF", "");
                }

                try
                {
                    if (gDebug)
                    {
                        // The protocol log is opened in append mode, so each later login on this
                        // instance adds to the same file.
                        gLogger = new MailKit.ProtocolLogger(gDebugLogFile + "_MAILKIT.log", true);
                        MailKitClientSmtp = new MailKit.Net.Smtp.SmtpClient((IProtocolLogger)gLogger);
                    }
                    else
                    {
                        gLogger = null;
                        MailKitClientSmtp = new MailKit.Net.Smtp.SmtpClient();
                    }

                    // The callback must be set before Connect, because the certificate is checked
                    // during the handshake that Connect performs.
                    if (nSSLCheckFlag == 0)
                    {
                        MailKitClientSmtp.ServerCertificateValidationCallback = OnRemoteCertificateValidationCallback;
                    }

                    if (strSSLFlg == 1)
                    {
                        DebugLog("SmtpLogin", "プロトコル", "SMTPS");
                        MailKitClientSmtp.Connect(strServer, strPort, SecureSocketOptions.SslOnConnect);
                    }
                    else if (strSSLFlg == 2)
                    {
                        DebugLog("SmtpLogin", "プロトコル", "STARTTLS");
                        MailKitClientSmtp.Connect(strServer, strPort, SecureSocketOptions.StartTls);
                    }
                    else
                    {
                        DebugLog("SmtpLogin", "プロトコル", "SMTP");
                        MailKitClientSmtp.Connect(strServer, strPort, SecureSocketOptions.None);
                    }
                }
                catch (Exception ex)
                {
                    strErrCode = "110";
                    strErrInfo = "サーバに接続できません。アドレスとポートを確認してください。";
                    SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                    DebugLog("SmtpLogin", "Err", strErrInfo);
                    DebugLog("SmtpLogin", "ErrInfo", ex.Message);
                    return;
                }

                // A null or empty user skips authentication, and the session stays
                // unauthenticated.
                if (!string.IsNullOrEmpty(strUser))
                {
                    try
                    {
                        DebugLog("SmtpLogin", "送信サーバ認証開始", "");
                        // The auth type match is exact and case-sensitive. For example, "plain"
                        // falls to the last branch, which lets MailKit choose among the mechanisms
                        // the server advertises.
                        if (strAuthType == "PLAIN")
                        {
                            DebugLog("SmtpLogin", "送信サーバ認証開始", "PLAIN認証指定");
                            MailKitClientSmtp.Authenticate(new SaslMechanismPlain(strUser, strPwd));
                        }
                        else if (strAuthType == "CRAM-MD5")
                        {
                            DebugLog("SmtpLogin", "送信サーバ認証開始", "CRAM-MD5認証指定");
                            MailKitClientSmtp.Authenticate(new SaslMechanismCramMd5(strUser, strPwd));
                        }
                        else
                        {
                            MailKitClientSmtp.Authenticate(strUser, strPwd);
                        }

                    }
                    catch (Exception ex)
                    {
                        strErrCode = "120";
                        strErrInfo = "認証に失敗しました。";
                        SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                        DebugLog("SmtpLogin", "Err", strErrInfo);
                        DebugLog("SmtpLogin", "ErrInfo", ex.Message);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches what the inner handlers do not, such as a failure while writing the
                // debug log.
                strErrCode = "199";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("SmtpLogin", "Err", strErrInfo);
                DebugLog("SmtpLogin", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Builds a plain-text message and sends it over the client opened by SmtpLogin; strErrCode
        /// is 0 on success and 299 on any failure, including a call made without a prior successful
        /// login.
        /// </summary>
        public void SendMail(string strFromAddress, string strToAddress, string strSubject, string strBody, int nNoticeFlag, ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("SendMail", "Start", "");
                DebugLog("SendMail", "From", strFromAddress);
                DebugLog("SendMail", "To", strToAddress);
                DebugLog("SendMail", "Subject", strSubject);

                SetErrorInfo(string.Empty, string.Empty, string.Empty);

                MimeMessage message = new MimeMessage();
                var enc = Encoding.GetEncoding(MailCharset);
                // Recipients may be separated by semicolons, colons or commas, and blank pieces
                // are dropped. For example, "x; ,y" yields the two recipients x and y.
                string[] sp_Addr = strToAddress.Split(new char[] { ';', ':', ',' });
                foreach (var MailAddress in sp_Addr)
                {
                    if (Strings.Len(Strings.Trim(MailAddress)) > 0)
                    {
                        // Each piece is trimmed again before use, so surrounding spaces never
                        // reach the header.
                        message.To.Add(new MailboxAddress(enc, "", Strings.Trim(MailAddress)));
                    }
                }

                message.From.Add(new MailboxAddress(enc, "", strFromAddress));
                // Setting the header this way encodes the subject with the charset above.
                message.Headers.Replace(HeaderId.Subject, enc, strSubject);

                var body = new TextPart(MimeKit.Text.TextFormat.Plain);
                // The body text is encoded in the same charset, and the part is labeled with it.
                body.SetText(MailCharset, strBody);

                if (nNoticeFlag == 0)
                {
                    message.Headers.Replace(HeaderId.MimeVersion, enc, "1.0");
                    message.Headers.Replace(HeaderId.ContentType, enc, "application/pkcs7-mime; name=\"smime.p7m\"");
                    message.Headers.Replace(HeaderId.ContentTransferEncoding, enc, "base64");
                    body.Headers.Clear();
                }

                message.Body = body;

                MailKitClientSmtp.Send(message);

            }
            catch (Exception ex)
            {
                strErrCode = "299";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("SendMail", "Err", strErrInfo);
                DebugLog("SendMail", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Sends QUIT and closes the connection, then, whether or not that worked, drops the client
        /// and disposes the shared protocol logger; 0 on success, 399 on failure, such as when
        /// there was no prior login.
        /// </summary>
        public void SmtpLogout(ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("SmtpLogout", "Start", "");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);
                MailKitClientSmtp.Disconnect(true);
                return;
            }
            catch (Exception ex)
            {
                strErrCode = "399";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("SendMail", "Err", strErrInfo);
                DebugLog("SendMail", "ErrInfo", ex.Message);
            }
            finally
            {
                if (MailKitClientSmtp != null)
                {
                    MailKitClientSmtp = null;
                }

                if (gLogger != null)
                {
                    // gLogger is typed object, so Dispose is invoked by name at run time; nulling
                    // the field afterwards keeps the other logout from disposing it a second time.
                    NewLateBinding.LateCall(gLogger, null, "Dispose", new object[] { }, null, null, null, true);
                    gLogger = null;
                }
            }
        }

        /// <summary>
        /// Connects and authenticates the POP3 client; unlike SmtpLogin, it authenticates even when
        /// the user is empty. strSSLFlg 1 means TLS from the start, and any other value means a
        /// plain connection; there is no STARTTLS option. Codes are 0 on success, 410 on a connect
        /// failure, 420 on an authentication failure and 499 otherwise, and GetErrorInfo returns
        /// the exception text for each failure.
        /// </summary>
        public void PopLogin(string strMail, string strServer, int strPort, int strSSLFlg, string strUser, string strPwd, int nSSLCheckFlag, int nApopFlag, int nDebugFlag, ref string strErrCode, ref string strErrInfo)
        {
            try
            {

                if (nDebugFlag == 1)
                {
                    gDebug = true;
                }
                else
                {
                    gDebug = false;
                }

                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("PopLogin", "Start", "");
                DebugLog("PopLogin", "Server", strServer);
                DebugLog("PopLogin", "PortNo", Conversions.ToString(strPort));
                DebugLog("PopLogin", "User", strUser);
                DebugLog("PopLogin", "Pwd", "********");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);

                if (nSSLCheckFlag == 0)
                {
                    DebugLog("PopLogin", "SSLCheck OFF", "");
                }

                try
                {
                    if (gDebug)
                    {
                        gLogger = new MailKit.ProtocolLogger(gDebugLogFile + "_MAILKIT.log", true);
                        MailKitClientPop = new MailKit.Net.Pop3.Pop3Client((IProtocolLogger)gLogger);
                    }
                    else
                    {
                        gLogger = null;
                        MailKitClientPop = new MailKit.Net.Pop3.Pop3Client();
                    }

                    if (nSSLCheckFlag == 0)
                    {
                        MailKitClientPop.ServerCertificateValidationCallback = OnRemoteCertificateValidationCallback;
                    }

                    if (strSSLFlg == 1)
                    {
                        DebugLog("PopLogin", "プロトコル", "POPS");
                        MailKitClientPop.Connect(strServer, strPort, SecureSocketOptions.SslOnConnect);

                    }
                    else
                    {
                        DebugLog("PopLogin", "プロトコル", "POP");
                        MailKitClientPop.Connect(strServer, strPort, SecureSocketOptions.None);
                        // APOP is removed only on the plain path and only after Connect, because
                        // Connect fills Capabilities from the server; clearing the flag keeps
                        // Authenticate from choosing APOP.
                        if (nApopFlag == 0)
                        {
                            DebugLog("PopLogin", "APOPを無効化", "");
                            MailKitClientPop.Capabilities &= ~Pop3Capabilities.Apop;
                        }
                    }
                }
                catch (Exception ex)
                {
                    strErrCode = "410";
                    strErrInfo = "サーバに接続できません。アドレスとポートを確認してください。";
                    SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                    DebugLog("PopLogin", "Err", strErrInfo);
                    DebugLog("PopLogin", "ErrInfo", ex.Message);
                    return;
                }

                try
                {
                    DebugLog("PopLogin", "受信サーバ認証開始", "");
                    MailKitClientPop.Authenticate(strUser, strPwd);
                    return;
                }
                catch (Exception ex)
                {
                    strErrCode = "420";
                    strErrInfo = "ユーザ認証でエラーが発生しました。";
                    SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                    DebugLog("PopLogin", "Err", strErrInfo);
                    return;
                }
            }
            catch (Exception ex)
            {
                strErrCode = "499";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("PopLogin", "Err", strErrInfo);
                DebugLog("PopLogin", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Reads the message count held by the POP3 client after login; 599 on failure, in which
        /// case mailCount keeps the value passed in.
        /// </summary>
        public void RecvCount(ref int mailCount, ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("RecvCount", "Start", "");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);
                mailCount = MailKitClientPop.Count;

                DebugLog("RecvCount", "受信対象メール件数", Conversions.ToString(mailCount));
            }
            catch (Exception ex)
            {
                strErrCode = "599";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("RecvCount", "Err", strErrInfo);
                DebugLog("RecvCount", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Takes a 1-based index, so index 1 fetches MailKit message 0. An index of 0 or one past
        /// the count makes GetMessage throw and returns 699, and on failure strSubject and strBody
        /// keep the values passed in.
        /// </summary>
        public void RecvMail(int index, ref string strSubject, ref string strBody, ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("RecvMail", "Start", "");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);

                // MailKit numbers messages from 0, hence the shift from the caller's 1-based
                // index.
                var message = MailKitClientPop.GetMessage(index - 1);
                strSubject = message.Subject;
                strBody = message.TextBody;
            }
            catch (Exception ex)
            {
                strErrCode = "699";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("RecvMail", "Err", strErrInfo);
                DebugLog("RecvMail", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Fetches a message by the same 1-based index as RecvMail. It keeps the whole MIME text
        /// for GetMailContents and reports its size in bytes when encoded as ISO-2022-JP, which is
        /// not the size the server reports.
        /// </summary>
        public void RecvMailBuffer(int index, ref long mailSize, ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                gMailContents = string.Empty;

                DebugLog("RecvMailBuffer", "Start", "");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);

                var message = MailKitClientPop.GetMessage(index - 1);

                // After whitespace is trimmed, any run of dots, spaces, CR and LF at either end is
                // cut as well; for example, text ending in CRLF, dot, CRLF loses that whole tail.
                gMailContents = message.ToString().Trim().Trim(new char[] { '.', ' ', '\r', '\r', '\n' });
                // mailSize is the byte length of the already trimmed text in the charset, so it
                // matches exactly what GetMailContents returns.
                mailSize = Encoding.GetEncoding(MailCharset).GetByteCount(gMailContents);

                DebugLog("RecvMailBuffer", "MAILSIZE", Conversions.ToString(mailSize));
            }
            catch (Exception ex)
            {
                strErrCode = "699";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("RecvMailBuffer", "Err", strErrInfo);
                DebugLog("RecvMailBuffer", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Returns the text from the last RecvMailBuffer call; the result is empty before any such
        /// call and after a failed one.
        /// </summary>
        public void GetMailContents(ref string strMailContents)
        {
            strMailContents = gMailContents;
        }

        /// <summary>
        /// Marks the message at a 1-based index for deletion. POP3 removes it only when the session
        /// ends with the QUIT that PopLogOut sends, and the other messages keep their numbers until
        /// then. Returns 799 on failure.
        /// </summary>
        public void DelMail(int index, ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("DelMail", "Start", "");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);

                // The same 1-based to 0-based shift as in RecvMail.
                MailKitClientPop.DeleteMessage(index - 1);
            }
            catch (Exception ex)
            {
                strErrCode = "799";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("DelMail", "Err", strErrInfo);
                DebugLog("DelMail", "ErrInfo", ex.Message);
            }
        }

        /// <summary>
        /// Ends the POP3 session with QUIT, which commits DelMail deletions, then, whether or not
        /// that worked, drops the client and disposes the shared logger; 899 on failure.
        /// </summary>
        public void PopLogOut(ref string strErrCode, ref string strErrInfo)
        {
            try
            {
                strErrCode = "0";
                strErrInfo = string.Empty;

                DebugLog("PopLogOut", "Start", "");

                SetErrorInfo(string.Empty, string.Empty, string.Empty);
                MailKitClientPop.Disconnect(true);
                return;
            }
            catch (Exception ex)
            {
                strErrCode = "899";
                strErrInfo = "予期しないエラーが発生しました。";
                SetErrorInfo(strErrCode, strErrInfo, ex.Message);
                DebugLog("PopLogOut", "Err", strErrInfo);
                DebugLog("PopLogOut", "ErrInfo", ex.Message);
            }
            finally
            {
                if (MailKitClientPop != null)
                {
                    MailKitClientPop = null;
                }

                if (gLogger != null)
                {
                    NewLateBinding.LateCall(gLogger, null, "Dispose", new object[] { }, null, null, null, true);
                    gLogger = null;
                }
            }
        }

        /// <summary>
        /// Returns the error state from the last mail operation, including the exception message
        /// that those methods' ref results leave out.
        /// </summary>
        public void GetErrorInfo(ref string strErrorCode, ref string strErrInfo, ref string strErrDetail)
        {
            strErrorCode = errCode;
            strErrInfo = errInfo;
            strErrDetail = errDetail;
        }

        /// <summary>
        /// Lets internal calls pass plain values to the ref overload.
        /// </summary>
        private void DebugLog(string strDebugInfo1, string strDebugInfo2, string strDebugInfo3)
        {
            DebugLog(ref strDebugInfo1, ref strDebugInfo2, ref strDebugInfo3);
        }

        /// <summary>
        /// Appends one line per call in Shift_JIS, made of the time and the three values separated
        /// by full-width colons, opening and closing the file each time. It does nothing until a
        /// login turns debugging on, and being public it lets a caller add its own lines to the
        /// same log.
        /// </summary>
        public void DebugLog(ref string strDebugInfo1, ref string strDebugInfo2, ref string strDebugInfo3)
        {
            if (gDebug)
            {
                Encoding enc = Encoding.GetEncoding("Shift_JIS");

                StreamWriter sw = new StreamWriter(gDebugLogFile + ".log", true, enc);
                sw.WriteLine(Conversions.ToString(DateTime.Now) + "：" + strDebugInfo1 + "：" + strDebugInfo2 + "：" + strDebugInfo3);
                sw.Close();
            }
        }
    }
}
