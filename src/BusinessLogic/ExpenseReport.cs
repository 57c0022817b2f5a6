using System;
using System.Collections;
using System.Xml.Serialization;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// An expense report: a named trip with its budget, advanced cash, length, report currency
	/// and expense items. Item amounts are converted into the report currency for the totals.
	/// </summary>
	public class ExpenseReport
	{
		#region Data members

		private string mId;
		private string mName;
		private string mDescription;
		private double mBudgetAmount;
		private CurrencyEntity mBudget;
		private double mAdvancedCashAmount;
		private CurrencyEntity mAdvancedCash;
		private int mDays;
		private CurrencyEntity mReportCurrency;
		private ArrayList mArrItems = new ArrayList();
		private int mLastReceiptID;
		private bool mIsDeleted;

		#endregion

		#region Construction

		public ExpenseReport()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Date stamp given on first save ("yyyyMMddHHmmssfffffff"); null marks a report that was
		/// never saved. Later ids sort after earlier ones.
		/// </summary>
		public string PrId
		{
			get { return mId; }
			set { mId = value; }
		}

		/// <summary>
		/// The report's name, also the name of the file it is stored in.
		/// </summary>
		public string PrName
		{
			get { return mName; }
			set { mName = value; }
		}

		public string PrDescription
		{
			get { return mDescription; }
			set { mDescription = value; }
		}

		/// <summary>
		/// Budget amount, in PrBudget.
		/// </summary>
		public double PrBudgetAmount
		{
			get { return mBudgetAmount; }
			set { mBudgetAmount = value; }
		}

		public CurrencyEntity PrBudget
		{
			get { return mBudget; }
			set { mBudget = value; }
		}

		/// <summary>
		/// Advanced cash amount, in PrAdvancedCash.
		/// </summary>
		public double PrAdvancedCashAmount
		{
			get { return mAdvancedCashAmount; }
			set { mAdvancedCashAmount = value; }
		}

		public CurrencyEntity PrAdvancedCash
		{
			get { return mAdvancedCash; }
			set { mAdvancedCash = value; }
		}

		/// <summary>
		/// Days of the trip.
		/// </summary>
		public int PrDays
		{
			get { return mDays; }
			set { mDays = value; }
		}

		/// <summary>
		/// The currency the report's totals are given in.
		/// </summary>
		public CurrencyEntity PrReportCurrency
		{
			get { return mReportCurrency; }
			set { mReportCurrency = value; }
		}

		/// <summary>
		/// The report's ExpenseItem objects.
		/// </summary>
		[XmlArrayItem(typeof(ExpenseItem))]
		public ArrayList PrArrItems
		{
			get { return mArrItems; }
			set { mArrItems = value; }
		}

		/// <summary>
		/// Highest receipt number given in this report; the next receipt gets one more.
		/// </summary>
		public int PrLastReceiptID
		{
			get { return mLastReceiptID; }
			set { mLastReceiptID = value; }
		}

		/// <summary>
		/// Set once the report was deleted.
		/// </summary>
		public bool PrIsDeleted
		{
			get { return mIsDeleted; }
			set { mIsDeleted = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// A deep copy under the same name that counts as a new report (PrId null): its
		/// currencies and items are copies of this report's.
		/// </summary>
		public object Clone()
		{
			ExpenseReport report = (ExpenseReport)MemberwiseClone();
			report.mId = null;
			report.mBudget = CloneCurrency(mBudget);
			report.mAdvancedCash = CloneCurrency(mAdvancedCash);
			report.mReportCurrency = CloneCurrency(mReportCurrency);

			report.mArrItems = new ArrayList(mArrItems.Count);
			foreach (ExpenseItem item in mArrItems)
			{
				report.mArrItems.Add(item.Copy());
			}

			return report;
		}

		#endregion

		#region Private methods

		private static CurrencyEntity CloneCurrency(CurrencyEntity currency)
		{
			if (currency == null)
			{
				return null;
			}

			return (CurrencyEntity)currency.Clone();
		}

		#endregion
	}
}
