using System;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// A currency: its ISO code, the country it is shown with, and its rate. The rate is the
	/// number of units of this currency per one unit of the common base (USD = 1).
	/// </summary>
	public class CurrencyEntity : ICloneable
	{
		#region Data members

		private string mISOcode;
		private string mCountryCode;
		private double mRate;

		#endregion

		#region Construction

		public CurrencyEntity()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// ISO 4217 code, e.g. "EUR".
		/// </summary>
		public string PrISOcode
		{
			get { return mISOcode; }
			set { mISOcode = value; }
		}

		/// <summary>
		/// Country code shown beside the ISO code, e.g. "EU".
		/// </summary>
		public string PrCountryCode
		{
			get { return mCountryCode; }
			set { mCountryCode = value; }
		}

		/// <summary>
		/// Units of this currency per one unit of the common base (USD = 1). 0 when unknown.
		/// </summary>
		public double PrRate
		{
			get { return mRate; }
			set { mRate = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Returns a separate copy, so that changing the copy's rate leaves this one as it is.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// ISO code and country, e.g. "EUR - EU", as the full currency list shows it.
		/// </summary>
		public override string ToString()
		{
			return mISOcode + " - " + mCountryCode;
		}

		#endregion
	}
}
