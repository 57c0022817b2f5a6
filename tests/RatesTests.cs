/*
 * Tests the two rate screens through the Ui harness. The first test covers the report-rates
 * dialog: its first display, the Fill-today button that fills a row from the feed, and Save, which
 * rewrites the items' rates and the summary total. The second covers the online-rates dialog: its
 * slots, the shared currency list, and an update that the server refuses. Each test queues its
 * dialog handlers with Ui.Expect and Ui.ExpectAlert before the menu or button that opens the
 * dialogs, because the harness timer hands dialogs to handlers in queue order. The assertions
 * after that call check what the dialogs left behind.
 */
using System;
using System.Windows.Forms;
using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;
using Xunit;

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// The report's rates and the online rates.
	/// </summary>
	public class RatesTests
	{
		[Fact]
		public void ReportRatesFillTodayAndSaveGiveTheItemsNewRates()
		{
			// Ui.Run resets reports, settings and subscription values, runs this on the UI thread,
			// and fails if any queued dialog never appeared.
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseItem dollars = Ui.Item(10, "USD", ItemType.Reimbursable, DateTime.Today);
				// The USD item's rate is set to 2, away from the feed, so the dialog's first
				// display can be told apart from the value that Fill-today puts in.
				dollars.PrCurrency.PrRate = 2;
				ExpenseItem pounds = Ui.Item(10, "GBP", ItemType.Reimbursable, DateTime.Today);
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<ReportRatesForm>(delegate(ReportRatesForm r)
				{
					Label[] codes = Ui.Get<Label[]>(r, "mReportCurrencyLabels");
					NumericTextBox[] rates = Ui.Get<NumericTextBox[]>(r, "mRateTextBoxes");
					// The test does not fix the order of the two rows, so usd is the index of the
					// USD row (0 or 1) and 1 - usd is the GBP row.
					int usd = codes[0].Text == "USD =" ? 0 : 1;
					Assert.Equal(new string[] { "GBP =", "USD =" }, new string[] { codes[1 - usd].Text, codes[usd].Text });
					// The label array has a third slot, and with only two foreign currencies it
					// stays null.
					Assert.Null(codes[2]);
					// The row shows the report currency's feed over the item's rate: with a EUR
					// feed of 0.9 and the rate of 2, it reads "0.450".
					Assert.Equal((Feed("EUR") / 2).ToString("F3"), rates[usd].Text);
					Ui.Click(Ui.Get<Control>(r, "imageButtonFillTodayRates"));
					// After Fill-today the USD row holds the feed ratio EUR/USD, rounded to three
					// decimals.
					Assert.Equal((Feed("EUR") / Feed("USD")).ToString("F3"), rates[usd].Text);
					rates[1 - usd].Text = (1.0).ToString("F3");
					Ui.Click(Ui.Get<Control>(r, "imageButtonSave"));
				});
				// Save raises a confirmation box. It is answered OK, and its text is checked after
				// the menu call.
				Ui.ExpectAlert(DialogResult.OK);

				Ui.Menu(main, "Rates", "Report Rates...");

				Assert.Equal(FormManager.GetString("strReportRatesConfirm"), Assert.Single(Ui.PrAlerts));
				// The stored rate is the EUR feed divided by the typed row: Feed(EUR) /
				// (Feed(EUR)/Feed(USD)) gives Feed(USD). It is checked to only 3 places because
				// the row was rounded to three decimals.
				Assert.Equal(Feed("USD"), dollars.PrCurrency.PrRate, 3);
				// The GBP row was typed as exactly 1.000, so Feed(EUR) / 1 comes back to 6 places.
				Assert.Equal(Feed("EUR"), pounds.PrCurrency.PrRate, 6);
				// Each item's 10 is converted as amount × EUR feed / item rate. USD gives
				// 10·Feed(EUR)/Feed(USD), and GBP gives 10·Feed(EUR)/Feed(EUR), which is 10.
				Assert.Equal((10 * Feed("EUR") / Feed("USD") + 10).ToString("F2"), Ui.Get<Label>(main, "labelTotal").Text);
				// After a restart the report is read back from storage, and its GBP rate still
				// takes precedence over the feed.
				Ui.Restart();
				ExpenseManager.CurrentReport = ExpenseManager.FindReport("Rome");
				Assert.Equal(Feed("EUR"), ExpenseManager.CalculateItemRate("GBP"), 6);
			});
		}

		[Fact]
		public void OnlineRatesShowFiveSlotsRememberThemAndTheRefusedUpdateChangesNothing()
		{
			Ui.Run(delegate
			{
				// The report currency is EUR and there are no items.
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<UpdateRatesForm>(delegate(UpdateRatesForm u)
				{
					ImageButton[] slots = Ui.Get<ImageButton[]>(u, "mImageButtons");
					Label[] rates = Ui.Get<Label[]>(u, "mRateLabels");
					Assert.Equal("USD", Ui.Get<ComboBox>(u, "comboCurrency").Text);
					Assert.Equal("EUR", slots[0].Text);
					// No update has succeeded yet, so the last-update label shows the
					// not-available text.
					Assert.Equal(FormManager.GetString("strNotAvailable"), Ui.Get<Label>(u, "labelLastUpdate").Text);
					// Clicking the fifth slot opens the shared currency list. Picking SEK there
					// fills the slot and its rate label with the USD/SEK feed ratio.
					Ui.Click(slots[4]);
					Assert.True(CurrencyUI.ListBox.Visible);
					CurrencyUI.ListBox.SelectedItem = Ui.Listed("SEK");
					Assert.Equal("SEK", slots[4].Text);
					Assert.Equal((Feed("USD") / Feed("SEK")).ToString("F3"), rates[4].Text);
					// The server refuses the update, so the rate and the last-update label must
					// stay as they were.
					Ui.Click(Ui.Get<Control>(u, "imageButtonUpdateRates"));
					Assert.Equal((Feed("USD") / Feed("SEK")).ToString("F3"), rates[4].Text);
					Assert.Equal(FormManager.GetString("strNotAvailable"), Ui.Get<Label>(u, "labelLastUpdate").Text);
					u.Close();
				});
				Ui.ExpectAlert(DialogResult.OK);

				// This button opens the online-rates dialog, and the queued handlers run while it
				// is open.
				Ui.Click(Ui.Get<Control>(main, "imageButtonOnlineRates"));

				Assert.Equal(FenroFen.Subscription.OnlineActivationManager.GetString("strServerRefused"), Assert.Single(Ui.PrAlerts));
				Assert.Equal(DateTime.MinValue, ExpenseCurrencyManager.PrCurrenciesUpdateDate);
				// The stored list begins with USD, the combo's currency, and ends with SEK, picked
				// for the fifth slot.
				Assert.Equal("USD,EUR,GBP,JPY,CAD,SEK", FormManager.AppSettings[CurrencyUI.kOnlineRatesList]);
			});
		}

		#region Helpers

		/// <summary>
		/// Shortcut to the feed rate, so expected values can be written as ratios of feeds.
		/// </summary>
		static double Feed(string iso)
		{
			return ExpenseCurrencyManager.Feed(iso);
		}

		#endregion
	}
}
