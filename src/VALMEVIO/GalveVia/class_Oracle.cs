/*
 * Runs SQL through the ADO.NET provider factory registered under the name passed to GetFactory.
 * The constructor stores the data source and credentials in a struct field. Each dttb_Get call
 * builds a connection string from that field, opens its own connection, and either reads one
 * select into a new DataTable or executes the statements. Any exception is logged and turns the
 * result into null.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace GalveVia
{
    public class class_Oracle
    {
        public s_Connection cls_s_Connection;

        public struct s_Connection
        {
            public string str_DataSource { get; set; }
            public string str_UserID { get; set; }
            public string str_Password { get; set; }
        }

        public class_Oracle(string str_DataSource, string str_UserID, string str_Password)
        {
            cls_s_Connection.str_DataSource = str_DataSource;
            cls_s_Connection.str_UserID = str_UserID;
            cls_s_Connection.str_Password = str_Password;
        }

        /// <summary>
        /// Select mode runs only strL_query[0], and an empty list throws inside the try and yields
        /// null. Otherwise each entry runs in list order on one command, no transaction is opened
        /// here, and the returned table is empty.
        /// </summary>
        public DataTable dttb_Get(List<string> strL_query, bool bol_SelectQuery)
        {
            DataTable dt = new DataTable();

            try
            {
                System.Data.Common.DbProviderFactory df = System.Data.Common.DbProviderFactories.GetFactory("Oracle.DataAccess.Client");

                //Connection String 만들기
                System.Data.Common.DbConnectionStringBuilder dc = df.CreateConnectionStringBuilder();
                dc["Data Source"] = cls_s_Connection.str_DataSource;
                dc["User ID"] = cls_s_Connection.str_UserID;
                dc["Password"] = cls_s_Connection.str_Password;

                using (System.Data.Common.DbConnection cn = df.CreateConnection())
                {
                    cn.ConnectionString = dc.ConnectionString;
                    cn.Open();

                    using (System.Data.Common.DbCommand cm = df.CreateCommand())
                    {
                        cm.Connection = cn;
                        cm.CommandType = System.Data.CommandType.Text;

                        if (bol_SelectQuery)
                        {
                            cm.CommandText = strL_query[0];
                            using (System.Data.Common.DbDataReader sd = cm.ExecuteReader())
                            {
                                // When there are no rows, no columns are added either, so an empty
                                // result is a table with zero columns.
                                if (sd.HasRows)
                                {
                                    // Columns are added in schema-table order, which is the
                                    // reader's field order, so dr[i] = sd[i] matches by position.
                                    foreach (DataRow t in sd.GetSchemaTable().Rows)
                                        dt.Columns.Add(t["ColumnName"].ToString(), (System.Type)t["DataType"]);

                                    while (sd.Read())
                                    {
                                        DataRow dr = dt.NewRow();

                                        for (int i = 0; i < sd.FieldCount; i++)
                                            dr[i] = sd[i];

                                        dt.Rows.Add(dr);
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (string str_query in strL_query)
                            {
                                cm.CommandText = str_query;
                                cm.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception e) { VALMEVIO.class_Developer_LorviDor.Console_Write(e); return null; }

            return dt;
        }

        /// <summary>
        /// Runs t_query.ToString() as a single select; ToString is called outside the try, so a
        /// null reference argument throws instead of returning null.
        /// </summary>
        public DataTable dttb_Get<T>(T t_query)
        {
            return dttb_Get(new List<string> { t_query.ToString() }, true);
        }
    }
}
