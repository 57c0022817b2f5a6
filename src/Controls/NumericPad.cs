using System;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A panel holding the keys of a numeric pad. The keys are placed through the indexer, which
	/// adds them to the panel. The pad starts hidden; its NumericPadTextBox shows it.
	/// </summary>
	public class NumericPad : Panel
	{
		#region "Fields"
		private ImageButton[] mButtons;
		#endregion

		#region "Construction"
		/// <summary>
		/// Creates a hidden pad with room for the given number of keys.
		/// </summary>
		public NumericPad(int buttonCount)
		{
			mButtons = new ImageButton[buttonCount];
			this.Visible = false;
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// The key in slot index. Setting a slot adds the button to the pad, replacing the
		/// button held there before.
		/// </summary>
		public ImageButton this[int index]
		{
			get
			{
				return mButtons[index];
			}
			set
			{
				if (mButtons[index] != null)
					this.Controls.Remove(mButtons[index]);

				mButtons[index] = value;

				if (value != null)
					this.Controls.Add(value);
			}
		}
		#endregion
	}
}
