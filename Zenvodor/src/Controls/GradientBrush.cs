using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenvodor.Controls
{
    public static class GradientBrush
    {
        /// <summary>
        /// Creates a brush that runs from color1 at the start of bounds to color2 at its end.
        /// The caller disposes it.
        /// </summary>
        public static Brush Create(Rectangle bounds, Color color1, Color color2, GradientMode mode)
        {
            return new LinearGradientBrush(bounds, color1, color2, LinearGradientMode.ForwardDiagonal);
        }
    }
}
