/*
 * Paints a progress bar by hand. The constructor turns on user painting with double buffering.
 * OnPaint fills the background with BackColor, then draws a bar from the left whose width follows
 * Value over Maximum, in ForeColor or, when UseGradient is set, in a 45-degree gradient between
 * the two colour properties.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SDK.GUI
{
    class ColoredProgressBar : ProgressBar
    {

        [Browsable(true)]
        [Category("Color Settings")]
        public Color GradientStartColor { get; set; }
        [Browsable(true)]
        [Category("Color Settings")]
        public Color GradientEndColor { get; set; }

        [Browsable(true)]
        [Category("Color Settings")]
        public bool UseGradient { get; set; }

        public ColoredProgressBar()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UseGradient = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rec = this.ClientRectangle;
            SolidBrush b = new SolidBrush(this.BackColor);
            // The client width is scaled by Value/Maximum, leaving 4 pixels of margin: a width of
            // 200 at Value 50 of 100 gives 96.
            rec.Width = (int)(rec.Width * (((double)Value / Maximum))) - 4;

            if (ProgressBarRenderer.IsSupported)
                ProgressBarRenderer.DrawHorizontalBar(e.Graphics, this.ClientRectangle);

            rec.Height = rec.Height - 4;
            e.Graphics.FillRectangle(b, 1, 1, this.ClientRectangle.Width - 2, this.ClientRectangle.Height - 2);
            b.Dispose();

            if (UseGradient)
            {
                // The gradient spans the whole client area, so the colour at a point depends on
                // its position, not on the fill fraction.
                LinearGradientBrush lgb = new LinearGradientBrush(this.ClientRectangle,
                                            GradientStartColor,
                                             GradientEndColor,
                                             45f);

                e.Graphics.FillRectangle(lgb, 2, 2, rec.Width, rec.Height);
                lgb.Dispose();
            }
            else
            {
                SolidBrush brush = new SolidBrush(this.ForeColor);
                
                e.Graphics.FillRectangle(brush, 2, 2, rec.Width, rec.Height);
                brush.Dispose();
            }

        }
    }
}
