/*
 * Drives a COM mail object, created by its ProgId, through an SMTP session that sends a plain
 * notice and a base64 CMS compressed-data body. It then runs a POP3 session that counts, reads,
 * checks and deletes each message, a second login that recounts, and a wrong-password login whose
 * error info is read. Each call reports through ref code and info, which Check prints, counting a
 * failure when code is not "0". The exit code is 2 for too few arguments, 0 when nothing failed,
 * else 1.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.VisualBasic;
using MimeKit;
using MimeKit.Cryptography;
using Org.BouncyCastle.Cms;

namespace MailSendRecive_Example
{
    // VB クライアントと同じ順で MailSendRecive を呼ぶ例
    // 使い方: MailSendRecive_Example.exe <サーバ> <SMTPポート> <POP3ポート> <アカウント> <パスワード> <メールアドレス>
    class Program
    {
        /// <summary>
        /// Shared by Check and the wrong-password step, and read once at the end to choose the exit
        /// code.
        /// </summary>
        static int failures = 0;

        static void Check(string step, string code, string info)
        {
            Console.WriteLine(step + ": " + code + " " + info);
            if (code != "0") failures++;
        }

        static int Main(string[] args)
        {
            if (args.Length < 6)
            {
                Console.WriteLine("usage: MailSendRecive_Example.exe <server> <smtpPort> <pop3Port> <account> <password> <mailAddress>");
                return 2;
            }
            string server = args[0], account = args[3], password = args[4], address = args[5];
            // int.Parse throws FormatException on a non-numeric port, ending the run before any
            // mail call.
            int smtpPort = int.Parse(args[1]), popPort = int.Parse(args[2]);
            string code = "", info = "", detail = "", subject = "", body = "", contents = "";
            int count = 0;
            long size = 0;

            // COM クライアントと同じく ProgId で作る
            dynamic mail = Interaction.CreateObject("MailSendRecive.MailSendRecive");

            // SMTP: ログイン、通知メール、S/MIME 本文のメール、ログアウト (デバッグログあり)
            mail.SmtpLogin(server, smtpPort, 0, account, password, "PLAIN", 0, 1, ref code, ref info);
            Check("SmtpLogin", code, info);
            mail.SendMail(address, address, "通知メール", "新しいメールが届いています。", 1, ref code, ref info);
            Check("SendMail(通知)", code, info);
            // S/MIME 本文 (application/pkcs7-mime, base64): ここでは証明書の要らない compressed-data を作る
            byte[] p7m = new CmsCompressedDataGenerator()
                .Generate(new CmsProcessableByteArray(Encoding.UTF8.GetBytes("S/MIME 本文のテスト")), CmsCompressedDataGenerator.ZLib)
                .GetEncoded();
            // InsertLineBreaks wraps the base64 text every 76 characters, as MIME body lines
            // expect.
            mail.SendMail(address, address, "S/MIMEメール", Convert.ToBase64String(p7m, Base64FormattingOptions.InsertLineBreaks), 0, ref code, ref info);
            Check("SendMail(S/MIME)", code, info);
            mail.SmtpLogout(ref code, ref info);
            Check("SmtpLogout", code, info);

            // POP3: ログイン、件数、受信、削除、ログアウト
            mail.PopLogin(address, server, popPort, 0, account, password, 0, 0, 1, ref code, ref info);
            Check("PopLogin", code, info);
            mail.RecvCount(ref count, ref code, ref info);
            Check("RecvCount", code, info + count + "件");
            // Message numbers start at 1, so a count of 0 skips the loop entirely.
            for (int i = 1; i <= count; i++)
            {
                mail.RecvMail(i, ref subject, ref body, ref code, ref info);
                Check("RecvMail(" + i + ")", code, info + subject);
                if (subject == "通知メール") Console.WriteLine("  本文: " + body);
                mail.RecvMailBuffer(i, ref size, ref code, ref info);
                // GetMailContents takes no message number, so it is called right after
                // RecvMailBuffer for the same i.
                mail.GetMailContents(ref contents);
                Check("RecvMailBuffer(" + i + ")", code, info + size + "バイト");
                // 受け取った S/MIME 本文を開いて中身を確かめる
                if (subject == "S/MIMEメール" && MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(contents))).Body is ApplicationPkcs7Mime smime)
                {
                    var der = new MemoryStream();
                    // DecodeTo strips the base64 transfer encoding, leaving the DER bytes that
                    // CmsCompressedData parses and GetContent inflates.
                    smime.Content.DecodeTo(der);
                    Console.WriteLine("  S/MIME 内容: " + Encoding.UTF8.GetString(new CmsCompressedData(der.ToArray()).GetContent()));
                }
                // In POP3, deletions take effect at logout, so the remaining numbers in this loop
                // stay valid.
                mail.DelMail(i, ref code, ref info);
                Check("DelMail(" + i + ")", code, info);
            }
            mail.PopLogOut(ref code, ref info);
            Check("PopLogOut", code, info);

            // 削除されたことを確かめる
            mail.PopLogin(address, server, popPort, 0, account, password, 0, 0, 0, ref code, ref info);
            mail.RecvCount(ref count, ref code, ref info);
            // Only the code is checked; a nonzero count is printed but does not add a failure.
            Check("RecvCount(削除後)", code, info + count + "件");
            mail.PopLogOut(ref code, ref info);

            // パスワード誤りのエラー情報
            mail.PopLogin(address, server, popPort, 0, account, password + "x", 0, 0, 0, ref code, ref info);
            mail.GetErrorInfo(ref code, ref info, ref detail);
            Console.WriteLine("GetErrorInfo(パスワード誤り): " + code + " " + info + " " + detail);
            // The check is reversed here: a code of "0" means the wrong password was accepted.
            if (code == "0") failures++;
            mail.PopLogOut(ref code, ref info);

            Console.WriteLine(failures == 0 ? "OK" : "NG " + failures);
            return failures == 0 ? 0 : 1;
        }
    }
}
