/*
 * Runs a hidden message window whose handle is written to the registry so another process can find
 * it and post messages to it. CreateMessageWindow and DestroyMessageWindow keep one static
 * instance and add or remove the stored handle with it, and any of the three user messages makes
 * the application exit.
 */
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Win32;

namespace FenroFen.PocketPC.Expenses
{
	public class ReportMessageWindow : MessageWindow
	{
		#region Private Members

		const string kRegistryKey = "Software\\FenroFen\\WorldMateExpense";
		const string kRegistryKeyHWND = "HWND";

		private static ReportMessageWindow mMessageWindow;

		/// <summary>
		/// User messages are WM_USER (0x400) plus an offset, e.g. 0x400 + 2 = 0x402.
		/// </summary>
		private const int USER_MESSAGE_APPLICATION_CLOSE = (0x400 + 2);	// 0x0402
		private const int USER_MESSAGE_CURRENCY_SYNC = (0x400 + 3);	// 0x0403
		private const int USER_MESSAGE_EXPENSE_SYNC = (0x400 + 4);	// 0x0404
		private const int WM_ACTIVATE = 0x0006;
		private const int WA_INACTIVE = 0;
		private const int WA_ACTIVE = 1;
		private const int WA_CLICKACTIVE = 2;

		/// <summary>
		/// Opened or created once under LocalMachine when the type is first used, and kept open for
		/// the life of the class.
		/// </summary>
		private static RegistryKey mRegistry = Registry.LocalMachine.CreateSubKey(kRegistryKey);

		#endregion
		#region Public Methods

		private ReportMessageWindow()
		{

		}

		public static void CreateMessageWindow()
		{
			if(mMessageWindow == null)
			{
				mMessageWindow = new ReportMessageWindow();
				// The handle is stored as a 32-bit integer under the HWND value.
				mRegistry.SetValue(kRegistryKeyHWND,mMessageWindow.Hwnd.ToInt32());
			}
		}

		public static void DestroyMessageWindow()
		{
			if(mMessageWindow != null)
			{
				mMessageWindow.Dispose();
				mMessageWindow = null;
				mRegistry.DeleteValue(kRegistryKeyHWND);
			}
		}

		protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
		{
			switch (msg.Msg)
			{
				case (USER_MESSAGE_CURRENCY_SYNC):
					Application.Exit();
					Application.Exit();
					Application.Exit();
					Application.Exit();
					return;
				case (USER_MESSAGE_APPLICATION_CLOSE):
					Application.Exit();
					Application.Exit();
					Application.Exit();
					Application.Exit();
					return;
				case (USER_MESSAGE_EXPENSE_SYNC):
					Application.Exit();
					Application.Exit();
					Application.Exit();
					Application.Exit();
					return;
				// Activation messages are swallowed and never passed to the base class.
				case (WM_ACTIVATE):
					return;
				default:
					// Send any unknown messages back to the base class
					base.WndProc(ref msg);
					return;
			}
		}
		#endregion
	}
}
