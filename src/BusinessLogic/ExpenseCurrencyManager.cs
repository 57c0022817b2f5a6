using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// Every currency the program knows, and the rate feed: the rate of each currency by ISO
	/// code. Both come from Currencies.xml beside the program, read on first use:
	/// &lt;currencies&gt;&lt;currency iso="EUR" country="EU" rate="0.92"/&gt;...&lt;/currencies&gt;,
	/// where rate is units of that currency per one US dollar.
	/// </summary>
	public class ExpenseCurrencyManager
	{
		#region Data members

		private const string kCurrenciesFile = "Currencies.xml";
		private const string kCurrencyElement = "currency";
		private const string kISOAttribute = "iso";
		private const string kCountryAttribute = "country";
		private const string kRateAttribute = "rate";

		private static ArrayList mList = null;
		private static Hashtable mFeed = null;
		private static DateTime mCurrenciesUpdateDate = DateTime.MinValue;

		#endregion

		#region Construction

		private ExpenseCurrencyManager()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Every known currency, in file order, each with its country code and rate.
		/// </summary>
		public static ArrayList PrList
		{
			get
			{
				if (mList == null)
				{
					Load();
				}

				return mList;
			}
		}

		/// <summary>
		/// When the rates were last updated; DateTime.MinValue until then.
		/// </summary>
		public static DateTime PrCurrenciesUpdateDate
		{
			get { return mCurrenciesUpdateDate; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The rate of the currency with this ISO code: units per one unit of the common base
		/// (USD = 1). 0 for an unknown code.
		/// </summary>
		public static double Feed(string iso)
		{
			if (mFeed == null)
			{
				Load();
			}

			if (iso == null || !mFeed.ContainsKey(iso))
			{
				return 0;
			}

			return (double)mFeed[iso];
		}

		/// <summary>
		/// Reads the rates file again into the feed, once the online content has been delivered,
		/// and stamps PrCurrenciesUpdateDate. Returns true when rates were read.
		/// </summary>
		public static bool UpdateRates()
		{
			if (mList == null)
			{
				Load();
			}

			ArrayList currencies;
			try
			{
				currencies = ReadCurrencies();
			}
			catch (Exception)
			{
				return false;
			}

			if (currencies.Count == 0)
			{
				return false;
			}

			mFeed = BuildFeed(currencies);

			// The known currencies keep their objects (the full list box holds them) and take
			// the new rates.
			foreach (CurrencyEntity currency in mList)
			{
				currency.PrRate = Feed(currency.PrISOcode);
			}

			mCurrenciesUpdateDate = DateTime.Now;

			return true;
		}

		#endregion

		#region Private methods

		private static void Load()
		{
			mList = ReadCurrencies();
			mFeed = BuildFeed(mList);
		}

		private static Hashtable BuildFeed(ArrayList currencies)
		{
			Hashtable feed = new Hashtable(currencies.Count);
			foreach (CurrencyEntity currency in currencies)
			{
				feed[currency.PrISOcode] = currency.PrRate;
			}

			return feed;
		}

		private static ArrayList ReadCurrencies()
		{
			string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string path = Path.Combine(directory, kCurrenciesFile);

			XmlDocument document = new XmlDocument();
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				document.Load(stream);
			}

			ArrayList currencies = new ArrayList();
			foreach (XmlElement element in document.DocumentElement.GetElementsByTagName(kCurrencyElement))
			{
				CurrencyEntity currency = new CurrencyEntity();
				currency.PrISOcode = element.GetAttribute(kISOAttribute);
				currency.PrCountryCode = element.GetAttribute(kCountryAttribute);
				currency.PrRate = Double.Parse(element.GetAttribute(kRateAttribute), CultureInfo.InvariantCulture);
				currencies.Add(currency);
			}

			return currencies;
		}

		#endregion
	}
}
