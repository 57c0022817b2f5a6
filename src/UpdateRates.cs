/*
 * Shows the rates of five currencies against one reference currency, using a six-entry list loaded
 * on construction and saved back in the same order when the form closes. The constructor builds
 * the rate and ISO labels, while the currency picker buttons and the update button are created on
 * the first paint. Choosing a reference in the combo recomputes every row. Pressing a picker
 * button records its slot in mButtonIndex, so the next list box selection replaces that slot's
 * currency. The update button refreshes the stored rates and then redraws the labels and the date.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;


using FenroFen.Expense.BusinessLogic;
using FenroFen.Controls.PocketPC;


namespace FenroFen.PocketPC.Expenses
{
    public class UpdateRatesForm : BaseForm
    {
        private Label label2;
        private Label label3;
        private Label label4;
        private MainMenu mainMenu1;
        private ListBox listBoxCurrency;
        private InputPanel inputPanel5;
        private Label label9;
        private Label label12;
        private Label label15;
        private Label label18;
        private Label labelLastUpdate;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuItem5;
        private Label labelTitle;
        private ComboBox comboCurrency;
        private ImageButton imageButtonUpdateRates;
        const int kNumberOfButtons = 5;
        /// <summary>
        /// Parallel arrays indexed by row slot 0 to 4: the picker button, reference ISO label, rate
        /// label and currency of a row share one index.
        /// </summary>
        ImageButton[] mImageButtons = new ImageButton[kNumberOfButtons];
        Label[] mISOCodeLabels = new Label[kNumberOfButtons];
        Label[] mRateLabels = new Label[kNumberOfButtons];
        CurrencyEntity[] mCurrencies = new CurrencyEntity[kNumberOfButtons];
        CurrencyEntity mReferenceCurrency;
        /// <summary>
        /// Slot waiting for a list box choice, or -1 when none; while it is not -1, combo changes
        /// are ignored.
        /// </summary>
        int mButtonIndex = -1;
        const string kFormHelp = "Online_Rates";


        public UpdateRatesForm()
        {
            // The list box comes from CurrencyUI rather than being created here, so Dispose
            // detaches this handler and removes it from Controls before base disposal.
            listBoxCurrency = CurrencyUI.ListBox;
            listBoxCurrency.SelectedIndexChanged += new EventHandler(OnListBoxSelected);
            Controls.Add(listBoxCurrency);
            comboCurrency = new ComboBox();
            comboCurrency.Location = new Point(140, 30);
            comboCurrency.Size = new Size(56, 21);
            comboCurrency.BackColor = MainDefines.kFieldBackColor;
            Controls.Add(comboCurrency);
            comboCurrency.SelectedIndexChanged += new EventHandler(comboCurrency_SelectedIndexChanged);

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must follow InitializeComponent, because labelLastUpdate is created there.
            InitUpdateDate();

            // Rows start at y 72 and step 25 px, giving 72, 97, 122, 147 and 172, beside the "="
            // labels at 70 to 170; rate text sits at x 95 and the ISO code at x 160.
            Point isoCodeLocation = new Point(160, 72);
            Size isoCodeSize = new Size(60, 21);
            Point rateLocation = new Point(95, 72);
            Size rateSize = new Size(60, 21);
            Font rateFont = new Font("Microsoft Sans Serif", 9, FontStyle.Bold);

            ArrayList list = CurrencyUI.BuildCurrencyList(CurrencyUI.kOnlineRatesList, CurrencyUI.kOnlineRatesCountries);
            // Entry 0 is the reference and entries 1 to 5 fill the slots, so the list needs at
            // least six entries or indexing throws.
            mReferenceCurrency = (CurrencyEntity)list[0];
            for(int i=0; i<kNumberOfButtons; i++)
            {
                mCurrencies[i] = (CurrencyEntity)list[i+1];
                mISOCodeLabels[i] = new Label();
                mISOCodeLabels[i].Location = isoCodeLocation;
                mISOCodeLabels[i].Size = isoCodeSize;
                mISOCodeLabels[i].Visible = false;
                mISOCodeLabels[i].ForeColor = MainDefines.kTextForeColor;
                isoCodeLocation.Offset(0,25);
                Controls.Add(mISOCodeLabels[i]);

                mRateLabels[i] = new Label();
                mRateLabels[i].Location = rateLocation;
                mRateLabels[i].Size = rateSize;
                mRateLabels[i].TextAlign = ContentAlignment.MiddleRight;
                mRateLabels[i].Visible = false;
                mRateLabels[i].ForeColor = MainDefines.kTextForeColor;
                mRateLabels[i].Font = rateFont;
                rateLocation.Offset(0,25);
                Controls.Add(mRateLabels[i]);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Unhooking matters because the list box is not disposed with this form's controls
            // once removed.
            listBoxCurrency.SelectedIndexChanged -= new EventHandler(OnListBoxSelected);
            Controls.Remove(listBoxCurrency);
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label2 = new System.Windows.Forms.Label();
            this.labelLastUpdate = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.inputPanel5 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.label2.Location = new System.Drawing.Point(115, 232);
            this.label2.Size = new System.Drawing.Size(115, 15);
            this.label2.Text = "Last Updated:";
            this.label2.Visible = false;
            // 
            // labelLastUpdate
            // 
            this.labelLastUpdate.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular);
            this.labelLastUpdate.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.labelLastUpdate.Location = new System.Drawing.Point(115, 250);
            this.labelLastUpdate.Size = new System.Drawing.Size(120, 12);
            this.labelLastUpdate.Visible = false;
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.labelTitle.Location = new System.Drawing.Point(10, 2);
            this.labelTitle.Size = new System.Drawing.Size(225, 16);
            this.labelTitle.Text = "Online Currency Exchange";
            this.labelTitle.Visible = false;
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
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(10, 30);
            this.label3.Size = new System.Drawing.Size(125, 15);
            this.label3.Text = "Reference currency:";
            this.label3.Visible = false;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.label4.Location = new System.Drawing.Point(80, 70);
            this.label4.Size = new System.Drawing.Size(15, 15);
            this.label4.Text = "=";
            this.label4.Visible = false;
            // 
            // label9
            // 
            this.label9.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.label9.Location = new System.Drawing.Point(80, 95);
            this.label9.Size = new System.Drawing.Size(15, 15);
            this.label9.Text = "=";
            this.label9.Visible = false;
            // 
            // label12
            // 
            this.label12.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.label12.Location = new System.Drawing.Point(80, 120);
            this.label12.Size = new System.Drawing.Size(15, 15);
            this.label12.Text = "=";
            this.label12.Visible = false;
            // 
            // label15
            // 
            this.label15.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.label15.Location = new System.Drawing.Point(80, 145);
            this.label15.Size = new System.Drawing.Size(15, 15);
            this.label15.Text = "=";
            this.label15.Visible = false;
            // 
            // label18
            // 
            this.label18.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
            this.label18.Location = new System.Drawing.Point(80, 170);
            this.label18.Size = new System.Drawing.Size(15, 15);
            this.label18.Text = "=";
            this.label18.Visible = false;
            // 
            // UpdateRatesForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelLastUpdate);
            this.Controls.Add(this.label2);
            this.Menu = this.mainMenu1;
            this.Load += new System.EventHandler(this.UpdateRatesForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UpdateRatesForm_Paint);
            this.Closed += new System.EventHandler(this.UpdateRatesForm_Closed);

        }
		#endregion

        private void UpdateRatesForm_Load(object sender, System.EventArgs e)
        {
            // The combo is filled only at Load, once the form and its controls exist.
            FormManager.SetWindowLong();
            CurrencyUI.InitCurrencyCombo(comboCurrency, mReferenceCurrency);
        }

        private void UpdateRatesForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Order matters: the background is drawn first, then the titles and transparent
            // controls over it.
            FormManager.PaintBackground(e.Graphics, FormManager.GetImage("background_CurrencyExchange.jpg"), ClientRectangle);
            FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);

            FormManager.PaintTransparent(this, e.Graphics);
            FormManager.PaintTitle(e.Graphics, label3, MainDefines.kTextHiglightColor);
            FormManager.PaintTitle(e.Graphics, label2, MainDefines.kShadowColor);

            // Runs on every paint but returns at once after the first, so the buttons are built
            // once.
            InitializeImageButtons();
        }


        private void UpdateRatesForm_Closed(object sender, System.EventArgs e)
        {
            // Saved as reference first, then slots in order, matching how the constructor reads
            // list[0] and list[i+1].
            ArrayList list = new ArrayList(kNumberOfButtons + 1);
            list.Add(mReferenceCurrency);
            for(int i=0; i<mCurrencies.Length; i++)
            {
                list.Add(mCurrencies[i]);
            }
            CurrencyUI.SaveCurrencyList(list, CurrencyUI.kOnlineRatesList, CurrencyUI.kOnlineRatesCountries);
        }

        #region menu functions
        private void menuItemHelp_Click(object sender, System.EventArgs e)
        {
            FormManager.MenuHelp(kFormHelp);
        }
        #endregion

        #region button callback
        private void buttonUpdateNow_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // The connection dialog can deactivate the form, so BaseForm's deactivate handling is
            // suppressed until UpdateCurrencies returns.
            mIgnoreDeactivate = true; // IGNORE DEACTIVATE EVENT (for connection pop up)
            bool success = FormManager.UpdateCurrencies();
            mIgnoreDeactivate = false;
            Cursor.Current = Cursors.Default;
            if (success)
            {
				// refresh form
                mReferenceCurrency.PrRate = ExpenseCurrencyManager.Feed(mReferenceCurrency.PrISOcode);
                foreach (CurrencyEntity currency in mCurrencies)
                    currency.PrRate = ExpenseCurrencyManager.Feed(currency.PrISOcode);
                LoadCurrencies();
                InitUpdateDate();
                RefreshScreen();
            }
        }

        private void comboCurrency_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A picker button is waiting for the list box, so combo changes are ignored until
            // OnListBoxSelected clears the slot.
            if (mButtonIndex != -1)
                return;
            if (CurrencyUI.OnCurrencySelected(comboCurrency, inputPanel5, mReferenceCurrency))
            {
                // Taken from PrCurrencyList at the combo's selected index, so the combo items must
                // be in the same order as that list.
                mReferenceCurrency = (CurrencyEntity)CurrencyUI.PrCurrencyList[comboCurrency.SelectedIndex];
                mReferenceCurrency.PrRate = ExpenseCurrencyManager.Feed(mReferenceCurrency.PrISOcode);
                LoadCurrencies();
                RefreshScreen();
            }
        }

        private void mImageButtons_Click(object sender, System.EventArgs e)
        {
            // Finds the pressed slot by comparing the sender with each stored button reference; a
            // sender that matches none leaves mButtonIndex unchanged.
            for(int i=0; i<kNumberOfButtons; i++)
            {
                if(mImageButtons[i] == sender)
                {
                    CurrencyUI.InitCurrencyCombo(null, mCurrencies[i]);
                    CurrencyUI.ShowCurrencyList(inputPanel5, mCurrencies[i]);
                    mButtonIndex = i;
                    break;
                }
            }
        }

        public void OnListBoxSelected(object sender, System.EventArgs e)
        {
            // Acts only when a slot is waiting and an item is selected; otherwise the selection is
            // ignored and the slot stays pending.
            if (mButtonIndex != -1 && null != listBoxCurrency.SelectedItem)
            {
                mCurrencies[mButtonIndex] = (CurrencyEntity)listBoxCurrency.SelectedItem;
                string iso = mCurrencies[mButtonIndex].PrISOcode;
                mImageButtons[mButtonIndex].Text = iso;
                mCurrencies[mButtonIndex].PrRate = ExpenseCurrencyManager.Feed(iso);
                // Reference rate divided by slot rate, for example 1.2 / 0.8 = 1.5; a zero slot
                // rate yields infinity, not an exception, since these are doubles.
                double invRate = mReferenceCurrency.PrRate / mCurrencies[mButtonIndex].PrRate;
                mRateLabels[mButtonIndex].Text = invRate.ToString(MainDefines.kCurrencyRateFormat);
                // Clearing the slot lets combo changes take effect again.
                mButtonIndex = -1;
            }
        }	
		#endregion  // button callback
		
		private void LoadCurrencies()
		{
			for(int i=0; i<kNumberOfButtons; i++)
			{
				// Every row shows the reference code, so a row reads as the slot code on its
				// button, "=", the rate, then the reference code.
				mISOCodeLabels[i].Text = mReferenceCurrency.PrISOcode;
				// Same division as in OnListBoxSelected, applied to all five slots.
				double invRate = mReferenceCurrency.PrRate / mCurrencies[i].PrRate;
				mRateLabels[i].Text = invRate.ToString(MainDefines.kCurrencyRateFormat);
			}
		}

        private void InitUpdateDate()
        {
            DateTime date = ExpenseCurrencyManager.PrCurrenciesUpdateDate;
            // An unset DateTime has year 1, so that case shows the localized "not available"
            // string instead of a date.
            if(date.Year != 1) // year == 1 means this never happened
            {
                labelLastUpdate.Text = date.ToShortDateString() + " " + date.ToShortTimeString();        
            }
            else
            {
                labelLastUpdate.Text = FormManager.GetString("strNotAvailable");
            }
        }

        private void InitializeImageButtons()
        {
            // Paint runs repeatedly, and this guard keeps the buttons from being added again.
            if(null != imageButtonUpdateRates) return; // already setup

            Image backgroundImage = FormManager.GetImage("background_CurrencyExchange.jpg");
            imageButtonUpdateRates = new ImageButton();
            imageButtonUpdateRates.Location = new Point(8, 242);
            imageButtonUpdateRates.Size = new Size(98, 22);
			Controls.Add(imageButtonUpdateRates);
			imageButtonUpdateRates.Click += new EventHandler(buttonUpdateNow_Click);
            imageButtonUpdateRates.Image = FormManager.GetImage("button_UpdateRates_normal.gif");
            imageButtonUpdateRates.PrPressedImage = FormManager.GetImage("button_UpdateRates_pressed.gif");
            imageButtonUpdateRates.PrBackground = backgroundImage;

            Point location = new Point(15, 70);
            Size size = new Size(56, 21);

            Point textOffset = new Point(3,3);

            // One bitmap is shared by all five picker buttons.
            Bitmap buttonImage = new Bitmap(FormManager.GetImage("currencyselect.bmp"));
            
            for(int i=0; i<kNumberOfButtons; i++)
            {
                mImageButtons[i] = new ImageButton();
                mImageButtons[i].Location = location;
                mImageButtons[i].Size = size;
                mImageButtons[i].Transparent = false;
                // Buttons step 25 px from y 70, lining up with the rate rows and "=" labels.
                location.Offset(0, 25);
                mImageButtons[i].Image = buttonImage;
                // The button text is the slot's ISO code; OnListBoxSelected replaces it when the
                // slot changes.
                mImageButtons[i].Text = mCurrencies[i].PrISOcode;
                mImageButtons[i].Font = this.Font;
                mImageButtons[i].TextOffset = textOffset;
				mImageButtons[i].Click += new System.EventHandler(mImageButtons_Click);
                Controls.Add(mImageButtons[i]);
            }
        }

        private void RefreshScreen()
        {
            for(int i=0; i<kNumberOfButtons; i++)
            {
                // Only the label areas and the date area are invalidated, so the rest of the form
                // is not repainted.
                Invalidate(mRateLabels[i].Bounds);
                Invalidate(mISOCodeLabels[i].Bounds);
            }
            Invalidate(labelLastUpdate.Bounds);
        }

    }

    public enum ApplicationForms
    {
        /// <summary>
        /// Starts at 0; the later members follow as 1, 2 and 3.
        /// </summary>
        eNoForm = 0,
        eExpenseManager,
        eExpenseReport,
        eExpenseItem,
    }

    public enum ButtonsFormA
    {
        /// <summary>
        /// kDefaultButton and kActivateButton share the value 1, so ToString on that value may give
        /// either name.
        /// </summary>
        kDefaultButton         = 1,
        kActivateButton        = 1,
        kEvaluateButton        = 2,
        kExtendButton          = 3
    }

    public enum ButtonsFormB
    {
        /// <summary>
        /// The default here has the same value as kCancelButton, 2.
        /// </summary>
        kDefaultButton         = 2,
        kSubmitButton          = 1,
        kCancelButton          = 2,
        kPurchaseButton        = 3
    }

    public enum ButtonsFormC
    {
        /// <summary>
        /// The default here has the same value as kSubmitButton, 2.
        /// </summary>
        kDefaultButton         = 2,
        kHelpButton            = 1,
        kSubmitButton          = 2,
        kCancelButton          = 3
    }



}
