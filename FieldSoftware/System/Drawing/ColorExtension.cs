/*
 * Chooses black or white text for a background colour from the sum of its red, green and blue
 * channels.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Drawing
{
    public static class ColorExtension
    {
        public static Color ComputeTextColor(this Color backgroundColor)
        {
            if (backgroundColor.Equals(Color.Empty))
            {
                return Color.Black;
            }
            
            int total = backgroundColor.R + backgroundColor.G + backgroundColor.B;
            // For example, (100,100,100) sums to 300 and gets black, while (50,50,50) sums to 150
            // and gets white.
            if (total > 256)
            {
                return Color.Black;
            }
            return Color.White;
        }
    }
}
