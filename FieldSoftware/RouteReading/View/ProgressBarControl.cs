/*
 * Draws a progress bar that paints into a reused off-screen bitmap and copies it to the screen in
 * one step. OnPaint turns Value into a fraction of the Minimum to Maximum range, fills the done
 * part green and the rest with BackColor, and can centre a percent label. In Marquee style the bar
 * is filled with BackColor and RenderMarquee draws a green glyph whose position comes from
 * glyphPercent. A 70 ms timer moves glyphPercent forward and invalidates the control on every
 * tick, whatever the style. The Minimum, Maximum and Value setters keep minimum ≤ value ≤ maximum,
 * raising or clamping the other bounds.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.RouteReading.View
{    
    public class ProgressBarControl : CalvaVo.FieldSoftware.View.BaseUserControl
    {
        private int minimum;
        private int maximum;
        private int pvalue;
        private System.Drawing.Bitmap backBuffer;
        private System.Drawing.Graphics grBackBuffer;
        private bool showPercent;
        /// <summary>
        /// Fraction of one marquee sweep, from 0 to just over 1, raised by TimerTick and read by
        /// RenderMarquee.
        /// </summary>
        private float glyphPercent;
        private Timer timer;
        private ProgressStyle barType;
        private int marqueeSize;
        /// <summary>
        /// Grows by 5 on each paint while the glyph is still entering at the left edge, so the
        /// glyph widens as it slides in; it goes back to 2 once the glyph is fully inside.
        /// </summary>
        private int leftPos;
        private ProgressStyle cachedStyle;

        public ProgressBarControl()
        {
            cachedStyle = ProgressStyle.Continuous;
            this.backBuffer = null;
            this.grBackBuffer = null;
            this.glyphPercent = .01f;
            this.leftPos = 2;
            minimum = 0;
            maximum = 100;
            // The value starts at -1, below the default range, until a caller sets Value or leaves
            // Marquee style.
            pvalue = -1;
            showPercent = false;
            this.Size = new System.Drawing.Size(362, 29);

            timer = new Timer();
            timer.Tick += new EventHandler(TimerTick);
            timer.Interval = 70;
            timer.Enabled = true;            
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole area from the back buffer, so erasing first
        /// would only cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The timer can still invalidate while the control is being torn down, so painting
            // stops once it is disposed.
            if (this.IsDisposed)
            {
                return;
            }

            Graphics g = this.GetBackBuffer();
            {
                g.DrawRectangle(new Pen(Color.Black), 0, 0, this.Width, this.Height);
                float percent = 0;
                // Float division never throws, so an empty range is skipped and percent stays 0.
                try { if (maximum != minimum) percent = ((float)pvalue - (float)minimum) / ((float)maximum - (float)minimum); }
                catch (DivideByZeroException) { }
                Color clr = Color.FromArgb(56, 193, 13);

                // Marquee type	
                if (barType == ProgressStyle.Marquee)
                {
                    // Marquee style forces the range to 0..100, so a Value of 100 makes r1 span
                    // the full width for the glyph.
                    if (this.Value != 100)
                        this.Value = 100;
                    // The fill matches the background, so only the glyph drawn by RenderMarquee
                    // shows as green.
                    clr = this.BackColor;
                }
				// r1 is the filled part, with a width equal to the fraction of the inner width;
				// for example, percent 0.5 fills half of Width minus Scale(2).
				Rectangle r1 = new Rectangle(g.Scale(1), g.Scale(1), (int)(Math.Abs(percent) * (this.Width - g.Scale(2))), (Height - g.Scale(2)));
				// r2 covers the rest of the inner width, starting just before r1's right edge so
				// that no gap shows.
				Rectangle r2 = new Rectangle(r1.Right - g.Scale(1), r1.Y, this.Width - g.Scale(2) - r1.Right, r1.Height);

                g.FillRectangle(new SolidBrush(this.BackColor), r2);
                g.FillRectangle(new SolidBrush(clr), r1);
                // Marquee type	
                if (barType == ProgressStyle.Marquee)
                    RenderMarquee(g, r1);
                if (showPercent)
                {
                    // P0 rounds to a whole percent in the current culture, so 0.456 shows as 46
                    // with that culture's percent sign.
                    string text = string.Format("{0:P0}", percent);
                    SizeF ctlSize = g.MeasureString(text, this.Font);
                    g.DrawString(text, this.Font, new SolidBrush(this.ForeColor), (this.Width - ctlSize.Width) / 2, (this.Height - ctlSize.Height) / 2);
                }
                // The finished frame is copied to the screen in a single draw.
                e.Graphics.DrawImage(this.backBuffer, 0, 0);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new size needs a full repaint, and that paint makes GetBackBuffer build a bitmap
            // of the new size.
            this.Invalidate();
        }

        private void RenderMarquee(System.Drawing.Graphics graphics, System.Drawing.Rectangle destination)
        {

            int left = 0, width = 0;
            int glyphSize = 30;

			glyphSize = graphics.Scale(30);
            // Over one sweep, pos runs from -glyphSize up to Width + glyphSize. With glyphSize 30,
            // Width 362 and glyphPercent 0.5, pos is (60 + 362) × 0.5 − 30 = 181 and end is 211.
            int pos = (int)((2 * glyphSize + this.Width) * this.glyphPercent - glyphSize);
            int end = pos + glyphSize;
            // The glyph is clipped at the right end of the bar, and once pos passes that end
            // nothing is drawn.
            if (end > destination.Right)
                end = destination.Right;
            if (end > pos)
            {
                // While the glyph is still partly off the left edge, it is drawn from the left
                // border with a width that grows through leftPos, up to glyphSize.
                if (pos < 0)
                {
                    left = destination.Left;
					int end1 = destination.Left + graphics.Scale(leftPos);
                    width = end1 > glyphSize ? glyphSize : end1;
                }
                else
                {
                    left = pos;
                    width = end - pos;
                }
                destination = new Rectangle(left, destination.Y, width, destination.Height);
                graphics.FillRectangle(new SolidBrush(Color.FromArgb(56, 193, 13)), destination);
                if (pos < 0)
                {
                    // Returning here keeps the larger leftPos for the next paint; the reset below
                    // only happens once pos is at least 0.
                    leftPos += 5;
                    return;
                }
                leftPos = 2;
            }
        }

        /// <summary>
        /// Gets the back buffer.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Graphics GetBackBuffer()
        {
            // The bitmap is made at the first paint and remade whenever the control's size changes.
            if (this.backBuffer == null || this.backBuffer.Width != this.Width || this.backBuffer.Height != this.Height)
            {
                // The old Graphics belongs to the old bitmap, so it is disposed and cleared so
                // that a new one is made below.
                if (this.backBuffer != null)
                {
                    this.backBuffer.Dispose();
                    this.grBackBuffer.Dispose();
                    this.grBackBuffer = null;
                }
                this.backBuffer = new System.Drawing.Bitmap(this.Width, this.Height);
            }
            if (this.grBackBuffer == null)
            {
                this.grBackBuffer = System.Drawing.Graphics.FromImage(this.backBuffer);
            }
            return this.grBackBuffer;
        }

        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                // Negative bounds are refused, and a new Minimum above Maximum lifts Maximum to
                // match.
                if (value < (int)0)
                {
                    throw new ArgumentOutOfRangeException("Minimum", "InvalidLowBoundArgumentEx" + value.ToString(CultureInfo.CurrentCulture));
                }
                if (this.maximum < value)
                {
                    this.maximum = value;
                }
                this.minimum = value;
                // Value is pulled up to the new Minimum. That value is in range, so the Value
                // setter does not throw.
                if (this.Value < this.minimum)
                {
                    this.Value = this.minimum;
                }

                Invalidate();
            }
        }

        [System.ComponentModel.DefaultValueAttribute(100)]
        public int Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                // When Maximum is unchanged, the setter only repaints.
                if (this.maximum != value)
                {
                    if (value < (int)0)
                    {
                        throw new ArgumentOutOfRangeException("Maximum", "InvalidLowBoundArgumentEx" + value.ToString(CultureInfo.CurrentCulture));
                    }
                    if (this.minimum > value)
                    {
                        this.minimum = value;
                    }
                    this.maximum = value;
                    // Value is pulled down to the new Maximum, and a Minimum above it was already
                    // lowered to match.
                    if (this.Value > this.maximum)
                    {
                        this.Value = this.maximum;
                    }
                }
                Invalidate();
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Value
        {
            get
            {
                return this.pvalue;
            }
            set
            {
                // Out-of-range values throw. Setting the same value again skips the check but
                // still repaints.
                if (this.pvalue != value)
                {
                    if (value < this.minimum || value > this.maximum)
                    {
                        throw new ArgumentOutOfRangeException("Value", "InvalidBoundArgument" + value.ToString(CultureInfo.CurrentCulture));
                    }
                    this.pvalue = value;
                }
                Invalidate();
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ShowPercent
        {
            get
            {
                return this.showPercent;
            }
            set
            {
                if (this.showPercent != value)
                {
                    this.showPercent = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public ProgressStyle Style                                                                               
        {
            get
            {
                return this.barType;
            }
            set
            {
                if (this.barType != value)
                {
                    this.barType = value;
                    if (this.Style == ProgressStyle.Marquee)
                    {
                        // Marquee style sets the fields to 0..100 directly rather than going
                        // through the setters.
                        if (maximum != 100)
                            maximum = 100;
                        if (minimum != 0)
                            minimum = 0;
                    }
                    // cachedStyle holds the previous style, so leaving Marquee puts Value back to
                    // -1, the same start state as after construction.
                    if ((this.cachedStyle == ProgressStyle.Marquee) && (this.cachedStyle != this.Style))
                    {
                        this.pvalue = -1;
                    }
                    this.cachedStyle = this.barType;

                    Invalidate();
                }
            }
        }

        public int MarqueeSize
        {
            get
            {
                return this.marqueeSize;
            }
            set
            {
                this.marqueeSize = value;
            }
        }

        private void TimerTick(object sender, System.EventArgs e)
        {
            // With steps of 0.02 at 70 ms each, one sweep takes about 51 ticks, which is roughly
            // 3.5 seconds, before it wraps to 0.
            glyphPercent += .02f;
            if (glyphPercent > 1)
                this.glyphPercent = 0;

            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (this.timer != null)
            {
                // The timer is stopped before disposal so that no further tick invalidates the
                // control during teardown.
                this.timer.Enabled = false;
                this.timer.Dispose();
            }
            this.timer = null;
            if (this.backBuffer != null)
            {
                this.backBuffer.Dispose();
            }
            this.backBuffer = null;
            if (this.grBackBuffer != null)
            {
                this.grBackBuffer.Dispose();
            }
            this.grBackBuffer = null;
            base.Dispose(disposing);
        }
    }
}
