namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// Whether an expense item has a receipt, and the receipt's number within its report.
	/// </summary>
	public class Receipt
	{
		#region Data members

		private bool mHasReceipt;
		private int mReceiptID;

		#endregion

		#region Construction

		public Receipt()
		{
		}

		#endregion

		#region Properties

		public bool PrHasReceipt
		{
			get { return mHasReceipt; }
			set { mHasReceipt = value; }
		}

		/// <summary>
		/// Receipt number within the report; 0 until one is given.
		/// </summary>
		public int PrReceiptID
		{
			get { return mReceiptID; }
			set { mReceiptID = value; }
		}

		#endregion

		#region Internal methods

		internal Receipt Copy()
		{
			return (Receipt)MemberwiseClone();
		}

		#endregion
	}
}
