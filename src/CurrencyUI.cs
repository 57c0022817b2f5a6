/*
 * Static helpers drive currency picking through a short combo of recent currencies, backed by a
 * full list box. The recent list is read from and written back to application settings as two
 * comma-separated strings, ISO codes and country codes, paired by position. Each combo shows the
 * recent ISO codes followed by a final "more" entry. Picking that entry shows a list box of every
 * known currency; a pick there refills the combo held in mLastComboBox and moves the choice to the
 * front of the recent list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using Microsoft.WindowsCE.Forms;
using FenroFen.Expense.BusinessLogic;
using FenroFen.Controls.PocketPC;
using System.Text;

namespace FenroFen.PocketPC.Expenses
{
	public class CurrencyUI
	{
	    public const string kCurrencyList = "CurrencyList";
	    public const string kCountryList = "CurrencyListCountries";
        public const string kOnlineRatesList = "OnlineRatesList";
        public const string kOnlineRatesCountries = "OnlineRatesCountries";
        public const int kListBoxOriginalHeight = 260;

	    /// <summary>
	    /// Created by the ListBox property; ShowCurrencyList and SetListSelection use this field
	    /// directly, so that property must have been read first.
	    /// </summary>
	    static ListBox listBoxCurrencies;
		static ComboBox mLastComboBox;
		static ArrayList mCurrencyList;

		public CurrencyUI()
		{
		}

		public static ListBox ListBox
		{
			get
			{
				if (listBoxCurrencies == null)
				{
					listBoxCurrencies = new ListBox();
					listBoxCurrencies.Location = new Point(6, 6);
					listBoxCurrencies.Size = new Size(228, kListBoxOriginalHeight);
					listBoxCurrencies.Visible = false;
					listBoxCurrencies.SelectedIndexChanged += new EventHandler(OnListBoxSelected);
				}
				return listBoxCurrencies;
			}
		}

        public static ArrayList PrCurrencyList
        {
            get
            {
                if (mCurrencyList == null)
                {
                    mCurrencyList = BuildCurrencyList(kCurrencyList, kCountryList);
                }
                return mCurrencyList;
            }
        }

		public static void InitCurrencyCombo(ComboBox combo, CurrencyEntity selectedCurrency)
		{
			// Recorded even when null, so that a later list-box pick refills this same combo.
			mLastComboBox = combo;
			if (combo == null)
				return;

			AddCurrencyToList(selectedCurrency);

            combo.Items.Clear();
            foreach (CurrencyEntity c in PrCurrencyList)
			{
				combo.Items.Add(c.PrISOcode);
			}
			combo.Items.Add(FormManager.GetString("strMore"));

			if (selectedCurrency != null)
				combo.Text = selectedCurrency.PrISOcode;
		}

		public static bool OnCurrencySelected(ComboBox combo, InputPanel inputPanel, CurrencyEntity selectedCurrency)
		{
			mLastComboBox = combo;
			// The last item is the "more" entry added by InitCurrencyCombo; false tells the caller
			// that no real currency was chosen.
			if (combo.SelectedIndex == combo.Items.Count - 1)
			{
				ShowCurrencyList(inputPanel, selectedCurrency);
				return false;
			}
			return true;
		}

		private static void SetListSelection(CurrencyEntity selectedCurrency)
		{
			if (selectedCurrency == null)
				return;

			int index = 0;
            // Walks PrList in the same order ShowCurrencyList added it, so the counter equals the
            // list-box index. If no entry matches on both country and ISO code, the selection is
            // left unchanged.
            foreach (CurrencyEntity c in ExpenseCurrencyManager.PrList)
			{
				if (c.PrCountryCode == selectedCurrency.PrCountryCode &&
					c.PrISOcode == selectedCurrency.PrISOcode)
				{
					listBoxCurrencies.SelectedIndex = index;
					break;
				}
				index++;
			}
		}

		public static void ShowCurrencyList(InputPanel inputPanel, CurrencyEntity selectedCurrency)
		{
			// Filled only once; later calls reuse the existing items.
			if (listBoxCurrencies.Items.Count == 0)
			{
                foreach (CurrencyEntity c in ExpenseCurrencyManager.PrList)
				{
					listBoxCurrencies.Items.Add(c);
				}
			}

			SetListSelection(selectedCurrency);
			ResizeCurrencyListBox(inputPanel);
			listBoxCurrencies.Visible = true;
		}

		private static void AddCurrencyToList(CurrencyEntity c)
		{
			if (c == null)
				return;

            // Matches on ISO code only; a code already present leaves both the list and the
            // settings unchanged.
            foreach (CurrencyEntity c2 in PrCurrencyList)
			{
				if (c2.PrISOcode == c.PrISOcode)
				{
					return;
				}
			}

            // Inserting at the front and dropping the last entry keeps the count fixed, e.g.
            // USD,EUR,GBP with JPY added becomes JPY,USD,EUR.
            PrCurrencyList.Insert(0, c);
            PrCurrencyList.RemoveAt(PrCurrencyList.Count - 1);

			SaveCurrencyList(PrCurrencyList, kCurrencyList, kCountryList);
		}

		public static void OnListBoxSelected(object sender, EventArgs e)
		{
			CurrencyEntity c = (CurrencyEntity)listBoxCurrencies.SelectedItem;
			InitCurrencyCombo(mLastComboBox, c);
			listBoxCurrencies.Visible = false;
		}

		public static void ResizeCurrencyListBox(InputPanel inputPanel)
		{
			if (inputPanel == null)
				return;
			Rectangle r = inputPanel.VisibleDesktop;
			if (inputPanel.Enabled)
			{
				// While the input panel is enabled, the box fits the visible desktop less the
				// 6-pixel top offset, e.g. a height of 188 gives 182.
				ListBox.Height = r.Height - 6;
			}
			else
			{
				ListBox.Height = kListBoxOriginalHeight;
			}
		}


		public static ArrayList BuildCurrencyList(string isoCodes, string countryCodes)
		{
			isoCodes = (string)FormManager.AppSettings[isoCodes];
			countryCodes = (string)FormManager.AppSettings[countryCodes];
			ArrayList list = new ArrayList(7);
			// Codes are paired by position, so the country string needs at least as many entries
			// as the ISO string.
			string[] isos = isoCodes.Split(',');
			string[] countries = countryCodes.Split(',');
			for (int i = 0; i < isos.Length; i++)
			{
				CurrencyEntity c = new CurrencyEntity();
				c.PrISOcode = isos[i];
                c.PrRate = ExpenseCurrencyManager.Feed(c.PrISOcode);
                c.PrCountryCode = countries[i];
				list.Add(c);
			}
			return list;
		}

		public static void SaveCurrencyList(ArrayList currencies, string isoCodes, string countryCodes)
		{
			StringBuilder sbIso = new StringBuilder();
			StringBuilder sbCountry = new StringBuilder();
			foreach (CurrencyEntity c in currencies)
			{
				sbIso.Append(c.PrISOcode);
				sbIso.Append(",");
				sbCountry.Append(c.PrCountryCode);
				sbCountry.Append(",");
			}

			// Trimming drops the trailing comma, giving the form that BuildCurrencyList splits,
			// e.g. "USD,EUR".
			FormManager.AppSettings[isoCodes] = sbIso.ToString().TrimEnd(',');
			FormManager.AppSettings[countryCodes] = sbCountry.ToString().TrimEnd(',');
			FormManager.SaveSettings();
		}
	}
}
