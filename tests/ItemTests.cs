/*
 * Tests that drive the expense summary and the item and rate forms through their controls, inside
 * Ui.Run, after setting up a trip and items with Ui.Trip and Ui.Item. Controls are found by name,
 * or by the caption they sit beside (Beside). Expected converted amounts are worked out from
 * ExpenseCurrencyManager.Feed, so they follow whatever rates the feed gives. Each Ui.Expect
 * handler is registered before the click that opens its form, and the checks on
 * ExpenseManager.CurrentReport follow that click.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;
using Xunit;

namespace FenroFen.PocketPC.Expenses.Tests
{
	/// <summary>
	/// The report summary and its totals, and adding, editing, duplicating, deleting and
	/// converting items.
	/// </summary>
	public class ItemTests
	{
		/// <summary>
		/// Items are dated from this day; the summary test puts them days apart to fix the row
		/// order.
		/// </summary>
		static readonly DateTime kDay = new DateTime(2026, 12, 1);

		[Fact]
		public void SummaryListsItemsNewestFirstWithTotalsPerKindInTheReportCurrency()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				Ui.Item(10, "EUR", ItemType.COMPANY_PAID_BY_CC, kDay);
				Ui.Item(20, "USD", ItemType.COMPANY_PAID, kDay.AddDays(2));
				Ui.Item(5, "EUR", ItemType.PERSONAL, kDay.AddDays(1));

				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());

				ListView list = Ui.Get<ListView>(main, "listReport");
				// Rows come newest date first: the USD item (two days on) is row 0, the personal
				// item (one day on) row 1, and the first item last. Column 2 keeps each amount in
				// its own currency.
				Assert.Equal("20.00 USD", list.Items[0].SubItems[2].Text);
				Assert.Equal("5.00 EUR", list.Items[1].SubItems[2].Text);
				Assert.Equal("10.00 EUR", list.Items[2].SubItems[2].Text);
				// Only the USD item needs converting: 20 times the EUR feed rate over the USD feed
				// rate. The checks show COMPANY_PAID_BY_CC counted as Company Paid and
				// COMPANY_PAID as Employee Paid.
				string employee = (20 * Feed("EUR") / Feed("USD")).ToString("F2");
				Assert.Equal("10.00", Beside(main, "Company Paid:"));
				Assert.Equal(employee, Beside(main, "Employee Paid:"));
				Assert.Equal("5.00", Beside(main, "Personal:"));
				// The total adds all three kinds: 10 + 5 EUR plus the converted 20 USD.
				Assert.Equal((15 + 20 * Feed("EUR") / Feed("USD")).ToString("F2"), Beside(main, "Total:"));
				Assert.Equal("EUR", Ui.Get<Label>(main, "labelTotalCurrency").Text);
			});
		}

		[Fact]
		public void AnEmptyReportShowsTheHintInsteadOfTheList()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");

				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());

				// The list is hidden, so that the summary paints the two hint lines in its place.
				Assert.False(Ui.Get<ListView>(main, "listReport").Visible);
				// On an empty report every total reads 0.00.
				foreach (string total in new string[] { "Total:", "Company Paid:", "Employee Paid:", "Personal:" })
				{
					Assert.Equal("0.00", Beside(main, total));
				}
			});
		}

		[Fact]
		public void AddItemTakesTheAmountFromThePadAndSavesEveryField()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				// The separator comes from the current culture, so the expected text matches what
				// the separator key types.
				string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					Assert.Equal(FormManager.GetString("strItemNew"), Ui.Get<Label>(f, "labelItem").Text);
					NumericPad pad = Ui.Get<NumericPad>(f, "numericPad");
					Assert.True(pad.Visible);
					// 1, 2, separator, 5, a second separator, 0, backspace.
					foreach (int key in new int[] { 1, 2, 11, 5, 11, 0, 10 })
					{
						Ui.Click(pad[key]);
					}
					// The second separator adds nothing and the backspace removes the 0.
					Assert.Equal("12" + separator + "5", Ui.Get<TextBox>(f, "textAmount").Text);

					Ui.Get<ComboBox>(f, "comboCurrency").Text = "USD";
					OwnerDrawnCombo category = Ui.Get<OwnerDrawnCombo>(f, "mComboCategory");
					Ui.Click(category);
					Assert.True(category.ListBox.Visible);
					// These indices select the values checked after saving: Transport, Taxi, To
					// the airport and Company Card.
					category.ListBox.SelectedIndex = 2;
					Ui.Click(category.ListBox);
					Assert.False(category.ListBox.Visible);
					Ui.Get<ComboBox>(f, "comboSubCategory").SelectedIndex = 1;
					Ui.Get<ComboBox>(f, "comboNotes").SelectedIndex = 0;
					Ui.Get<ComboBox>(f, "comboPayment").SelectedIndex = 0;
					// A new item starts as non-reimbursable.
					Assert.True(Ui.Get<ImageRadioButton>(f, "radioNonReimbursable").PrPressed);
					Assert.False(Ui.Get<ImageRadioButton>(f, "radioReimbursable").PrPressed);
					ImageCheckbox receipt = Ui.Get<ImageCheckbox>(f, "imageCheckboxReceipt");
					Ui.Click(receipt);
					// Ticking the receipt numbers it from the report's receipt counter, here 1.
					Assert.Equal(FormManager.GetString("strReceipt") + " (No. 1)", receipt.Text);
					Ui.Get<DateTimePicker>(f, "mCalendar").Value = kDay;
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});

				Ui.Click(Ui.Get<Control>(main, "imageButtonAddItem"));

				ExpenseItem item = (ExpenseItem)Assert.Single(ExpenseManager.CurrentReport.PrArrItems);
				Assert.Equal(12.5, item.PrAmount);
				Assert.Equal("USD", item.PrCurrency.PrISOcode);
				Assert.Equal("Transport", item.PrCategory);
				Assert.Equal("Taxi", item.PrSubCategory);
				Assert.Equal("To the airport", item.PrDescription);
				Assert.Equal("Company Card", item.PrPaymentMethod);
				Assert.Equal(ItemType.NonReimbursable, item.PrType);
				Assert.Equal(kDay, item.PrDate.Date);
				Assert.True(item.PrReceipt.PrHasReceipt);
				Assert.Equal(1, ExpenseManager.CurrentReport.PrLastReceiptID);
				// The saved item's currency becomes the current item currency.
				Assert.Equal("USD", ExpenseManager.PrItemCurrency.PrISOcode);
				Assert.Equal("Taxi", Ui.Get<ListView>(main, "listReport").Items[0].Text);
				// The non-reimbursable USD item counts as Company Paid, converted at EUR over USD.
				Assert.Equal((12.5 * Feed("EUR") / Feed("USD")).ToString("F2"), Beside(main, "Company Paid:"));
			});
		}

		[Fact]
		public void CategoryButtonsStartTheItemInTheirCategoryAndCancelAddsNothing()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					// imageButton5 starts the item in Other, which shows no subcategory list.
					Assert.Equal("Other", Ui.Get<OwnerDrawnCombo>(f, "mComboCategory").Text);
					Assert.False(Ui.Get<ComboBox>(f, "comboSubCategory").Visible);
					Ui.Get<TextBox>(f, "textAmount").Text = "30";
					Ui.Click(Ui.Get<Control>(f, "imageButtonCancel"));
				});

				Ui.Click(Ui.Get<Control>(main, "imageButton5"));

				// Cancel discards the typed 30, so the report stays empty and the list hidden.
				Assert.Empty(ExpenseManager.CurrentReport.PrArrItems);
				Assert.False(Ui.Get<ListView>(main, "listReport").Visible);
			});
		}

		[Fact]
		public void EditDuplicateAndDeleteAnItem()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				Ui.Item(10, "EUR", ItemType.Reimbursable, kDay);
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				ListView list = Ui.Get<ListView>(main, "listReport");
				// The three expectations serve, in order, the edit opened by activating the row,
				// the copy opened by Duplicate, and the Yes answer to Delete's question.
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					Assert.Equal(FormManager.GetString("strItemEdit"), Ui.Get<Label>(f, "labelItem").Text);
					Ui.Get<TextBox>(f, "textAmount").Text = "15";
					Ui.Click(Ui.Get<ImageRadioButton>(f, "radioPersonal"));
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					Assert.Equal(FormManager.GetString("strItemNew"), Ui.Get<Label>(f, "labelItem").Text);
					Assert.Equal("15.00", Ui.Get<TextBox>(f, "textAmount").Text);
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.ExpectAlert(DialogResult.Yes);

				// The context menu is there before a row is selected; Duplicate and Delete then do nothing.
				Ui.Get<MenuItem>(main, "menuItemDuplicate").PerformClick();
				Ui.Get<MenuItem>(main, "menuItemDelete").PerformClick();
				Assert.Single(list.Items);

				list.Items[0].Selected = true;
				// Activating the selected row opens it for editing; after the edit its 15 counts
				// only as Personal.
				Ui.Call(list, "OnItemActivate", EventArgs.Empty);
				Assert.Equal("15.00 EUR", list.Items[0].SubItems[2].Text);
				Assert.Equal("15.00", Beside(main, "Personal:"));
				Assert.Equal("0.00", Beside(main, "Employee Paid:"));

				Ui.Get<MenuItem>(main, "menuItemDuplicate").PerformClick();
				// The copy keeps the 15.00, so the total doubles to 30.00.
				Assert.Equal(2, ExpenseManager.CurrentReport.PrArrItems.Count);
				Assert.Equal("30.00", Beside(main, "Total:"));

				list.Items[0].Selected = true;
				Ui.Get<MenuItem>(main, "menuItemDelete").PerformClick();
				Assert.Single(ExpenseManager.CurrentReport.PrArrItems);
				Assert.Single(list.Items);
				Assert.Equal("15.00", Beside(main, "Total:"));
				// The only alert shown is the delete question, with the trip's name formatted in.
				Assert.Equal(String.Format(FormManager.GetString("strDeleteMessage"), "Rome"), Assert.Single(Ui.PrAlerts));
			});
		}

		[Fact]
		public void ItemRateKeepsPaidAmountRateAndAmountInStep()
		{
			Ui.Run(delegate
			{
				Ui.Trip("Rome", "EUR");
				ExpenseReportForm main = Ui.Show(new ExpenseReportForm());
				Ui.Expect<ExpenseItemForm>(delegate(ExpenseItemForm f)
				{
					Ui.Get<TextBox>(f, "textAmount").Text = "10";
					Ui.Get<ComboBox>(f, "comboCurrency").Text = "USD";
					// The currency button opens the rate form handled below; on its return the
					// amount box holds the paid 20 and the currency GBP.
					Ui.Click(Ui.Get<Control>(f, "imageButtonCurrency"));
					Assert.Equal("20.00", Ui.Get<TextBox>(f, "textAmount").Text);
					Assert.Equal("GBP", Ui.Get<ComboBox>(f, "comboCurrency").Text);
					Ui.Click(Ui.Get<Control>(f, "imageButtonSave"));
				});
				Ui.Expect<ItemRateForm>(delegate(ItemRateForm r)
				{
					TextBox paid = Ui.Get<TextBox>(r, "textBoxPaidAmount");
					TextBox rate = Ui.Get<TextBox>(r, "textBoxRate");
					TextBox amount = Ui.Get<TextBox>(r, "textBoxAmount");
					Assert.Equal("10.00", paid.Text);
					// The rate is report-currency units per item-currency unit, shown to three
					// decimals.
					Assert.Equal((Feed("EUR") / Feed("USD")).ToString("F3"), rate.Text);
					paid.Text = "20";
					// Changing the paid amount recomputes amount as paid times rate.
					Assert.Equal((20 * Double.Parse(rate.Text)).ToString("F2"), amount.Text);
					amount.Text = "30";
					// Changing the amount recomputes the rate as amount over paid: 30 / 20 = 1.5.
					Assert.Equal((1.5).ToString("F3"), rate.Text);
					Ui.Get<ComboBox>(r, "comboCurrency").Text = "GBP";
					// Picking another currency replaces the rate with the feed's EUR over GBP.
					Assert.Equal((Feed("EUR") / Feed("GBP")).ToString("F3"), rate.Text);
					rate.Text = (1.2).ToString("F3");
					// Typing a rate recomputes the amount: 20 × 1.2 = 24.
					Assert.Equal((24).ToString("F2"), amount.Text);
					Ui.Click(Ui.Get<Control>(r, "imageButtonSave"));
				});

				Ui.Click(Ui.Get<Control>(main, "imageButtonAddItem"));

				ExpenseItem item = (ExpenseItem)Assert.Single(ExpenseManager.CurrentReport.PrArrItems);
				Assert.Equal(20, item.PrAmount);
				Assert.Equal("GBP", item.PrCurrency.PrISOcode);
				// The stored rate is Feed("EUR") / 1.2, so the EUR feed rate divided by it gives
				// back the 1.2 typed; six decimals are compared.
				Assert.Equal(Feed("EUR") / 1.2, item.PrCurrency.PrRate, 6);
				// 20 GBP at 1.2 gives a report total of 24.00 EUR.
				Assert.Equal("24.00", Beside(main, "Total:"));
			});
		}

		#region Helpers

		static double Feed(string iso)
		{
			// The feed rate that expected values are computed from, as the forms use it.
			return ExpenseCurrencyManager.Feed(iso);
		}

		/// <summary>
		/// The amount shown on the summary in the row of the label with this text.
		/// </summary>
		static string Beside(Form main, string caption)
		{
			// When several labels carry the caption, the last in control order is kept.
			Label title = null;
			foreach (Control c in main.Controls)
			{
				if (c is Label && c.Text == caption)
				{
					title = (Label)c;
				}
			}
			Assert.True(title != null, "no label " + caption);
			foreach (Control c in main.Controls)
			{
				// The match must share the caption's top, lie to its right and be wider than 40
				// pixels; the first such label in control order is returned.
				if (c is Label && c != title && c.Top == title.Top && c.Left > title.Left && c.Width > 40)
				{
					return c.Text;
				}
			}
			// A caption with no value label beside it fails the test.
			throw new Exception("nothing beside " + caption);
		}

		#endregion
	}
}
