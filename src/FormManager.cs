using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Collections;

using FenroFen.Subscription;
using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;


namespace FenroFen.PocketPC.Expenses
{
	/// <summary>
	/// Summary description for FormManager.
	/// </summary>
	public class FormManager
	{
		#region Data members

		/// <summary>
		/// Whole days since the previous launch before AskToCreateNewReport returns true.
		/// </summary>
		private const int kApplicationWasNotUsed = 5;   // 5 days

		#region win32 functions

		// Get device capabilities (in particular - whether VGA or not)
		private const int	LOGPIXELSX = 88;	// Logical pixels/inch in X
		private const int	LOGPIXELSY = 90;	// Logical pixels/inch in Y

		const int SM_CXSCREEN = 0;
		const int SM_CYSCREEN = 1;

		/// <summary>
		/// GWL_ID is the slot that holds the marker written by SetWindowLong and read by
		/// IsApplicationWindow.
		/// </summary>
		const short GWL_USERDATA = -21;
		const short GWL_ID = -12;

		[DllImport("coredll.dll")]
		public extern static IntPtr GetFocus();

		[DllImport("coredll.dll")]
		public extern static IntPtr GetDC(IntPtr hwnd);

		[DllImport("coredll.dll")]
		public extern static int ReleaseDC(IntPtr hwnd,IntPtr hdc);

		[DllImport("coredll.dll")]
		public extern static int GetDeviceCaps(IntPtr HDC, int flag);

		[DllImport("coredll.dll")]
		public extern static int GetSystemMetrics(int nIndex);

		[DllImport("coredll.dll")]
		public extern static int SendMessage(IntPtr hWnd, uint Message, uint wParam, uint lParam);

		[DllImport("coredll.dll")]
		private extern static IntPtr FindWindow(
			string lpClassName,
			string lpWindowName);

		[DllImport("coredll.dll")]
		private extern static int SetForegroundWindow(
			IntPtr hWnd);

		[DllImport("coredll.dll")]
		public extern static IntPtr GetForegroundWindow();

		[DllImport("coredll.dll")]
		public extern static int SetWindowLong(IntPtr hWnd,short nIndex,int dwNewLong);

		[DllImport("coredll.dll")]
		public extern static short GetWindowLong(IntPtr hWnd,int nIndex);

		#endregion

		/// <summary>
		/// Set in Main before the first form runs, so GetImage picks the right image set from the
		/// start.
		/// </summary>
		private static bool mVGA = false;
		private static Assembly mAssembly = Assembly.GetExecutingAssembly();

		//This variable determines the application location
		public static string mDirectory = Path.GetDirectoryName(mAssembly.GetModules()[0].FullyQualifiedName);

		private static ResourceManager mResources = null;
		private static CategoryManager mCategories = null;
		private static Hashtable mImages = null;

		private static ExpenseManager mExpenseManager;
		private static ConfigurationSettings mSettings;
		private static bool mFirstLaunch = false;
		/// <summary>
		/// When false, the next OnlineActivation call skips its check once and sets the flag back
		/// to true.
		/// </summary>
		private static bool mShowOnlineActivation = true;

		#endregion

		#region Public static methods

		public static string GetString(string id)
		{
			if (mResources == null)
			{
				// The base name must match the embedded resource name. A missing id gives null.
				mResources = new ResourceManager("Expense.localizationStrings", mAssembly);
			}

			return mResources.GetString(id);
		}

		public static CategoryManager GetCategoryManager()
		{
			if (mCategories == null)
			{
				// Loaded once and cached for the process lifetime. Later edits to the file are not
				// re-read.
				mCategories = new CategoryManager(mDirectory + @"\Categories.xml");
			}

			return mCategories;
		}

