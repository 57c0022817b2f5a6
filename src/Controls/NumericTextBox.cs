using System;
using System.Globalization;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A text box that accepts only digits and one decimal separator, with a limited number of
	/// decimals. Control keys such as backspace pass through.
	/// </summary>
	public class NumericTextBox : TextBox
	{
		#region "Constants"
		/// <summary>
		/// Decimals allowed when none are given: an amount has cents.
		/// </summary>
		private const int kDefaultDecimals = 2;
		#endregion

		#region "Fields"
		private int mDecimals;
		#endregion

		#region "Construction"
		/// <summary>
		/// Creates a box for amounts, with two decimals.
		/// </summary>
		public NumericTextBox() : this(kDefaultDecimals)
		{
		}

		/// <summary>
		/// Creates a box that allows at most the given number of decimals.
		/// </summary>
		public NumericTextBox(int decimals)
		{
			mDecimals = decimals;
		}
		#endregion

		#region "Event handling"
		/// <summary>
		/// Rejects a typed character other than a digit or the decimal separator, a second
		/// separator, and a character that would leave more than the allowed decimals.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char c = e.KeyChar;

			if (Char.IsControl(c) == false)
			{
				char separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];

				if (Char.IsDigit(c) == false && c != separator)
				{
					e.Handled = true;
				}
				else
				{
					string text = this.Text;
					int start = Math.Min(Math.Max(this.SelectionStart, 0), text.Length);
					int length = Math.Min(Math.Max(this.SelectionLength, 0), text.Length - start);
					string result = text.Remove(start, length).Insert(start, c.ToString());

					// Only a character that lands in the decimals can make too many of them, so a
					// digit typed before the separator is always taken.
					int position = result.IndexOf(separator);
					if (position >= 0)
					{
						if (mDecimals <= 0 || result.IndexOf(separator, position + 1) >= 0)
							e.Handled = true;
						else if (start >= position && result.Length - position - 1 > mDecimals)
							e.Handled = true;
					}
				}
			}

			base.OnKeyPress(e);
		}
		#endregion
	}
}
