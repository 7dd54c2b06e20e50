/*
 * Typed Mail table and row for the MR DataSet. The table's constructor creates ten columns and
 * keeps each DataColumn in a field. Overriding NewRowFromBuilder and GetRowType makes every row
 * created by the table a MailRow. Each MailRow holds its owning table and reads or writes through
 * those column objects with direct casts. Only date turns a DBNull cast failure into
 * StrongTypingException; the other getters let InvalidCastException through.
 */
using System;
using System.Data;

namespace VALMEVIO.db
{
    /// <summary>
    /// 型付き DataSet MR のうち Mail テーブル (class_Mail2 が POP3 RETR で受けたメール)。他のテーブルは別ファイル。
    /// </summary>
    public partial class MR : global::System.Data.DataSet
    {
        public partial class MailDataTable : DataTable
        {
            private DataColumn columncontent;
            private DataColumn columnfull_text;
            private DataColumn columnmail_index;
            private DataColumn columnsize;
            private DataColumn columnheader;
            private DataColumn columnfrom;
            private DataColumn columnto;
            private DataColumn columndate;
            private DataColumn columnsubject;
            private DataColumn columnmime;

            public MailDataTable()
            {
                // Column order is fixed by these Add calls, with content at index 0 through mime
                // at index 9.
                this.TableName = "Mail";
                this.columncontent = Columns.Add("content", typeof(string));
                this.columnfull_text = Columns.Add("full_text", typeof(string));
                // mail_index and size are long, so the row getters cast to long and not int.
                this.columnmail_index = Columns.Add("mail_index", typeof(long));
                this.columnsize = Columns.Add("size", typeof(long));
                this.columnheader = Columns.Add("header", typeof(string));
                this.columnfrom = Columns.Add("from", typeof(string));
                this.columnto = Columns.Add("to", typeof(string));
                // date is the only column whose getter translates a DBNull failure.
                this.columndate = Columns.Add("date", typeof(DateTime));
                this.columnsubject = Columns.Add("subject", typeof(string));
                this.columnmime = Columns.Add("mime", typeof(string));
            }

            public DataColumn contentColumn => columncontent;
            public DataColumn full_textColumn => columnfull_text;
            public DataColumn mail_indexColumn => columnmail_index;
            public DataColumn sizeColumn => columnsize;
            public DataColumn headerColumn => columnheader;
            public DataColumn fromColumn => columnfrom;
            public DataColumn toColumn => columnto;
            public DataColumn dateColumn => columndate;
            public DataColumn subjectColumn => columnsubject;
            public DataColumn mimeColumn => columnmime;

            /// <summary>
            /// The cast holds for rows made by this table, because NewRowFromBuilder returns
            /// MailRow.
            /// </summary>
            public MailRow this[int index] => (MailRow)Rows[index];
            public MailRow NewMailRow() => (MailRow)NewRow();
            /// <summary>
            /// The row must come from this table's NewMailRow; DataTable rejects a row that belongs
            /// to another table.
            /// </summary>
            public void AddMailRow(MailRow row) => Rows.Add(row);

            /// <summary>
            /// Clone and Copy call CreateInstance, so copies stay MailDataTable with the same
            /// columns.
            /// </summary>
            protected override DataTable CreateInstance() => new MailDataTable();
            protected override Type GetRowType() => typeof(MailRow);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new MailRow(builder);
        }

        public partial class MailRow : DataRow
        {
            private readonly MailDataTable tableMail;

            internal MailRow(DataRowBuilder rb) : base(rb)
            {
                // Table is already set by the builder, so the owning table is cast and held once
                // for all accessors.
                this.tableMail = (MailDataTable)this.Table;
            }

            /// <summary>
            /// A new row holds DBNull in every column until it is set, so reading content before
            /// assigning it throws InvalidCastException. The same applies to every string and long
            /// getter.
            /// </summary>
            public string content { get { return (string)this[tableMail.contentColumn]; } set { this[tableMail.contentColumn] = value; } }
            public string full_text { get { return (string)this[tableMail.full_textColumn]; } set { this[tableMail.full_textColumn] = value; } }
            public long mail_index { get { return (long)this[tableMail.mail_indexColumn]; } set { this[tableMail.mail_indexColumn] = value; } }
            public long size { get { return (long)this[tableMail.sizeColumn]; } set { this[tableMail.sizeColumn] = value; } }
            public string header { get { return (string)this[tableMail.headerColumn]; } set { this[tableMail.headerColumn] = value; } }
            public string from { get { return (string)this[tableMail.fromColumn]; } set { this[tableMail.fromColumn] = value; } }
            public string to { get { return (string)this[tableMail.toColumn]; } set { this[tableMail.toColumn] = value; } }
            public DateTime date
            {
                get
                {
                    // Casting DBNull to DateTime fails, and that failure is rethrown as
                    // StrongTypingException with the original as its inner exception.
                    try { return (DateTime)this[tableMail.dateColumn]; }
                    catch (InvalidCastException e) { throw new StrongTypingException("テーブル 'Mail' の列 'date' の値は DBNull です。", e); }
                }
                set { this[tableMail.dateColumn] = value; }
            }
            public string subject { get { return (string)this[tableMail.subjectColumn]; } set { this[tableMail.subjectColumn] = value; } }
            public string mime { get { return (string)this[tableMail.mimeColumn]; } set { this[tableMail.mimeColumn] = value; } }
        }
    }
}