		public static Bitmap GetImage(string imageName)
		{
			if (mImages == null)
			{
				// Bitmaps stay cached for the process lifetime. Plain and "VGA_" keys can both be
				// present.
				mImages = new Hashtable(40);
			}

			Bitmap img = null;
			try
			{
				string key;

				// e.g. "logo.jpg" becomes "VGA_logo.jpg" on a VGA device.
				if (mVGA)
				{
					//Try to load VGA images
					key = MainDefines.kVGAPrefix + imageName;
				}
				else
				{
					key = imageName;
				}

				img = (Bitmap)mImages[key];
				if (img == null)
				{
					// Throws when the file is missing, which sends control to the catch that loads
					// the plain image. If the plain file is missing too, that exception reaches
					// the caller.
					img = new Bitmap(Path.Combine(mDirectory, key));
					mImages[key] = img;
				}
			}
			catch
			{
				//If VGA images are not available, load the regular images
				img = (Bitmap)mImages[imageName];
				if (img == null)
				{
					img = new Bitmap(Path.Combine(mDirectory, imageName));
					mImages[imageName] = img;
				}
			}

			return img;
		}

		#region Functions related to settings

		public static Hashtable AppSettings
		{
			get
			{
				if (mSettings == null)
				{
					// mSettings is assigned before AppSettings is read again below, so those
					// nested reads skip this block instead of recursing.
					mSettings = new ConfigurationSettings(mDirectory + @"\AppSettings.xml");

					// Determine whether this is the first time app launch
					object obj = AppSettings["LastLaunch"];
					if (obj == null)
					{
						// Indicate first time launch for further processing
						mFirstLaunch = true;

						// Written in the current culture's format. AskToCreateNewReport reads it
						// back with DateTime.Parse, so both must use the same culture.
						AppSettings["LastLaunch"] = DateTime.Now.ToString();
						SaveSettings();
					}
					else
					{
						// Also determine whether the application has been before to assess home currency
						string strHomeCurrency = (string)mSettings.AppSettings["HomeCurrency"];
						// A missing home currency is treated like a first launch, so FirstLaunch()
						// reports it.
						if (strHomeCurrency != null)
						{
							ExpenseManager.PrHomeCurrency = new CurrencyEntity();
							ExpenseManager.PrHomeCurrency.PrISOcode = strHomeCurrency;
							ExpenseManager.PrHomeCurrency.PrCountryCode = (string)mSettings.AppSettings["HomeCurrencyCountry"];
						}
						else
						{
							// Indicate pending home currency to be set for further processing
							mFirstLaunch = true;
						}
					}
					// Runs on every first load, on both branches. Absent keys leave null codes.
					ExpenseManager.PrItemCurrency.PrISOcode = (string)mSettings.AppSettings["ItemCurrency"];
					ExpenseManager.PrItemCurrency.PrCountryCode = (string)mSettings.AppSettings["ItemCountry"];
				}

				return mSettings.AppSettings;
			}
		}

		// Used to update the underlying settings XML file
		public static void SaveSettings()
		{
			// Nothing is written until AppSettings has been read at least once.
			if (mSettings != null)
			{
				mSettings.Flush();
			}
		}

		#endregion

		public static bool AskToCreateNewReport()
		{
			bool ask;

			// Make sure that if the app was launched again within 5 days, to ask the user to create new report
			object obj = AppSettings["LastLaunch"];
			if (obj != null)
			{
				DateTime launch = DateTime.Parse((string)obj);
				// Days is truncated: a gap of 4 days 23 hours gives 4, so no prompt. A gap of 5
				// days gives 5, so the user is asked.
				ask = (DateTime.Now.Subtract(launch).Days >= kApplicationWasNotUsed);
			}
			else
			{
				// Should never get here...
				ask = true;
			}

			// Updated on every call, so the gap is always measured from the previous call.
			AppSettings["LastLaunch"] = DateTime.Now.ToString();
			SaveSettings();

			return ask;
		}

		public static bool FirstLaunch()
		{
			// One-shot result: it returns true at most once, then false.
			bool first = mFirstLaunch;

			// Clear first launch indication
			mFirstLaunch = false;

			return first;
		}

		#region Handle subscription and online content

