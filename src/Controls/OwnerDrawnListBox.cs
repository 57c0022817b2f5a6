using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A list that draws its own rows: the image of the same index from Images, then the item's
	/// text. A tap on a row selects it. A scroll bar appears when the rows do not all fit.
	/// </summary>
	public class OwnerDrawnListBox : Control
	{
		#region "Constants"
		/// <summary>
		/// Row height until ItemHeight is set.
		/// </summary>
		private const int kDefaultItemHeight = 17;

		/// <summary>
		/// Space left of an image and between the image and the text.
		/// </summary>
		private const int kMargin = 2;

		/// <summary>
		/// Width of the frame drawn round the list.
		/// </summary>
		private const int kBorderWidth = 1;
		#endregion

		#region "Fields"
		private IList mItems = null;
		private ImageList mImages = null;
		private int mSelectedIndex = -1;
		private int mItemHeight = kDefaultItemHeight;
		private VScrollBar mScrollBar;
		#endregion

		#region "Events"
		/// <summary>
		/// Raised when SelectedIndex changes, by a tap or by code.
		/// </summary>
		public event EventHandler SelectedIndexChanged;
		#endregion

		#region "Construction and destruction"
		public OwnerDrawnListBox()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.StandardDoubleClick, false);
			this.TabStop = false;

			mScrollBar = new VScrollBar();
			mScrollBar.Dock = DockStyle.Right;
			mScrollBar.Visible = false;
			mScrollBar.TabStop = false;
			mScrollBar.ValueChanged += new EventHandler(this.OnScrollBarValueChanged);
			this.Controls.Add(mScrollBar);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				mScrollBar.ValueChanged -= new EventHandler(this.OnScrollBarValueChanged);
			base.Dispose(disposing);
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// The items shown, one a row, by their ToString. The list is used as it is, not copied,
		/// so row indexes are indexes into it. Setting it clears the selection.
		/// </summary>
		public IList Items
		{
			get
			{
				return mItems;
			}
			set
			{
				mItems = value;
				mScrollBar.Value = 0;
				this.SelectedIndex = -1;
				UpdateScrollBar();
				Invalidate();
			}
		}

		/// <summary>
		/// Images drawn at the left of the rows: row i shows image i, and rows without one show
		/// none. May be null.
		/// </summary>
		public ImageList Images
		{
			get
			{
				return mImages;
			}
			set
			{
				mImages = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Index of the selected row, or -1 when none is. Setting a new value raises
		/// SelectedIndexChanged and scrolls the row into view.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				return mSelectedIndex;
			}
			set
			{
				if (value < -1 || value >= ItemCount)
					throw new ArgumentOutOfRangeException("SelectedIndex");

				if (value == mSelectedIndex)
					return;

				mSelectedIndex = value;
				EnsureVisible(value);
				Invalidate();
				OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Height of a row in pixels.
		/// </summary>
		public int ItemHeight
		{
			get
			{
				return mItemHeight;
			}
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("ItemHeight");

				mItemHeight = value;
				UpdateScrollBar();
				Invalidate();
			}
		}

		private int ItemCount
		{
			get
			{
				return (mItems == null) ? 0 : mItems.Count;
			}
		}

		/// <summary>
		/// Index of the first row shown.
		/// </summary>
		private int TopIndex
		{
			get
			{
				return mScrollBar.Visible ? mScrollBar.Value : 0;
			}
		}

		/// <summary>
		/// Number of whole rows that fit inside the frame.
		/// </summary>
		private int VisibleRows
		{
			get
			{
				return Math.Max(1, (this.ClientSize.Height - 2 * kBorderWidth) / mItemHeight);
			}
		}
		#endregion

		#region "Event handling"
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				int row = (e.Y - kBorderWidth) / mItemHeight;
				int index = TopIndex + row;
				if (e.Y >= kBorderWidth && row < VisibleRows && index < ItemCount)
					this.SelectedIndex = index;
			}
			base.OnMouseDown(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBar();
		}

		/// <summary>
		/// The items may have changed while the list was hidden, so the scroll bar is set up again
		/// whenever it is shown.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (this.Visible)
				UpdateScrollBar();
		}

		private void OnScrollBarValueChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
		#endregion

		#region "Scrolling"
		/// <summary>
		/// Shows the scroll bar when the rows do not all fit, and sizes it to them.
		/// </summary>
		private void UpdateScrollBar()
		{
			int rows = VisibleRows;
			int count = ItemCount;

			if (count > rows)
			{
				mScrollBar.Minimum = 0;
				mScrollBar.Maximum = count - 1;
				mScrollBar.LargeChange = rows;
				mScrollBar.SmallChange = 1;
				if (mScrollBar.Value > count - rows)
					mScrollBar.Value = count - rows;
				mScrollBar.Visible = true;
			}
			else
			{
				mScrollBar.Visible = false;
				mScrollBar.Value = 0;
			}
		}

		/// <summary>
		/// Scrolls so that the row of the given index is shown.
		/// </summary>
		private void EnsureVisible(int index)
		{
			if (index < 0 || mScrollBar.Visible == false)
				return;

			int rows = VisibleRows;
			if (index < mScrollBar.Value)
				mScrollBar.Value = index;
			else if (index >= mScrollBar.Value + rows)
				mScrollBar.Value = Math.Min(index - rows + 1, ItemCount - rows);
		}
		#endregion

		#region "Painting"
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int width = this.ClientSize.Width - 2 * kBorderWidth;
			if (mScrollBar.Visible)
				width -= mScrollBar.Width - kBorderWidth;

			int count = ItemCount;
			int rows = VisibleRows;
			int top = TopIndex;

			for (int i = top; i < count && i < top + rows; i++)
			{
				Rectangle row = new Rectangle(kBorderWidth, kBorderWidth + (i - top) * mItemHeight,
					width, mItemHeight);
				DrawRow(g, i, row);
			}

			Pen pen = new Pen(SystemColors.WindowFrame);
			g.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
			pen.Dispose();

			base.OnPaint(e);
		}

		private void DrawRow(Graphics g, int index, Rectangle row)
		{
			bool selected = (index == mSelectedIndex);
			Color textColor = this.ForeColor;

			if (selected)
			{
				SolidBrush highlight = new SolidBrush(SystemColors.Highlight);
				g.FillRectangle(highlight, row);
				highlight.Dispose();
				textColor = SystemColors.HighlightText;
			}

			int x = row.X + kMargin;
			if (mImages != null)
			{
				Size size = mImages.ImageSize;
				if (index < mImages.Images.Count)
				{
					int height = Math.Min(size.Height, row.Height);
					int width = size.Width * height / size.Height;
					mImages.Draw(g, x, row.Y + (row.Height - height) / 2, width, height, index);
				}
				x += size.Width + kMargin;
			}

			object item = mItems[index];
			string text = (item == null) ? "" : item.ToString();
			RectangleF textBounds = new RectangleF(x, row.Y, row.Right - x, row.Height);
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.EllipsisCharacter;
			SolidBrush brush = new SolidBrush(textColor);
			g.DrawString(text, this.Font, brush, textBounds, format);
			brush.Dispose();
			format.Dispose();
		}
		#endregion
	}
}
