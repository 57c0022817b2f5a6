/*
 * Tests report management and the report-details screen: listing and opening reports, creating
 * them under name checks, and renaming, duplicating and deleting them. Each test queues the
 * dialogs in the order they open, mostly ExpenseManagerForm and ReportDetailsForm with message
 * boxes in between. The queue is started by the Reports menu of the summary form or by its first
 * show. Save types a name and presses Save, and Rows copies the list box contents so they can be
 * compared as a sequence. After the dialogs close, each test checks the recorded alert texts, the
 * current report, and in one case the files under Reports.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FenroFen.Expense.BusinessLogic;
using Xunit;

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// Report management, report details, and renaming, duplicating and deleting reports.
	/// </summary>
	public class ReportTests
	{
		[Fact]
		public void ManagementListsReportsNewestFirstAndOpensTheChosenOne()
		{
			Ui.Run(delegate
			{
				// Older is stored and marked as last open. Newer is then created and saved with
				// its own days, budget and advanced cash.
				Ui.Trip("Older", "EUR");
				ExpenseReport newer = ExpenseManager.CreateReport("Newer");
				newer.PrDays = 3;
				newer.PrBudgetAmount = 50;
				newer.PrAdvancedCashAmount = 70;
				newer.PrAdvancedCash = Ui.Currency("USD");
				ExpenseManager.SaveReport(newer);
				// Restart drops the cached state, so management lists the reports as read from
				// storage.
				Ui.Restart();
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<ExpenseManagerForm>(delegate(ExpenseManagerForm f)
				{
					ListBox list = Ui.Get<ListBox>(f, "listBoxReports");
					// Newer was saved last and is listed first.
					Assert.Equal(new object[] { "Newer", "Older" }, Rows(list));
					// Selecting a row fills the detail labels, with amounts shown to two decimals.
					list.SelectedIndex = 0;
					Assert.Equal("50.00", Ui.Get<Label>(f, "labelBudget").Text);
					Assert.Equal("70.00", Ui.Get<Label>(f, "labelCash").Text);
					Assert.Equal("USD", Ui.Get<Label>(f, "labelCashCurrency").Text);
					Assert.Equal("3", Ui.Get<Label>(f, "labelDaysNumber").Text);
					Assert.Equal(FormManager.GetString("strDays"), Ui.Get<Label>(f, "labelDays").Text);
					Ui.Click(Ui.Get<Control>(f, "imageButtonOpen"));
				});

				Ui.Menu(main, "Reports");

				Assert.Equal("Newer", ExpenseManager.CurrentReport.PrName);
				// The title starts with the report name followed by a space, so only that prefix
				// is checked.
				Assert.StartsWith("Newer ", Ui.Get<Label>(main, "labelTitle").Text);
			});
		}

		[Fact]
		public void NewReportRefusesEmptyInvalidAndDuplicateNamesThenShowsItsId()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// New on the management form opens the details form.
				Ui.Expect<ExpenseManagerForm>(f => Ui.Menu(f, "New"));
				// A blank name, a name with a slash, and ROME are each refused with an alert. ROME
				// collides with Rome whatever the case. After each alert the next handler acts on
				// the details form again.
				Ui.Expect<ReportDetailsForm>(d => Save(d, " "));
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<ReportDetailsForm>(d => Save(d, "Rome/Milan"));
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<ReportDetailsForm>(d => Save(d, "ROME"));
				Ui.ExpectAlert(DialogResult.OK);
				// A valid name with every other field filled, so storage can be checked after the
				// dialogs close.
				Ui.Expect<ReportDetailsForm>(delegate(ReportDetailsForm d)
				{
					Ui.Get<TextBox>(d, "textBoxDescription").Text = "Fair";
					Ui.Get<TextBox>(d, "textBudget").Text = "40";
					Ui.Get<TextBox>(d, "textCash").Text = "100.5";
					Ui.Get<NumericUpDown>(d, "numericUpDownDays").Value = 2;
					Save(d, "Oslo");
				});
				Ui.Expect<ExpenseManagerForm>(delegate(ExpenseManagerForm f)
				{
					Assert.Equal("Oslo", Ui.Get<ListBox>(f, "listBoxReports").Items[0]);
					Ui.Click(Ui.Get<Control>(f, "imageButtonDetails"));
				});
				Ui.Expect<ReportDetailsForm>(delegate(ReportDetailsForm d)
				{
					string id = ExpenseManager.CurrentReport.PrId;
					// The twelve-character id is shown as two groups of six joined by a dash:
					// "123456789012" shows as "123456-789012". The regex also requires digits.
					Assert.Equal(id.Substring(0, 6) + "-" + id.Substring(6, 6), Ui.Get<Label>(d, "labelReportID").Text);
					Assert.Matches(new Regex("^[0-9]{6}-[0-9]{6}$"), Ui.Get<Label>(d, "labelReportID").Text);
					// The details form's rates menu opens the report-rates dialog, which the
					// handler queued next cancels. The details form is then cancelled too.
					Ui.Menu(d, "Rates", "Report Rates...");
					Ui.Click(Ui.Get<Control>(d, "imageButtonCancel"));
				});
				Ui.Expect<ReportRatesForm>(r => Ui.Click(Ui.Get<Control>(r, "imageButtonCancel")));
				Ui.Expect<ExpenseManagerForm>(f => Ui.Click(Ui.Get<Control>(f, "imageButtonOpen")));

				Ui.Menu(main, "Reports");

				// The refusals come back in order: two invalid names, then one duplicate.
				Assert.Equal(new string[] { FormManager.GetString("strInvalidNameBody"), FormManager.GetString("strInvalidNameBody"), FormManager.GetString("strDuplicateNameBody") }, Ui.PrAlerts);
				ExpenseReport oslo = ExpenseManager.CurrentReport;
				Assert.Equal("Oslo", oslo.PrName);
				Assert.Equal("Fair", oslo.PrDescription);
				Assert.Equal(40, oslo.PrBudgetAmount);
				Assert.Equal(100.5, oslo.PrAdvancedCashAmount);
				Assert.Equal(2, oslo.PrDays);
				// The budget currency was never chosen, so it takes the home currency EUR.
				Assert.Equal("EUR", oslo.PrBudget.PrISOcode);
			});
		}

		[Fact]
		public void RenameDuplicateAndDeleteKeepOneStoredReportEach()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// Details on the open report, saved under Roma, renames Rome.
				Ui.Expect<ExpenseManagerForm>(f => Ui.Click(Ui.Get<Control>(f, "imageButtonDetails")));
				Ui.Expect<ReportDetailsForm>(d => Save(d, "Roma"));
				Ui.Expect<ExpenseManagerForm>(delegate(ExpenseManagerForm f)
				{
					Assert.Equal("Roma", Ui.Get<ListBox>(f, "listBoxReports").Items[0]);
					// Duplicate opens the details form for the copy. Keeping the name Roma is
					// refused as a duplicate, and Roma 2 is accepted.
					Ui.Get<MenuItem>(f, "menuDuplicate").PerformClick();
				});
				Ui.Expect<ReportDetailsForm>(d => Save(d, "Roma"));
				Ui.ExpectAlert(DialogResult.OK);
				Ui.Expect<ReportDetailsForm>(d => Save(d, "Roma 2"));
				Ui.Expect<ExpenseManagerForm>(delegate(ExpenseManagerForm f)
				{
					Assert.Equal(new object[] { "Roma 2", "Roma" }, Rows(Ui.Get<ListBox>(f, "listBoxReports")));
					// Delete asks for confirmation, answered Yes, and afterwards only Roma is left
					// in the list.
					Ui.Get<MenuItem>(f, "menuDelete").PerformClick();
				});
				Ui.ExpectAlert(DialogResult.Yes);
				Ui.Expect<ExpenseManagerForm>(delegate(ExpenseManagerForm f)
				{
					Assert.Equal(new object[] { "Roma" }, Rows(Ui.Get<ListBox>(f, "listBoxReports")));
					Ui.Click(Ui.Get<Control>(f, "imageButtonOpen"));
				});

				Ui.Menu(main, "Reports");

				Assert.Equal(new string[] { FormManager.GetString("strDuplicateNameBody"), FormManager.GetString("strDeleteReportBody") }, Ui.PrAlerts);
				// Only Roma.xml remains on disk. The rename left no Rome.xml behind, and the
				// delete removed the copy's file.
				Assert.Equal(new string[] { "Roma.xml" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(Ui.PrDirectory, "Reports")), Path.GetFileName));
				// After a restart the report list is read back and holds the one report.
				Ui.Restart();
				Assert.Single(ExpenseManager.PrReportList);
				Assert.NotNull(ExpenseManager.FindReport("Roma"));
			});
		}

		#region Helpers

		/// <summary>
		/// Types the name and presses Save. The outcome, accepted or refused with an alert, depends
		/// on the handlers queued after it.
		/// </summary>
		static void Save(ReportDetailsForm d, string name)
		{
			Ui.Get<TextBox>(d, "textBoxName").Text = name;
			Ui.Click(Ui.Get<Control>(d, "imageButtonSave"));
		}

		/// <summary>
		/// Copies the list box items into an array so Assert.Equal compares them element by
		/// element.
		/// </summary>
		static object[] Rows(ListBox list)
		{
			object[] rows = new object[list.Items.Count];
			list.Items.CopyTo(rows, 0);
			return rows;
		}

		#endregion
	}
}