		/// <summary>
		/// Returns true without checking when the flag was cleared, and re-arms the flag. Returns
		/// false only after exit has been requested.
		/// </summary>
		public static bool OnlineActivation()
		{
			// Common management throughout the app (when called frm aplet start, we should not bother (the main form is still not completely initialized)
			if (!mShowOnlineActivation)
			{
				// Not first time here, we need condition to avoid first time entries
				mShowOnlineActivation = true;
				return true;
			}
			OnlineActivationManager manager = OnlineActivationManager.GetManager();
			if (OnlineActivationUI.FormManagement())
			{
				if (IsExpired() == true)
				{
					Application.Exit();
					Application.Exit();
					return false;
				}
			}
			return true;
		}

		public static bool IsExpired()
		{
			// Get current registration/subscription status
			OnlineActivationManager manager = OnlineActivationManager.GetManager();
			uint ret = manager.PrStatus;

			// Check whether disabled and cannot be enabled (contact support)
			if ((ret == 23 || ret == 117))
			{
				return false;
			}

			return false;
		}

		public static bool MenuSubscription(Form parentForm)
		{
			mShowOnlineActivation = false;

			OnlineActivationManager manager = OnlineActivationManager.GetManager();

			Application.Exit();

			// Re-enable exit application test
			mShowOnlineActivation = true;

			// Check whether disabled and cannot be enabled (contact support)
			uint ret = manager.PrStatus;
			if ((ret == 23 || ret == 117))
			{
				return true;
			}

			return true;
		}

		public static void MenuUpdateCurrencyRates(Form parentForm)
		{
			// Hide currency list, so that it will not show on top of the form we are about to open
			bool wasShown = parentForm.Controls.Contains(CurrencyUI.ListBox);

			// Show update rates
			UpdateRatesForm form = new UpdateRatesForm();
			// The dialog shares the parent's caption, which is why it must be gone before the
			// FindWindow lookup below.
			form.Text = parentForm.Text;
			form.ShowDialog();

			// Restore currency list if needed
			if (wasShown && !parentForm.Controls.Contains(CurrencyUI.ListBox))
			{
				// CurrencyUI.ListBox is one shared control and can have only one parent. The
				// dialog may have taken it, so it is re-added here and moved to index 0 to stay on
				// top.
				parentForm.Controls.Add(CurrencyUI.ListBox);

				// Make sure controls are in right order for painting
				parentForm.Controls.SetChildIndex(CurrencyUI.ListBox, 0);
			}

			// Disposed before the title lookup so that only the parent window still carries this
			// caption.
			form.Dispose();

			SetForegroundWindow(parentForm.Text);
		}

		// Returns true if rates were changed
		public static bool MenuReportRates(Form parentForm)
		{
			// With no current report, no dialog opens and the result is false.
			if (ExpenseManager.CurrentReport == null)
			{
				return false;
			}

			// Hide currency list, so that it will not show on top of the form we are about to open
			bool wasShown = parentForm.Controls.Contains(CurrencyUI.ListBox);

			// Show report rates form
			ReportRatesForm form = new ReportRatesForm();
			form.Text = parentForm.Text;
			DialogResult result = form.ShowDialog();

			// Restore currency list if needed
			if (wasShown && !parentForm.Controls.Contains(CurrencyUI.ListBox))
			{
				parentForm.Controls.Add(CurrencyUI.ListBox);

				// Make sure controls are in right order for painting
				parentForm.Controls.SetChildIndex(CurrencyUI.ListBox, 0);
			}

			form.Dispose();

			SetForegroundWindow(parentForm.Text);

			return (result == DialogResult.OK);
		}


		public static bool UpdateCurrencies()
		{
			bool updated = false;

			// Go into online content handling
			OnlineActivationManager manager = OnlineActivationManager.GetManager();
			// Rates are refreshed only when HandleOnlineContent succeeds. Otherwise the result is
			// false.
			if (manager.HandleOnlineContent())
			{
				updated = ExpenseCurrencyManager.UpdateRates();

				// Only in case of success, we might have a problem in second time, in case the set value, did not survive the above call!
				ExpenseManager.PrHomeCurrency.PrRate = ExpenseCurrencyManager.Feed(ExpenseManager.PrHomeCurrency.PrISOcode);
			}

			return updated;
		}

