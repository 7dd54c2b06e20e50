/*
 * Main creates one repair object, and its constructor does all the work: it sets the working
 * directory, creates the log and the report holder, opens a SQL connection, runs the certificate
 * relation step and writes the report's title and message from that step's result. The step first
 * inserts a fixed master row and runs a shared master rebuild, each on its own connection. It then
 * runs three check queries on the open connection and reports success only if all three return
 * true. GetCodeMsg turns the exit code into the Japanese label used in the report.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace certficate_relation_repair
{
    class Program
    {
        static void Main()
        {
            // The instance is kept only for what its constructor does; nothing else is called on
            // it.
            certficate_relation_repair cs = new certficate_relation_repair();
        }
    }

    /// <summary>
    /// All work runs in the constructor, so creating the object performs the repair and fills the
    /// report in sm.Mail.
    /// </summary>
    public class certficate_relation_repair : IDisposable
    {
        enum exit_code { _true = 0, _false = 1, _none = 2 }

        SqlConnection con;
        ValdaLor.class_HardEDI log = null;
        class_SuccessMailSend sm;
        string dt { get; set; } = VALMEVIO.class_GalveVia_Aggregate.ToString5(DateTime.Now);

        /// <summary>
        /// Maps true to _true (0) and false to _false (1); this helper never yields _none.
        /// </summary>
        exit_code GetCode(bool r) => r ? exit_code._true : exit_code._false;
        string GetCodeMsg(exit_code e)
        {
            switch (e)
            {
                case exit_code._true:
                    return "成功";
                case exit_code._false:
                    return "失敗";
                case exit_code._none:
                    return "未実行";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Needs con to be open. Returns true when the first column of the first row is the int 1
        /// or the bool true. For example, SELECT 1 gives true and SELECT CAST(1 AS bit) gives true,
        /// but a bigint 1 arrives as a long and gives false.
        /// </summary>
        bool ExecuteScalar(string q)
        {
            SqlCommand cmd = con.CreateCommand();
            cmd.CommandText = q;

            dynamic o = cmd.ExecuteScalar();
            if (o.GetType() == typeof(int)) { return o == 1; }
            else if (o.GetType() == typeof(bool)) { return o; }
            else return false;
        }

        public certficate_relation_repair()
        {
            try
            {
                // Throwing here skips everything below. The report does not exist yet, so the catch
                // block has nothing to write into.
                if (!ValdaLor.class_Share.bol_SetCurrentDirectory())
                    throw new Exception();

                log = new ValdaLor.class_HardEDI();
                sm = new class_SuccessMailSend(log);
                sm.Mail.failure_Title = "【JalleLioインストーラ】実行失敗報告";

                // Only ExecuteScalar uses this connection, so it must be open before _034 runs its
                // checks.
                con = new SqlConnection(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);
                con.Open();

                exit_code result_034 = _034();

                sm.Mail.Message =
                $@"JalleLio Version : {ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.Version}

証明書リレーション修復 : {GetCodeMsg(result_034)}
";


                // Only _true gets the success title; _false gets the failure title.
                if (result_034 == exit_code._true)
                    sm.Mail.Title = "【JalleLioインストーラ】実行報告";
                else
                    sm.Mail.Title = "【JalleLioインストーラ】実行失敗報告";
            }
            catch (Exception e)
            {
                // sm is null when the failure happened before the report holder existed, so the
                // error is not recorded anywhere.
                if (sm == null) return;
                sm.Mail.Message = e.Message;
                sm.Mail.Title = "【JalleLioインストーラ】実行失敗報告";
            }
        }

        /// <summary>
        /// バックアップを取る。
        /// </summary>
        exit_code _BackUp()
        {
            // Backups go to a backup folder under the setup directory, named after the timestamp
            // dt that was captured when the object was created.
            string path = ValdaLor.class_Path_And_Name.Dir.Setup + @"backup\";
            VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(path, true);

            // The full .bak path fills placeholder {0} in the q_BackUp resource query.
            var q = string.Format(Properties.Resources.q_BackUp, path + dt + ".bak");
            bool result = ExecuteScalar(q);

            log.Write("backup FileName:{0}", dt + ".bak");
            log.Write("backup:{0}", result);

            return GetCode(result);
        }

        exit_code _034()
        {
            // The insert and the 証明書M rebuild run before the checks so that the check queries see
            // their result. They use their own connections, not con.
            CertMID_Refresh(log);
            ValdaLor.class_Share.CertMID_Refresh(log);

            Func<object> call034 = () =>
            {
                var r = new
                {
                    _1 = ExecuteScalar(Properties.Resources.q_034_01),
                    _2 = ExecuteScalar(Properties.Resources.q_034_02),
                    _3 = ExecuteScalar(Properties.Resources.q_034_03)
                };

                log.Write("_034: q_034_01={0} q_034_02={1} q_034_03={2}", r._1, r._2, r._3);

                return r;
            };

            dynamic agg = call034.Invoke();
            if (agg._1 == agg._1)
            {
                // The repair counts as successful only if all three checks returned true.
                bool result = agg._1 && agg._2 && agg._3;
                log.Write("_034:{0}", result);

                // At least one CertMID_Refresh_*.log file must exist in the log directory;
                // otherwise the indexing throws and the constructor's catch puts that message into
                // the report.
                log.Write(Directory.EnumerateFiles(log.DirName, "CertMID_Refresh_*.log", SearchOption.TopDirectoryOnly).ToArray()[0]);

                return GetCode(result);
            }
            else
                return GetCode(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The connection is released only on the explicit Dispose path, not from a
                // finalizer.
                if (disposing) { con.Dispose(); }
    
                disposedValue = true;
            }
        }
    
        public void Dispose()
        {
            Dispose(true);
        }

        bool disposedValue = false;

        public static void CertMID_Refresh(ValdaLor.class_HardEDI _log = null)
        {
            var sql = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);

            var sqlstr = "INSERT [dbo].[許可工事業種Ｍ] ([更新日], [更新操作者], [更新画面ＩＤ], [更新カウンタ], [削除区分], [表示Ｎｏ], [許可工事業種ＭＩＤ], [許可業種コード], [データ項目名], [許可業種名称], [備考]) VALUES (CAST(N'2019-06-03 00:00:00.000' AS DateTime), N'patch20190603', N'JalleLio_Projects by mr        ', 0, N'0', 0, 29, N'0029', N'解体                    ', N'解体工事業                      ', NULL)";
            // The insert's result is not checked, so this row has no effect on the outcome _034
            // reports.
            var result = sql.bol_SQL(sqlstr);
        }
    }
}
