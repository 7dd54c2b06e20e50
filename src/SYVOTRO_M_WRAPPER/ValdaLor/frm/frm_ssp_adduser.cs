/*
 * When the form loads, it shows the text returned by class_Share.str_ssp_adduser in a read-only
 * box and places the caret at the start so nothing is selected.
 */
using System;
using System.Windows.Forms;

namespace ValdaLor
{
    /// <summary>
    /// SSP_AddUser を実行し、その結果を表示する
    /// </summary>
    public partial class frm_ssp_adduser : Form
    {
        public frm_ssp_adduser()
        {
            InitializeComponent();
            this.Icon = SYVOTRO_M_WRAPPER.Properties.Resources.JalleLio;
        }

        private void frm_ssp_adduser_Load(object sender, EventArgs e)
        {
            txt_Result.Text = class_Share.str_ssp_adduser();
            txt_Result.Select(0, 0);
        }
    }
}