		#endregion

		/// <summary>
		/// Reads mSettings directly, so AppSettings must have been read before this runs.
		/// </summary>
		public static void MenuPreferences(Form parentForm)
		{
			// Hide currency list, so that it will not show on top of the form we are about to open
			bool wasShown = parentForm.Controls.Contains(CurrencyUI.ListBox);

			PreferencesForm form = new PreferencesForm();
			form.Text = parentForm.Text;
			DialogResult result = form.ShowDialog();
			if (result == DialogResult.OK)
			{
				// Get previous currency
				string strHomeCurrency = (string)mSettings.AppSettings["HomeCurrency"];
				if (strHomeCurrency == null)
				{
					// Means this is fresh first time launch, in which the online rates list is not updated yet
					ArrayList rates = CurrencyUI.BuildCurrencyList(CurrencyUI.kOnlineRatesList, CurrencyUI.kOnlineRatesCountries);

					// Make sure we insert our home country in right position
					rates[0] = form.PrCurrency;
					CurrencyUI.SaveCurrencyList(rates, CurrencyUI.kOnlineRatesList, CurrencyUI.kOnlineRatesCountries);
				}

				// Settings are written only when no home currency was stored or its code changed.
				if (strHomeCurrency == null || strHomeCurrency.CompareTo(form.PrCurrency.PrISOcode) != 0)
				{
					ExpenseManager.PrHomeCurrency = form.PrCurrency;
					// A currency with a null ISO code becomes the home currency in memory but is
					// not saved.
					if (ExpenseManager.PrHomeCurrency.PrISOcode != null)
					{
						mSettings.AppSettings["HomeCurrency"] = ExpenseManager.PrHomeCurrency.PrISOcode;
						mSettings.AppSettings["HomeCurrencyCountry"] = ExpenseManager.PrHomeCurrency.PrCountryCode;
						mSettings.Flush();
					}
				}
			}

			// Restore currency list if needed
			if (wasShown && !parentForm.Controls.Contains(CurrencyUI.ListBox))
			{
				parentForm.Controls.Add(CurrencyUI.ListBox);

				// Make sure controls are in right order for painting
				parentForm.Controls.SetChildIndex(CurrencyUI.ListBox, 0);
			}

			form.Dispose();

			SetForegroundWindow(parentForm.Text);
		}

		public static void MenuAbout(Form parentForm)
		{
			// Stop all operations
			mShowOnlineActivation = false;

			FormAbout form = new FormAbout();
			form.Text = parentForm.Text;
			form.ShowDialog();
			form.Dispose();

			// For backward operations to Application.Exit()
			SetForegroundWindow(parentForm.Text);

			// Part #2 after we are back from modal form screen

			// We are back, re-enable tests
			mShowOnlineActivation = true;
		}

		public static ExpenseReport MenuNewReport(Form parentForm)
		{
			// Returns null if the details dialog is cancelled.
			ExpenseReport report = ExpenseManager.CreateReport(GetString("strNewReport"));
			if (MenuReportDetails(parentForm, report))
			{
				return report;
			}

			return null;
		}

		public static ExpenseReport MenuCopyReport(Form parentForm, ExpenseReport originalReport)
		{
			if (originalReport == null)
			{
				return null;
			}

			// Edits go to the clone, so the original is left untouched on cancel.
			ExpenseReport report = (ExpenseReport)originalReport.Clone();
			if (MenuReportDetails(parentForm, report))
			{
				return report;
			}

			return null;
		}

		public static bool MenuEditReport(Form parentForm, ExpenseReport report)
		{
			if (report == null)
			{
				return false;
			}

			// Remember current report name
			string oldName = report.PrName;
			if (MenuReportDetails(parentForm, report))
			{
				// Remove old report (toggle) if renamed
				if (oldName.ToLower().CompareTo(report.PrName.ToLower()) != 0)
				{
					ExpenseManager.CleanupReport(oldName);
				}

				return true;
			}

			return false;
		}

