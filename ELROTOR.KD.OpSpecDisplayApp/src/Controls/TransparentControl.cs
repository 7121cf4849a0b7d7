using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Meltatra.Windows.Controls
{
    /// <summary>
    /// A label or button drawn over its parent's background: its text in ForeColor and Font,
    /// aligned by HorizontalAlignment and centred vertically.
    /// </summary>
    public class TransparentControl : Control
    {
        private StringAlignment _HorizontalAlignment = StringAlignment.Near;

        public TransparentControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
        }

        [DefaultValue(StringAlignment.Near)]
        public StringAlignment HorizontalAlignment
        {
            get { return _HorizontalAlignment; }
            set
            {
                _HorizontalAlignment = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When true, a mouse press captures the mouse, so the release still reaches this control
        /// and a press-and-release on it is a Click.
        /// </summary>
        [DefaultValue(false)]
        public bool CaptureMouseDown { get; set; }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Capture = CaptureMouseDown;
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (StringFormat format = new StringFormat { Alignment = _HorizontalAlignment, LineAlignment = StringAlignment.Center })
            using (Brush brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
            }

            base.OnPaint(e);
        }
    }
}
