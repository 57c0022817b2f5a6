using System;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A radio button drawn from images: PrPressedImage while pressed, Image otherwise. A click
	/// only raises Click; the owner sets PrPressed, keeping one button of its group pressed.
	/// </summary>
	public class ImageRadioButton : ImageButton
	{
		#region "Fields"
		private bool mPressed = false;
		#endregion

		#region "Properties"
		/// <summary>
		/// True while the button is the chosen one of its group. Setting it repaints the button.
		/// </summary>
		public bool PrPressed
		{
			get
			{
				return mPressed;
			}
			set
			{
				if (mPressed != value)
				{
					mPressed = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The button is drawn by its pressed state, not by the pointer.
		/// </summary>
		protected override bool PrDrawPressed
		{
			get
			{
				return mPressed;
			}
		}
		#endregion
	}
}
