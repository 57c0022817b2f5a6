/*
 * Tests the program's start and end paths: the first launch, preferences, the five-day rule, exit
 * from nested screens, window messages, and the subscription message shown on return. Most tests
 * queue their dialogs and then start them, either by showing ExpenseReportForm or by running the
 * whole program through Ui.RunProgram, which uses FormManager.Main. Several tests write the
 * settings file and call Ui.Restart, so that the next start reads that file rather than cached
 * statics. Stored reads the settings file directly, and RegisteredHandle reads the registry value
 * that the hidden message window publishes while the program runs.
 */
using System;
using System.Windows.Forms;
using FenroFen.Expense.BusinessLogic;
using FenroFen.Subscription;
using Xunit;

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// The start, preferences, exit, and what reaches the program from outside.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void FirstLaunchAsksForAHomeCurrencyThenOffersTheFirstReport()
		{
			Ui.Run(delegate
			{
				// After Reset the settings have no home currency, so the first start opens with an
				// alert and then preferences. A Yes to the new-report question follows, then the
				// details and management forms.
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<PreferencesForm>(delegate(PreferencesForm f)
				{
					Ui.Get<ComboBox>(f, "comboCurrency").Text = "EUR";
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.ExpectAlert(DialogResult.Yes);
				Ui.Expect<ReportDetailsForm>(delegate(ReportDetailsForm f)
				{
					Ui.Get<TextBox>(f, "textBoxName").Text = "Paris";
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.Expect<ExpenseManagerForm>(f => Ui.Click(Ui.Get<Control>(f, "imageButtonOpen")));

				// Showing the summary starts the whole queued chain.
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());

				Assert.Equal(new string[] { FormManager.GetString("strSetHomeCurrency"), FormManager.GetString("strNewReportBody") }, Ui.PrAlerts);
				Assert.Equal("EUR", FormManager.AppSettings["HomeCurrency"]);
				Assert.Equal("Paris", ExpenseManager.CurrentReport.PrName);
				Assert.Equal("EUR", ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode);
				Assert.StartsWith("Paris ", Ui.Get<Label>(main, "labelTitle").Text);
			});
		}

		[Fact]
		public void PreferencesStoreTheHomeCurrencyPickedFromTheFullList()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<PreferencesForm>(delegate(PreferencesForm f)
				{
					ComboBox combo = Ui.Get<ComboBox>(f, "comboCurrency");
					Assert.Equal("EUR", combo.Text);
					// The last combo entry opens the full currency list instead of choosing a
					// currency.
					combo.SelectedIndex = combo.Items.Count - 1;
					Assert.True(CurrencyUI.ListBox.Visible);
					CurrencyUI.ListBox.SelectedItem = Ui.Listed("SEK");
					Assert.Equal("SEK", combo.Text);
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});

				Ui.Menu(main, "Tools", "Preferences");

				Assert.Equal("SEK", ExpenseManager.PrHomeCurrency.PrISOcode);
				Assert.Equal("SEK", Stored("HomeCurrency"));
				string[] recent = Stored(CurrencyUI.kCurrencyList).Split(',');
				Assert.Equal("SEK", recent[0]);
				// The recent list puts the new home currency first and holds seven codes.
				Assert.Equal(7, recent.Length);
			});
		}

		[Fact]
		public void PreferencesCannotBeLeftWithoutAHomeCurrencyOnTheFirstLaunch()
		{
			Ui.Run(delegate
			{
				// The value is unused. The read makes FormManager load the settings file, which
				// here has no home currency.
				object read = FormManager.AppSettings;
				Form parent = Ui.Show(new Form());
				// Cancel is refused with an alert while no home currency is set, and the form
				// comes up again for GBP.
				Ui.Expect<PreferencesForm>(f => Ui.Click(Ui.Get<Control>(f, "imageButtonCancel")));
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<PreferencesForm>(delegate(PreferencesForm f)
				{
					Ui.Get<ComboBox>(f, "comboCurrency").Text = "GBP";
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});

				FormManager.MenuPreferences(parent);

				Assert.Equal(new string[] { FormManager.GetString("strHomeCurrencyBody") }, Ui.PrAlerts);
				Assert.Equal("GBP", Stored("HomeCurrency"));
				// The saved home currency is also placed first in the online-rates list.
				Assert.Equal("GBP", Stored(CurrencyUI.kOnlineRatesList).Split(',')[0]);
			});
		}

		[Fact]
		public void StartOpensReportManagementAfterFiveDaysUnused()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				// A last launch five days ago makes the start open report management, whose
				// handler opens the selected report.
				FormManager.AppSettings["LastLaunch"] = DateTime.Now.AddDays(-5).ToString();
				Ui.Expect<ExpenseManagerForm>(f => Ui.Click(Ui.Get<Control>(f, "imageButtonOpen")));

				Ui.Show(new ExpenseReportForm());

				Assert.Equal("Rome", ExpenseManager.CurrentReport.PrName);
				// With a report stored, no new report is offered.
				Assert.False(FormManager.AskToCreateNewReport());
			});
		}

		[Fact]
		public void ExitFromAScreenOverTheSummaryRemembersTheReportAndTheItemCurrency()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				// A second report is stored so that a switch to it can be seen after the exit.
				ExpenseManager.SaveReport(ExpenseManager.CreateReport("Oslo"));
				Ui.Restart();
				// The summary opens when RunProgram starts Main. While it is up, the hidden
				// window's handle is registered. The Reports menu switches to Oslo, the first Add
				// adds an 8 GBP item, and the second Add opens the form that exits.
				Ui.Expect<ExpenseReportForm>(delegate(ExpenseReportForm f)
				{
					Assert.NotNull(RegisteredHandle());
					Ui.Menu(f, "Reports");
					Ui.Click(Ui.Get<Control>(f, "imageButtonAddItem"));
					Ui.Click(Ui.Get<Control>(f, "imageButtonAddItem"));
				});
				Ui.Expect<ExpenseManagerForm>(delegate(ExpenseManagerForm f)
				{
					ListBox list = Ui.Get<ListBox>(f, "listBoxReports");
					list.SelectedIndex = list.Items.IndexOf("Oslo");
					Ui.Click(Ui.Get<Control>(f, "imageButtonOpen"));
				});
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					Ui.Get<TextBox>(f, "textAmount").Text = "8";
					Ui.Get<ComboBox>(f, "comboCurrency").Text = "GBP";
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.Expect<ExpenseItemForm>(f => Ui.Menu(f, "Tools", "Exit"));

				Ui.RunProgram();

				// The handle is unregistered once the program has ended.
				Assert.Null(RegisteredHandle());
				// Once more from report management, which opens while the summary loads.
				Ui.Restart();
				// The first Restart makes the settings reload from the file the exit wrote. The
				// old launch date is then saved, and the second Restart makes Main start from that
				// file.
				FormManager.AppSettings["LastLaunch"] = DateTime.Now.AddDays(-5).ToString();
				FormManager.SaveSettings();
				Ui.Restart();
				Ui.Expect<ExpenseManagerForm>(f => Ui.Menu(f, "Tools", "Exit"));

				Ui.RunProgram();

				Assert.Null(RegisteredHandle());
				Ui.Restart();
				// The summary reopens Oslo with its one item, and a new item defaults to GBP, the
				// currency last used.
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Assert.StartsWith("Oslo ", Ui.Get<Label>(main, "labelTitle").Text);
				Assert.Equal(8, ((ExpenseItem)Assert.Single(ExpenseManager.CurrentReport.PrArrItems)).PrAmount);
				Assert.Equal("GBP", ExpenseManager.CreateItem().PrCurrency.PrISOcode);
			});
		}

		[Fact]
		public void CloseAndSyncMessagesEndTheProgram()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				// The true argument lets the window be built through its non-public constructor.
				object window = Activator.CreateInstance(typeof(ReportMessageWindow), true);
				// Each of the three message numbers is sent to a freshly started program, which
				// must end with its summary hidden.
				foreach (int message in new int[] { 0x402, 0x403, 0x404 })
				{
					ExpenseReportForm main = null;
					Ui.Expect<ExpenseReportForm>(delegate(ExpenseReportForm f)
					{
						main = f;
						Microsoft.WindowsCE.Forms.Message msg = new Microsoft.WindowsCE.Forms.Message();
						msg.Msg = message;
						Ui.Call(window, "WndProc", msg);
					});

					// The program runs in its own Application.Run until the message sent from the
					// handler ends it.
					Ui.RunProgram(() => Application.Run(new ExpenseReportForm()));

					Assert.True(main != null && !main.Visible, "still open after message " + message);
				}
				((IDisposable)window).Dispose();
			});
		}

		[Fact]
		public void ReturningFromAnotherProgramShowsTheStoredSubscriptionMessage()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// A stored message is shown each time the program is returned to from another
				// program.
				OnlineActivationManager.SetRegistryValue("Message", "Your subscription ends soon.");
				Ui.Expect<SubscriptionMessageForm>(delegate(SubscriptionMessageForm f)
				{
					Assert.Equal("Your subscription ends soon.", Ui.Get<Label>(f, "labelMessage").Text);
					// With don't-show-again cleared, the message stays stored. The second handler
					// closes the form without unchecking it, and the message is then cleared to
					// "".
					Ui.Get<CheckBox>(f, "checkBoxDontShowAgain").Checked = false;
					f.Close();
				});
				Ui.Expect<SubscriptionMessageForm>(f => f.Close());

				// Deactivate then Activate stands in for leaving the program and coming back to
				// it.
				LeaveAndReturn(main);
				Assert.Equal("Your subscription ends soon.", OnlineActivationManager.GetRegistryValue("Message"));
				LeaveAndReturn(main);
				Assert.Equal("", OnlineActivationManager.GetRegistryValue("Message"));
			});
		}

		#region Helpers

		static void LeaveAndReturn(Form main)
		{
			Ui.Call(main, "OnDeactivate", EventArgs.Empty);
			Ui.Call(main, "OnActivated", EventArgs.Empty);
		}

		/// <summary>
		/// A value as the settings file holds it now.
		/// </summary>
		static string Stored(string key)
		{
			// Reads the file itself rather than FormManager's cached settings, so the test sees
			// what was actually written.
			ConfigurationSettings settings = new ConfigurationSettings(System.IO.Path.Combine(Ui.PrDirectory, "AppSettings.xml"));
			return (string)settings.AppSettings[key];
		}

		/// <summary>
		/// The hidden window's handle as the program publishes it in the registry, null when none.
		/// </summary>
		static object RegisteredHandle()
		{
			// The key path comes from the window class's own constant. A missing key or value
			// gives null.
			string key = (string)Ui.Get(typeof(ReportMessageWindow), "kRegistryKey");
			Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
			return k == null ? null : k.GetValue("HWND");
		}

		#endregion
	}
}
