/*
 * Shows and edits the exchange rates of the current expense report against the report's own
 * currency, with one row per currency for up to seven currencies. Load reads the rate table from
 * ExpenseManager and builds a row of labels and a numeric box for each entry. Each box shows the
 * report currency's rate divided by that entry's rate. Fill Today replaces the report rate and the
 * shown values with fed rates. Save and Cancel only set DialogResult; the Closing handler then
 * asks for confirmation, converts the boxes back and writes the whole table to the report. Rows
 * are matched to table entries by enumeration index, so the table must stay unchanged between Load
 * and Closing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using FenroFen.Expense.BusinessLogic;

namespace FenroFen.PocketPC.Expenses
{
    public class ReportRatesForm : BaseForm
    {
        /// <summary>
        /// Caps the number of editable rows; entries past the seventh get no controls and are
        /// carried through unchanged on save.
        /// </summary>
        private const int kNumberOfButtons = 7;
        private const string kFormHelp = "Report_Rates";

        #region Windows Controls
        private FenroFen.Controls.PocketPC.ImageButton imageButtonFillTodayRates;
        private FenroFen.Controls.PocketPC.ImageButton imageButtonSave;
        private FenroFen.Controls.PocketPC.ImageButton imageButtonCancel;
        #endregion

        #region Private Members

        /// <summary>
        /// Parallel arrays indexed by row: slot i holds the controls of the i-th entry in
        /// mCurrencies enumeration order, and slots past the number of entries stay null.
        /// </summary>
        private System.Windows.Forms.Label[] mOneLabels                             = new System.Windows.Forms.Label[kNumberOfButtons];
        private System.Windows.Forms.Label[] mReportCurrencyLabels = new System.Windows.Forms.Label[kNumberOfButtons];
        private System.Windows.Forms.Label[] mISOCodeLabels              = new System.Windows.Forms.Label[kNumberOfButtons];
        private FenroFen.Controls.PocketPC.NumericTextBox[] mRateTextBoxes = new FenroFen.Controls.PocketPC.NumericTextBox[kNumberOfButtons];
        /// <summary>
        /// Rate table from the report, keyed by a currency code string with a double rate as value;
        /// the casts in Load and the Fill Today handler depend on those types.
        /// </summary>
        private System.Collections.Hashtable mCurrencies;
        /// <summary>
        /// The report currency's rate, which is the numerator of every shown rate; Fill Today may
        /// replace it, and Closing writes it back to the report when the user confirms.
        /// </summary>
        private double mReportCurrencyRate;

        #endregion

        #region PocketPC Components Definitions

        private Microsoft.WindowsCE.Forms.InputPanel inputPanel8;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.MainMenu mainMenu1;

        #endregion

        #region Constructors - Destructor

        public ReportRatesForm()
        {

            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
        
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.inputPanel8 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)));
            this.labelTitle.Location = new System.Drawing.Point(10, 2);
            this.labelTitle.Size = new System.Drawing.Size(220, 16);
            this.labelTitle.Text = "Report Exchange Rates";
            this.labelTitle.Visible = false;
            // 
            // labelName
            // 
            this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelName.ForeColor = System.Drawing.Color.White;
            this.labelName.Location = new System.Drawing.Point(10, 24);
            this.labelName.Size = new System.Drawing.Size(220, 42);
            this.labelName.Visible = false;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.menuItem4);
            this.menuItem1.MenuItems.Add(this.menuItem5);
            this.menuItem1.Text = "Tools";
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Exit        ";
            this.menuItem2.Click += new System.EventHandler(this.menuSubscription_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Preferences";
            this.menuItem3.Click += new System.EventHandler(this.menuPreferences_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Help";
            this.menuItem4.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "About";
            this.menuItem5.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // ReportRatesForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu1;
            this.Text = "ReportRatesForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ReportRatesForm_Closing);
            this.Load += new System.EventHandler(this.ReportRatesForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ReportRatesForm_Paint);
        }
        #endregion

        #region Event Handlers
        private void ReportRatesForm_Load(object sender, System.EventArgs e)
        {
            // Load form setup.
            FormManager.SetWindowLong();
            string strReportRates = FormManager.GetString("strReportRates");
            // labelName is hidden, and this formatted text is passed to PaintTitle with the
            // highlight color in the paint handler.
            this.labelName.Text = String.Format(strReportRates, ExpenseManager.CurrentReport.PrName);
            this.mReportCurrencyRate = ExpenseManager.CurrentReport.PrReportCurrency.PrRate;
            // Each column starts at its own point and moves down 24 pixels per row, so the label
            // columns run from y 80 to y 224 for row 6, and the boxes run two pixels higher, all
            // above the buttons at y 244.
            Point oneLocation = new Point(10, 80);
            Size oneSize = new Size(15, 20);
            Point reportCurrencyLocation = new Point(25, 80);
            Size reportCurrencySize = new Size(40, 20);
            Point rateLocation = new Point(65, 78);
            Size rateSize = new Size(80, 20);
            Point isoCodeLocation = new Point(150, 80);
            Size isoCodeSize = new Size(75, 21);
            int i = 0;
            Font f = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);

            this.mCurrencies = ExpenseManager.GetRatesFromCurrentReport();
            
            // Every entry is counted but controls are built only for the first seven, so i stays
            // equal to the row index that Closing and Fill Today use for the same entry.
            foreach (DictionaryEntry currency in this.mCurrencies)
            {
                if (i < kNumberOfButtons)
                {
                    this.mOneLabels[i] = new System.Windows.Forms.Label();
                    this.mOneLabels[i].Location = oneLocation;
                    this.mOneLabels[i].Size = oneSize;
                    this.mOneLabels[i].Visible = false;
                    this.mOneLabels[i].ForeColor = MainDefines.kTextForeColor;
                    this.mOneLabels[i].Font = f;
                    oneLocation.Offset(0, 24);
                    // The row reads as 1, the entry's code followed by =, the rate box, then the
                    // report currency's ISO code.
                    this.mOneLabels[i].Text = "1";
                    this.Controls.Add(this.mOneLabels[i]);

                    this.mReportCurrencyLabels[i] = new System.Windows.Forms.Label();
                    this.mReportCurrencyLabels[i].Location = reportCurrencyLocation;
                    this.mReportCurrencyLabels[i].Size = reportCurrencySize;
                    this.mReportCurrencyLabels[i].Visible = false;
                    this.mReportCurrencyLabels[i].ForeColor = MainDefines.kTextForeColor;
                    reportCurrencyLocation.Offset(0, 24);
                    string key = (string)currency.Key;
                    this.mReportCurrencyLabels[i].Text = key + " =";
                    this.Controls.Add(this.mReportCurrencyLabels[i]);

                    // The box takes as many decimals as CalculateItemRate shows.
                    this.mRateTextBoxes[i] = new FenroFen.Controls.PocketPC.NumericTextBox(MainDefines.kCurrencyRatePrecision);
                    this.mRateTextBoxes[i].Location = rateLocation;
                    this.mRateTextBoxes[i].Size = rateSize;
                    this.mRateTextBoxes[i].BackColor = MainDefines.kTextBackColor;
                    this.mRateTextBoxes[i].ForeColor = MainDefines.kTextForeColor;
                    this.mRateTextBoxes[i].Font = f;
                    this.mRateTextBoxes[i].GotFocus += new EventHandler(ReportRatesForm_GotFocus);
                    rateLocation.Offset(0, 24);
                    double rate = (double)currency.Value;
                    // A zero rate leaves the box empty.
                    this.mRateTextBoxes[i].Text = CalculateItemRate(rate);
                    this.Controls.Add(this.mRateTextBoxes[i]);

                    this.mISOCodeLabels[i] = new System.Windows.Forms.Label();
                    this.mISOCodeLabels[i].Location = isoCodeLocation;
                    this.mISOCodeLabels[i].Size = isoCodeSize;
                    this.mISOCodeLabels[i].Visible = false;
                    this.mISOCodeLabels[i].ForeColor = MainDefines.kTextForeColor;
                    isoCodeLocation.Offset(0, 24);
                    this.mISOCodeLabels[i].Text = ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode;
                    this.Controls.Add(this.mISOCodeLabels[i]);
                }
                ++i;
            }
        }
        #endregion

        #region Paint Methods
        private void ReportRatesForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Order matters: the background first, then the title with the shadow color, then the
            // transparent controls, then the report name over them.
            FormManager.PaintBackground(e.Graphics, FormManager.GetImage("background_ReportRates.jpg"), this.ClientRectangle);
            FormManager.PaintTitle(e.Graphics, this.labelTitle, MainDefines.kShadowColor);
            FormManager.PaintTransparent(this, e.Graphics);
            FormManager.PaintTitle(e.Graphics, this.labelName, MainDefines.kTextHiglightColor);
            // The buttons are built on the first paint and not in Load; the null check inside
            // makes every later paint skip the build.
            InitializeImageButtons();
        }

        private void InitializeImageButtons()
        {
            // All three buttons are created together, so checking one of them is enough.
            if (this.imageButtonFillTodayRates != null)
            {
                return;
            }

            // One background image is shared by all three buttons as their PrBackground.
            System.Drawing.Image background = FormManager.GetImage("background_ReportRates.jpg");

            this.imageButtonFillTodayRates = new FenroFen.Controls.PocketPC.ImageButton();
            this.imageButtonFillTodayRates.Location = new System.Drawing.Point(3, 244);
            this.imageButtonFillTodayRates.Size = new System.Drawing.Size(113, 22);
            this.Controls.Add(this.imageButtonFillTodayRates);
            this.imageButtonFillTodayRates.Click += new System.EventHandler(this.buttonFillToday_Click);
            this.imageButtonFillTodayRates.Image = FormManager.GetImage("button_FillToday_normal.gif");
            this.imageButtonFillTodayRates.PrPressedImage = FormManager.GetImage("button_FillToday_pressed.gif");
            this.imageButtonFillTodayRates.PrBackground = background;

            this.imageButtonSave = new FenroFen.Controls.PocketPC.ImageButton();
            this.imageButtonSave.Location = new System.Drawing.Point(117, 244);
            this.imageButtonSave.Size = new System.Drawing.Size(60, 22);
            this.Controls.Add(this.imageButtonSave);
            this.imageButtonSave.Click += new System.EventHandler(this.buttonSave_Click);
            this.imageButtonSave.Image = FormManager.GetImage("button_Save_Normal.gif");
            this.imageButtonSave.PrPressedImage = FormManager.GetImage("button_Save_Pressed.gif");
            this.imageButtonSave.PrBackground = background;

            this.imageButtonCancel = new FenroFen.Controls.PocketPC.ImageButton();
            this.imageButtonCancel.Location = new System.Drawing.Point(178, 244);
            this.imageButtonCancel.Size = new System.Drawing.Size(60, 22);
            this.Controls.Add(this.imageButtonCancel);
            this.imageButtonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            this.imageButtonCancel.Image = FormManager.GetImage("button_Cancel_Normal.gif");
            this.imageButtonCancel.PrPressedImage = FormManager.GetImage("button_Cancel_Pressed.gif");
            this.imageButtonCancel.PrBackground = background;
        }
        #endregion

        #region Event Handlers
        private void ReportRatesForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With an empty table the handler returns before asking anything, so even Save writes
            // nothing.
            if (this.mCurrencies.Count == 0)
            {
                return;
            }

            Hashtable currency = new Hashtable(this.mCurrencies.Count);
            // Any result other than Cancel, including a close that set no result, goes on to the
            // prompt. Declining it discards the edits, but the form still closes because e.Cancel
            // is never set.
            if (DialogResult != DialogResult.Cancel)
            {
                if (FormManager.ShowAlert("strTitle", "strReportRatesConfirm", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // The report rate is written first so it matches the numerator used below to
                    // turn each box back into a stored rate.
                    ExpenseManager.CurrentReport.PrReportCurrency.PrRate = this.mReportCurrencyRate;
                    int i = 0;
                    foreach (DictionaryEntry de in this.mCurrencies)
                    {
                        // Rows past the seventh had no box, so their old values are copied
                        // unchanged.
                        if (i < kNumberOfButtons)
                        {
                            try
                            {
                                // Turns the displayed rate back into a stored rate: with a report
                                // rate of 2.0 and a shown 0.500, the stored value is 4.0. A blank
                                // or unparsable box throws, and a zero has no stored rate: that
                                // currency is left out of the new table.
                                double newRate = Convert.ToDouble(this.mRateTextBoxes[i].Text);
                                if (newRate != 0)
                                    currency.Add(de.Key, this.mReportCurrencyRate / newRate);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            currency.Add(de.Key, de.Value);
                        }
                        ++i;
                    }
                    // The new table replaces the report's rates as a whole; an entry whose box was
                    // blank, zero or unparsable is absent from it.
                    ExpenseManager.SetRatesToCurrentReport(currency);
                }
            }
        }

        private void menuItemHelp_Click(object sender, System.EventArgs e)
        {
            FormManager.MenuHelp(ReportRatesForm.kFormHelp);
        }

        private void buttonSave_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the modal form and raises Closing, where the save
            // happens.
            DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // A Cancel result makes Closing skip the prompt and the save.
            DialogResult = DialogResult.Cancel;
        }

        private void buttonFillToday_Click(object sender, System.EventArgs e)
        {
            int i = 0;

            // The report rate is refreshed before the loop because CalculateItemRate divides it by
            // each fed rate; this new value is also what Closing saves if the user confirms.
            this.mReportCurrencyRate = ExpenseCurrencyManager.Feed(ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode);
            foreach (DictionaryEntry currency in this.mCurrencies)
            {
                String currencyISOCode = (String)currency.Key;
                // Feed is called for every entry, even those past the seventh that have no box;
                // their fetched value is dropped and the saved value stays the old one.
                double rate = ExpenseCurrencyManager.Feed(currencyISOCode);
                if (i < kNumberOfButtons)
                {
                    this.mRateTextBoxes[i].Text = CalculateItemRate(rate);
                }
                ++i;
            }
        }

        /// <summary>
        /// Example: a report rate of 1.5 and an entry rate of 3.0 give 0.5, formatted with
        /// kCurrencyRateFormat; a zero rate returns an empty string instead of an infinite
        /// quotient.
        /// </summary>
        private string CalculateItemRate(double rate)
        {
            if (rate != 0)
            {
                return (this.mReportCurrencyRate / rate).ToString(MainDefines.kCurrencyRateFormat);
            }
            return "";
        }

        private void ReportRatesForm_GotFocus(object sender, EventArgs e)
        {
            // Shared by every rate box: gaining focus enables the input panel so the soft keyboard
            // is available for typing a rate.
            this.inputPanel8.Enabled = true;
        }
        #endregion
    }
}