		public static void MenuReportManagement(Form parentForm)
		{
			ExpenseManagerForm form = new ExpenseManagerForm();
			form.Text = parentForm.Text;
			form.ShowDialog();
			form.Dispose();

			SetForegroundWindow(parentForm.Text);
		}

		public static bool MenuEditItem(Form parentForm)
		{
			ExpenseItemForm form = new ExpenseItemForm();
			form.Text = parentForm.Text;
			DialogResult result = form.ShowDialog();
			form.Dispose();

			SetForegroundWindow(parentForm.Text);

			return (result == DialogResult.OK);
		}

		private static bool MenuReportDetails(Form parentForm, ExpenseReport report)
		{
			if (report == null)
			{
				return false;
			}

			bool result = false;

			// Get new report information and save it
			ReportDetailsForm form = new ReportDetailsForm(report);
			form.Text = parentForm.Text;
			DialogResult dlgResult = form.ShowDialog();
			form.Dispose();

			// The report is saved only when the dialog returns OK.
			if (dlgResult == DialogResult.OK)
			{
				ExpenseManager.SaveReport(report);
				result = true;
			}

			return result;
		}

		/// <summary>
		/// amount and c change only on OK. On cancel the caller keeps its values.
		/// </summary>
		public static bool MenuItemRate(Form parentForm, ref double amount, ref CurrencyEntity c)
		{
			// Hide currency list, so that it will not show on top of the form we are about to open
			bool wasShown = parentForm.Controls.Contains(CurrencyUI.ListBox);

			// Show rating picker
			ItemRateForm form = new ItemRateForm(amount, c);
			form.Text = parentForm.Text;
			DialogResult result = form.ShowDialog();
			if (result == DialogResult.OK)
			{
				amount = form.PrAmount;
				c = form.PrCurrency;
			}

			// Restore currency list if needed
			if (wasShown && !parentForm.Controls.Contains(CurrencyUI.ListBox))
			{
				parentForm.Controls.Add(CurrencyUI.ListBox);

				// Make sure controls are in right order for painting
				parentForm.Controls.SetChildIndex(CurrencyUI.ListBox, 0);
			}

			form.Dispose();

			SetForegroundWindow(parentForm.Text);

			return (result == DialogResult.OK);
		}

		public static void MenuHelp(string tag)
		{
			// We need to stop all afterlife checks!!!!!!
			OnlineActivationManager.Help(tag);

			// Turn false to avoid registration/subscription control from this time
			mShowOnlineActivation = false;
		}

		public static string GetVersion()
		{
			return mAssembly.GetName().Version.ToString(3);
		}

		/// <summary>
		/// Display an information message box with an OK button
		/// </summary>
		/// <param name="strTitle"></param>
		/// <param name="strBody"></param>
		public static void ShowAlert(string strTitle, string strBody)
		{
			// Mostly for MessageBox to do not invoke the registration/subscription screen updates because we are in a very early stage of the application (first launch)
			mShowOnlineActivation = false;
			// Both arguments are resource ids, not display text.
			string body = GetString(strBody);
			string title = GetString(strTitle);
			MessageBox.Show(body, title);
			mShowOnlineActivation = true;
		}

