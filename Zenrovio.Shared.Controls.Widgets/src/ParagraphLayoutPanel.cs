using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Lays out its paragraphs one below the other, each wrapped to the panel's width and led by
    /// the bullet image when one is set.
    /// </summary>
    public class ParagraphLayoutPanel : Panel
    {
        private Image bulletImage;
        private string[] paragraphs = new string[0];
        private bool bulleted = true;
        private int paragraphSpacing = -1;

        public ParagraphLayoutPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public Image BulletImage
        {
            get { return bulletImage; }
            set { bulletImage = value; Invalidate(); }
        }

        public string[] Paragraphs
        {
            get { return paragraphs; }
            set { paragraphs = value ?? new string[0]; Invalidate(); }
        }

        /// <summary>Whether each paragraph is led by the bullet image.</summary>
        public bool Bulleted
        {
            get { return bulleted; }
            set { bulleted = value; Invalidate(); }
        }

        /// <summary>The space between paragraphs in pixels; negative (the default) is half the font's height.</summary>
        public int ParagraphSpacing
        {
            get { return paragraphSpacing; }
            set { paragraphSpacing = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image bulletImage = bulleted ? this.bulletImage : null;
            int indent = bulletImage != null ? bulletImage.Width + 4 : 0;
            int width = System.Math.Max(1, ClientSize.Width - Padding.Horizontal - indent);
            float top = Padding.Top;
            using (Brush brush = new SolidBrush(ForeColor))
            {
                foreach (string paragraph in paragraphs)
                {
                    if (bulletImage != null)
                    {
                        e.Graphics.DrawImage(bulletImage, Padding.Left, top);
                    }
                    SizeF size = e.Graphics.MeasureString(paragraph ?? string.Empty, Font, width);
                    e.Graphics.DrawString(paragraph ?? string.Empty, Font, brush, new RectangleF(Padding.Left + indent, top, width, size.Height));
                    top += System.Math.Max(size.Height, bulletImage != null ? bulletImage.Height : 0) + (paragraphSpacing >= 0 ? paragraphSpacing : Font.Height / 2f);
                }
            }
        }
    }
}
