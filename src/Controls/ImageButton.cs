using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenroFen.Controls.PocketPC
{
	/// <summary>
	/// A button that draws itself from images: the part of the form's background under it, its
	/// image (or its pressed image while the pointer holds it down), its text and a thin border.
	/// A tap does not give it the focus, so a numeric pad made of these buttons leaves the focus
	/// in the text box it types into.
	/// </summary>
	public class ImageButton : Control
	{
		#region "Constants"
		/// <summary>
		/// Border drawn around the image while the button is not pressed.
		/// </summary>
		private static readonly Color kBorderColor = SystemColors.ControlDark;

		/// <summary>
		/// Border drawn around the image while the button is pressed.
		/// </summary>
		private static readonly Color kPressedBorderColor = SystemColors.ControlText;

		/// <summary>
		/// Width of the border while pressed; the border is one pixel wide otherwise.
		/// </summary>
		private const int kPressedBorderWidth = 2;

		/// <summary>
		/// Label drawn for the backspace key of a numeric pad when the button has no text.
		/// </summary>
		private const string kBackspaceLabel = "<";
		#endregion

		#region "Fields"
		private static int mScaleX = 1;
		private static int mScaleY = 1;

		private Image mImage = null;
		private Image mPressedImage = null;
		private Image mBackground = null;
		private Point mTextOffset = Point.Empty;
		private bool mTransparent = true;
		private char mKey = '\0';

		/// <summary>
		/// True while the left button is held down on this control.
		/// </summary>
		private bool mMouseDown = false;

		/// <summary>
		/// True while the pointer is inside the control during a press.
		/// </summary>
		private bool mMouseInside = false;
		#endregion

		#region "Construction"
		public ImageButton()
		{
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			// Never take the focus: a pad button must leave it in the amount box.
			SetStyle(ControlStyles.Selectable, false);
			// Click is raised by OnMouseUp, once for every tap released on the button: Mono
			// raises no Click for the second tap of a double tap, which would lose a repeated
			// key on the pad, and raises one for a release outside the button.
			SetStyle(ControlStyles.StandardClick, false);
			this.TabStop = false;
		}
		#endregion

		#region "Properties"
		/// <summary>
		/// Horizontal screen scale (1 on QVGA, 2 on VGA), applied to TextOffset.
		/// </summary>
		public static int ScaleX
		{
			get
			{
				return mScaleX;
			}
			set
			{
				mScaleX = value;
			}
		}

		/// <summary>
		/// Vertical screen scale (1 on QVGA, 2 on VGA), applied to TextOffset.
		/// </summary>
		public static int ScaleY
		{
			get
			{
				return mScaleY;
			}
			set
			{
				mScaleY = value;
			}
		}

		/// <summary>
		/// Image drawn at the top left corner while the button is not pressed. May be null.
		/// </summary>
		public Image Image
		{
			get
			{
				return mImage;
			}
			set
			{
				mImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Image drawn at the top left corner while the button is pressed. May be null.
		/// </summary>
		public Image PrPressedImage
		{
			get
			{
				return mPressedImage;
			}
			set
			{
				mPressedImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The parent's background image. When Transparent is true the button first draws the
		/// part of it that lies under the button. May be null.
		/// </summary>
		public Image PrBackground
		{
			get
			{
				return mBackground;
			}
			set
			{
				mBackground = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Where Text is drawn, in unscaled pixels from the top left corner: it is multiplied by
		/// ScaleX and ScaleY.
		/// </summary>
		public Point TextOffset
		{
			get
			{
				return mTextOffset;
			}
			set
			{
				mTextOffset = value;
				Invalidate();
			}
		}

		/// <summary>
		/// True (the default) to draw PrBackground under the button; false to fill with BackColor.
		/// </summary>
		public bool Transparent
		{
			get
			{
				return mTransparent;
			}
			set
			{
				mTransparent = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The character this button stands for, such as the digit a numeric pad key types.
		/// </summary>
		public char Key
		{
			get
			{
				return mKey;
			}
			set
			{
				mKey = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Whether the button is drawn in its pressed state: here, while the pointer holds it
		/// down. Check boxes and radio buttons draw their own state instead.
		/// </summary>
		protected virtual bool PrDrawPressed
		{
			get
			{
				return mMouseDown && mMouseInside;
			}
		}
		#endregion

		#region "Mouse handling"
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				mMouseDown = true;
				mMouseInside = true;
				Invalidate();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (mMouseDown)
			{
				bool inside = this.ClientRectangle.Contains(e.X, e.Y);
				if (inside != mMouseInside)
				{
					mMouseInside = inside;
					Invalidate();
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Raises Click when the left button is released over the button. The button is redrawn
		/// released first, in case the Click handler opens a dialog.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			bool click = false;

			if (e.Button == MouseButtons.Left && mMouseDown)
			{
				click = this.ClientRectangle.Contains(e.X, e.Y);
				mMouseDown = false;
				mMouseInside = false;
				Invalidate();
				Update();
			}

			if (click)
				OnClick(EventArgs.Empty);

			base.OnMouseUp(e);
		}
		#endregion

		#region "Painting"
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		/// <summary>
		/// Draws the part of PrBackground under the button: the rectangle of the button's bounds
		/// in the parent, taken from the image pixel for pixel, since the forms' backgrounds are
		/// made at the size of the form. BackColor is filled first, for any part of the button
		/// that lies beyond the image.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			if (mTransparent == false || mBackground == null)
				return;

			Rectangle source = new Rectangle(this.Left, this.Top, this.Width, this.Height);
			e.Graphics.DrawImage(mBackground, this.ClientRectangle, source, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Draws the image, the text and the border. The drawing is flushed at the end: Mono
		/// paints this double buffered control into an off-screen pixmap and copies it to the
		/// screen before releasing the pixmap's Graphics, and cairo may still hold drawing back
		/// (it does for the forms' JPEG backgrounds), which would then never reach the screen.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			bool pressed = this.PrDrawPressed;
			Image image = pressed ? mPressedImage : mImage;

			if (image != null)
				g.DrawImage(image, ImageBounds(image));

			DrawText(g);

			// The border goes round the image of the current state, or the other state's image
			// when this one is missing, or the whole button when it has no image at all.
			Image frameImage = image;
			if (frameImage == null)
				frameImage = pressed ? mImage : mPressedImage;
			Rectangle frame = (frameImage != null) ? ImageBounds(frameImage) : this.ClientRectangle;
			frame.Intersect(this.ClientRectangle);
			DrawBorder(g, frame, pressed);

			base.OnPaint(e);
			g.Flush();
		}

		/// <summary>
		/// The rectangle an image fills: at the top left corner, at its own size (VGA screens
		/// load images made at twice the size).
		/// </summary>
		private Rectangle ImageBounds(Image image)
		{
			return new Rectangle(0, 0, image.Width, image.Height);
		}

		/// <summary>
		/// Draws Text at TextOffset. A button without text but with a Key, such as a numeric pad
		/// key, shows its key centred instead.
		/// </summary>
		private void DrawText(Graphics g)
		{
			string text = this.Text;
			SolidBrush brush = new SolidBrush(this.ForeColor);

			if (text != null && text.Length > 0)
			{
				g.DrawString(text, this.Font, brush, mTextOffset.X * mScaleX, mTextOffset.Y * mScaleY);
			}
			else if (mKey != '\0')
			{
				string label = (mKey == '\b') ? kBackspaceLabel : mKey.ToString();
				SizeF size = g.MeasureString(label, this.Font);
				g.DrawString(label, this.Font, brush,
					(this.Width - size.Width) / 2, (this.Height - size.Height) / 2);
			}

			brush.Dispose();
		}

		private void DrawBorder(Graphics g, Rectangle frame, bool pressed)
		{
			if (frame.Width <= 0 || frame.Height <= 0)
				return;

			if (pressed)
			{
				Pen pen = new Pen(kPressedBorderColor);
				for (int i = 0; i < kPressedBorderWidth; i++)
				{
					g.DrawRectangle(pen, frame.X + i, frame.Y + i,
						frame.Width - 1 - 2 * i, frame.Height - 1 - 2 * i);
				}
				pen.Dispose();
			}
			else
			{
				Pen pen = new Pen(kBorderColor);
				g.DrawRectangle(pen, frame.X, frame.Y, frame.Width - 1, frame.Height - 1);
				pen.Dispose();
			}
		}
		#endregion
	}
}