		public static DialogResult ShowAlert(string strTitle, string strBody, MessageBoxButtons buttons)
		{
			// Mostly for MessageBox to do not invoke the registration/subscription screen updates because we are in a very early stage of the application (first launch)
			mShowOnlineActivation = false;
			string title = GetString(strTitle);
			string body = GetString(strBody);
			DialogResult res = MessageBox.Show(body, title, buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			mShowOnlineActivation = true;
			return res;
		}

		public static DialogResult ShowAlert(string strTitle, string strBody, string strParam, MessageBoxButtons buttons)
		{
			// Mostly for MessageBox to do not invoke the registration/subscription screen updates because we are in a very early stage of the application (first launch)
			mShowOnlineActivation = false;
			string title = GetString(strTitle);
			string body = GetString(strBody);
			// The body resource is a format string: "Delete {0}?" with "Trip" gives "Delete
			// Trip?". Stray braces in the body throw FormatException.
			string param = String.Format(body, strParam);
			DialogResult res = MessageBox.Show(param, title, buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			mShowOnlineActivation = true;
			return res;
		}

		// Bring to top of all, even though form was not opened by forms manager and unknown by the manager
		// this is usefull for services that present general topics to the user
		public static void SetForegroundWindow(string title)
		{
			// Matches the first top-level window whose caption is exactly equal. If none matches,
			// nothing happens.
			IntPtr h = FindWindow(null, title);
			if (h != System.IntPtr.Zero)
			{
				SetForegroundWindow(h);
			}
		}

		// Set the user data for services that need to identify our process amoung other services
		public static void SetWindowLong()			
		{
			IntPtr hwnd = GetForegroundWindow();
			if (hwnd != System.IntPtr.Zero)
			{
				// IsApplicationWindow compares against this same value, so both places must change
				// together.
				SetWindowLong(hwnd,GWL_ID,123);
			}
		}

		// Check if our process currently running is in focus
		public static bool IsApplicationWindow()
		{
			IntPtr hwndActive = GetForegroundWindow();
			if (hwndActive != System.IntPtr.Zero)
			{
				short value = GetWindowLong(hwndActive,GWL_ID);
				if (value == 123)
				{
					// We know that this is our control and not another service
					return true;
				}
			}

			return false;
		}

		public static void PaintBackground(Graphics g, Bitmap backgroundImage, Rectangle clientRectangle)
		{
			if (backgroundImage != null)
			{
				g.DrawImage(backgroundImage,
					clientRectangle,
					new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height),
					GraphicsUnit.Pixel);
			}

			return;
		}

		public static void PaintTitle(Graphics g, Label l, Color shadow)
		{
			Brush brush = new SolidBrush(l.ForeColor);
			Brush brushShadow = new SolidBrush(shadow);

			// Check text alignment first (should just emulate transparent drawing
			if (l.TextAlign == ContentAlignment.TopLeft)
			{
				Rectangle shadowRect = l.Bounds;
				shadowRect.Offset(-1, 1);

				g.DrawString(l.Text, l.Font, brushShadow, shadowRect);
				g.DrawString(l.Text, l.Font, brush, l.Bounds);
			}
			else if (l.TextAlign != ContentAlignment.TopRight)
			{
				Size displayTitle = g.MeasureString(l.Text, l.Font).ToSize();
				// Centres the text: Left 10, Width 200, text width 120 gives start 50.
				int start = l.Left + (l.Width - displayTitle.Width)/2;
				int top = l.Top + (l.Height - displayTitle.Height)/2;

				g.DrawString(l.Text, l.Font, brushShadow, start - 1, top + 1);
				g.DrawString(l.Text, l.Font, brush, start, top);
			}

			brushShadow.Dispose();
			brush.Dispose();
		}

		public static void PaintTransparent(Form parent, Graphics g)
		{
			Label t = new Label();
			// Only controls whose exact type is Label are drawn. Subclasses are skipped, and the
			// first Label serves only for its type.
			foreach (Control c in parent.Controls)
			{
				Type cType = c.GetType();
				if (cType.Equals(t.GetType()))
				{
					t = (Label)c;
					Brush brush = new SolidBrush(t.ForeColor);
					// Check text alignment first (should just emulate transparent drawing
					if (t.TextAlign == ContentAlignment.TopLeft)
					{
						g.DrawString(t.Text, t.Font, brush, t.Bounds);
					}
					else if (t.TextAlign == ContentAlignment.TopRight)
					{
						// TopRight is actually calculated as one pixel to the right, due to unknown reasoning (probably graphics routine. And also cannot draw a shadow (again, some transparency thingy)
						Size displayTitle = g.MeasureString(t.Text, t.Font).ToSize();
						// Right-aligned text ends at the label's right edge and has no shadow.
						int start = t.Right - displayTitle.Width;
						int top = t.Top;
						g.DrawString(t.Text, t.Font, brush, start, top);
					}
					else
					{
						Size displayTitle = g.MeasureString(t.Text, t.Font).ToSize();
						int start = t.Left + (t.Width - displayTitle.Width)/2;
						int top = t.Top + (t.Height - displayTitle.Height)/2;
						g.DrawString(t.Text, t.Font, brush, start, top);
					}

					brush.Dispose();
				}
			}
		}

		/// <summary>
		/// Measures on a scratch 240x320 bitmap. Returns the string unchanged when it is narrower
		/// than maxWidth; a width equal to maxWidth already counts as too wide.
		/// </summary>
		public static string TruncateString(string measureString, Font stringFont, int maxWidth)
		{
			Graphics hdc;
			Bitmap img = new Bitmap(240, 320);
			hdc = Graphics.FromImage(img);

			// Make sure we do not truncate short strings (what is actually missing to determine truncate size)
			string dots = measureString;

			// Is the specified string larger than the allowed space on screen?
			SizeF stringSize = hdc.MeasureString(measureString, stringFont);
			int size = (int)stringSize.Width;
			if (size >= maxWidth)
			{
				string ripped = null;
				// Calculate how much we have to shrink the string (lets assume we need no more than the string max length)
				int truncate = Math.Min(measureString.Length, 40);
				for(int i = truncate; i >= 0; i--)
				{
					//Remove one char at a time until string fits allowed space
					ripped = measureString.Substring(0, i);
													
					stringSize = hdc.MeasureString(ripped, stringFont);
					size = (int)stringSize.Width;

					if (size < maxWidth)
					{
						// Indicate truncation by adding three dots after last character (scaled to fit)
						ripped = ripped.Remove(Math.Max(ripped.Length - 2, 0));
						ripped += @"...";

						// Update destination string
						dots = ripped;
						break;
					}
				}
			}

			hdc.Dispose();
			hdc = null;
			img.Dispose();
			img = null;
			return dots;
		}

		#endregion

		#region private methods

		/// <summary>
		/// The registry values are in 96-based units, divided with integer division: 192 gives
		/// scale 2, while 144 gives 1. VGA requires both values to be 192.
		/// </summary>
		private static bool IsVGA()
		{
			// Get resolution scale factors (96 based)
			uint scaleX = 0;
			uint scaleY = 0;
			object scaleObj = OnlineActivationManager.GetRegistryValue("ScaleX");
			if (scaleObj != null)
			{
				scaleX = (uint)scaleObj;
				ImageButton.ScaleX = (int)scaleX / 96;
			}

			scaleObj = OnlineActivationManager.GetRegistryValue("ScaleY");
			if (scaleObj != null)
			{
				scaleY = (uint)scaleObj;
				ImageButton.ScaleY = (int)scaleY / 96;
			}

			// Check for VGA
			if (scaleX == 192 && scaleY == 192)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region Main

		static void Main()
		{
			// The expense manager exists before any form uses it.
			mExpenseManager = new ExpenseManager(new XmlStorage());

			// Created before the main form and destroyed only after Application.Run returns.
			ReportMessageWindow.CreateMessageWindow();

			mVGA = IsVGA();

			ExpenseReportForm form = new ExpenseReportForm();
			ApplicationContext context = new ApplicationContext(form);
			// Mono: an exit while the summary loads (from report management at start) disposes it
			// before Mono sets its menu on the window, which is gone by then.
			form.Disposed += delegate { form.Menu = null; };
			// Mono: Application.Exit on a screen over the summary posts its quit to that screen's
			// loop, so this one would wait on with no window. Once this loop is idle again, the quit
			// is posted to it anew, with no main form, whose window is gone, to carry it.
			EventHandler idle = delegate
			{
				if (form.IsDisposed)
				{
					context.MainForm = null;
					context.ExitThread();
				}
			};
			Application.Idle += idle;
			Application.Run(context);
			Application.Idle -= idle;

			ReportMessageWindow.DestroyMessageWindow();
		}

		#endregion
	}
}
