using System;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A check box drawn from images: PrPressedImage while checked, Image otherwise. It is drawn
	/// as the radio button is, but a click toggles PrPressed before Click is raised, so Click
	/// handlers read the new state.
	/// </summary>
	public class ImageCheckbox : ImageRadioButton
	{
		#region "Event handling"
		protected override void OnClick(EventArgs e)
		{
			this.PrPressed = !this.PrPressed;
			base.OnClick(e);
		}
		#endregion
	}
}
