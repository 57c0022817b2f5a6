/*
 * Shared colours, the rate precision and format, and a VGA prefix for the expenses UI.
 */
using System.Drawing;

namespace FenroFen.PocketPC.Expenses
{
	public class MainDefines
	{
        public static Color kTextForeColor = Color.FromArgb(0, 38, 75);
        public static Color kTextBackColor = Color.FromArgb(248, 246, 203);
        public static Color kShadowColor = Color.FromArgb(224, 230, 238);
        public static Color kTextHiglightColor = Color.FromArgb(18, 70, 125);
        public static Color kFieldBackColor = Color.FromArgb(243, 209, 112);

        /// <summary>
        /// Matches kCurrencyRateFormat: "F3" prints three decimals, so 1.5 becomes "1.500".
        /// </summary>
        public const int kCurrencyRatePrecision      = 3;
        public const string kCurrencyRateFormat      = "F3";
        
        public const string kVGAPrefix               = "VGA_";

        public MainDefines()
        {
        }
    }
}
