/*
 * A Pocket PC form that edits the expense item held in ExpenseManager.CurrentItem. The constructor
 * takes that item and clones its currency into a working copy. Load builds the hand-made controls
 * and then LoadItem copies the item's fields into them. The first Paint creates the currency, Save
 * and Cancel image buttons. Save and Cancel only set DialogResult; Closing then writes every field
 * back through SaveItem unless the result is Cancel, so currency and rate edits stay in the
 * working copy until then.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;
using DateTimePickerControl;

namespace FenroFen.PocketPC.Expenses
{
	public class ExpenseItemForm : BaseForm
	{
		#region "Constant declaration"
		/// <summary>
		/// Number of slots in the numeric pad: digits 0-9 at their own index, backspace at 10 and
		/// the decimal separator at 11.
		/// </summary>
		const int kNumericPadButtons	= 12;

		#endregion

		#region "Data declaration"
		private ImageCheckbox imageCheckboxReceipt;
		private ImageButton imageButtonCurrency;
		private ImageButton imageButtonSave;
		private ImageButton imageButtonCancel;
		private NumericPadTextBox textAmount;
		private FenroFen.Controls.PocketPC.NumericPad numericPad;

		/// <summary>
		/// The item being edited. The form writes directly into it, both in SaveItem and when
		/// LoadItemReceipt assigns a receipt number.
		/// </summary>
		private ExpenseItem mExpenseItem;
		/// <summary>
		/// Working copy of the item's currency. Rate dialogs and combo selections replace or change
		/// it, and SaveItem assigns it to the item.
		/// </summary>
		private CurrencyEntity mCurrency;
		private CategoryUI mCategoryUI;
		private FenroFen.Controls.PocketPC.ResourceComboBox comboPayment;
		private FenroFen.Controls.PocketPC.OwnerDrawnCombo mComboCategory;
		private FenroFen.Controls.PocketPC.OwnerDrawnListBox listBoxCategories;
		private DateTimePickerControl.DateTimePicker mCalendar;
		private FenroFen.Controls.PocketPC.ImageRadioButton radioReimbursable;
		private FenroFen.Controls.PocketPC.ImageRadioButton radioNonReimbursable;
		private FenroFen.Controls.PocketPC.ImageRadioButton radioPersonal;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox comboNotes;
		private System.Windows.Forms.ComboBox comboCurrency;
		private System.Windows.Forms.ComboBox comboSubCategory;
		private System.Windows.Forms.TextBox textNote;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel6;
		private System.Windows.Forms.Label labelItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.Label labelOne;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.MenuItem menuItemSubscription;

		/// <summary>
		/// Stays false until Load has filled the controls, so comboCurrency_SelectedIndexChanged
		/// can ignore selection changes caused by loading.
		/// </summary>
		private bool mInited = false;

		const string kBackgroundImage	= "background_AddItem.jpg";
		const string kFormHelp			= "AddEdit_Item";
		
		#endregion

		#region "Construction and destuction"
		public ExpenseItemForm()
		{
			// ExpenseManager.CurrentItem must be set before this form is constructed; every load
			// and save works on this one object.
			mExpenseItem = ExpenseManager.CurrentItem;
			// Currency edits go to this clone, so the item keeps its old currency if the form is
			// cancelled.
			mCurrency = (CurrencyEntity) mExpenseItem.PrCurrency.Clone();

			// add Currency list
			this.Controls.Add(CurrencyUI.ListBox);
			
			// Create the category list box
			listBoxCategories = new OwnerDrawnListBox();
			// This list box is hidden until the owner-drawn category combo shows it. The combo
			// created in InitializeControls sits at (72, 64), just above this box.
			listBoxCategories.Location = new Point(72, 62);
			listBoxCategories.Size = new Size(75, 88);
			listBoxCategories.ItemHeight = 17;
			listBoxCategories.Visible = false;
			listBoxCategories.BackColor = MainDefines.kTextBackColor;
			this.Controls.Add(listBoxCategories);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The currency list box is shared through CurrencyUI. It is taken out of this form's
			// controls before base.Dispose, which disposes child controls, so the shared instance
			// survives.
			this.Controls.Remove(CurrencyUI.ListBox);

			base.Dispose(disposing);
			inputPanel6.EnabledChanged -= new System.EventHandler(inputPanel6_EnabledChanged);
		}
		#endregion

		#region "Initialization"
		/// <summary>
		/// Designer-built part of the form: the menu, static labels, the currency and sub-category
		/// combos, the input panel and the event wiring. The other controls are built in
		/// InitializeControls.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemSubscription = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.comboCurrency = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.comboSubCategory = new System.Windows.Forms.ComboBox();
			this.labelItem = new System.Windows.Forms.Label();
			this.inputPanel6 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.labelOne = new System.Windows.Forms.Label();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.labelTitle.Location = new System.Drawing.Point(8, 2);
			this.labelTitle.Size = new System.Drawing.Size(234, 16);
			this.labelTitle.Visible = false;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem3);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem3
			// 
			this.menuItem3.MenuItems.Add(this.menuItem4);
			this.menuItem3.MenuItems.Add(this.menuItem5);
			this.menuItem3.Text = "Rates";
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "Online Rates...";
			this.menuItem4.Click += new System.EventHandler(this.menuUpdateRates_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "Report Rates...";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.MenuItems.Add(this.menuItemSubscription);
			this.menuItem2.MenuItems.Add(this.menuItem7);
			this.menuItem2.MenuItems.Add(this.menuItemHelp);
			this.menuItem2.MenuItems.Add(this.menuItemAbout);
			this.menuItem2.Text = "Tools";
			// 
			// menuItemSubscription
			// 
			this.menuItemSubscription.Text = "Exit        ";
			this.menuItemSubscription.Click += new System.EventHandler(this.menuItemSubscription_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "Preferences";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Size = new System.Drawing.Size(54, 16);
			this.label2.Text = "Date:";
			this.label2.Visible = false;
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.label3.Location = new System.Drawing.Point(8, 88);
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.Text = "Amount:";
			this.label3.Visible = false;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.label4.Location = new System.Drawing.Point(8, 112);
			this.label4.Size = new System.Drawing.Size(67, 16);
			this.label4.Text = "Note:";
			this.label4.Visible = false;
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.label5.Location = new System.Drawing.Point(8, 64);
			this.label5.Size = new System.Drawing.Size(64, 16);
			this.label5.Text = "Category:";
			this.label5.Visible = false;
			// 
			// comboCurrency
			// 
			this.comboCurrency.Location = new System.Drawing.Point(152, 88);
			this.comboCurrency.Size = new System.Drawing.Size(54, 21);
			this.comboCurrency.GotFocus += new System.EventHandler(this.comboCurrency_GotFocus);
			this.comboCurrency.SelectedIndexChanged += new System.EventHandler(this.comboCurrency_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.label6.Location = new System.Drawing.Point(8, 136);
			this.label6.Size = new System.Drawing.Size(60, 16);
			this.label6.Text = "Payment:";
			this.label6.Visible = false;
			// 
			// comboSubCategory
			// 
			this.comboSubCategory.Items.Add("Breakfast");
			this.comboSubCategory.Items.Add("Lunch");
			this.comboSubCategory.Items.Add("Dinner");
			this.comboSubCategory.Items.Add("Hotel");
			this.comboSubCategory.Location = new System.Drawing.Point(152, 64);
			this.comboSubCategory.Size = new System.Drawing.Size(80, 21);
			// 
			// labelItem
			// 
			this.labelItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelItem.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
			this.labelItem.Location = new System.Drawing.Point(8, 21);
			this.labelItem.Size = new System.Drawing.Size(224, 18);
			this.labelItem.Visible = false;
			// 
			// inputPanel6
			// 
			this.inputPanel6.EnabledChanged += new System.EventHandler(this.inputPanel6_EnabledChanged);
			// 
			// labelOne
			// 
			this.labelOne.Location = new System.Drawing.Point(72, 64);
			this.labelOne.Size = new System.Drawing.Size(75, 20);
			this.labelOne.Visible = false;
			// 
			// ExpenseItemForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.comboSubCategory);
			this.Controls.Add(this.comboCurrency);
			this.Controls.Add(this.labelItem);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.labelOne);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelTitle);
			this.Menu = this.mainMenu1;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExpenseItemForm_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ExpenseItemForm_Closing);
			this.Load += new System.EventHandler(this.ExpenseItemForm_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ExpenseItemForm_Paint);

		}

		/// <summary>
		/// Runs from Load, after InitializeComponent, because it uses labelOne's position and
		/// parent. It builds the numeric pad, amount and note fields, payment combo, date picker,
		/// category combo, receipt checkbox and the three item-type radio buttons.
		/// </summary>
		private void InitializeControls()
		{
			Image imgBackground = FormManager.GetImage(kBackgroundImage);

			// The pad is a 3-by-4 grid of 24x22 buttons at x = 2, 26, 50 and y = 2, 25, 48, 71.
			// The rows are 7-8-9, 4-5-6, 1-2-3 and back-0-separator. Each button's Key is
			// forwarded to the amount box by imageButtonNumeric_Click.
			numericPad = new NumericPad(kNumericPadButtons);
			numericPad.Location = new Point(72, 107);
			numericPad.Size = new Size(75, 95);

			ImageButton b7 = new ImageButton();
			b7.Location= new Point(2, 2);
			b7.Size = new Size(24, 22);
			b7.Key = '7';
			b7.Image = FormManager.GetImage("button_7_normal.gif");
			b7.PrPressedImage = FormManager.GetImage("button_7_pressed.gif");
			b7.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[7] = b7;

			ImageButton b8 = new ImageButton();
			b8.Location= new Point(26, 2);
			b8.Size = new Size(24, 22);
			b8.Key = '8';
			b8.Image = FormManager.GetImage("button_8_normal.gif");
			b8.PrPressedImage = FormManager.GetImage("button_8_pressed.gif");
			b8.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[8] = b8;

			ImageButton b9 = new ImageButton();
			b9.Location= new Point(50, 2);
			b9.Size = new Size(24, 22);
			b9.Key = '9';
			b9.Image = FormManager.GetImage("button_9_normal.gif");
			b9.PrPressedImage = FormManager.GetImage("button_9_pressed.gif");
			b9.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[9] = b9;

			ImageButton b4 = new ImageButton();
			b4.Location= new Point(2, 25);
			b4.Size = new Size(24, 22);
			b4.Key = '4';
			b4.Image = FormManager.GetImage("button_4_normal.gif");
			b4.PrPressedImage = FormManager.GetImage("button_4_pressed.gif");
			b4.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[4] = b4;

			ImageButton b5 = new ImageButton();
			b5.Location= new Point(26, 25);
			b5.Size = new Size(24, 22);
			b5.Key = '5';
			b5.Image = FormManager.GetImage("button_5_normal.gif");
			b5.PrPressedImage = FormManager.GetImage("button_5_pressed.gif");
			b5.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[5] = b5;

			ImageButton b6 = new ImageButton();
			b6.Location= new Point(50, 25);
			b6.Size = new Size(24, 22);
			b6.Key = '6';
			b6.Image = FormManager.GetImage("button_6_normal.gif");
			b6.PrPressedImage = FormManager.GetImage("button_6_pressed.gif");
			b6.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[6] = b6;

			ImageButton b1 = new ImageButton();
			b1.Location= new Point(2, 48);
			b1.Size = new Size(24, 22);
			b1.Key = '1';
			b1.Image = FormManager.GetImage("button_1_normal.gif");
			b1.PrPressedImage = FormManager.GetImage("button_1_pressed.gif");
			b1.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[1] = b1;

			ImageButton b2 = new ImageButton();
			b2.Location= new Point(26, 48);
			b2.Size = new Size(24, 22);
			b2.Key = '2';
			b2.Image = FormManager.GetImage("button_2_normal.gif");
			b2.PrPressedImage = FormManager.GetImage("button_2_pressed.gif");
			b2.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[2] = b2;

			ImageButton b3 = new ImageButton();
			b3.Location= new Point(50, 48);
			b3.Size = new Size(24, 22);
			b3.Key = '3';
			b3.Image = FormManager.GetImage("button_3_normal.gif");
			b3.PrPressedImage = FormManager.GetImage("button_3_pressed.gif");
			b3.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[3] = b3;

			ImageButton bBack = new ImageButton();
			bBack.Location= new Point(2, 71);
			bBack.Size = new Size(24, 22);
			bBack.Key = '\b';
			bBack.Image = FormManager.GetImage("button_Back_normal.gif");
			bBack.PrPressedImage = FormManager.GetImage("button_Back_pressed.gif");
			bBack.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[10] = bBack;

			ImageButton b0 = new ImageButton();
			b0.Location = new Point(26, 71);
			b0.Size = new Size(24, 22);
			b0.Key = '0';
			b0.Image = FormManager.GetImage("button_0_normal.gif");
			b0.PrPressedImage = FormManager.GetImage("button_0_pressed.gif");
			b0.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[0] = b0;

			ImageButton bDot = new ImageButton();
			bDot.Location= new Point(50, 71);
			bDot.Size = new Size(24, 22);
			bDot.Key = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];
			bDot.Image = FormManager.GetImage("button_Dot_normal.gif");
			bDot.PrPressedImage = FormManager.GetImage("button_Dot_pressed.gif");
			bDot.Click += new System.EventHandler(this.imageButtonNumeric_Click);
			numericPad[11] = bDot;

			this.Controls.Add(numericPad);


			// The amount box is bound to the pad and shows or hides it as its panel (PrPanel).
			// MaxLength caps entry at 9 characters.
			textAmount = new NumericPadTextBox(numericPad);
			textAmount.Location = new Point(72, 88);
			textAmount.MaxLength = 9;
			textAmount.Size = new Size(75, 20);
			textAmount.GotFocus += new EventHandler(this.textAmount_GotFocus);
			textAmount.BackColor = MainDefines.kTextBackColor;
			this.Controls.Add(textAmount);


			textNote = new System.Windows.Forms.TextBox();
			this.textNote.Location = new System.Drawing.Point(72, 112);
			this.textNote.Size = new System.Drawing.Size(146, 20);
			this.textNote.Text = "";
			this.textNote.GotFocus += new System.EventHandler(this.textNote_GotFocus);
			this.Controls.Add(textNote);

			// comboNotes sits at the same position as textNote. Picking an entry copies its text
			// into textNote.
			comboNotes = new System.Windows.Forms.ComboBox();
			this.comboNotes.Location = new System.Drawing.Point(72, 112);
			this.comboNotes.Size = new System.Drawing.Size(160, 21);
			this.comboNotes.SelectedIndexChanged += new System.EventHandler(this.comboNotes_SelectedIndexChanged);
			this.Controls.Add(this.comboNotes);

			// The payment choices come from the strPaymentMethods resource string. A selection
			// change also switches the item-type radios.
			this.comboPayment = new ResourceComboBox(FormManager.GetString("strPaymentMethods"));
			this.comboPayment.Location = new System.Drawing.Point(72, 136);
			this.comboPayment.Size = new System.Drawing.Size(160, 20);
			this.comboPayment.SelectedIndexChanged +=new EventHandler(comboPayment_SeletedIndex);
			this.comboPayment.GotFocus += new System.EventHandler(this.comboPayment_GotFocus);
			this.comboPayment.BackColor = MainDefines.kTextBackColor;
			this.Controls.Add(this.comboPayment);

			this.mCalendar = new DateTimePickerControl.DateTimePicker();
			this.mCalendar.Location = new System.Drawing.Point(72, 40);
			this.mCalendar.Size = new System.Drawing.Size(160, 20);
			this.mCalendar.Format = DateTimePickerControl.DateTimePickerFormat.Short;
			this.mCalendar.BackColor = MainDefines.kTextBackColor;
			this.Controls.Add(this.mCalendar);


			comboSubCategory.BackColor = MainDefines.kTextBackColor;
			comboCurrency.BackColor = MainDefines.kTextBackColor;
			comboNotes.BackColor = MainDefines.kTextBackColor;
			textNote.BackColor = MainDefines.kTextBackColor;
			mCalendar.DropDown   += new EventHandler(this.OnDropDown);
			textNote.Height = 20;

			// labelOne is only a placeholder from the designer. The owner-drawn category combo
			// takes its location and size, is added to the same parent, and the label is then
			// removed.
			mComboCategory = new OwnerDrawnCombo(this.listBoxCategories);
			mComboCategory.Location = this.labelOne.Location;
			mComboCategory.Size = this.labelOne.Size;
			mComboCategory.BackColor = MainDefines.kTextBackColor;
			this.labelOne.Parent.Controls.Add(mComboCategory);
			this.labelOne.Parent.Controls.Remove(this.labelOne);

			// Picking in the drop-down list, not the combo itself, triggers the category update in
			// CategoryUI.
			listBoxCategories.SelectedIndexChanged += new System.EventHandler(comboCategory_SelectedIndexChanged);

			// CategoryUI gets the category list, both category combos, the notes combo and the
			// item, and fills them during LoadItem.
			mCategoryUI = new CategoryUI(FormManager.GetCategoryManager().List, mComboCategory,
				comboSubCategory, comboNotes, mExpenseItem);

			imageCheckboxReceipt = new ImageCheckbox();
			imageCheckboxReceipt.Location = new System.Drawing.Point(8, 160);
			imageCheckboxReceipt.Size = new System.Drawing.Size(155, 16);
			imageCheckboxReceipt.Font = this.Font;
			imageCheckboxReceipt.TextOffset = new Point(20, 2);
			this.Controls.Add(imageCheckboxReceipt);

			imageCheckboxReceipt.Click +=new EventHandler(this.checkBoxReceipt_CheckStateChanged);
			// Each image control gets the form background so its painting blends with the form.
			imageCheckboxReceipt.PrBackground = imgBackground;

			radioReimbursable = new ImageRadioButton();
			radioReimbursable.Location = new System.Drawing.Point(8, 180);
			radioReimbursable.Size = new System.Drawing.Size(140, 20);
			radioReimbursable.Text = "Employee Paid";
			radioReimbursable.Font = this.Font;
			radioReimbursable.TextOffset = new Point(20, 2);
			this.Controls.Add(radioReimbursable);

			radioReimbursable.Click += new EventHandler(this.radioReimbursable_Click);
			radioReimbursable.PrBackground = imgBackground;
			radioReimbursable.Image = FormManager.GetImage("RadioButton_Normal.gif");
			radioReimbursable.PrPressedImage = FormManager.GetImage("RadioButton_Pressed.gif");

			radioNonReimbursable = new ImageRadioButton();
			radioNonReimbursable.Location = new System.Drawing.Point(8, 200);
			radioNonReimbursable.Size = new System.Drawing.Size(140, 20);
			radioNonReimbursable.Text = "Company Paid";
			radioNonReimbursable.Font = this.Font;
			radioNonReimbursable.TextOffset = new Point(20, 2);
			this.Controls.Add(radioNonReimbursable);

			radioNonReimbursable.Click += new EventHandler(this.radioNonReimbursable_Click);
			radioNonReimbursable.PrBackground = imgBackground;
			radioNonReimbursable.Image = FormManager.GetImage("RadioButton_Normal.gif");
			radioNonReimbursable.PrPressedImage = FormManager.GetImage("RadioButton_Pressed.gif");

			radioPersonal = new ImageRadioButton();
			radioPersonal.Location = new System.Drawing.Point(8, 220);
			radioPersonal.Size = new System.Drawing.Size(140, 20);
			radioPersonal.Text = "Personal";
			radioPersonal.Font = this.Font;
			radioPersonal.TextOffset = new Point(20, 2);
			this.Controls.Add(radioPersonal);

			radioPersonal.Click += new EventHandler(this.radioPersonal_Click);
			radioPersonal.PrBackground = imgBackground;
			radioPersonal.Image = FormManager.GetImage("RadioButton_Normal.gif");
			radioPersonal.PrPressedImage = FormManager.GetImage("RadioButton_Pressed.gif");
		}

		/// <summary>
		/// Called on every Paint but returns at once after the first call. The currency, Save and
		/// Cancel image buttons are therefore created on the first paint, after Load has run.
		/// </summary>
		private void InitializeImageButtons()
		{
			if (imageButtonCurrency != null)
				return;

			Image imgBackground = FormManager.GetImage(kBackgroundImage);

			this.imageButtonCurrency = new ImageButton();
			this.imageButtonCurrency.Location = new System.Drawing.Point(209, 87);
			this.imageButtonCurrency.Size = new System.Drawing.Size(24, 22);
			this.Controls.Add(this.imageButtonCurrency);

			// The currency button opens the rate dialog handled by menuItemRate_Click, not the
			// currency combo.
			this.imageButtonCurrency.Click +=new EventHandler(this.menuItemRate_Click);
			this.imageButtonCurrency.Image = FormManager.GetImage("button_ItemCurrency_Normal.gif");
			this.imageButtonCurrency.PrPressedImage = FormManager.GetImage("button_ItemCurrency_Pressed.gif");
			this.imageButtonCurrency.PrBackground = imgBackground;


			// Create a save image button on the form
			this.imageButtonSave = new ImageButton();
			this.imageButtonSave.Location = new System.Drawing.Point(8, 244);
			this.imageButtonSave.Size = new System.Drawing.Size(60, 22);
			this.Controls.Add(this.imageButtonSave);

			this.imageButtonSave.Click +=new EventHandler(this.buttonSave_Click);
			this.imageButtonSave.Image = FormManager.GetImage("button_Save_Normal.gif");
			this.imageButtonSave.PrPressedImage = FormManager.GetImage("button_Save_Pressed.gif");
			this.imageButtonSave.PrBackground = imgBackground;

			// Create a cancel image button on the form
			this.imageButtonCancel = new ImageButton();
			this.imageButtonCancel.Location = new System.Drawing.Point(75, 244);
			this.imageButtonCancel.Size = new System.Drawing.Size(60, 22);
			this.Controls.Add(this.imageButtonCancel);

			this.imageButtonCancel.Click +=new EventHandler(this.buttonCancel_Click);
			this.imageButtonCancel.Image = FormManager.GetImage("button_Cancel_Normal.gif");
			this.imageButtonCancel.PrPressedImage = FormManager.GetImage("button_Cancel_Pressed.gif");
			this.imageButtonCancel.PrBackground = imgBackground;		
		}
		#endregion

		#region "Event Handler"
		/// <summary>
		/// SetWindowLong is called before the controls are built. The order of InitializeControls,
		/// then LoadItem, then mInited = true matters: LoadItem needs the controls, and setting the
		/// flag last keeps load-time currency changes from being saved.
		/// </summary>
		private void ExpenseItemForm_Load(object sender, System.EventArgs e)
		{
			FormManager.SetWindowLong();

			this.InitializeControls();
			this.LoadItem();

			mInited = true;
		}

		private void ExpenseItemForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// background
			FormManager.PaintBackground(e.Graphics, FormManager.GetImage(kBackgroundImage), this.ClientRectangle);

			// Paint title
			FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);

			// paint transparent controls
			FormManager.PaintTransparent(this, e.Graphics);

			// Init buttons
			InitializeImageButtons();
		}

		/// <summary>
		/// Any result other than Cancel saves the item. That includes OK and a close that set no
		/// DialogResult. The input panel is turned off in both cases.
		/// </summary>
		private void ExpenseItemForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.DialogResult != DialogResult.Cancel)
			{
				this.SaveItem();
			}

			// hide inputPanel
			inputPanel6.Enabled = false;
		}


		private void comboNotes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int iIndex = comboNotes.SelectedIndex;

			// SelectedIndex is -1 when nothing is selected, and the note text is then left
			// unchanged.
			if (iIndex >= 0)
				this.textNote.Text = comboNotes.SelectedItem.ToString();
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, which runs ExpenseItemForm_Closing,
			// where the save happens.
			this.DialogResult = DialogResult.OK;			
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;			
		}
	
		/// <summary>
		/// The on-screen keyboard is turned off for the calendar drop-down and, below, for the
		/// amount and payment fields. It is turned on only for the note field.
		/// </summary>
		private void OnDropDown(object sender, EventArgs e)
		{
			inputPanel6.Enabled = false;
		}

		private void comboCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mCategoryUI.OnCategorySelected();
		}

		private void textAmount_GotFocus(object sender, EventArgs e)
		{
			inputPanel6.Enabled = false;
		}

		private void comboPayment_GotFocus(object sender, EventArgs e)
		{
			inputPanel6.Enabled = false;
		}

		private void textNote_GotFocus(object sender, EventArgs e)
		{
			inputPanel6.Enabled = true;
		}


		private void comboCurrency_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Selection changes during construction and LoadItem are ignored, so only user choices
			// made after load replace mCurrency.
			if (mInited == false)
				return;

			// The working currency is replaced only when CurrencyUI reports a real selection
			// (returns true).
			if (CurrencyUI.OnCurrencySelected(this.comboCurrency, this.inputPanel6, this.mCurrency) == true)
				SaveItemCurrency();
		}

		private void comboCurrency_GotFocus(object sender, System.EventArgs e)
		{
			// The combo is rebuilt from mCurrency each time it gains focus, so it reflects any
			// rate dialog change made since.
			CurrencyUI.InitCurrencyCombo(this.comboCurrency, this.mCurrency);
		}


		private void checkBoxReceipt_CheckStateChanged(object sender, EventArgs e)
		{
			// Refreshes the text and image from the checkbox's current pressed state. Focus is
			// then returned to the checkbox.
			LoadItemReceipt();
			imageCheckboxReceipt.Focus();
		}

		private void comboPayment_SeletedIndex(object sender, EventArgs e)
		{
			int n = this.comboPayment.SelectedIndex;
			// Index 0 selects Company Paid. Every other index, including -1 for no selection,
			// selects Employee Paid. Both handlers ignore their arguments, so they are invoked
			// through the radio control with placeholder ones.
			if (n == 0)
				this.radioNonReimbursable.Invoke(new EventHandler(radioNonReimbursable_Click));
			else
				this.radioNonReimbursable.Invoke(new EventHandler(radioReimbursable_Click));
		}

		private void inputPanel6_EnabledChanged(object sender, EventArgs e)
		{
			// The shared currency list box is resized whenever the on-screen keyboard is shown or
			// hidden.
			CurrencyUI.ResizeCurrencyListBox(inputPanel6);

			// hide Amount NumericPad
			if (inputPanel6.Enabled == true && textAmount.PrPanel.Visible == true)
			{
				// The numeric pad and the on-screen keyboard are not shown together. When the
				// keyboard appears the pad is hidden and focus moves to the calendar, away from
				// the amount box.
				textAmount.PrPanel.Visible = false;
				this.mCalendar.Focus();
			}
		}


		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			// mIgnoreDeactivate is held true only while the About dialog call runs, and reset once
			// it returns. The same pattern wraps the other dialog menu handlers.
			mIgnoreDeactivate = true;
			FormManager.MenuAbout(this);
			mIgnoreDeactivate = false;
		}

		private void menuItemSubscription_Click(object sender, System.EventArgs e)
		{
			FormManager.MenuSubscription(this);
		}

		private void menuUpdateRates_Click(object sender, System.EventArgs e)
		{
			mIgnoreDeactivate = true;
			FormManager.MenuUpdateCurrencyRates(this);
			mIgnoreDeactivate = false;
		}

		private void menuItemRate_Click(object sender, System.EventArgs e)
		{
			double dAmount;
			try
			{
				// An empty or unparsable amount throws and is treated as 0, as SaveItem also does.
				dAmount = Convert.ToDouble(textAmount.Text);
			}
			catch(Exception)
			{
				dAmount = 0;
			}

			mIgnoreDeactivate = true;

			// The amount and working currency are passed by reference, and the dialog may change
			// both. On true the amount is written back with two decimals (12.5 becomes "12.50")
			// and the combo is rebuilt to match.
			if (FormManager.MenuItemRate(this, ref dAmount, ref mCurrency) == true)
			{
				textAmount.Text = dAmount.ToString("F2");
				CurrencyUI.InitCurrencyCombo(this.comboCurrency, this.mCurrency);
			}

			mIgnoreDeactivate = false;
		}


		private void menuItemHelp_Click(object sender, EventArgs e)
		{
			FormManager.MenuHelp(kFormHelp);		
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
        {
			mIgnoreDeactivate = true;
			FormManager.MenuPreferences(this);
			mIgnoreDeactivate = false;
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			mIgnoreDeactivate = true;
			FormManager.MenuReportRates(this);
			mIgnoreDeactivate = false;
		}
		#endregion

		#region "loading and saving methods"
		/// <summary>
		/// Copies the item into the controls. LoadItemType runs last because setting the payment
		/// index may fire comboPayment_SeletedIndex, which switches the radios. LoadItemType then
		/// restores them from the item's own type.
		/// </summary>
		private void LoadItem()
		{
			this.labelTitle.Text = ExpenseManager.CurrentReport.PrName;

			// An item with a null PrID is shown with the strItemNew text; any other item gets
			// strItemEdit.
			if (mExpenseItem.PrID == null)
				this.labelItem.Text = FormManager.GetString("strItemNew");
			else
				this.labelItem.Text = FormManager.GetString("strItemEdit");

			this.textAmount.Text = mExpenseItem.PrAmount.ToString("F2");
			// Focusing the amount box also runs textAmount_GotFocus, which turns off the on-screen
			// keyboard. SelectAll lets the first key replace the loaded value.
			this.textAmount.Focus();
			this.textAmount.SelectAll();

			CurrencyUI.InitCurrencyCombo(this.comboCurrency, this.mCurrency);

			mCategoryUI.InitCategoryCombo();
			mCategoryUI.InitSubCategoryCombo();

			this.mCalendar.Value = mExpenseItem.PrDate;
			this.textNote.Text = mExpenseItem.PrDescription;

			// IndexOf returns -1 when the stored method is not in the list, which leaves no
			// payment selected.
			this.comboPayment.SelectedIndex = this.comboPayment.Items.IndexOf(
				mExpenseItem.PrPaymentMethod);

			this.imageCheckboxReceipt.PrPressed = mExpenseItem.PrReceipt.PrHasReceipt;
			LoadItemReceipt();
			
			LoadItemType();
		}

		/// <summary>
		/// Exactly one radio is pressed for each of the three item types. Any other PrType value
		/// leaves the radios as they are.
		/// </summary>
		private void LoadItemType()
		{
			if (mExpenseItem.PrType == ItemType.Personal)
			{
				radioPersonal.PrPressed = true;
				radioNonReimbursable.PrPressed = false;
				radioReimbursable.PrPressed = false;
			}
			else if (mExpenseItem.PrType == ItemType.NonReimbursable)
			{
				radioNonReimbursable.PrPressed = true;
				radioPersonal.PrPressed = false;
				radioReimbursable.PrPressed = false;
			}
			else if (mExpenseItem.PrType == ItemType.Reimbursable)
			{
				radioReimbursable.PrPressed = true;
				radioPersonal.PrPressed = false;
				radioNonReimbursable.PrPressed = false;
			}
		}

		/// <summary>
		/// Sets the checkbox text and image from its pressed state, and may assign a receipt number
		/// to the item.
		/// </summary>
		private void LoadItemReceipt()
		{
			string strReceipt = FormManager.GetString("strReceipt");

			if (imageCheckboxReceipt.PrPressed == true)
			{
				// A receipt number is assigned the first time the box is checked, on the item
				// itself and not at save. For example, a last receipt number of 4 gives 5, shown
				// as the strReceipt text followed by "(No. 5)". Unchecking keeps the number, so
				// checking again shows the same one.
				if (mExpenseItem.PrReceipt.PrReceiptID == 0)
					mExpenseItem.PrReceipt.PrReceiptID =
						ExpenseManager.CurrentReport.PrLastReceiptID + 1;

				imageCheckboxReceipt.Text = String.Format(strReceipt + " (No. {0})", mExpenseItem.PrReceipt.PrReceiptID);
				imageCheckboxReceipt.PrPressedImage = FormManager.GetImage("Checkbox_Pressed.gif");
			}
			else
			{
				imageCheckboxReceipt.Text = strReceipt;
				imageCheckboxReceipt.Image = FormManager.GetImage("Checkbox_Normal.gif");
			}
		}

		/// <summary>
		/// Writes every control back into the item. The amount falls back to 0 when it cannot be
		/// parsed, including on overflow.
		/// </summary>
		private void SaveItem()
		{
			try
			{
				mExpenseItem.PrAmount = Convert.ToDouble(textAmount.Text);
			}
			catch(Exception)
			{
				mExpenseItem.PrAmount = 0;
			}

			// The working currency becomes both the item's currency and
			// ExpenseManager.PrItemCurrency.
			ExpenseManager.PrItemCurrency = mExpenseItem.PrCurrency = mCurrency;

			mExpenseItem.PrCategory = this.mComboCategory.Text;
			mExpenseItem.PrSubCategory = this.comboSubCategory.Text;
			mExpenseItem.PrDate = this.mCalendar.Value;
			mExpenseItem.PrDescription = this.textNote.Text;

			CategoryManager mgr = FormManager.GetCategoryManager();
			// The category is looked up by the name shown in the combo. A negative index means it
			// was not found, and then no note is recorded.
			int nIndex = mgr[mExpenseItem.PrCategory];
			if (nIndex >= 0)
			{
				Category cat = (Category)mgr.List[nIndex];
				cat.AddNote(mExpenseItem.PrDescription);
			}

			mExpenseItem.PrPaymentMethod = this.comboPayment.Text;
			mExpenseItem.PrReceipt.PrHasReceipt = imageCheckboxReceipt.PrPressed;
			SaveItemType();
		}

		/// <summary>
		/// Replaces the working currency with the combo's selection; no selection (-1) leaves it
		/// unchanged. A different ISO code gets a fresh rate from CalculateItemRate. Reselecting
		/// the same code keeps the current rate: USD at 1.25 chosen again stays 1.25, but switching
		/// to EUR takes the rate CalculateItemRate returns for "EUR".
		/// </summary>
		private void SaveItemCurrency()
		{
			int i = comboCurrency.SelectedIndex;
			if (i >= 0)
			{
				CurrencyEntity cur = (CurrencyEntity)(CurrencyUI.PrCurrencyList[comboCurrency.SelectedIndex]);

				if (mCurrency.PrISOcode.CompareTo(cur.PrISOcode) != 0)
				{
					mCurrency
						= (CurrencyEntity) cur.Clone();

					mCurrency.PrRate
						= ExpenseManager.CalculateItemRate(mCurrency.PrISOcode);
				}
				else
				{
					double dRate = mCurrency.PrRate;
					mCurrency = (CurrencyEntity) cur.Clone();
					mCurrency.PrRate = dRate;
				}
			}
		}

		/// <summary>
		/// The radios are checked in the order Personal, Company Paid, Employee Paid. If none is
		/// pressed, PrType keeps its previous value.
		/// </summary>
		private void SaveItemType()
		{
			if (radioPersonal.PrPressed == true)
				mExpenseItem.PrType = ItemType.Personal;
			else if (radioNonReimbursable.PrPressed == true)
				mExpenseItem.PrType = ItemType.NonReimbursable;
			else if (radioReimbursable.PrPressed == true)
				mExpenseItem.PrType = ItemType.Reimbursable;
		}
		#endregion

		#region "Radio button Event Handler"
		/// <summary>
		/// Each radio handler acts only when its radio is not already pressed. It then presses that
		/// one and releases the other two, so at most one stays pressed.
		/// </summary>
		private void radioReimbursable_Click(object sender, EventArgs e)
		{
			if (radioReimbursable.PrPressed == false)
			{
				radioReimbursable.PrPressed = true;
				radioReimbursable.Focus();
				radioNonReimbursable.PrPressed = false;
				radioPersonal.PrPressed = false;
			}
		}

		private void radioNonReimbursable_Click(object sender, EventArgs e)
		{
			if (radioNonReimbursable.PrPressed == false)
			{
				radioReimbursable.PrPressed = false;
				radioNonReimbursable.PrPressed = true;
				radioNonReimbursable.Focus();
				radioPersonal.PrPressed = false;
			}
		}

		private void radioPersonal_Click(object sender, EventArgs e)
		{
			if (radioPersonal.PrPressed == false)
			{
				radioReimbursable.PrPressed = false;
				radioNonReimbursable.PrPressed = false;
				radioPersonal.PrPressed = true;
				radioPersonal.Focus();
			}
		}
		#endregion

		/// <summary>
		/// A tap on the form's own background closes whichever pop-up is open: the category list,
		/// the numeric pad (moving focus to the calendar) or the calendar drop-down.
		/// </summary>
		private void ExpenseItemForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// hide category list
			if (mComboCategory.ListBox.Visible==true)
				mComboCategory.ListBox.Visible=false;

			// hide Amount NumericPad
			if (textAmount.PrPanel.Visible == true)
			{
				textAmount.PrPanel.Visible = false;
				this.mCalendar.Focus();
			}

			if (mCalendar.PopupVisible == true)
				mCalendar.PopupVisible = false;
		}

		#region "NumericPad control Event Handle"
		/// <summary>
		/// The sender is always one of the pad's ImageButtons. Its Key (a digit, backspace or the
		/// culture's decimal separator) is typed into the amount box.
		/// </summary>
		private void imageButtonNumeric_Click(object sender, System.EventArgs e)
		{
			ImageButton b = (ImageButton)sender;
			textAmount.SendChar(b.Key);
		}
		#endregion
	}
}
