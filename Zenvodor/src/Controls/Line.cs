/*
 * A separator control that cannot take focus, repaints in full on resize and draws a dark line
 * over a light one at its vertical middle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenvodor.Controls
{
    /// <summary>
    /// An etched horizontal separator drawn across the middle of the control.
    /// </summary>
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Height 10 gives y 4, so the two lines sit on rows 4 and 5 around the centre.
            int y = Height / 2 - 1;
            using (var dark = new Pen(SystemColors.ControlDark))
            using (var light = new Pen(SystemColors.ControlLightLight))
            {
                e.Graphics.DrawLine(dark, 0, y, Width - 1, y);
                e.Graphics.DrawLine(light, 0, y + 1, Width - 1, y + 1);
            }
        }
    }
}
