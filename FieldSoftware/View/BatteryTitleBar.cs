/*
 * Draws a title bar whose background colour tracks the power state and which shows text, a row of
 * clickable icons and, on request, a battery readout. Each paint renders into an off-screen
 * bitmap, records where every icon was drawn, and copies the bitmap to the screen. OnMouseUp uses
 * those recorded bounds to tell icon clicks from clicks elsewhere. A click elsewhere turns on the
 * battery readout, and a lazily created timer turns it off again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Native;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.WinForms.Properties;

namespace CalvaVo.FieldSoftware.View
{
    public class BatteryTitleBar : BaseUserControl
    {
        #region -- Fields --
        /// <summary>
        /// Created on the first click that misses every icon and reused afterwards. It is only
        /// disposed in Dispose.
        /// </summary>
        Timer batteryViewTimer;
        Font batteryFont = new Font("Tahoma", 8, FontStyle.Regular);
        /// <summary>
        /// True while the battery readout should be drawn in the top-right corner. It is set by a
        /// click and cleared by the timer tick.
        /// </summary>
        bool batteryPercentOn;
        /// <summary>
        /// Icons are drawn in insertion order, left to right.
        /// </summary>
        List<IconData> icons;
        Size iconSize;
        int iconPadding;
        HorizontalAlignment textAlignment;
        #endregion

        #region -- Initialization --
        public BatteryTitleBar()
        {
            SuspendLayout();

            Font = new Font("Arial", 12, FontStyle.Bold);
            ForeColor = Color.White;
            Name = "TitleBar";
            Size = new System.Drawing.Size(362, 42);
            TextAlignment = HorizontalAlignment.Center;

            ResumeLayout(false);

            icons = new List<IconData>();
            iconSize = new Size(21, 21);
            iconPadding = 2;
        }
        #endregion

        #region -- Properties --
        /// <summary>
        /// Reads a new SystemPowerStatus on each get and returns two lines. On mains power the
        /// second line is "A/C"; on battery it is the life percentage, for example 80 gives "80%".
        /// </summary>
        string BatteryPercent
        {
            get
            {
                var powerStatus = new SystemPowerStatus();
                return powerStatus.ACLineStatus == CalvaVo.FieldSoftware.Native.PowerLineStatus.Online ? Resources.Battery + " \r\nA/C" : string.Format(" {0} \r\n{1}%", Resources.Battery, powerStatus.BatteryLifePercent);
            }
        }
        public Size IconSize
        {
            get { return iconSize; }
            set
            {
                if (iconSize != value)
                {
                    iconSize = value;
                    Invalidate();
                }
            }
        }
        public int IconPadding
        {
            get { return iconPadding; }
            set
            {
                if (iconPadding != value)
                {
                    iconPadding = value;
                    Invalidate();
                }
            }
        }
        public HorizontalAlignment TextAlignment
        {
            get { return textAlignment; }
            set
            {
                if (textAlignment != value)
                {
                    textAlignment = value;
                    Invalidate();
                }
            }
        }
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                Invalidate();
            }
        }
        #endregion

        #region -- Methods --
        public void ClearIcons()
        {
            icons.Clear();
            Invalidate();
        }
        /// <summary>
        /// Maps power state to the background colour. Mains power gives dark blue. On battery, 65
        /// and above gives green, 36 to 64 yellow, and 0 to 35 red. Only a negative percentage
        /// falls through to the final dark blue.
        /// </summary>
        public static Color GetBatteryColorRepresentation()
        {
            var powerStatus = new SystemPowerStatus();
            if (powerStatus.ACLineStatus == CalvaVo.FieldSoftware.Native.PowerLineStatus.Online)
            {
                return Color.DarkBlue;
            }
            else
            {
                if (powerStatus.BatteryLifePercent >= 65)
                {
                    return Color.Green;
                }
                else if (powerStatus.BatteryLifePercent > 35 && powerStatus.BatteryLifePercent < 65)
                {
                    return Color.Yellow;
                }
                else if (powerStatus.BatteryLifePercent >= 0 && powerStatus.BatteryLifePercent <= 35)
                {
                    return Color.Red;
                }
                return Color.DarkBlue;
            }
        }
        /// <summary>
        /// Only adds to the list without invalidating. The icon shows and becomes clickable after
        /// the next paint sets its Bounds.
        /// </summary>
        public void AddIcon(string key, Action click)
        {
            icons.Add(new IconData() { Key = key, Click = click });
        }
        public void AddIcon(string key)
        {
            AddIcon(key, () => { });
        }
        #endregion

        #region -- IDisposable --
        /// <summary>
        /// Stops the timer before disposing it, and only when a click has created it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && batteryViewTimer != null)
            {
                batteryViewTimer.Enabled = false;
                batteryViewTimer.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region -- Overriden Methods --
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Icons that have not been painted yet have null Bounds and cannot be hit, so such a
            // click shows the battery readout instead.
            var iconData = icons.FirstOrDefault(item => item.Bounds != null && item.Bounds.Value.Contains(e.X, e.Y));
            if (iconData != null)
            {
                iconData.Click();
            }
            else
            {
                if (batteryViewTimer == null)
                {
                    batteryViewTimer = new Timer();
                    batteryViewTimer.Interval = 10000;
                    batteryViewTimer.Tick += (s, e1) =>
                    {
                        batteryPercentOn = batteryViewTimer.Enabled = false;
                        Invalidate();
                    };
                }

                batteryPercentOn = true;
                Invalidate();

                // If the readout is already showing, the running timer is left alone, so a second
                // click does not restart the 10-second countdown.
                if (!batteryViewTimer.Enabled)
                {
                    batteryViewTimer.Enabled = true;
                }
            }

            base.OnMouseUp(e);
        }
        /// <summary>
        /// Hands focus on to the next tab-stop control in the parent, without wrapping, so the bar
        /// does not keep focus itself.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            Parent.SelectNextControl(this, true, true, true, false);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            using (var bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.DrawVistaStyleKey(new Rectangle(0, 0, Width, Height), GetBatteryColorRepresentation());

                using (var brush = new SolidBrush(ForeColor))
                {
                    Size size;
                    size = g.MeasureString(Text, Font).ToSize();
                    if (TextAlignment == HorizontalAlignment.Left)
                    {
                        // Each branch centres the text vertically with 3 pixels of side margin.
                        // For centred text, a width of 362 and a text 100 wide start at x = 181 -
                        // 50 = 131.
                        g.DrawString(Text, Font, brush, 3, Height / 2 - size.Height / 2);
                    }
                    else if (TextAlignment == HorizontalAlignment.Right)
                    {
                        g.DrawString(Text, Font, brush, Width - size.Width - 3, Height / 2 - size.Height / 2);
                    }
                    else if (TextAlignment == HorizontalAlignment.Center)
                    {
                        g.DrawString(Text, Font, brush, Width / 2 - size.Width / 2, Height / 2 - size.Height / 2);
                    }

                    if (batteryPercentOn)
                    {
                        size = g.MeasureString(BatteryPercent, batteryFont).ToSize();
                        g.DrawString(BatteryPercent, batteryFont, brush, Width - size.Width - 3, 0);
                    }
                }

                // Padding serves as both the top offset and the gap between icons. Note that y
                // holds the horizontal position and x the vertical one.
                var x = g.Scale(iconPadding);
                var y = x;
                var width = g.Scale(iconSize.Width);
                var height = g.Scale(iconSize.Height);
                var cache = new Cache<string, IDisposable>();
                foreach (var iconData in icons)
                {
                    iconData.Bounds = new Rectangle(y, x, width, height);
                    g.DrawAlphaImage(cache, iconData.Key, y, x, width, height);
                    // Each icon advances by padding plus width. Unscaled, with padding 2 and width
                    // 21, icons start at 2, 25 and 48.
                    y += x + width;
                }

                // Everything DrawAlphaImage put into the per-paint cache is disposed once all
                // icons are drawn.
                foreach (var key in cache)
                {
                    key.Value.SafeDispose();
                }

                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
        /// <summary>
        /// Left empty because OnPaint covers the whole control with its bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion

        #region -- Icon Data --
        private class IconData
        {
            public string Key { get; set; }

            public Action Click { get; set; }

            /// <summary>
            /// Null until the first paint, then updated on every paint so hit testing matches what
            /// is on screen.
            /// </summary>
            public Rectangle? Bounds { get; set; }
        }
        #endregion
    }
}
