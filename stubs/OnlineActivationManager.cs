// Stand-in for FenroFen.Subscription.OnlineActivationManager, the maker's licence and subscription
// client, whose server cannot be had here. The server always refuses: no activation, extension or
// online content ever succeeds, and there is no licence key. Only the members the program calls
// are given; they are written from those callers.

using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FenroFen.Subscription
{
	/// <summary>
	/// Keeps the user's email and password in the registry
	/// (HKEY_CURRENT_USER\Software\FenroFen\Subscription), holds the subscription's status for the
	/// running program, gives the subscription screens their strings, and checks what the user
	/// types. Its server cannot be reached: every online request is refused.
	/// </summary>
	public class OnlineActivationManager
	{
		#region Constants

		/// <summary>
		/// The key, under HKEY_CURRENT_USER, that holds the subscription's values.
		/// </summary>
		private const string kRegistryKey = "Software\\FenroFen\\Subscription";

		/// <summary>
		/// Value name of the user's email address.
		/// </summary>
		private const string kEmailValue = "Email";

		/// <summary>
		/// Value name of the user's password.
		/// </summary>
		private const string kPasswordValue = "Password";

		/// <summary>
		/// Length of a subscription code once normalised: exactly this many letters and digits.
		/// </summary>
		private const int kSubscriptionCodeLength = 16;

		#endregion

		#region Data members

		/// <summary>
		/// The one manager of the process.
		/// </summary>
		private static readonly OnlineActivationManager mManager = new OnlineActivationManager();

		/// <summary>
		/// The string table, by id.
		/// </summary>
		private static readonly Hashtable mStrings = CreateStrings();

		/// <summary>
		/// The status this stand-in holds for the running program. Its server never grants a
		/// subscription, so it is 0 until the program sets it.
		/// </summary>
		private uint mStatus = 0;

		#endregion

		#region Constructors

		/// <summary>
		/// Only GetManager gives a manager.
		/// </summary>
		private OnlineActivationManager()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// The subscription status: 0 not activated, 17 active, 23 expired, 117 disabled. Held only
		/// by the running program and read from nowhere.
		/// </summary>
		public uint PrStatus
		{
			get
			{
				return mStatus;
			}
			set
			{
				mStatus = value;
			}
		}

		/// <summary>
		/// When the subscription ends: DateTime.MinValue, as no subscription was ever granted.
		/// </summary>
		public DateTime PrExpirationTime
		{
			get
			{
				return DateTime.MinValue;
			}
		}

		#endregion

		#region Public static methods

		/// <summary>
		/// The one manager of the process.
		/// </summary>
		public static OnlineActivationManager GetManager()
		{
			return mManager;
		}

		/// <summary>
		/// Reads a value of the subscription's key; null when the key or the value is absent. A DWORD
		/// is returned as uint.
		/// </summary>
		public static object GetRegistryValue(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(kRegistryKey))
			{
				if (key == null)
				{
					return null;
				}

				object value = key.GetValue(name);
				if (value is int)
				{
					return unchecked((uint)(int)value);
				}

				return value;
			}
		}

		/// <summary>
		/// Writes a value of the subscription's key, creating the key when absent.
		/// </summary>
		public static void SetRegistryValue(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(kRegistryKey))
			{
				key.SetValue(name, value);
			}
		}

		/// <summary>
		/// The device's help viewer cannot be had: the topic is written to the console.
		/// </summary>
		public static void Help(string topic)
		{
			Console.WriteLine(topic);
		}

		/// <summary>
		/// The string with the given id; null for an unknown id.
		/// </summary>
		public static string GetString(string id)
		{
			return (string)mStrings[id];
		}

		/// <summary>
		/// The saved email address; "" when none.
		/// </summary>
		public static string GetEmail()
		{
			return GetSavedString(kEmailValue);
		}

		/// <summary>
		/// The saved password; "" when none.
		/// </summary>
		public static string GetPassword()
		{
			return GetSavedString(kPasswordValue);
		}

		/// <summary>
		/// Saves the email address and password and returns true when the email has an '@', the
		/// confirmation equals it and the password is not empty. Otherwise saves nothing, tells the
		/// user (unless quiet) and returns false.
		/// </summary>
		public static bool ValidateAndSaveEmailPassword(string email, string confirm, string password, bool quiet)
		{
			bool valid = email != null && email.IndexOf('@') >= 0 && email == confirm && !String.IsNullOrEmpty(password);
			if (!valid)
			{
				if (!quiet)
				{
					ShowAlert("strInputEmailPassword");
				}

				return false;
			}

			SetRegistryValue(kEmailValue, email);
			SetRegistryValue(kPasswordValue, password);
			return true;
		}

		/// <summary>
		/// The code normalised: trimmed, upper-cased, with spaces and dashes dropped; "" for null.
		/// </summary>
		public static string ValidateSubscriptionCode(string code)
		{
			if (code == null)
			{
				return "";
			}

			return code.Trim().ToUpperInvariant().Replace(" ", "").Replace("-", "");
		}

		/// <summary>
		/// Whether the code has the format of a subscription code: exactly 16 ASCII letters and
		/// digits. Only the format is checked; no code is known to be good.
		/// </summary>
		public static bool IsSubscriptionCodeValid(string code)
		{
			if (code == null || code.Length != kSubscriptionCodeLength)
			{
				return false;
			}

			foreach (char c in code)
			{
				bool letterOrDigit = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9');
				if (!letterOrDigit)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Shows the string with the given id in a message box titled with the program's title.
		/// </summary>
		public static void ShowAlert(string id)
		{
			MessageBox.Show(GetString(id), GetString("strTitle"));
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Would send the subscription code (or, with parameters such as "oaextend=1", a request to
		/// extend the trial) to the subscription server. The server cannot be reached: the user is
		/// told, nothing changes, and the result is false.
		/// </summary>
		public bool HandleOnlineActivation(string code, string parameters)
		{
			ShowAlert("strServerRefused");
			return false;
		}

		/// <summary>
		/// Would ask the subscription server for online content (currency rates). The server cannot
		/// be reached: the user is told, nothing changes, and the result is false.
		/// </summary>
		public bool HandleOnlineContent()
		{
			ShowAlert("strServerRefused");
			return false;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// A string value of the subscription's key; "" when absent.
		/// </summary>
		private static string GetSavedString(string name)
		{
			string value = GetRegistryValue(name) as string;
			if (value == null)
			{
				return "";
			}

			return value;
		}

		/// <summary>
		/// Fills the string table.
		/// </summary>
		private static Hashtable CreateStrings()
		{
			Hashtable strings = new Hashtable();
			strings["strTitle"] = "Expense";
			strings["strWelcome"] = "Welcome to Expense";
			strings["strInputEmailPassword"] = "Enter your email address twice and your password.";
			strings["strWrongeActivationCode"] = "This is not a subscription code. A code has 16 letters or digits.";
			strings["strPurchase"] = "A subscription cannot be bought here.";
			strings["strServerRefused"] = "The subscription server could not be reached or refused the request.";
			strings["strMessageA2"] = "You can try Expense for a limited time before you subscribe.";
			strings["strMessageA3"] = "Activate: enter your subscription. Evaluate: go on with the trial.";
			strings["strMessageA4"] = "Extend: ask for a longer trial.";
			strings["strMessageB2"] = "Enter your email address, enter it again to confirm it, and enter your password.";
			strings["strMessageB3"] = "Then enter your subscription code.";
			strings["strStatus0"] = "Not activated";
			return strings;
		}

		#endregion
	}
}
