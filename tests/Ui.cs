using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using FenroFen.Expense.BusinessLogic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// Runs each test on one UI thread with a message loop, answers the modal dialogs a test
	/// expects, and puts the program back to its first start before each test.
	/// </summary>
	public static class Ui
	{
		#region Data members

		const BindingFlags kAll = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		const string kSubscriptionKey = @"Software\FenroFen\Subscription";

		static Thread mThread;
		static Control mHost;
		static System.Windows.Forms.Timer mTimer;
		static Queue<KeyValuePair<string, Action<Form>>> mExpected = new Queue<KeyValuePair<string, Action<Form>>>();
		static ArrayList mRunning = new ArrayList();
		static DateTime mDeadline;
		static bool mProgramRunning;

		/// <summary>
		/// How long a test may run before the dialogs left open are closed and the test fails.
		/// </summary>
		const int kTimeoutSeconds = 30;
		const string kFailed = "HANDLER FAILED: ";
		const string kTimedOut = "TIMED OUT: ";

		/// <summary>
		/// The text of every message box shown during the test, in order.
		/// </summary>
		public static List<string> PrAlerts = new List<string>();

		#endregion

		#region Running a test

		public static string PrDirectory
		{
			get { return FormManager.mDirectory; }
		}

		/// <summary>
		/// Runs the test on the UI thread after a fresh start, and fails when an expected dialog
		/// never showed.
		/// </summary>
		public static void Run(Action test)
		{
			if (mThread == null || !mThread.IsAlive)
			{
				StartThread();
			}

			Exception error = null;
			mHost.Invoke((MethodInvoker)delegate
			{
				try
				{
					mDeadline = DateTime.Now.AddSeconds(kTimeoutSeconds);
					Reset();
					test();
					if (mExpected.Count > 0)
					{
						throw new Exception("dialog never shown: " + mExpected.Peek().Key);
					}
				}
				catch (Exception e)
				{
					error = e;
				}
				finally
				{
					mExpected.Clear();
					foreach (Form f in new ArrayList(Application.OpenForms))
					{
						f.Dispose();
					}
				}
				foreach (string alert in PrAlerts)
				{
					// A fault inside a dialog is the first cause of what failed after it.
					if (alert.StartsWith(kFailed) || alert.StartsWith(kTimedOut))
					{
						error = new Exception(alert, error);
						break;
					}
				}
			});
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		static void StartThread()
		{
			ManualResetEvent ready = new ManualResetEvent(false);
			mThread = new Thread(delegate()
			{
				mHost = new Control();
				mHost.CreateControl();
				StartTimer();
				ready.Set();
				Application.Run();
			});
			mThread.IsBackground = true;
			mThread.SetApartmentState(ApartmentState.STA);
			mThread.Start();
			ready.WaitOne();
		}

		static void StartTimer()
		{
			mTimer = new System.Windows.Forms.Timer();
			mTimer.Interval = 50;
			mTimer.Tick += new EventHandler(OnTick);
			mTimer.Start();
		}

		/// <summary>
		/// Hands the top dialog to the next expected handler when it is of the expected kind.
		/// </summary>
		static void OnTick(object sender, EventArgs e)
		{
			if (Application.OpenForms.Count == 0)
			{
				if (mProgramRunning && DateTime.Now > mDeadline)
				{
					// A program left running with no window is ended by this exception, out of its
					// loop. Mono fires a timer no more once its Tick has thrown: a new one takes over.
					mProgramRunning = false;
					mTimer.Dispose();
					StartTimer();
					throw new TimeoutException(kTimedOut + "the program, with no window left");
				}
				return;
			}

			Form top = Application.OpenForms[Application.OpenForms.Count - 1];
			if (DateTime.Now > mDeadline && !top.IsDisposed)
			{
				// A window that stays open past the time, perhaps refusing to close, is taken down.
				PrAlerts.Add(kTimedOut + top.GetType().Name);
				top.BeginInvoke(new MethodInvoker(top.Dispose));
				return;
			}
			if (mExpected.Count == 0)
			{
				return;
			}
			if (!top.Visible || mRunning.Contains(top) || top.GetType().Name != mExpected.Peek().Key)
			{
				return;
			}

			// The handler runs as a message of its own on the dialog's thread: Mono fires no timer
			// while its Tick runs, so a dialog that the handler opens would never be answered.
			Action<Form> handler = mExpected.Dequeue().Value;
			mRunning.Add(top);
			top.BeginInvoke((MethodInvoker)delegate
			{
				try
				{
					top.Refresh();
					handler(top);
				}
				catch (Exception error)
				{
					// The dialog is closed so that the test ends and reports the fault.
					PrAlerts.Add(kFailed + error);
					top.DialogResult = DialogResult.Abort;
				}
				finally
				{
					mRunning.Remove(top);
				}
			});
		}

		/// <summary>
		/// Expects a dialog of type T next and acts on it as a user would.
		/// </summary>
		public static void Expect<T>(Action<T> handler) where T : Form
		{
			mExpected.Enqueue(new KeyValuePair<string, Action<Form>>(typeof(T).Name, delegate(Form f) { handler((T)f); }));
		}

		/// <summary>
		/// Expects a message box next; its text joins PrAlerts and it is answered.
		/// </summary>
		public static void ExpectAlert(DialogResult answer)
		{
			mExpected.Enqueue(new KeyValuePair<string, Action<Form>>("MessageBoxForm", delegate(Form f)
			{
				PrAlerts.Add((string)Get(f, "msgbox_text"));
				f.DialogResult = answer;
			}));
		}

		#endregion

		#region Acting as a user

		/// <summary>
		/// Runs the program, from FormManager.Main or the given start, until it ends, on this thread:
		/// as on the device, the one that Mono's windowing began on. Its timer answers the dialogs
		/// meanwhile.
		/// </summary>
		public static void RunProgram(ThreadStart start)
		{
			mProgramRunning = true;
			try
			{
				start();
			}
			finally
			{
				mProgramRunning = false;
			}
			// Mono's loop, ending, posts a quit to the loop around it too; it is taken here, before
			// a dialog's loop would take it and end at once.
			Application.DoEvents();
		}

		public static void RunProgram()
		{
			RunProgram(delegate() { Call(typeof(FormManager), "Main"); });
		}

		/// <summary>
		/// Shows the form and lets it paint, which is when the forms build their image buttons.
		/// </summary>
		public static T Show<T>(T form) where T : Form
		{
			form.Show();
			form.Refresh();
			Application.DoEvents();
			return form;
		}

		public static void Click(Control c)
		{
			Call(c, "OnClick", EventArgs.Empty);
		}

		/// <summary>
		/// Clicks a menu item found by its text, e.g. Menu(form, "Tools", "About").
		/// </summary>
		public static void Menu(Form form, params string[] path)
		{
			Menu items = form.Menu;
			MenuItem found = null;
			foreach (string text in path)
			{
				found = null;
				foreach (MenuItem m in items.MenuItems)
				{
					if (m.Text.Trim() == text)
					{
						found = m;
					}
				}
				Assert.True(found != null, "no menu item " + text);
				items = found;
			}
			found.PerformClick();
		}

		public static object Get(object o, string name)
		{
			Type t = o as Type ?? o.GetType();
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, kAll);
				if (f != null)
				{
					return f.GetValue(o is Type ? null : o);
				}
			}
			throw new MissingFieldException(name);
		}

		public static T Get<T>(object o, string name)
		{
			return (T)Get(o, name);
		}

		static void Set(Type t, string name, object value)
		{
			t.GetField(name, kAll).SetValue(null, value);
		}

		public static object Call(object o, string name, params object[] args)
		{
			Type t = o as Type ?? o.GetType();
			for (; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, kAll | BindingFlags.DeclaredOnly);
				if (m != null)
				{
					try
					{
						return m.Invoke(o is Type ? null : o, args);
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			throw new MissingMethodException(name);
		}

		#endregion

		#region Program state

		/// <summary>
		/// Puts the program back to its first start: shipped settings, no stored reports and no
		/// subscription values.
		/// </summary>
		public static void Reset()
		{
			PrAlerts.Clear();
			string reports = Path.Combine(PrDirectory, "Reports");
			if (Directory.Exists(reports))
			{
				Directory.Delete(reports, true);
			}
			File.Copy(Path.Combine(PrDirectory, Path.Combine("Pristine", "AppSettings.xml")), Path.Combine(PrDirectory, "AppSettings.xml"), true);
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(kSubscriptionKey, false);
			Restart();
		}

		/// <summary>
		/// A new start on the files as they are: the static state that Main sets up, afresh.
		/// </summary>
		public static void Restart()
		{
			Set(typeof(FormManager), "mSettings", null);
			Set(typeof(FormManager), "mCategories", null);
			Set(typeof(FormManager), "mFirstLaunch", false);
			Set(typeof(FormManager), "mShowOnlineActivation", true);
			Set(typeof(CurrencyUI), "mCurrencyList", null);
			Set(typeof(CurrencyUI), "mLastComboBox", null);
			Set(typeof(ReportMessageWindow), "mMessageWindow", null);
			CurrencyUI.ListBox.Visible = false;

			ExpenseManager.CurrentReport = null;
			ExpenseManager.CurrentItem = null;
			ExpenseManager.PrHomeCurrency = null;
			ExpenseManager.PrItemCurrency = new CurrencyEntity();
			new ExpenseManager(new XmlStorage());
		}

		/// <summary>
		/// A later start: the home currency is set, the program was used today, and the named
		/// report is stored and was the last one open.
		/// </summary>
		public static ExpenseReport Trip(string name, string home)
		{
			ConfigurationSettings settings = new ConfigurationSettings(Path.Combine(PrDirectory, "AppSettings.xml"));
			settings.AppSettings["LastLaunch"] = DateTime.Now.ToString();
			settings.AppSettings["HomeCurrency"] = home;
			settings.AppSettings["HomeCurrencyCountry"] = Country(home);
			settings.AppSettings["LastReport"] = name;
			settings.Flush();

			object read = FormManager.AppSettings;
			ExpenseReport report = ExpenseManager.CreateReport(name);
			ExpenseManager.SaveReport(report);
			ExpenseManager.CurrentReport = report;
			return report;
		}

		/// <summary>
		/// Adds an item to the current report as the item screen would save it.
		/// </summary>
		public static ExpenseItem Item(double amount, string iso, ItemType type, DateTime date)
		{
			ExpenseItem item = ExpenseManager.CreateItem();
			item.PrAmount = amount;
			item.PrCurrency = Currency(iso);
			item.PrCurrency.PrRate = ExpenseManager.CalculateItemRate(iso);
			item.PrType = type;
			item.PrDate = date;
			item.PrCategory = ((Category)FormManager.GetCategoryManager().List[0]).Name;
			ExpenseManager.SaveItem(item);
			return item;
		}

		/// <summary>
		/// The currency as the full list holds it.
		/// </summary>
		public static CurrencyEntity Listed(string iso)
		{
			foreach (CurrencyEntity c in ExpenseCurrencyManager.PrList)
			{
				if (c.PrISOcode == iso)
				{
					return c;
				}
			}
			throw new ArgumentException(iso);
		}

		public static CurrencyEntity Currency(string iso)
		{
			return (CurrencyEntity)Listed(iso).Clone();
		}

		static string Country(string iso)
		{
			return Currency(iso).PrCountryCode;
		}

		#endregion
	}
}
