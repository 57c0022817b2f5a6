// Stand-in for DateTimePickerControl, a third-party date picker for the .NET Compact Framework that
// cannot be had here. It hands on to System.Windows.Forms.DateTimePicker. Only the members the
// program calls are given.

using System;
using System.Windows.Forms;

namespace DateTimePickerControl
{
	#region DateTimePickerFormat

	/// <summary>
	/// How the picker shows its date.
	/// </summary>
	public enum DateTimePickerFormat
	{
		/// <summary>
		/// The long date format of the user's culture.
		/// </summary>
		Long,

		/// <summary>
		/// The short date format of the user's culture.
		/// </summary>
		Short
	}

	#endregion

	#region DateTimePicker

	/// <summary>
	/// A date field with a drop-down calendar.
	/// </summary>
	public class DateTimePicker : System.Windows.Forms.DateTimePicker
	{
		#region Constants

		/// <summary>
		/// Distance from the picker's right edge to the middle of its drop-down arrow, in pixels
		/// (Mono draws the arrow 16 pixels wide inside a 2-pixel border).
		/// </summary>
		private const int kArrowInset = 10;

		#endregion

		#region Data members

		/// <summary>
		/// Whether the drop-down calendar is open.
		/// </summary>
		private bool mPopupVisible = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a picker showing today's date.
		/// </summary>
		public DateTimePicker()
		{
			// Mono raises these events without calling OnDropDown or OnCloseUp, so the events are
			// watched instead of overriding those methods.
			DropDown += new EventHandler(Picker_DropDown);
			CloseUp += new EventHandler(Picker_CloseUp);
		}

		#endregion

		#region Properties

		/// <summary>
		/// How the date is shown.
		/// </summary>
		public new DateTimePickerFormat Format
		{
			get
			{
				if (base.Format == System.Windows.Forms.DateTimePickerFormat.Long)
				{
					return DateTimePickerFormat.Long;
				}

				return DateTimePickerFormat.Short;
			}
			set
			{
				if (value == DateTimePickerFormat.Long)
				{
					base.Format = System.Windows.Forms.DateTimePickerFormat.Long;
				}
				else
				{
					base.Format = System.Windows.Forms.DateTimePickerFormat.Short;
				}
			}
		}

		/// <summary>
		/// Whether the drop-down calendar is open. Setting a new value opens or closes it: under Mono
		/// a left-button press on the picker's drop-down arrow does either.
		/// </summary>
		public bool PopupVisible
		{
			get
			{
				return mPopupVisible;
			}
			set
			{
				if (mPopupVisible == value)
				{
					return;
				}

				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, ClientSize.Width - kArrowInset, ClientSize.Height / 2, 0));
			}
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// The calendar has opened.
		/// </summary>
		private void Picker_DropDown(object sender, EventArgs e)
		{
			mPopupVisible = true;
		}

		/// <summary>
		/// The calendar has closed (raised on Windows; Mono never raises it).
		/// </summary>
		private void Picker_CloseUp(object sender, EventArgs e)
		{
			mPopupVisible = false;
		}

		/// <summary>
		/// The picker has the focus back. Mono gives the picker the focus whenever it closes the
		/// calendar, which holds the focus while open.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			mPopupVisible = false;
			base.OnGotFocus(e);
		}

		#endregion
	}

	#endregion
}
