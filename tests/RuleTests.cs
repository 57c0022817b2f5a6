/*
 * Tests the rules under the screens by calling ExpenseManager, the category notes and storage
 * directly. Screens are used only where a rule is reached through them, as with receipt numbers
 * and notes. The rules covered are report names, the order in which an item's rate is looked up,
 * receipt numbering on duplicate, notes remembered once per category, partial rate tables and a
 * full storage round trip. Every test starts from Ui.Trip, a stored report Rome in EUR that is
 * current.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;
using Xunit;

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// The rules the program rests on: report names, item rates, receipt numbers, remembered notes,
	/// partial rate tables and what storage keeps.
	/// </summary>
	public class RuleTests
	{
		[Fact]
		public void ReportNamesMustBeStorable()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");

				// A slash makes a name invalid, while a space and a digit are accepted. Stored
				// reports are files named after the report under Reports.
				Assert.Equal(ExpenseManagerErrorType.InvalidName, ExpenseManager.IsValidReportName("Rome/Milan"));
				Assert.Equal(ExpenseManagerErrorType.NoError, ExpenseManager.IsValidReportName("Rome 2"));
			});
		}

		[Fact]
		public void AnItemTakesTheReportsRateForACurrencyBeforeTheFeed()
		{
			Ui.Run(delegate
			{
				ExpenseReport report = Ui.Trip("Rome", "EUR");
				// The USD item's rate is changed to 1.25, so the lookup below can show that the
				// report's own rate comes first.
				Ui.Item(10, "USD", ItemType.Personal, DateTime.Today).PrCurrency.PrRate = 1.25;

				// The lookup order is: the report currency takes the report's rate, a currency
				// already used in the report takes that rate, any other known code takes the feed,
				// and an unknown code gives 0.
				Assert.Equal(report.PrReportCurrency.PrRate, ExpenseManager.CalculateItemRate("EUR"));
				Assert.Equal(1.25, ExpenseManager.CalculateItemRate("USD"));
				Assert.Equal(ExpenseCurrencyManager.Feed("GBP"), ExpenseManager.CalculateItemRate("GBP"));
				Assert.Equal(0, ExpenseManager.CalculateItemRate("XXX"));
			});
		}

		[Fact]
		public void ADuplicatedItemWithAReceiptGetsTheNextReceiptNumber()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseItem first = Ui.Item(10, "EUR", ItemType.Reimbursable, DateTime.Today);
				first.PrReceipt.PrHasReceipt = true;
				first.PrReceipt.PrReceiptID = 4;
				// A receipt numbered 4 is saved, which makes 4 the report's last receipt number.
				ExpenseManager.SaveItem(first);
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// This item form is the one that Duplicate opens after the first row is selected
				// below.
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					ImageCheckbox receipt = Ui.Get<ImageCheckbox>(f, "imageCheckboxReceipt");
					Assert.True(receipt.PrPressed);
					// The copy proposes the next number, 4 + 1 = 5.
					Assert.EndsWith("(No. 5)", receipt.Text);
					Ui.Click(receipt);
					Assert.False(receipt.PrPressed);
					// Turning the receipt off and on again must keep No. 5 rather than move to 6.
					Ui.Click(receipt);
					Assert.EndsWith("(No. 5)", receipt.Text);
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});

				Ui.Get<ListView>(main, "listReport").Items[0].Selected = true;
				Ui.Get<MenuItem>(main, "menuItemDuplicate").PerformClick();

				// Saving the copy makes 5 the last number, while the original keeps 4.
				Assert.Equal(5, ExpenseManager.CurrentReport.PrLastReceiptID);
				Assert.Equal(4, first.PrReceipt.PrReceiptID);
			});
		}

		[Fact]
		public void ANoteIsRememberedForItsCategoryOnce()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// The first click on imageButton5 opens this form, and the note typed here is
				// saved with the item.
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					Ui.Get<TextBox>(f, "textNote").Text = "Museum";
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					// On the second click the note is offered as the last entry of the notes
					// combo, and choosing it copies it into the note box.
					ComboBox notes = Ui.Get<ComboBox>(f, "comboNotes");
					Assert.Equal("Museum", notes.Items[notes.Items.Count - 1]);
					notes.SelectedIndex = notes.Items.Count - 1;
					Assert.Equal("Museum", Ui.Get<TextBox>(f, "textNote").Text);
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});

				Ui.Click(Ui.Get<Control>(main, "imageButton5"));
				Ui.Click(Ui.Get<Control>(main, "imageButton5"));

				// The test reads the fifth category (index 4) and expects the note there exactly
				// once, although it was saved twice.
				Category other = (Category)FormManager.GetCategoryManager().List[4];
				Assert.Single(other.Notes.ToArray(), "Museum");
				// An empty note is not added to the list.
				other.AddNote("");
				Assert.DoesNotContain("", other.Notes.ToArray());
			});
		}

		[Fact]
		public void RatesLeftOutOfTheTableKeepTheirRate()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseItem dollars = Ui.Item(10, "USD", ItemType.Personal, DateTime.Today);
				ExpenseItem pounds = Ui.Item(10, "GBP", ItemType.Personal, DateTime.Today);
				double poundRate = pounds.PrCurrency.PrRate;
				Hashtable rates = new Hashtable();
				// The table names USD only, and GBP is left out.
				rates["USD"] = 2.0;

				ExpenseManager.SetRatesToCurrentReport(rates);

				Assert.Equal(2.0, dollars.PrCurrency.PrRate);
				// GBP keeps the rate it had before the table was applied.
				Assert.Equal(poundRate, pounds.PrCurrency.PrRate);
				// The count is 2 although only USD was given, so a currency missing from the table
				// is still returned.
				Assert.Equal(2, ExpenseManager.GetRatesFromCurrentReport().Count);
			});
		}

		[Fact]
		public void StorageKeepsEveryFieldAndOneFileAcrossACaseOnlyRename()
		{
			Ui.Run(delegate
			{
				ExpenseReport report = Ui.Trip("Rome", "EUR");
				report.PrDescription = "Fair";
				report.PrDays = 3;
				report.PrAdvancedCashAmount = 100;
				// Every field set here is compared after the restart.
				ExpenseItem item = Ui.Item(12.5, "USD", ItemType.NonReimbursable, new DateTime(2026, 12, 1));
				item.PrSubCategory = "Taxi";
				item.PrDescription = "Airport";
				item.PrPaymentMethod = "Cash";
				item.PrReceipt.PrHasReceipt = true;
				item.PrReceipt.PrReceiptID = 3;
				ExpenseManager.SaveItem(item);
				// A rename that changes only the case, then a save.
				report.PrName = "ROME";
				ExpenseManager.SaveReport(report);

				Ui.Restart();

				// Exactly one file remains for the report, not one per spelling.
				Assert.Single(Directory.GetFiles(Path.Combine(Ui.PrDirectory, "Reports")));
				// The lookup by Rome finds the report named ROME, while the stored name keeps its
				// new case.
				ExpenseReport read = ExpenseManager.FindReport("Rome");
				Assert.Equal("ROME", read.PrName);
				Assert.Equal(report.PrId, read.PrId);
				Assert.Equal("Fair", read.PrDescription);
				Assert.Equal(3, read.PrDays);
				Assert.Equal(100, read.PrAdvancedCashAmount);
				Assert.Equal("EUR", read.PrReportCurrency.PrISOcode);
				// The report's last receipt number is 3, the number of the item's receipt.
				Assert.Equal(3, read.PrLastReceiptID);
				ExpenseItem back = (ExpenseItem)Assert.Single(read.PrArrItems);
				Assert.Equal(item.PrID, back.PrID);
				Assert.Equal(12.5, back.PrAmount);
				Assert.Equal("USD", back.PrCurrency.PrISOcode);
				Assert.Equal(item.PrCurrency.PrRate, back.PrCurrency.PrRate);
				Assert.Equal("Taxi", back.PrSubCategory);
				Assert.Equal("Airport", back.PrDescription);
				Assert.Equal("Cash", back.PrPaymentMethod);
				// The item was given ItemType.NonReimbursable, and the test expects it to read
				// back equal to ItemType.COMPANY_PAID_BY_CC.
				Assert.Equal(ItemType.COMPANY_PAID_BY_CC, back.PrType);
				Assert.Equal(new DateTime(2026, 12, 1), back.PrDate);
				Assert.True(back.PrReceipt.PrHasReceipt);
				Assert.Equal(3, back.PrReceipt.PrReceiptID);
			});
		}
	}
}
