// Stand-in for the Pocket PC's Microsoft.WindowsCE.Forms (the soft input panel and the hidden
// message window of the .NET Compact Framework), a device that cannot be had here. Only the members
// the program calls are given; they are written from those callers.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	#region InputPanel

	/// <summary>
	/// The soft input panel (on-screen keyboard) of a Pocket PC. There is no keyboard to show here:
	/// the panel keeps its state and tells how much of the device's desktop it would leave free.
	/// </summary>
	public class InputPanel : Component
	{
		#region Constants

		/// <summary>
		/// Left edge of the device's desktop, in pixels.
		/// </summary>
		private const int kDesktopLeft = 0;

		/// <summary>
		/// Top edge of the device's desktop, in pixels.
		/// </summary>
		private const int kDesktopTop = 0;

		/// <summary>
		/// Width of the device's desktop, in pixels.
		/// </summary>
		private const int kDesktopWidth = 240;

		/// <summary>
		/// Height of the device's desktop (the screen less the title and menu bars), in pixels.
		/// </summary>
		private const int kDesktopHeight = 268;

		/// <summary>
		/// Height of the soft keyboard, in pixels.
		/// </summary>
		private const int kKeyboardHeight = 80;

		#endregion

		#region Data members

		/// <summary>
		/// Whether the soft keyboard is shown.
		/// </summary>
		private bool mEnabled = false;

		#endregion

		#region Events

		/// <summary>
		/// Raised when Enabled changes value.
		/// </summary>
		public event EventHandler EnabledChanged;

		#endregion

		#region Properties

		/// <summary>
		/// Whether the soft keyboard is shown. Setting a new value raises EnabledChanged; setting the
		/// same value again raises nothing.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return mEnabled;
			}
			set
			{
				if (mEnabled == value)
				{
					return;
				}

				mEnabled = value;

				EventHandler handler = EnabledChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The part of the device's desktop that the soft keyboard leaves free: 240x268 at (0,0),
		/// 80 pixels shorter while the keyboard is shown.
		/// </summary>
		public Rectangle VisibleDesktop
		{
			get
			{
				int height = kDesktopHeight;
				if (mEnabled)
				{
					height -= kKeyboardHeight;
				}

				return new Rectangle(kDesktopLeft, kDesktopTop, kDesktopWidth, height);
			}
		}

		#endregion
	}

	#endregion

	#region Message

	/// <summary>
	/// A window message as a MessageWindow receives it.
	/// </summary>
	public struct Message
	{
		#region Fields

		/// <summary>
		/// The window the message is for.
		/// </summary>
		public IntPtr HWnd;

		/// <summary>
		/// The message number.
		/// </summary>
		public int Msg;

		/// <summary>
		/// The message's first parameter.
		/// </summary>
		public IntPtr WParam;

		/// <summary>
		/// The message's second parameter.
		/// </summary>
		public IntPtr LParam;

		/// <summary>
		/// The value handed back to the sender once the message has been handled.
		/// </summary>
		public IntPtr Result;

		#endregion
	}

	#endregion

	#region MessageWindow

	/// <summary>
	/// A hidden window that exists only to receive messages. Derived classes override WndProc and
	/// hand the messages they do not handle to the base, which gives them to the window's default
	/// procedure.
	/// </summary>
	public class MessageWindow : IDisposable
	{
		#region Hidden window

		/// <summary>
		/// The real, never shown window behind a MessageWindow; it passes every message it receives
		/// to its owner. It is a Control rather than a bare NativeWindow because Mono's X11 driver
		/// cannot destroy the window of a NativeWindow that belongs to no Control (it throws
		/// InvalidCastException).
		/// </summary>
		private class HiddenWindow : Control
		{
			/// <summary>
			/// The MessageWindow whose WndProc receives the messages.
			/// </summary>
			private MessageWindow mOwner;

			/// <summary>
			/// Remembers the owner; the window itself is made by Create.
			/// </summary>
			public HiddenWindow(MessageWindow owner)
			{
				mOwner = owner;
				Visible = false;
			}

			/// <summary>
			/// Creates the window, which has no parent and is never shown. The messages sent while
			/// it is made already reach the owner.
			/// </summary>
			public void Create()
			{
				CreateHandle();
			}

			/// <summary>
			/// Converts the message, lets the owner handle it and hands its result back.
			/// </summary>
			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				Message msg = new Message();
				msg.HWnd = m.HWnd;
				msg.Msg = m.Msg;
				msg.WParam = m.WParam;
				msg.LParam = m.LParam;
				msg.Result = m.Result;

				mOwner.WndProc(ref msg);

				m.Result = msg.Result;
			}

			/// <summary>
			/// Gives a message to the window's own procedure, which hands what it does not handle to
			/// the default procedure (DefWndProc), and returns its result.
			/// </summary>
			public IntPtr DefaultProcedure(Message msg)
			{
				System.Windows.Forms.Message m = System.Windows.Forms.Message.Create(msg.HWnd, msg.Msg, msg.WParam, msg.LParam);
				base.WndProc(ref m);
				return m.Result;
			}
		}

		#endregion

		#region Data members

		/// <summary>
		/// The hidden window; null once disposed.
		/// </summary>
		private HiddenWindow mWindow;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the hidden window.
		/// </summary>
		public MessageWindow()
		{
			mWindow = new HiddenWindow(this);
			mWindow.Create();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The handle of the hidden window; IntPtr.Zero once disposed.
		/// </summary>
		public IntPtr Hwnd
		{
			get
			{
				if (mWindow == null)
				{
					return IntPtr.Zero;
				}

				return mWindow.Handle;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Receives every message sent or posted to the window. The base gives the message to the
		/// window's default procedure.
		/// </summary>
		protected virtual void WndProc(ref Message msg)
		{
			if (mWindow != null)
			{
				msg.Result = mWindow.DefaultProcedure(msg);
			}
		}

		/// <summary>
		/// Destroys the hidden window. Later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (mWindow != null)
			{
				mWindow.Dispose();
				mWindow = null;
			}
		}

		#endregion
	}

	#endregion
}
