using System;
using System.Globalization;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A text box for an amount typed on a NumericPad. The pad is shown when the box gets the
	/// focus and is left open when it loses it, since tapping a pad key must not close the pad;
	/// the owner hides it.
	/// </summary>
	public class NumericPadTextBox : TextBox
	{
		#region "Fields"
		private NumericPad mPanel;
		#endregion

		#region "Construction"
		/// <summary>
		/// Creates a box that shows the given pad when it gets the focus.
		/// </summary>
		public NumericPadTextBox(NumericPad panel)
		{
			mPanel = panel;
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// The pad this box shows.
		/// </summary>
		public NumericPad PrPanel
		{
			get
			{
				return mPanel;
			}
		}
		#endregion

		#region "Methods"
		/// <summary>
		/// Types a character sent by a pad key. A digit is added at the end of the text, or
		/// replaces the selection when there is one; '\b' erases the selection, or else the last
		/// character; the decimal separator is taken only when the text has none yet. Nothing is
		/// added past MaxLength, and any other character is ignored.
		/// </summary>
		public void SendChar(char c)
		{
			string text = this.Text;
			int start = this.SelectionStart;
			int length = this.SelectionLength;

			// Without a selection everything happens at the end of the text.
			if (length <= 0 || start < 0 || start + length > text.Length)
			{
				start = text.Length;
				length = 0;
			}

			if (c == '\b')
			{
				if (length > 0)
				{
					text = text.Remove(start, length);
				}
				else if (text.Length > 0)
				{
					start = text.Length - 1;
					text = text.Substring(0, start);
				}
			}
			else
			{
				char separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];
				string rest = text.Remove(start, length);

				if (Char.IsDigit(c) == false && c != separator)
					return;
				if (c == separator && rest.IndexOf(separator) >= 0)
					return;
				if (this.MaxLength > 0 && rest.Length + 1 > this.MaxLength)
					return;

				text = rest.Insert(start, c.ToString());
				start++;
			}

			this.Text = text;
			this.SelectionStart = start;
			this.SelectionLength = 0;
		}
		#endregion

		#region "Event handling"
		/// <summary>
		/// Shows the pad on top of the other controls.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (mPanel != null)
			{
				mPanel.Visible = true;
				mPanel.BringToFront();
			}
			base.OnGotFocus(e);
		}
		#endregion
	}
}
