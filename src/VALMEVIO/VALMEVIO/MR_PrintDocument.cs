/*
 * Prints a single page: the page is cleared to PageColor, and Image, when set, is drawn into the
 * margin bounds.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace VALMEVIO
{
    /// <summary>
    /// 画像1枚をページいっぱいに印刷するドキュメント
    /// </summary>
    public class MR_PrintDocument : PrintDocument
    {
        public Image Image { get; set; }
        public Color PageColor { get; set; } = Color.White;
        public PageSettings SetDifaultPageSettings { set { DefaultPageSettings = value; } }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            e.Graphics.Clear(PageColor);
            // DrawImage with a rectangle stretches the image to fill it, so the aspect ratio is
            // not kept.
            if (Image != null) e.Graphics.DrawImage(Image, e.MarginBounds);
            e.HasMorePages = false;
        }
    }
}
