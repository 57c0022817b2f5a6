using System;
using System.Collections;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// The program's reports and the report and item being worked on. Made once at start with
	/// the storage to use; everything else is static.
	/// </summary>
	public class ExpenseManager
	{
		#region Data members

		/// <summary>
		/// Characters a report name cannot hold, since the name is the report's file name.
		/// </summary>
		private static readonly char[] kInvalidNameChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

		/// <summary>
		/// Format of a report's date-stamp id.
		/// </summary>
		private const string kReportIdFormat = "yyyyMMddHHmmssfffffff";

		private static XmlStorage mStorage = null;
		private static ArrayList mReportList = new ArrayList();
		private static ExpenseReport mCurrentReport = null;
		private static ExpenseItem mCurrentItem = null;
		private static CurrencyEntity mHomeCurrency = null;
		private static CurrencyEntity mItemCurrency = new CurrencyEntity();

		#endregion

		#region Construction

		/// <summary>
		/// Keeps the storage and lists every stored report, newest first.
		/// </summary>
		public ExpenseManager(XmlStorage storage)
		{
			mStorage = storage;

			mReportList = mStorage.Load();
			mReportList.Sort(new NewestFirst());
		}

		#endregion

		#region Properties

		/// <summary>
		/// The report being worked on; null when none.
		/// </summary>
		public static ExpenseReport CurrentReport
		{
			get { return mCurrentReport; }
			set { mCurrentReport = value; }
		}

		/// <summary>
		/// The item being edited.
		/// </summary>
		public static ExpenseItem CurrentItem
		{
			get { return mCurrentItem; }
			set { mCurrentItem = value; }
		}

		/// <summary>
		/// The user's home currency, which new reports are made in; null until the user picks one.
		/// </summary>
		public static CurrencyEntity PrHomeCurrency
		{
			get { return mHomeCurrency; }
			set { mHomeCurrency = value; }
		}

		/// <summary>
		/// The currency of the last saved item, which new items start in. Never null: it starts
		/// with no ISO code, and new items then start in the report currency.
		/// </summary>
		public static CurrencyEntity PrItemCurrency
		{
			get { return mItemCurrency; }
			set { mItemCurrency = value; }
		}

		/// <summary>
		/// The ExpenseReport objects, newest first.
		/// </summary>
		public static ArrayList PrReportList
		{
			get { return mReportList; }
		}

		#endregion

		#region Reports

		/// <summary>
		/// A new report named name, neither saved nor listed, whose report currency, budget and
		/// advanced cash are in the home currency at its current rate.
		/// </summary>
		public static ExpenseReport CreateReport(string name)
		{
			ExpenseReport report = new ExpenseReport();
			report.PrName = name;
			report.PrReportCurrency = HomeCurrencyAtFeedRate();
			report.PrBudget = HomeCurrencyAtFeedRate();
			report.PrAdvancedCash = HomeCurrencyAtFeedRate();

			return report;
		}

		/// <summary>
		/// The listed report of that name (ignoring case); null for a null name or none.
		/// </summary>
		public static ExpenseReport FindReport(string name)
		{
			if (name == null)
			{
				return null;
			}

			foreach (ExpenseReport report in mReportList)
			{
				if (String.Compare(report.PrName, name, true) == 0)
				{
					return report;
				}
			}

			return null;
		}

		/// <summary>
		/// Stores the report. A new one gets its id first, and a report not listed yet goes to the
		/// top of the list.
		/// </summary>
		public static void SaveReport(ExpenseReport report)
		{
			if (report.PrId == null)
			{
				report.PrId = DateTime.Now.ToString(kReportIdFormat);
			}

			mStorage.Save(report);

			if (!mReportList.Contains(report))
			{
				mReportList.Insert(0, report);
			}
		}

		/// <summary>
		/// Removes what is stored under a report's old name once the renamed report was saved
		/// under its new one.
		/// </summary>
		public static void CleanupReport(string oldName)
		{
			mStorage.Remove(oldName);
		}

		/// <summary>
		/// Takes the report out of the list and the storage and marks it deleted. It stops being
		/// the current report.
		/// </summary>
		public static void DeleteReport(ExpenseReport report)
		{
			mReportList.Remove(report);
			mStorage.Remove(report.PrName);
			report.PrIsDeleted = true;

			if (mCurrentReport == report)
			{
				mCurrentReport = null;
			}
		}

		/// <summary>
		/// Whether a report can take this name: NoName for a null or blank name, InvalidName when
		/// it holds a character a file name cannot, DuplicateName when a listed report has it
		/// (ignoring case).
		/// </summary>
		public static ExpenseManagerErrorType IsValidReportName(string name)
		{
			if (name == null || name.Trim().Length == 0)
			{
				return ExpenseManagerErrorType.NoName;
			}

			if (name.IndexOfAny(kInvalidNameChars) >= 0)
			{
				return ExpenseManagerErrorType.InvalidName;
			}

			if (FindReport(name) != null)
			{
				return ExpenseManagerErrorType.DuplicateName;
			}

			return ExpenseManagerErrorType.NoError;
		}

		#endregion

		#region Items

		/// <summary>
		/// A new item for the current report, dated today, in the last item currency (or the
		/// report currency when there is none) at the rate the report uses for it. It becomes the
		/// current item; it joins the report when saved.
		/// </summary>
		public static ExpenseItem CreateItem()
		{
			CurrencyEntity currency = mItemCurrency;
			if (currency.PrISOcode == null || currency.PrISOcode.Length == 0)
			{
				currency = mCurrentReport.PrReportCurrency;
			}

			ExpenseItem item = new ExpenseItem();
			item.PrDate = DateTime.Today;
			item.PrCurrency = (CurrencyEntity)currency.Clone();
			item.PrCurrency.PrRate = CalculateItemRate(item.PrCurrency.PrISOcode);

			mCurrentItem = item;

			return item;
		}

		/// <summary>
		/// Stores the item with the current report. A new item gets its id and joins the report; a
		/// receipt number above the report's last one becomes the last one.
		/// </summary>
		public static void SaveItem(ExpenseItem item)
		{
			if (item.PrID == null)
			{
				item.PrID = Guid.NewGuid().ToString("N");
				mCurrentReport.PrArrItems.Add(item);
			}

			if (item.PrReceipt.PrReceiptID > mCurrentReport.PrLastReceiptID)
			{
				mCurrentReport.PrLastReceiptID = item.PrReceipt.PrReceiptID;
			}

			mStorage.Save(mCurrentReport);
		}

		/// <summary>
		/// Takes the item out of the current report, marks it deleted and stores the report.
		/// </summary>
		public static void DeleteItem(ExpenseItem item)
		{
			mCurrentReport.PrArrItems.Remove(item);
			item.PrIsDeleted = true;

			mStorage.Save(mCurrentReport);
		}

		/// <summary>
		/// A new, unsaved copy of the item, which becomes the current item. It keeps whether it
		/// has a receipt, but not the receipt number, which is given afresh.
		/// </summary>
		public static ExpenseItem DuplicateItem(ExpenseItem item)
		{
			ExpenseItem copy = item.Copy();
			copy.PrID = null;
			copy.PrIsDeleted = false;
			copy.PrReceipt.PrReceiptID = 0;

			mCurrentItem = copy;

			return copy;
		}

		#endregion

		#region Rates and totals

		/// <summary>
		/// Sum of the current report's items of this type, in the report currency.
		/// </summary>
		public static double ReportTotal(ItemType type)
		{
			double total = 0;
			double reportRate = mCurrentReport.PrReportCurrency.PrRate;

			foreach (ExpenseItem item in mCurrentReport.PrArrItems)
			{
				if (item.PrType == type)
				{
					total += item.PrAmount * reportRate / item.PrCurrency.PrRate;
				}
			}

			return total;
		}

		/// <summary>
		/// The rate the current report uses for this currency: the report currency's own rate, or
		/// the rate an item of the report is already in, or else the fed rate.
		/// </summary>
		public static double CalculateItemRate(string iso)
		{
			CurrencyEntity reportCurrency = mCurrentReport.PrReportCurrency;
			if (reportCurrency.PrISOcode == iso)
			{
				return reportCurrency.PrRate;
			}

			foreach (ExpenseItem item in mCurrentReport.PrArrItems)
			{
				if (item.PrCurrency.PrISOcode == iso)
				{
					return item.PrCurrency.PrRate;
				}
			}

			return ExpenseCurrencyManager.Feed(iso);
		}

		/// <summary>
		/// ISO code (string) to rate (double) for each currency the current report's items are in,
		/// other than the report currency.
		/// </summary>
		public static Hashtable GetRatesFromCurrentReport()
		{
			Hashtable rates = new Hashtable();
			string reportISO = mCurrentReport.PrReportCurrency.PrISOcode;

			foreach (ExpenseItem item in mCurrentReport.PrArrItems)
			{
				string iso = item.PrCurrency.PrISOcode;
				if (iso != reportISO && !rates.ContainsKey(iso))
				{
					rates.Add(iso, item.PrCurrency.PrRate);
				}
			}

			return rates;
		}

		/// <summary>
		/// Gives each item of the current report whose currency is in rates (ISO code to rate)
		/// that rate, and stores the report. Items in the report currency take the report
		/// currency's rate; the others keep theirs.
		/// </summary>
		public static void SetRatesToCurrentReport(Hashtable rates)
		{
			CurrencyEntity reportCurrency = mCurrentReport.PrReportCurrency;

			foreach (ExpenseItem item in mCurrentReport.PrArrItems)
			{
				string iso = item.PrCurrency.PrISOcode;
				if (iso == reportCurrency.PrISOcode)
				{
					item.PrCurrency.PrRate = reportCurrency.PrRate;
				}
				else if (rates.ContainsKey(iso))
				{
					item.PrCurrency.PrRate = (double)rates[iso];
				}
			}

			mStorage.Save(mCurrentReport);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// A copy of the home currency at its fed rate (a home currency read back from the
		/// settings has none).
		/// </summary>
		private static CurrencyEntity HomeCurrencyAtFeedRate()
		{
			CurrencyEntity currency = (CurrencyEntity)mHomeCurrency.Clone();
			currency.PrRate = ExpenseCurrencyManager.Feed(currency.PrISOcode);

			return currency;
		}

		/// <summary>
		/// Orders reports newest first: by id, descending.
		/// </summary>
		private class NewestFirst : IComparer
		{
			public int Compare(object x, object y)
			{
				return String.CompareOrdinal(((ExpenseReport)y).PrId, ((ExpenseReport)x).PrId);
			}
		}

		#endregion
	}
}
