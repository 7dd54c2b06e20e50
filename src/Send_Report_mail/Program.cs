/*
 * Passes the command-line arguments to Send_Report_mail, whose constructor sends the mail.
 */
using System.Data.SqlClient;
using Smdn;

namespace Send_Report_mail
{
    class Program
    {
        static void Main(string[] args)
        {
            Send_Report_mail report = new Send_Report_mail(args);
        }
    }
}
