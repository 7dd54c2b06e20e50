/*
 * Runs SQL against an Oracle database through the ADO.NET provider factory, building a new
 * connection from the stored data source, user and password on each call. dttb_Get either reads
 * the first query into a DataTable or executes every query as a non-query. The generic overload
 * sends one value's ToString() as a select. Any failure inside the try is logged and returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace VALMEVIO
{
    public class class_Oracle
    {
        public s_Connection cls_s_Connection;
        public class_Oracle(string str_DataSource, string str_UserID, string str_Password)
        {
            // cls_s_Connection is a struct field, so its properties can be set in place here.
            // Copying the struct to a variable elsewhere gives an independent copy.
            this.cls_s_Connection.str_DataSource = str_DataSource;
            this.cls_s_Connection.str_UserID = str_UserID;
            this.cls_s_Connection.str_Password = str_Password;
        }

        public struct s_Connection
        {
            public string str_DataSource { get; set; }
            public string str_UserID { get; set; }
            public string str_Password { get; set; }
        }

        public DataTable dttb_Get(List<string> strL_query, bool bol_SelectQuery)
        {
            DataTable dttb_Result = new DataTable();
            try
            {
                // The factory is looked up by its invariant name, so that provider must be
                // registered; otherwise GetFactory throws into the catch.
                DbProviderFactory factory = DbProviderFactories.GetFactory("Oracle.DataAccess.Client");
                DbConnectionStringBuilder csb = factory.CreateConnectionStringBuilder();
                csb["Data Source"] = cls_s_Connection.str_DataSource;
                csb["User ID"] = cls_s_Connection.str_UserID;
                csb["Password"] = cls_s_Connection.str_Password;
                using (DbConnection connection = factory.CreateConnection())
                {
                    connection.ConnectionString = csb.ConnectionString;
                    connection.Open();
                    using (DbCommand command = factory.CreateCommand())
                    {
                        command.Connection = connection;

                        command.CommandType = CommandType.Text;
                        if (bol_SelectQuery)
                        {
                            // Only the first query runs in select mode. An empty list throws here,
                            // and the method returns null.
                            command.CommandText = strL_query[0];
                            using (var reader = command.ExecuteReader())
                            {
                                // A select that returns no rows produces a table with no columns
                                // at all, whereas a failure returns null.
                                if (reader.HasRows)
                                {
                                    foreach (DataRow row in reader.GetSchemaTable().Rows)
                                        dttb_Result.Columns.Add(row["ColumnName"].ToString(), (Type)row["DataType"]);
                                    while (reader.Read())
                                    {
                                        DataRow dr = dttb_Result.NewRow();
                                        for (int i = 0; i < reader.FieldCount; i++)
                                            dr[i] = reader[i];
                                        dttb_Result.Rows.Add(dr);
                                    }
                                }
                            }
                        }
                        else
                            foreach (string str_query in strL_query)
                            {
                                // Queries run in list order on the same open connection. The first
                                // one that throws stops the loop, and the method returns null.
                                // When all succeed, the empty table is returned.
                                command.CommandText = str_query;
                                command.ExecuteNonQuery();
                            }
                    }
                }
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
                return null;
            }
            return dttb_Result;
        }

        public DataTable dttb_Get<T>(T t_query)
        {
            // A null t_query throws here, before the try inside dttb_Get.
            return dttb_Get(new List<string> { t_query.ToString() }, true);
        }
    }
}
