using System;
using System.Xml.Serialization;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// One expense of a report: an amount in its own currency, with category, date, payment
	/// method, receipt and who paid it.
	/// </summary>
	public class ExpenseItem
	{
		#region Data members

		private string mID;
		private double mAmount;
		private CurrencyEntity mCurrency;
		private string mCategory;
		private string mSubCategory;
		private DateTime mDate;
		private string mDescription;
		private string mPaymentMethod = "";
		private Receipt mReceipt = new Receipt();
		private ItemType mType;
		private bool mIsDeleted;

		#endregion

		#region Construction

		public ExpenseItem()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Given on first save; null marks an item that was never saved.
		/// </summary>
		public string PrID
		{
			get { return mID; }
			set { mID = value; }
		}

		/// <summary>
		/// Amount in PrCurrency.
		/// </summary>
		public double PrAmount
		{
			get { return mAmount; }
			set { mAmount = value; }
		}

		/// <summary>
		/// The item's currency; its PrRate is the rate this item converts at.
		/// </summary>
		public CurrencyEntity PrCurrency
		{
			get { return mCurrency; }
			set { mCurrency = value; }
		}

		public string PrCategory
		{
			get { return mCategory; }
			set { mCategory = value; }
		}

		public string PrSubCategory
		{
			get { return mSubCategory; }
			set { mSubCategory = value; }
		}

		/// <summary>
		/// The day of the expense. Stored as a date only, so it reads back as the same day in
		/// any time zone.
		/// </summary>
		[XmlElement(DataType = "date")]
		public DateTime PrDate
		{
			get { return mDate; }
			set { mDate = value; }
		}

		public string PrDescription
		{
			get { return mDescription; }
			set { mDescription = value; }
		}

		/// <summary>
		/// The payment method's name; empty, never null, while none was picked, since the item
		/// screen looks it up in its list.
		/// </summary>
		public string PrPaymentMethod
		{
			get { return mPaymentMethod; }
			set { mPaymentMethod = value; }
		}

		public Receipt PrReceipt
		{
			get { return mReceipt; }
			set { mReceipt = value; }
		}

		public ItemType PrType
		{
			get { return mType; }
			set { mType = value; }
		}

		/// <summary>
		/// Set once the item was deleted from its report.
		/// </summary>
		public bool PrIsDeleted
		{
			get { return mIsDeleted; }
			set { mIsDeleted = value; }
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// A copy with its own currency and receipt objects; everything else, the ID included, is
		/// the same.
		/// </summary>
		internal ExpenseItem Copy()
		{
			ExpenseItem item = (ExpenseItem)MemberwiseClone();
			if (mCurrency != null)
			{
				item.mCurrency = (CurrencyEntity)mCurrency.Clone();
			}
			if (mReceipt != null)
			{
				item.mReceipt = mReceipt.Copy();
			}

			return item;
		}

		#endregion
	}
}
