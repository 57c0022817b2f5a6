using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A drop-down box over an OwnerDrawnListBox: it shows the list's selected item (image and
	/// text) beside a drop arrow. A tap opens the list, which the owner has already placed on
	/// the form; a tap on a row of the list picks it and closes the list.
	/// </summary>
	public class OwnerDrawnCombo : Control
	{
		#region "Constants"
		/// <summary>
		/// Space left of the image and between the image and the text.
		/// </summary>
		private const int kMargin = 2;
		#endregion

		#region "Fields"
		private OwnerDrawnListBox mListBox;
		#endregion

		#region "Construction and destruction"
		/// <summary>
		/// Creates a combo that shows and opens the given list.
		/// </summary>
		public OwnerDrawnCombo(OwnerDrawnListBox listBox)
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			// Click is raised by OnMouseUp, once for every tap: Mono raises no Click for the
			// second tap of a double tap.
			SetStyle(ControlStyles.StandardClick, false);
			this.TabStop = false;

			mListBox = listBox;
			mListBox.SelectedIndexChanged += new EventHandler(this.OnListSelectedIndexChanged);
			mListBox.Click += new EventHandler(this.OnListClick);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mListBox.SelectedIndexChanged -= new EventHandler(this.OnListSelectedIndexChanged);
				mListBox.Click -= new EventHandler(this.OnListClick);
			}
			base.Dispose(disposing);
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// The list this combo opens.
		/// </summary>
		public OwnerDrawnListBox ListBox
		{
			get
			{
				return mListBox;
			}
		}

		/// <summary>
		/// The text of the list's selected item, or "" when none is selected.
		/// </summary>
		public override string Text
		{
			get
			{
				IList items = mListBox.Items;
				int index = mListBox.SelectedIndex;
				if (items == null || index < 0 || index >= items.Count || items[index] == null)
					return "";
				return items[index].ToString();
			}
		}
		#endregion

		#region "Event handling"
		/// <summary>
		/// A tap opens the list on top of the other controls, or closes it when it is open.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (mListBox.Visible)
			{
				mListBox.Visible = false;
			}
			else
			{
				mListBox.Visible = true;
				mListBox.BringToFront();
			}
			Invalidate();
			base.OnClick(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && this.ClientRectangle.Contains(e.X, e.Y))
				OnClick(EventArgs.Empty);
			base.OnMouseUp(e);
		}

		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// A tap on the list has picked a row: the list closes.
		/// </summary>
		private void OnListClick(object sender, EventArgs e)
		{
			mListBox.Visible = false;
			Invalidate();
		}
		#endregion

		#region "Painting"
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle bounds = this.ClientRectangle;
			int arrowWidth = bounds.Height;
			Rectangle arrowBox = new Rectangle(bounds.Right - arrowWidth, 0, arrowWidth, bounds.Height);

			int x = kMargin;
			int index = mListBox.SelectedIndex;
			ImageList images = mListBox.Images;
			if (images != null)
			{
				Size size = images.ImageSize;
				if (index >= 0 && index < images.Images.Count)
				{
					int height = Math.Min(size.Height, bounds.Height - 2);
					int width = size.Width * height / size.Height;
					images.Draw(g, x, (bounds.Height - height) / 2, width, height, index);
				}
				x += size.Width + kMargin;
			}

			RectangleF textBounds = new RectangleF(x, 0, arrowBox.Left - x, bounds.Height);
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.EllipsisCharacter;
			SolidBrush brush = new SolidBrush(this.ForeColor);
			g.DrawString(this.Text, this.Font, brush, textBounds, format);
			brush.Dispose();
			format.Dispose();

			DrawArrow(g, arrowBox);

			Pen pen = new Pen(SystemColors.WindowFrame);
			g.DrawRectangle(pen, 0, 0, bounds.Width - 1, bounds.Height - 1);
			pen.Dispose();

			base.OnPaint(e);
		}

		/// <summary>
		/// Draws the drop arrow in its box, the box darker while the list is open.
		/// </summary>
		private void DrawArrow(Graphics g, Rectangle box)
		{
			SolidBrush back = new SolidBrush(mListBox.Visible ? SystemColors.ControlDark : SystemColors.Control);
			g.FillRectangle(back, box);
			back.Dispose();

			Pen pen = new Pen(SystemColors.WindowFrame);
			g.DrawLine(pen, box.Left, box.Top, box.Left, box.Bottom);
			pen.Dispose();

			int half = Math.Max(2, box.Width / 4);
			int centerX = box.Left + box.Width / 2;
			int centerY = box.Top + box.Height / 2;
			Point[] arrow = new Point[]
			{
				new Point(centerX - half, centerY - half / 2),
				new Point(centerX + half + 1, centerY - half / 2),
				new Point(centerX, centerY + half / 2 + 1)
			};
			SolidBrush brush = new SolidBrush(SystemColors.ControlText);
			g.FillPolygon(brush, arrow);
			brush.Dispose();
		}
		#endregion
	}
}
