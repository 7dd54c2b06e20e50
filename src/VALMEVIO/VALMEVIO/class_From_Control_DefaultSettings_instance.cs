/*
 * Attaches WinForms mouse and resize handlers that act on a form through its controls.
 * ObjectMove_FormMove moves the form while the left button drags any added control. On each
 * Resize, Control_Resize_SizeLocation_Change runs per-control actions that shift or grow a control
 * by a fraction of how far the client size has changed since construction, and its Dispose
 * detaches that handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VALMEVIO
{
    /// <summary>
    /// フォームとコントロールの動作設定 (インスタンスを持つもの)
    /// </summary>
    public static class class_From_Control_DefaultSettings_instance
    {
        /// <summary>
        /// 登録したコントロールをドラッグするとフォームが動く
        /// </summary>
        public class ObjectMove_FormMove
        {
            private readonly Form frm;
            private readonly bool bol_CursorChange;
            /// <summary>
            /// Press point shared by all added controls, set again on each left-button press.
            /// </summary>
            private Point pt_Down;

            public ObjectMove_FormMove(Form frm_Target, bool bol_CursorChange)
            {
                frm = frm_Target;
                this.bol_CursorChange = bol_CursorChange;
            }

            public void Add(Control ctrl)
            {
                if (bol_CursorChange) ctrl.Cursor = Cursors.SizeAll;
                ctrl.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) pt_Down = e.Location; };
                ctrl.MouseMove += (s, e) =>
                {
                    // e is relative to the control, which moves with the form, so the grab point
                    // stays under the cursor: pressed at (10,5) and moved to (14,5), the form
                    // shifts 4 pixels right.
                    if (e.Button == MouseButtons.Left) frm.Location = new Point(frm.Left + e.X - pt_Down.X, frm.Top + e.Y - pt_Down.Y);
                };
            }
        }

        /// <summary>
        /// フォームの大きさの変化に合わせて、登録したコントロールの位置・大きさを変える (変化量×倍率)
        /// </summary>
        public class Control_Resize_SizeLocation_Change : IDisposable
        {
            private readonly Form frm;
            private readonly Size sz_Base;
            private readonly List<Action<Size>> list_Change = new List<Action<Size>>();

            public Control_Resize_SizeLocation_Change(Form frm_Target)
            {
                frm = frm_Target;
                sz_Base = frm.ClientSize;
                frm.Resize += Form_Resize;
            }

            private void Form_Resize(object sender, EventArgs e)
            {
                Size d = frm.ClientSize - sz_Base;
                foreach (Action<Size> a in list_Change) a(d);
            }

            private void Add(Control ctrl, Action<Control, Rectangle, Size> change)
            {
                // Bounds are captured when the control is added, and each resize sets an absolute
                // value from them, so resizes don't accumulate: with base width 100, f = 0.5 and
                // the client 40 wider, Add_W gives width 120.
                Rectangle rc = ctrl.Bounds;
                list_Change.Add(d => change(ctrl, rc, d));
            }

            public void Add_HW(Control ctrl, float f) => Add(ctrl, (c, rc, d) => c.Size = new Size(rc.Width + (int)(d.Width * f), rc.Height + (int)(d.Height * f)));
            public void Add_W(Control ctrl, float f) => Add(ctrl, (c, rc, d) => c.Width = rc.Width + (int)(d.Width * f));
            public void Add_T(Control ctrl, float f) => Add(ctrl, (c, rc, d) => c.Top = rc.Top + (int)(d.Height * f));
            public void Add_TL(Control ctrl, float f) => Add(ctrl, (c, rc, d) => c.Location = new Point(rc.Left + (int)(d.Width * f), rc.Top + (int)(d.Height * f)));

            public void Dispose() => frm.Resize -= Form_Resize;
        }
    }

    /// <summary>
    /// モニター情報
    /// </summary>
    public class class_Monitor { }
}
