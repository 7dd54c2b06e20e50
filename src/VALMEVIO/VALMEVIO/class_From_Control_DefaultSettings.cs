/*
 * Extension and helper methods that attach behaviour to WinForms forms and controls: closing on
 * Escape, numbering DataGridView row headers, shifting child controls upward, clearing text boxes,
 * accepting dropped files, Ctrl+A select-all, transparency, placing sub-forms, adding a coloured
 * edge frame and minimising to the tray. Most helpers only set properties or subscribe handlers
 * and keep no state of their own. Calling one of them twice on the same control therefore adds a
 * second handler; dgv_RowNumbering is the exception because it unsubscribes first. Helpers that
 * act on a whole container walk every descendant through
 * class_InformationGet.ctrlA_GetAllControls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VALMEVIO
{
    public static class class_From_Control_DefaultSettings
    {
        /// <summary>
        /// KeyPreview lets the form receive key presses before the focused child does, so character
        /// 27 (Escape) closes the form whichever control has focus; each call adds one more
        /// handler.
        /// </summary>
        public static void this_ESC_Close(this Form frm_this)
        { frm_this.KeyPreview = true; frm_this.KeyPress += (ss, ee) => { if (ee.KeyChar == 27) (ss as Form).Close(); }; }
        public static void dgv_RowNumbering(DataGridView dgv_Target, bool bol_Add = true)
        {
            if (bol_Add)
            {
                // Removing before adding keeps exactly one subscription however often this is
                // called, because removing a handler that is not attached does nothing.
                dgv_Target.CellPainting -= dgv_RowNumbering_CellPainting;
                dgv_Target.CellPainting += dgv_RowNumbering_CellPainting;
            }
            else
            {
                dgv_Target.CellPainting -= dgv_RowNumbering_CellPainting;
            }
        }
        static void dgv_RowNumbering_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // ColumnIndex below 0 is the row-header column and RowIndex below 0 is the
            // column-header row, so only row-header cells of data rows are taken over.
            if (e.ColumnIndex < 0 && e.RowIndex >= 0)
            {
                // Draws the normal header first (background, border, selection glyph) so the
                // number is overlaid on it; Handled = true then stops the grid from painting the
                // cell again over the number.
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                System.Drawing.Rectangle indexRect = e.CellBounds;
                // Shrinking by 2 px on every side keeps the right-aligned text off the cell
                // border.
                indexRect.Inflate(-2, -2);
                // Row index 0 shows "1", index 9 shows "10", using the cell's own font and fore
                // colour.
                TextRenderer.DrawText(e.Graphics,
                                      (e.RowIndex + 1).ToString(),
                                      e.CellStyle.Font,
                                      indexRect,
                                      e.CellStyle.ForeColor,
                                      TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Every descendant whose Top is above int_thresholdTop moves up by int_point, but never
        /// above 0: with int_point 30, a control at Top 50 goes to 20 and one at Top 20 goes to 0.
        /// Nested controls are moved within their own parents as well. The container's height
        /// shrinks by int_point at the end.
        /// </summary>
        public static void Controls_TopMinus(Control ctrl_this, int int_point, int int_thresholdTop = 0) // // ★これで上部を一気に詰めれます(=茲牌斯丕浜」丕)
        {
            foreach (Control ctrl in class_InformationGet.ctrlA_GetAllControls(ctrl_this))
                if (int_thresholdTop < ctrl.Top)
                    ctrl.Top -= ctrl.Top > int_point ? int_point : ctrl.Top;

            ctrl_this.Height -= int_point;
        }
        /// <summary>
        /// The exact type-name comparison clears only controls whose runtime type is TextBox
        /// itself; subclasses of TextBox are left unchanged.
        /// </summary>
        public static void Textbox_AllClear(Control ctrl_this)
        { foreach (Control ctrl in class_InformationGet.ctrlA_GetAllControls(ctrl_this)) if (ctrl.GetType().ToString() == "System.Windows.Forms.TextBox") ctrl.Text = ""; }
        /// <summary>
        /// DragEnter shows the copy cursor only when files are dragged, and DragDrop writes just
        /// the first dropped path into the box, ignoring the others.
        /// </summary>
        public static void TextBox_AddEvent_FileDrop(TextBox txt_Target)
        {
            txt_Target.AllowDrop = true;
            txt_Target.DragEnter += (s, e) =>
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            };
            txt_Target.DragDrop += (s, e) =>
            {
                string[] fileNameS = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                if (fileNameS.Length != 0) (s as TextBox).Text = fileNameS[0];
            };
        }
        /// <summary>
        /// Wires the listed controls directly; the extension below wires every descendant of a
        /// container instead.
        /// </summary>
        public static void TextBox_KeyDown_CtrlA_AllSelect(params Control[] ctrlA) => fn_TextBox_KeyDown_CtrlA_AllSelect(ctrlA);
        public static void Set_TextBox_KeyDown_CtrlA_AllSelect(this Control frm) => fn_TextBox_KeyDown_CtrlA_AllSelect(class_InformationGet.ctrlA_GetAllControls(frm));
        /// <summary>
        /// Every control gets the handler, but sender is cast with "as", so on controls that are
        /// not TextBox the handler does nothing.
        /// </summary>
        static void fn_TextBox_KeyDown_CtrlA_AllSelect(Control[] ctrlA)
        { foreach (Control ctrl in ctrlA) ctrl.KeyDown += (s, e) => { if (e.Control && e.KeyCode == Keys.A) (s as TextBox)?.SelectAll(); }; }
        /// <summary>
        /// Adds the child to the parent, and transparency then shows the parent's background behind
        /// it. The child's position is turned into parent-relative coordinates by subtracting the
        /// parent's Top and Left: a parent at (100,50) with a child at (130,70) leaves the child at
        /// (30,20). Exceptions are logged, not thrown.
        /// </summary>
        public static void Control_BackColor_Transparent(Control ctrl_Parent, Control ctrl_Child)
        {
            try
            {
                ctrl_Child.BackColor = System.Drawing.Color.Transparent;
                ctrl_Parent.Controls.Add(ctrl_Child);

                ctrl_Child.Top = ctrl_Child.Top - ctrl_Parent.Top;
                ctrl_Child.Left = ctrl_Child.Left - ctrl_Parent.Left;
            }
            catch (Exception e) {class_Developer_LorviDor.Console_Write(e);}
        }
        /// <summary>
        /// Every pixel in the form's current BackColor becomes see-through, so the colour has to be
        /// set before this call.
        /// </summary>
        public static void Form_Transparency(Form frm_this)
        {
            frm_this.FormBorderStyle = FormBorderStyle.None;
            frm_this.TransparencyKey = frm_this.BackColor; // this.BackColor = Color.Red でならち
            frm_this.Update();
        }
        /// <summary>
        /// Centres the sub-form on the main form. A main form at (100,100) sized 800x600 has its
        /// centre at (500,400), so a 200x100 sub-form goes to (400,350). Negative results are
        /// clamped to 0.
        /// </summary>
        public static void SubForm_CenterPosition(Form frm_Main, Form frm_Sub)
        {
            int main_CenterPoint_Left = frm_Main.Left + frm_Main.Width / 2;
            int main_CenterPoint_Top = frm_Main.Top + frm_Main.Height / 2;

            int x = main_CenterPoint_Left - frm_Sub.Width / 2;
            int y = main_CenterPoint_Top - frm_Sub.Height / 2;

            frm_Sub.Location = new Point(x > 0 ? x : 0, y > 0 ? y : 0);
        }
        /// <summary>
        /// Uses Owner as the main form; with no owner set, frm_Main is null and reading its Left
        /// throws NullReferenceException.
        /// </summary>
        public static void SubForm_CenterPosition(this Form frm_Sub) => SubForm_CenterPosition(frm_Sub.Owner, frm_Sub);
        public static void SubForm_MouseRightUpper(Form frm_Sub)
        {
            // Puts the form's bottom-left corner at the cursor, so it opens above and to the right
            // of the pointer; the Top is clamped at 0.
            frm_Sub.Location = Cursor.Position;
            frm_Sub.Top -= frm_Sub.Height;
            if (frm_Sub.Top < 0) frm_Sub.Top = 0;
        }
        public static void FormLocation__Determine_the_position_based_on_display(Form frm_this)
        {
            Point pt_LeftTop = frm_this.Location;
            Point pt_LeftButton = new Point(frm_this.Location.X, frm_this.Location.Y + frm_this.Height);
            Point pt_RightTop = new Point(frm_this.Location.X + frm_this.Width, frm_this.Location.Y);
            Point pt_RightButton = new Point(frm_this.Location.X + frm_this.Width, frm_this.Location.Y + frm_this.Height);

            class_Monitor class_Monitor = new class_Monitor();
        }
        /// <summary>
        /// Removes the border and lays four PictureBox strips, int_border thick and in the given
        /// colour, along the edges. Each strip is registered with one ObjectMove_FormMove created
        /// for the form. Strip sizes come from the form's size at call time, and no Anchor is set
        /// here.
        /// </summary>
        public static void Form_AddMoveFrame(Form frm_this, int int_border, Color color)
        {
            frm_this.FormBorderStyle = FormBorderStyle.None;

            System.Collections.Generic.List<PictureBox> cells = new System.Collections.Generic.List<PictureBox>();
            for (int i = 0; i < 4; i++) cells.Add(new PictureBox());
            class_From_Control_DefaultSettings_instance.ObjectMove_FormMove ObjectMove_FormMove = new class_From_Control_DefaultSettings_instance.ObjectMove_FormMove(frm_this, false);
            for (int i = 0; i < 4; i++)
            {
                cells[i].BackColor = color;

                cells[i].TabIndex = 0;
                cells[i].TabStop = false;
                frm_this.Controls.Add(cells[i]);
                // Brings the strip in front of existing controls so the edge controls cannot cover
                // it.
                cells[i].BringToFront();

                ObjectMove_FormMove.Add(cells[i]);
                // For a 400x300 form with border 3, the bottom strip sits at y 297 and the right
                // strip at x 397; the side strips span the full height and overlap the top and
                // bottom strips at the corners.
                switch (i)
                {
                    case 0: // Top
                        cells[i].Width = frm_this.Width;
                        cells[i].Height = int_border;
                        cells[i].Location = new Point(0, 0);
                        break;
                    case 1: // Bottom
                        cells[i].Width = frm_this.Width;
                        cells[i].Height = int_border;
                        cells[i].Location = new Point(0, frm_this.Height - int_border);
                        break;

                    case 2: // Left
                        cells[i].Width = int_border;
                        cells[i].Height = frm_this.Height;
                        cells[i].Location = new Point(0, 0);
                        break;
                    case 3: // Right
                        cells[i].Width = int_border;
                        cells[i].Height = frm_this.Height;
                        cells[i].Location = new Point(frm_this.Width - int_border, 0);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Builds a tray icon that starts hidden. Minimising hides the form and shows the icon,
        /// caught through ClientSizeChanged, which fires on minimise. Double-clicking the icon runs
        /// MouseDoubleClick if one is given, otherwise AC_Show, which restores and activates the
        /// form and hides the icon again. A custom action does not hide the icon unless it does so
        /// itself. The chosen action is returned so the caller can also trigger it elsewhere, for
        /// example from a menu item.
        /// </summary>
        public static Action SetNotifyIcon_In_Tasktray(Form f, ContextMenuStrip cms, Action MouseDoubleClick = null)
        {
            NotifyIcon N = new NotifyIcon();
            N.ContextMenuStrip = cms;
            N.Text = f.Name;
            N.Icon = f.Icon;

            EventHandler EH_Resize = delegate
            {
                if (f.WindowState == FormWindowState.Minimized)
                {
                    f.Hide();
                    N.Visible = true;
                }
            };
            Action AC_Show = delegate
            {
                f.Visible = true;
                if (f.WindowState == FormWindowState.Minimized)
                    f.WindowState = FormWindowState.Normal;
                f.Activate();
                N.Visible = false;
            };
            var voidMouseDoubleClick = MouseDoubleClick ?? AC_Show;

            f.ClientSizeChanged += EH_Resize;
            N.MouseDoubleClick += (s, e) => { voidMouseDoubleClick(); };

            return voidMouseDoubleClick;
        }
    }
}
