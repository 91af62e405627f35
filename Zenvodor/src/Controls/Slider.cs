using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvodor.Controls
{
    /// <summary>
    /// A horizontal track with a thumb that picks a whole-number Value between Minimum and
    /// Maximum, by mouse or by the arrow, Home and End keys.
    /// </summary>
    public class Slider : Control
    {
        private const int mThumbWidth = 10;

        private decimal mMinimum = 0;
        private decimal mMaximum = 100;
        private decimal mValue = 0;
        private LabelPosition mLabelPosition = LabelPosition.None;

        public event EventHandler ValueChanged;

        public Slider()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable, true);
        }

        // Like TrackBar, a change of range clamps Value without raising ValueChanged, so a
        // listener is not handed a value outside its own, not yet updated, range.
        public decimal Minimum
        {
            get { return mMinimum; }
            set
            {
                mMinimum = value;
                // Raising Minimum past Maximum drags Maximum along, keeping Minimum <= Maximum.
                // The Maximum setter does the same in reverse.
                if (mMaximum < value)
                    mMaximum = value;
                mValue = Math.Max(mMinimum, Math.Min(mMaximum, mValue));
                Invalidate();
            }
        }

        public decimal Maximum
        {
            get { return mMaximum; }
            set
            {
                mMaximum = value;
                if (mMinimum > value)
                    mMinimum = value;
                mValue = Math.Max(mMinimum, Math.Min(mMaximum, mValue));
                Invalidate();
            }
        }

        /// <summary>
        /// A value outside Minimum..Maximum is clamped to the nearer end.
        /// </summary>
        public decimal Value
        {
            get { return mValue; }
            set
            {
                value = Math.Max(mMinimum, Math.Min(mMaximum, value));
                // ValueChanged fires only on a real change after clamping. Setting 150 when
                // Maximum is 100 and Value is already 100 raises nothing.
                if (value == mValue)
                    return;
                mValue = value;
                Invalidate();
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        public LabelPosition LabelPosition
        {
            get { return mLabelPosition; }
            set { mLabelPosition = value; }
        }

        private int ThumbX
        {
            get
            {
                // Equal ends would divide by zero, so the thumb then sits at the left.
                if (mMaximum == mMinimum)
                    return 0;
                // Example: Width 110, range 0..100, Value 50 gives 50 * 100 / 100, which puts the
                // thumb's left edge at 50.
                return (int)((mValue - mMinimum) * (Width - mThumbWidth) / (mMaximum - mMinimum));
            }
        }

        private void SetValueAt(int x)
        {
            // At this width the travel is zero or negative, so the position is ignored.
            if (Width <= mThumbWidth)
                return;
            // Half the thumb width is taken off so the pointer picks the thumb's centre. Example:
            // Width 110, x 60 gives (60 - 5) / 100 = 0.55, or 55 on 0..100. Points past either end
            // give fractions outside 0..1, which Value clamps.
            decimal position = (decimal)(x - mThumbWidth / 2) / (Width - mThumbWidth);
            Value = Math.Round(mMinimum + position * (mMaximum - mMinimum));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus lets the arrow keys move the thumb after a click.
            Focus();
            if (e.Button == MouseButtons.Left)
                SetValueAt(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
                SetValueAt(e.X);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys would otherwise go to dialog navigation and never reach OnKeyDown.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Down:
                    // Steps are 1 whatever the range, and Value clamps at the ends.
                    Value -= 1;
                    break;
                case Keys.Right:
                case Keys.Up:
                    Value += 1;
                    break;
                case Keys.Home:
                    Value = mMinimum;
                    break;
                case Keys.End:
                    Value = mMaximum;
                    break;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Repaint to draw or drop the focus rectangle.
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // With UserPaint and AllPaintingInWmPaint the background is not erased separately, so
            // the whole surface is cleared here.
            g.Clear(BackColor);
            int middle = Height / 2;
            // the groove
            var groove = new Rectangle(mThumbWidth / 2, middle - 2, Width - mThumbWidth, 4);
            // The groove is inset by half a thumb at each end, so the thumb's centre travels its
            // full length.
            ControlPaint.DrawBorder3D(g, groove, Border3DStyle.Sunken);
            // the thumb
            var thumb = new Rectangle(ThumbX, 1, mThumbWidth, Height - 2);
            ControlPaint.DrawButton(g, thumb, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            if (Focused)
                ControlPaint.DrawFocusRectangle(g, new Rectangle(0, 0, Width, Height));
        }
    }
}
