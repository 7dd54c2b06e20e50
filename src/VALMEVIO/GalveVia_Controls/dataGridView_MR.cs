/*
 * DataGridView subclass that adds a switch for column-header wrapping and optional 1-based row
 * numbers drawn after each row is painted. It also has a helper that makes a named column fill the
 * leftover width. The two _Keep properties are only stored here.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GalveVia_Controls
{
    /// <summary>
    /// 行番号表示・列見出しの折り返しを設定できる DataGridView
    /// </summary>
    public class dataGridView_MR : DataGridView
    {
        /// <summary>
        /// 列見出しを折り返して表示する
        /// </summary>
        public bool p_bol_ColumnHeaders_WrapMode
        {
            // Reads true only for True, so NotSet reads as false. Setting false writes False
            // rather than NotSet.
            get { return ColumnHeadersDefaultCellStyle.WrapMode == DataGridViewTriState.True; }
            set { ColumnHeadersDefaultCellStyle.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; }
        }

        /// <summary>
        /// 行見出しに行番号 (1から) を描く
        /// </summary>
        public bool p_bol_Row_Numberring { get; set; }

        /// <summary>
        /// 再表示の前に控えておく行数・選択行
        /// </summary>
        public int p_int_RowCount_Keep { get; set; }
        /// <summary>
        /// Starts at -1, which is not a valid row index.
        /// </summary>
        public int p_int_RowIndex_Keep { get; set; } = -1;

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            // Nothing is drawn unless numbering is on and row headers are shown.
            if (!p_bol_Row_Numberring || !RowHeadersVisible) return;
            var rc = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth, e.RowBounds.Height);
            // RowIndex is zero-based, so the third row shows "3". The number is right-aligned and
            // vertically centered in the header, using the grid font when the header style has
            // none.
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), RowHeadersDefaultCellStyle.Font ?? Font, rc, RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        /// <summary>
        /// 指定した列を残りの幅いっぱいに広げる
        /// </summary>
        public void fn_AutoSizeColumn(string str_ColumnName)
        {
            // An unknown column name is ignored rather than throwing.
            if (Columns.Contains(str_ColumnName)) Columns[str_ColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }
    }
}
