/*
 * Paints a panel's background as a stretched image, picking one of four images from Enabled and
 * two mouse flags. Each mouse override sets or clears a flag and invalidates the panel, so enter,
 * leave, press and release each repaint with the image for the new state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Meltatra.Windows.Controls
{
    /// <summary>
    /// A panel that paints a background image stretched over itself, one image for each state:
    /// normal, disabled, mouse over and mouse down. A state without an image uses Background.
    /// </summary>
    public class TransparentContainer : Panel
    {
        private bool _MouseOver;
        private bool _MouseDown;

        public Image Background { get; set; }
        public Image DisabledBackground { get; set; }
        public Image MouseDownBackground { get; set; }
        public Image MouseOverBackground { get; set; }

        public TransparentContainer()
        {
            // Double buffering together with AllPaintingInWmPaint keeps the redrawn image from
            // flickering, and ResizeRedraw repaints on resize so the stretch follows the new size.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }

        protected Image CurrentBackground
        {
            get
            {
                // Disabled comes first, then pressed, then hovered. A press while hovering picks
                // MouseDownBackground, and if that is null it falls back to Background, not to
                // MouseOverBackground.
                Image image = !Enabled ? DisabledBackground : _MouseDown ? MouseDownBackground : _MouseOver ? MouseOverBackground : null;
                return image ?? Background;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base call paints BackColor first, so the image is drawn on top of it.
            base.OnPaintBackground(e);

            if (CurrentBackground != null)
            {
                // The image is stretched to the client area, so its aspect ratio is not kept.
                e.Graphics.DrawImage(CurrentBackground, ClientRectangle);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _MouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _MouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _MouseDown = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _MouseDown = false;
            Invalidate();
            base.OnMouseUp(e);
        }
    }
}
