using System;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using CalvaVo.FieldSoftware.Native;
using System.IO;
using System.Drawing.Imaging;
using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.Collections;

namespace System.Drawing
{
    /// <summary>
    /// Provides extension methods to the graphics object to help promote scalable UI
    /// </summary>
    public static class GraphicsExtensions
    {
        /// <summary>
        /// Converts a float rectangle to a int based rectangle. Will just cast each property into an int.
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Rectangle ToRectangle(this RectangleF rect)
        {
            // Casting truncates toward zero; 2.9 becomes 2.
            return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        }

        /// <summary>
        /// Will perform a gradient rectangle fill.
        /// </summary>
        /// <returns><b>true</b> if succeeded.</returns>
        public static bool Fill(this System.Drawing.Graphics gr, Rectangle rc, Color startColor, Color endColor, GradientFillDirection fillDir)
        {
            // Two corners of one rectangle; GRADIENT_RECT(0, 1) links vertex 0 to vertex 1.
            TRIVERTEX[] tva = { new TRIVERTEX(rc.X, rc.Y, startColor), new TRIVERTEX(rc.Right, rc.Bottom, endColor) };
            GRADIENT_RECT[] gra = { new GRADIENT_RECT(0, 1) };
            System.IntPtr gdiHandle;
            bool result = false;

            gdiHandle = gr.GetHdc();

            try
            {
                result = SafeNativeMethods.GradientFill(gdiHandle, tva, (uint)tva.Length, gra, (uint)gra.Length, (uint)fillDir);
            }
            catch (Exception)
            {
                // If the native call fails on Windows CE, a solid fill with startColor is drawn
                // instead and counted as success; on other platforms the result stays false.
                if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    using (SolidBrush brush = new SolidBrush(startColor))
                    {
                        gr.FillRectangle(brush, rc);
                    }
                    result = true;
                }
            }
            finally
            {
                // The HDC must be released before the Graphics is used again.
                gr.ReleaseHdc(gdiHandle);
            }

            return result;
        }

        ///<summary>
        ///Will draw the + key design for the round keypad's.
        ///</summary>
        public static void DrawVistaStyleKey(this System.Drawing.Graphics gr, Rectangle aRect, Color aColor)
        {
            Rectangle topRect = aRect;

            // With an odd height the integer halves lose a pixel; heightDiff below adds it to the
            // bottom half.
            topRect.Height /= 2;

            Rectangle bottomRect = topRect;

            bottomRect.Location = new Point(aRect.X, aRect.Y + (aRect.Height / 2));

            int heightDiff = aRect.Height - (topRect.Height + bottomRect.Height);
            if (heightDiff > 0)
                bottomRect.Height += heightDiff;

            Color startColor = GetColorA(aColor);
            Color endColor = GetColorD(aColor);

            gr.Fill(topRect, startColor, aColor, GradientFillDirection.Vertical);

            gr.Fill(bottomRect, aColor, endColor, GradientFillDirection.Vertical);
        }

        private static Color GetColorA(Color aColor)
        {
            // Averages each channel with 222, giving a lighter colour; for example R 100 becomes
            // 161.
            int R = (int)(((222 + aColor.R) / (double)2));
            int G = (int)(((222 + aColor.G) / (double)2));
            int B = (int)(((222 + aColor.B) / (double)2));

            return Color.FromArgb(R, G, B);
        }

        private static Color GetColorD(Color aColor)
        {
            // Averages with (101, 106, 109), giving a darker colour for the bottom end.
            int R = (int)(((101 + aColor.R) / (double)2));
            int G = (int)(((106 + aColor.G) / (double)2));
            int B = (int)(((109 + aColor.B) / (double)2));

            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Scales a point value using the <see cref="Graphics.DpiX"/> and converting it back into an integer
        /// </summary>
        /// <remarks>Should only be called from within an OnPaint method.</remarks>
        /// <param name="g">Graphics to get the horizontol pixels per inch from</param>
        /// <param name="value">Pixel value to scale</param>
        /// <returns>Scaled pixel value</returns>
        public static int Scale(this Graphics g, int value)
        {
            // Scales from the 96 DPI design size; for example 15 at 192 DPI becomes 30. The result
            // is truncated.
            return (int)(value * (g.DpiX / 96f));
        }

        
        public static void DrawAlphaImage(this Graphics g, Cache<string, IDisposable> components, string resourceFragement, int x, int y, int width, int height)
        {
            // Only a MemoryStream is handled; any other stream or null draws nothing.
            MemoryStream stream = GlobalResources.GetStream(resourceFragement) as MemoryStream;
            if (stream != null)
            {

                IImage image = null;
                IntPtr hdc = g.GetHdc();
                try
                {
                    // The imaging factory is created once and kept in the shared cache for later
                    // calls.
                    IImagingFactory modImageFactory = components.Get("ImageFactory", () => new DisposableComObject<IImagingFactory>((IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E"))))).Value;
                    // GetBuffer returns the whole underlying array, which can be longer than the
                    // stream data.
                    byte[] imageText = stream.GetBuffer();
                    modImageFactory.CreateImageFromBuffer(imageText, (uint)(imageText.Length), BufferDisposalFlag.BufferDisposalFlagNone, out image);
                    // Rectangle here takes right and bottom as its last two values, not width and
                    // height.
                    Rectangle rect = new Rectangle(x, y, x + width, y + height);
                    image.Draw(hdc, ref rect, IntPtr.Zero);
                }
                catch 
                {
                }
                finally
                {
                    // Released in finally so the Graphics stays usable even when decoding throws.
                    g.ReleaseHdc(hdc);
                    
                    if (image != null)
                    {
                        Marshal.ReleaseComObject(image);
                    }
                }
            }
        }
    }
}
