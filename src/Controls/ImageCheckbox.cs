using System;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A check box drawn from images: PrPressedImage while checked, Image otherwise. A click
	/// toggles PrPressed before Click is raised, so Click handlers read the new state.
	/// </summary>
	public class ImageCheckbox : ImageButton
	{
		#region "Fields"
		private bool mPressed = false;
		#endregion

		#region "Properties"
		/// <summary>
		/// True while the box is checked. Setting it repaints the box.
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
		/// The box is drawn by its checked state, not by the pointer.
		/// </summary>
		protected override bool PrDrawPressed
		{
			get
			{
				return mPressed;
			}
		}
		#endregion

		#region "Event handling"
		protected override void OnClick(EventArgs e)
		{
			this.PrPressed = !mPressed;
			base.OnClick(e);
		}
		#endregion
	}
}
