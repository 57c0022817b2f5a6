using System;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A drop-down list filled from a resource string whose entries are separated by ';'.
	/// </summary>
	public class ResourceComboBox : ComboBox
	{
		#region "Constants"
		private const char kSeparator = ';';
		#endregion

		#region "Construction"
		/// <summary>
		/// Creates a list with one item for each entry of the string, in order. A null string
		/// gives an empty list.
		/// </summary>
		public ResourceComboBox(string resource)
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;

			if (resource != null)
			{
				string[] entries = resource.Split(kSeparator);
				foreach (string entry in entries)
				{
					this.Items.Add(entry);
				}
			}
		}
		#endregion
	}
}
