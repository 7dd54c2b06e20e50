/*
 * Runs a SQL query against an Access database file through OleDb and returns the rows as a
 * DataTable. The constructor stores the file path and optional password. Each call builds a
 * connection string per provider from them. With AnyProvider, ACE is tried first and Jet only if
 * the ACE attempt throws.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace VALMEVIO
{
    /// <summary>
    /// Access データベース (.mdb/.accdb) への OleDb 接続
    /// </summary>
    public class class_MicrosoftOffice_Access
    {
        public enum enum_TargetProvider { AnyProvider, ACE, Jet }

        private readonly string str_Path;
        private readonly string str_Password;

        public class_MicrosoftOffice_Access(string str_Path, string str_Password)
        {
            this.str_Path = str_Path;
            this.str_Password = str_Password;
        }

        /// <summary>
        /// A null password leaves the password clause out entirely, while an empty string still
        /// adds the clause with an empty value.
        /// </summary>
        private string str_ConnectionString(string str_Provider)
            => "Provider=" + str_Provider + ";Data Source=" + str_Path + (str_Password == null ? "" : ";Jet OLEDB:Database Password=" + str_Password);

        /// <summary>
        /// SQLを実行して結果を返す。AnyProvider は ACE、Jet の順に試す。失敗は null。
        /// </summary>
        public DataTable dttb_SQL_Execute(string str_SQL, enum_TargetProvider e_Provider, int int_Timeout)
        {
            // AnyProvider falls through to the last branch, so the order of that two-element array
            // is the fallback order.
            string[] providers = e_Provider == enum_TargetProvider.ACE ? new[] { "Microsoft.ACE.OLEDB.12.0" }
                : e_Provider == enum_TargetProvider.Jet ? new[] { "Microsoft.Jet.OLEDB.4.0" }
                : new[] { "Microsoft.ACE.OLEDB.12.0", "Microsoft.Jet.OLEDB.4.0" };
            foreach (string provider in providers)
            {
                try
                {
                    using (var con = new OleDbConnection(str_ConnectionString(provider)))
                    using (var adp = new OleDbDataAdapter(new OleDbCommand(str_SQL, con) { CommandTimeout = int_Timeout }))
                    {
                        var dttb = new DataTable();
                        // Fill opens and closes the connection itself, so no explicit Open is
                        // needed before it.
                        adp.Fill(dttb);
                        return dttb;
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged with the provider name and SQL text, and the loop goes
                    // on; reaching null below means every listed provider threw.
                    class_Developer_LorviDor.Console_Write(provider + " : " + str_SQL, ex);
                }
            }
            return null;
        }
    }
}
