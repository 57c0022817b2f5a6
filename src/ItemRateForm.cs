/*
 * A modal dialog for setting an expense item's paid amount, its currency and the exchange rate to
 * the report currency. It keeps three fields in step: paid amount times rate gives the amount, and
 * an edited amount gives back the rate. Set-up runs in a fixed order: the constructor stores the
 * inputs, Load fills the fields and then sets mInited, and InitItem then shows the rate. The mLock
 * flag keeps the text-change handlers from triggering each other. When the dialog closes without
 * Cancel, the values are written back to mAmount and mCurrency, and the caller reads them through
 * PrAmount and PrCurrency.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

using FenroFen.Expense.BusinessLogic;
using FenroFen.Controls.PocketPC;

namespace FenroFen.PocketPC.Expenses
{
    public class ItemRateForm : BaseForm
    {
        private FenroFen.Controls.PocketPC.ImageButton imageButtonSave;
        private FenroFen.Controls.PocketPC.ImageButton imageButtonCancel;
        /// <summary>
        /// Stays false until Load has filled the fields, so handlers fired by that set-up do not
        /// recalculate anything or react to a currency change.
        /// </summary>
        private bool mInited = false;
        /// <summary>
        /// Set while one handler writes into another text box, so the handler on that box returns
        /// at once instead of writing back.
        /// </summary>
        private bool mLock = false;
        private double mAmount;
        private CurrencyEntity mCurrency;
        private System.Windows.Forms.Label label2;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel2;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox textBoxRate;
        private System.Windows.Forms.Label labelRate;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboCurrency;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxPaidAmount;
        private System.Windows.Forms.TextBox textBoxAmount;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelHomeCurrency;

		public ItemRateForm(double amount, CurrencyEntity itemCurrency)
		{
            this.Text = FormManager.GetString("strTitle");
            mAmount = amount;
            mCurrency = itemCurrency;

            // The shared CurrencyUI.ListBox joins this form's controls here, and Dispose takes it
            // out again so that it is not disposed with the form.
            Controls.Add(CurrencyUI.ListBox);

			InitializeComponent();

            comboCurrency.BackColor = MainDefines.kTextBackColor;
		}

        public double PrAmount
        {
            get { return mAmount; }
        }

        public CurrencyEntity PrCurrency
        {
            get { return mCurrency; }
        }

        protected override void Dispose(bool disposing)
        {
            Controls.Remove(CurrencyUI.ListBox);
            
            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
            this.labelTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxRate = new System.Windows.Forms.TextBox();
            this.labelRate = new System.Windows.Forms.Label();
            this.inputPanel2 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.comboCurrency = new System.Windows.Forms.ComboBox();
            this.textBoxPaidAmount = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxAmount = new System.Windows.Forms.TextBox();
            this.labelHomeCurrency = new System.Windows.Forms.Label();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.labelTitle.Location = new System.Drawing.Point(10, 2);
            this.labelTitle.Size = new System.Drawing.Size(220, 20);
            this.labelTitle.Text = "Item Exchange Rate";
            this.labelTitle.Visible = false;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.label2.Location = new System.Drawing.Point(10, 30);
            this.label2.Size = new System.Drawing.Size(220, 35);
            this.label2.Text = "The exchange rate for the selected item is:";
            this.label2.Visible = false;
            // 
            // textBoxRate
            // 
            this.textBoxRate.Location = new System.Drawing.Point(105, 90);
            this.textBoxRate.Size = new System.Drawing.Size(65, 20);
            this.textBoxRate.Text = "";
            this.textBoxRate.BackColor = System.Drawing.Color.FromArgb(248, 246, 203);
            this.textBoxRate.LostFocus += new System.EventHandler(this.textBoxRate_LostFocus);
            this.textBoxRate.GotFocus += new System.EventHandler(this.textBoxRate_GotFocus);
            this.textBoxRate.TextChanged += new System.EventHandler(this.textBoxRate_TextChanged);
            // 
            // labelRate
            // 
            this.labelRate.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.labelRate.Location = new System.Drawing.Point(175, 95);
            this.labelRate.Size = new System.Drawing.Size(55, 15);
            this.labelRate.Visible = false;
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
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Preferences";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Help";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "About";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.label3.Location = new System.Drawing.Point(10, 95);
            this.label3.Size = new System.Drawing.Size(90, 15);
            this.label3.Text = "Exchange Rate:";
            this.label3.Visible = false;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.label4.Location = new System.Drawing.Point(10, 70);
            this.label4.Size = new System.Drawing.Size(85, 20);
            this.label4.Text = "Paid Amount:";
            this.label4.Visible = false;
            // 
            // comboCurrency
            // 
            this.comboCurrency.Location = new System.Drawing.Point(175, 65);
            this.comboCurrency.Size = new System.Drawing.Size(56, 21);
            this.comboCurrency.SelectedIndexChanged += new System.EventHandler(this.comboCurrency_SelectedIndexChanged);
            // 
            // textBoxPaidAmount
            // 
            this.textBoxPaidAmount.Location = new System.Drawing.Point(105, 65);
            this.textBoxPaidAmount.Size = new System.Drawing.Size(65, 20);
            this.textBoxPaidAmount.BackColor = System.Drawing.Color.FromArgb(248, 246, 203);
            this.textBoxPaidAmount.Text = "";
            this.textBoxPaidAmount.TextChanged += new System.EventHandler(this.textBoxPaidAmount_TextChanged);
            this.textBoxPaidAmount.GotFocus += new System.EventHandler(this.textBoxPaidAmount_GotFocus);
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.label5.Location = new System.Drawing.Point(10, 120);
            this.label5.Size = new System.Drawing.Size(80, 15);
            this.label5.Text = "Amount:";
            this.label5.Visible = false;
            // 
            // textBoxAmount
            // 
            this.textBoxAmount.Location = new System.Drawing.Point(105, 115);
            this.textBoxAmount.Size = new System.Drawing.Size(65, 20);
            this.textBoxAmount.BackColor = System.Drawing.Color.FromArgb(248, 246, 203);
            this.textBoxAmount.Text = "";
            this.textBoxAmount.TextChanged += new System.EventHandler(this.textBoxAmount_TextChanged);
            this.textBoxAmount.GotFocus += new System.EventHandler(this.textBoxRate_GotFocus);
            // 
            // labelHomeCurrency
            // 
            this.labelHomeCurrency.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(38)), ((System.Byte)(75)) );
            this.labelHomeCurrency.Location = new System.Drawing.Point(175, 120);
            this.labelHomeCurrency.Size = new System.Drawing.Size(55, 15);
            this.labelHomeCurrency.Visible = false;
            // 
            // ItemRateForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelHomeCurrency);
            this.Controls.Add(this.textBoxAmount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxPaidAmount);
            this.Controls.Add(this.comboCurrency);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelRate);
            this.Controls.Add(this.textBoxRate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelTitle);
            this.Menu = mainMenu1;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ItemRateForm_Closing);
            this.Load += new System.EventHandler(this.ItemRateForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ItemRateForm_Paint);

        }

        /// <summary>
        /// Setting the paid amount here fires its TextChanged while mInited is still false, so
        /// nothing is computed. InitItem, run after mInited is set, writes the rate text, and that
        /// change computes the amount.
        /// </summary>
        private void ItemRateForm_Load(object sender, System.EventArgs e)
        {
            FormManager.SetWindowLong();

            textBoxPaidAmount.Text = mAmount.ToString("F2");
            labelHomeCurrency.Text = ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode;
            CurrencyUI.InitCurrencyCombo(comboCurrency, mCurrency);

            mInited = true;

            InitItem();
        }

        private void InitItem()
        {
            // When the item is in the report currency, only the paid amount can be edited.
            if (ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode == mCurrency.PrISOcode)
            {
                textBoxRate.Enabled = false;
                textBoxAmount.Enabled = false;
            }
            else
            {
                textBoxRate.Enabled = true;
                textBoxAmount.Enabled = true;
            }

            // The rate is the report rate divided by the item rate. A report rate of 1.2 and an
            // item rate of 0.8 give 1.5, shown as "1.500" and labelled as report/item ISO codes.
            double rate = ExpenseManager.CurrentReport.PrReportCurrency.PrRate/mCurrency.PrRate;
            textBoxRate.Text = rate.ToString(MainDefines.kCurrencyRateFormat);
            labelRate.Text = ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode + "/" + mCurrency.PrISOcode;
            
            // labelRate is hidden, so its new text only shows once the form repaints that area.
            Invalidate(labelRate.Bounds);
        }

        /// <summary>
        /// A paid amount of 10 at rate 1.5 gives "15.00". If either text does not parse, the
        /// exception is swallowed and the amount box keeps its last value.
        /// </summary>
        private void CalculateTotalAmount()
        {
            if (!mInited)
                return;

            try
            {
                double paidAmount = System.Convert.ToDouble(textBoxPaidAmount.Text);
                double rate = Double.Parse(textBoxRate.Text);
                        
                double amount = paidAmount * rate;

                textBoxAmount.Text = amount.ToString("F2");
            }
            catch {}
        }

        private void ItemRateForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A cancelled dialog skips the write-back. mCurrency may already hold a currency
            // picked from the combo.
            if (DialogResult == DialogResult.Cancel)
                return;

            try
            {
                mAmount = Double.Parse(textBoxPaidAmount.Text);
                // This is the inverse of InitItem: an item rate of 1.500 with a report rate of 1.2
                // stores 0.8. If either parse fails, the earlier values remain; a zero rate leaves
                // the earlier rate.
                double rate = Double.Parse(textBoxRate.Text);
                if (rate != 0)
                    mCurrency.PrRate = ExpenseManager.CurrentReport.PrReportCurrency.PrRate / rate;
            }
            catch {}
        }

		private void ItemRateForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            FormManager.PaintBackground(e.Graphics, FormManager.GetImage("background_AddItem.jpg"), ClientRectangle);
            FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);
            FormManager.PaintTransparent(this, e.Graphics);

			// This runs on every paint, but the buttons are created only on the first one.
			InitializeImageButtons();
		}

		private void InitializeImageButtons()
		{
            // The buttons already exist after the first paint.
            if (imageButtonSave != null)
	            return;

            System.Drawing.Image image = FormManager.GetImage("background_AddItem.jpg");

            imageButtonSave = new ImageButton();
            imageButtonSave.Location = new System.Drawing.Point(8, 244);
			imageButtonSave.Size = new System.Drawing.Size(60, 22);
			Controls.Add(imageButtonSave);
			imageButtonSave.Click += new EventHandler(buttonSave_Click);
            imageButtonSave.Image = FormManager.GetImage("button_Save_Normal.gif");
            imageButtonSave.PrPressedImage = FormManager.GetImage("button_Save_Pressed.gif");
            imageButtonSave.PrBackground = image;

            imageButtonCancel = new ImageButton();
            imageButtonCancel.Location = new System.Drawing.Point(75, 244);
			imageButtonCancel.Size = new System.Drawing.Size(60, 22);
			Controls.Add(imageButtonCancel);
			imageButtonCancel.Click += new EventHandler(buttonCancel_Click);
            imageButtonCancel.Image = FormManager.GetImage("button_Cancel_Normal.gif");
            imageButtonCancel.PrPressedImage = FormManager.GetImage("button_Cancel_Pressed.gif");
            imageButtonCancel.PrBackground = image;
		}

		/// <summary>
		/// A picked currency replaces mCurrency with a clone of its list entry. The clone's rate
		/// comes from ExpenseManager.CalculateItemRate, and InitItem then refreshes the fields. If
		/// CurrencyUI.OnCurrencySelected returns false, nothing changes.
		/// </summary>
		private void comboCurrency_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (!mInited)
                return;

			if (!CurrencyUI.OnCurrencySelected(comboCurrency, inputPanel2, mCurrency))
				return;

			mCurrency = (CurrencyEntity)((CurrencyEntity)CurrencyUI.PrCurrencyList[((ComboBox)sender).SelectedIndex]).Clone();
			mCurrency.PrRate = ExpenseManager.CalculateItemRate(mCurrency.PrISOcode);
            InitItem();
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
            // Setting DialogResult on a modal form closes it, so ItemRateForm_Closing runs next.
            DialogResult = DialogResult.OK;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
            DialogResult = DialogResult.Cancel;
		}

		private void textBoxRate_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel2.Enabled = true;
		}

		private void textBoxRate_LostFocus(object sender, System.EventArgs e)
		{
			inputPanel2.Enabled = false;
		}

		/// <summary>
		/// The lock stops textBoxAmount_TextChanged from turning the rounded amount back into a new
		/// rate. No other handler writes the paid amount, so this one does not check mLock.
		/// </summary>
		private void textBoxPaidAmount_TextChanged(object sender, System.EventArgs e)
		{
			mLock = true;
			
            CalculateTotalAmount();
			
            mLock = false;
		}

		private void textBoxRate_TextChanged(object sender, System.EventArgs e)
		{
			if(mLock) return;
            if (!mInited)
                return;

            mLock = true;
			
            CalculateTotalAmount();
			
            mLock = false;
		}

		/// <summary>
		/// This derives the rate from the amount the user typed: 15 over a paid amount of 10 gives
		/// "1.500". A zero paid amount is skipped so there is no division by it. The lock is held
		/// while the rate is written, so textBoxRate_TextChanged does not recompute the amount.
		/// </summary>
		private void textBoxAmount_TextChanged(object sender, System.EventArgs e)
		{
			if(mLock) return;

            try
            {
                double paidAmount = System.Convert.ToDouble(textBoxPaidAmount.Text);
                if (paidAmount != 0)
                {
                    double totalAmount = System.Convert.ToDouble(textBoxAmount.Text);
                            
                    double rate = totalAmount / paidAmount;

                    mLock = true;

                    textBoxRate.Text = rate.ToString(MainDefines.kCurrencyRateFormat);

                    mLock = false;
                }
            }
            catch {}
		}

		private void textBoxPaidAmount_GotFocus(object sender, System.EventArgs e)
		{
			inputPanel2.Enabled = true;
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuSubscription(this);
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuPreferences(this);
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuAbout(this);
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuHelp(null);
		}
	}
}
