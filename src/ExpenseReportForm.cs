/*
 * Shows one expense report on a Pocket PC form: a list of its items sorted newest first, a title,
 * and totals for company-paid, employee-paid and personal items in the report currency. Load picks
 * the current report, builds the list columns and fills the list. Paint draws the background and
 * creates the image buttons once. Each add, edit, duplicate or delete goes through FormManager
 * dialogs and ExpenseManager, then refreshes the list and totals. mIgnoreDeactivate and
 * mShowOnlineActivation work together so that the form's own dialogs do not re-arm
 * FormManager.OnlineActivation for the next activation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using FenroFen.Expense.BusinessLogic;
using Microsoft.WindowsCE.Forms;
using FenroFen.Controls.PocketPC;

namespace FenroFen.PocketPC.Expenses {
  public class ExpenseReportForm : System.Windows.Forms.Form {
    /// <summary>
    /// The image buttons are not created in InitializeComponent; InitializeImageButtons creates
    /// them on the first paint, and imageButton1 being non-null marks that this has been done.
    /// </summary>
    private ImageButton imageButton1;
    private ImageButton imageButton2;
    private ImageButton imageButton3;
    private ImageButton imageButton4;
    private ImageButton imageButton5;
    private System.Windows.Forms.ListView listReport;
    private System.Windows.Forms.ContextMenu contextMenu1;
    private System.Windows.Forms.Label labelTotal;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.MainMenu mainMenu1;
    private ImageButton imageButtonReportRates;
    private ImageButton imageButtonOnlineRates;
    private ImageButton imageButtonAddItem;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuItem5;
    private System.Windows.Forms.MenuItem menuItem6;
    private System.Windows.Forms.MenuItem menuItem8;
    private System.Windows.Forms.MenuItem menuItemAbout;
    private System.Windows.Forms.MenuItem menuItem10;
    /// <summary>
    /// Starts true, so the first OnActivated calls FormManager.OnlineActivation. After that it is
    /// set again only by OnDeactivate, when mIgnoreDeactivate is false and
    /// FormManager.IsApplicationWindow() returns false.
    /// </summary>
    private bool mShowOnlineActivation = true;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label labelPersonal;
    private System.Windows.Forms.Label labelPaidByCompany;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label labelTotalCurrency;
    private System.Windows.Forms.Label labelPersonalCurrency;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label labelPaidByMe;
    private System.Windows.Forms.Label labelPaidByMeCurrency;
    private System.Windows.Forms.MenuItem menuItemEdit;
    private System.Windows.Forms.MenuItem menuItemDelete;
    private System.Windows.Forms.MenuItem menuItemDuplicate;
    private InputPanel inputPanel;
    private System.Windows.Forms.MenuItem menuItemSubscription;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem menuItem4;
    private System.Windows.Forms.MenuItem menuItem7;
    private System.Windows.Forms.Label labelTitle;
    private System.Windows.Forms.Label labelCompanyCurrency;
    /// <summary>
    /// Set to true around every modal FormManager call made from this form, so the deactivation
    /// those calls cause is not treated as leaving the application.
    /// </summary>
    private bool mIgnoreDeactivate = false;

    public ExpenseReportForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Runs after InitializeComponent because listReport only exists once that method has created
      // it.
      listReport.BackColor = MainDefines.kTextBackColor;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() 
    {
      this.listReport = new System.Windows.Forms.ListView();
      this.contextMenu1 = new System.Windows.Forms.ContextMenu();
      this.menuItemEdit = new System.Windows.Forms.MenuItem();
      this.menuItemDuplicate = new System.Windows.Forms.MenuItem();
      this.menuItemDelete = new System.Windows.Forms.MenuItem();
      this.labelTitle = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.labelTotal = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.labelPaidByMe = new System.Windows.Forms.Label();
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.menuItem10 = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItemSubscription = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.menuItemAbout = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.label4 = new System.Windows.Forms.Label();
      this.labelPersonal = new System.Windows.Forms.Label();
      this.labelPaidByCompany = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.labelTotalCurrency = new System.Windows.Forms.Label();
      this.labelPersonalCurrency = new System.Windows.Forms.Label();
      this.labelCompanyCurrency = new System.Windows.Forms.Label();
      this.labelPaidByMeCurrency = new System.Windows.Forms.Label();
      this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
      // 
      // listReport
      // 
      this.listReport.ContextMenu = this.contextMenu1;
      this.listReport.FullRowSelect = true;
      this.listReport.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.listReport.Location = new System.Drawing.Point(0, 20);
      this.listReport.Size = new System.Drawing.Size(240, 132);
      this.listReport.View = System.Windows.Forms.View.Details;
      this.listReport.Visible = false;
      this.listReport.ItemActivate += new System.EventHandler(this.listReport_ItemActivate);
      this.listReport.SelectedIndexChanged += new System.EventHandler(this.listReport_SelectedIndexChanged);
      // 
      // contextMenu1
      // 
      this.contextMenu1.MenuItems.Add(this.menuItemEdit);
      this.contextMenu1.MenuItems.Add(this.menuItemDuplicate);
      this.contextMenu1.MenuItems.Add(this.menuItemDelete);
      // 
      // menuItemEdit
      // 
      this.menuItemEdit.Text = "Edit...";
      this.menuItemEdit.Click += new System.EventHandler(this.menuItem3_Click);
      // 
      // menuItemDuplicate
      // 
      this.menuItemDuplicate.Text = "Duplicate...";
      this.menuItemDuplicate.Click += new System.EventHandler(this.menuItemDuplicate_Click);
      // 
      // menuItemDelete
      // 
      this.menuItemDelete.Text = "Delete...";
      this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
      // 
      // labelTitle
      // 
      this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
      this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelTitle.Location = new System.Drawing.Point(0, 0);
      this.labelTitle.Size = new System.Drawing.Size(240, 20);
      this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.labelTitle.Visible = false;
      // 
      // label2
      // 
      this.label2.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.label2.Location = new System.Drawing.Point(8, 180);
      this.label2.Size = new System.Drawing.Size(35, 16);
      this.label2.Text = "Total:";
      this.label2.Visible = false;
      // 
      // labelTotal
      // 
      this.labelTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
      this.labelTotal.ForeColor = System.Drawing.Color.Red;
      this.labelTotal.Location = new System.Drawing.Point(135, 180);
      this.labelTotal.Size = new System.Drawing.Size(75, 16);
      this.labelTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.labelTotal.Visible = false;
      // 
      // label1
      // 
      this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.label1.Location = new System.Drawing.Point(8, 210);
      this.label1.Size = new System.Drawing.Size(135, 16);
      this.label1.Text = "Employee Paid:";
      this.label1.Visible = false;
      // 
      // labelPaidByMe
      // 
      this.labelPaidByMe.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
      this.labelPaidByMe.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelPaidByMe.Location = new System.Drawing.Point(135, 210);
      this.labelPaidByMe.Size = new System.Drawing.Size(75, 16);
      this.labelPaidByMe.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.labelPaidByMe.Visible = false;
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.menuItem7);
      this.mainMenu1.MenuItems.Add(this.menuItem10);
      this.mainMenu1.MenuItems.Add(this.menuItem2);
      this.mainMenu1.MenuItems.Add(this.menuItem5);
      // 
      // menuItem7
      // 
      this.menuItem7.Text = "New";
      this.menuItem7.Click += new System.EventHandler(this.menuItemNew_Click);
      // 
      // menuItem10
      // 
      this.menuItem10.Text = "Reports";
      this.menuItem10.Click += new System.EventHandler(this.menuItemManagement_Click);
      // 
      // menuItem2
      // 
      this.menuItem2.MenuItems.Add(this.menuItem6);
      this.menuItem2.MenuItems.Add(this.menuItem1);
      this.menuItem2.Text = "Rates";
      // 
      // menuItem6
      // 
      this.menuItem6.Text = "Online Rates...";
      this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
      // 
      // menuItem1
      // 
      this.menuItem1.Text = "Report Rates...";
      this.menuItem1.Click += new System.EventHandler(this.menuItemReportRates_Click);
      // 
      // menuItem5
      // 
      this.menuItem5.MenuItems.Add(this.menuItemSubscription);
      this.menuItem5.MenuItems.Add(this.menuItem4);
      this.menuItem5.MenuItems.Add(this.menuItem8);
      this.menuItem5.MenuItems.Add(this.menuItemAbout);
      this.menuItem5.Text = "Tools";
      // 
      // menuItemSubscription
      // 
      this.menuItemSubscription.Text = "Exit        ";
      this.menuItemSubscription.Click += new System.EventHandler(this.menuItemSubscription_Click);
      // 
      // menuItem4
      // 
      this.menuItem4.Text = "Preferences";
      this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
      // 
      // menuItem8
      // 
      this.menuItem8.Text = "Help";
      this.menuItem8.Click += new System.EventHandler(this.menuHelp_Click);
      // 
      // menuItemAbout
      // 
      this.menuItemAbout.Text = "About";
      this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.Text = "";
      // 
      // label4
      // 
      this.label4.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.label4.Location = new System.Drawing.Point(8, 225);
      this.label4.Size = new System.Drawing.Size(120, 16);
      this.label4.Text = "Personal:";
      this.label4.Visible = false;
      // 
      // labelPersonal
      // 
      this.labelPersonal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
      this.labelPersonal.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelPersonal.Location = new System.Drawing.Point(135, 225);
      this.labelPersonal.Size = new System.Drawing.Size(75, 16);
      this.labelPersonal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.labelPersonal.Visible = false;
      // 
      // labelPaidByCompany
      // 
      this.labelPaidByCompany.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
      this.labelPaidByCompany.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelPaidByCompany.Location = new System.Drawing.Point(135, 195);
      this.labelPaidByCompany.Size = new System.Drawing.Size(75, 16);
      this.labelPaidByCompany.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.labelPaidByCompany.Visible = false;
      // 
      // label3
      // 
      this.label3.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.label3.Location = new System.Drawing.Point(8, 195);
      this.label3.Size = new System.Drawing.Size(135, 16);
      this.label3.Text = "Company Paid:";
      this.label3.Visible = false;
      // 
      // labelTotalCurrency
      // 
      this.labelTotalCurrency.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelTotalCurrency.Location = new System.Drawing.Point(215, 180);
      this.labelTotalCurrency.Size = new System.Drawing.Size(30, 15);
      this.labelTotalCurrency.Visible = false;
      // 
      // labelPersonalCurrency
      // 
      this.labelPersonalCurrency.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelPersonalCurrency.Location = new System.Drawing.Point(215, 225);
      this.labelPersonalCurrency.Size = new System.Drawing.Size(30, 15);
      this.labelPersonalCurrency.Visible = false;
      // 
      // labelCompanyCurrency
      // 
      this.labelCompanyCurrency.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelCompanyCurrency.Location = new System.Drawing.Point(215, 195);
      this.labelCompanyCurrency.Size = new System.Drawing.Size(30, 15);
      this.labelCompanyCurrency.Visible = false;
      // 
      // labelPaidByMeCurrency
      // 
      this.labelPaidByMeCurrency.ForeColor = System.Drawing.Color.FromArgb(0, 38, 75);
      this.labelPaidByMeCurrency.Location = new System.Drawing.Point(215, 210);
      this.labelPaidByMeCurrency.Size = new System.Drawing.Size(30, 15);
      this.labelPaidByMeCurrency.Visible = false;
      // 
      // ExpenseReportForm
      // 
      this.ClientSize = new System.Drawing.Size(239, 270);
      this.Controls.Add(this.listReport);
      this.Controls.Add(this.labelPaidByMeCurrency);
      this.Controls.Add(this.labelCompanyCurrency);
      this.Controls.Add(this.labelPersonalCurrency);
      this.Controls.Add(this.labelTotalCurrency);
      this.Controls.Add(this.labelPaidByCompany);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.labelPersonal);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.labelPaidByMe);
      this.Controls.Add(this.labelTotal);
      this.Controls.Add(this.labelTitle);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Menu = this.mainMenu1;
      this.Load += new System.EventHandler(this.ExpenseReportForm_Load);
      // On Closing: under Mono, Application.Exit (Tools > Exit) raises no Closed.
      this.Closing += new System.ComponentModel.CancelEventHandler(this.ExpenseReportForm_Closing);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.ExpenseReportForm_Paint);

    }
    #endregion

    #region ------------------------ Functions ------------------------
    /// <summary>
    /// Paint calls this on every repaint, so the null check on imageButton1 is what limits the work
    /// to a single pass. All buttons share one background image, which is used as each button's
    /// PrBackground.
    /// </summary>
    private void InitializeImageButtons()
    {
      if(imageButton1 != null)
        return;

      // Focus goes to the list before the buttons are added to Controls.
      listReport.Focus();
      Size buttonSize       = new Size(24,22);
      Image imageBackground = FormManager.GetImage("background_ReportSummary.jpg");
      
      //Add Item Button
      imageButtonAddItem            = new ImageButton();
      imageButtonAddItem.Location   = new System.Drawing.Point(5,154);
      imageButtonAddItem.Size       = new System.Drawing.Size(110,22);
      Controls.Add(imageButtonAddItem);
      imageButtonAddItem.Click     += new EventHandler(imageButtonAddItem_Click);
      imageButtonAddItem.Image      = FormManager.GetImage("buttonAddItem_Normal.gif");
      imageButtonAddItem.PrPressedImage = FormManager.GetImage("buttonAddItem_Pressed.gif");
      imageButtonAddItem.PrBackground   = imageBackground;

      //New expense button1
      imageButton1            = new ImageButton();
      // The five category buttons are 24 pixels wide and sit 24 pixels apart (115, 139, 163, 187,
      // 211), so they form one row with no gaps, to the right of the 110-pixel Add Item button at
      // x = 5.
      imageButton1.Location   = new Point(115,154);
      imageButton1.Size       = buttonSize;
      Controls.Add(imageButton1);
      imageButton1.Click     += new EventHandler(OnImageButton1_Click);
      imageButton1.Image      = FormManager.GetImage("button1_Normal.gif");
      imageButton1.PrPressedImage = FormManager.GetImage("button1_Pressed.gif");
      imageButton1.PrBackground   = imageBackground;

      //New expense button2
      imageButton2            = new ImageButton();
      imageButton2.Location   = new Point(139,154);
      imageButton2.Size       = buttonSize;
      Controls.Add(imageButton2);
      imageButton2.Click     += new EventHandler(OnImageButton2_Click);
      imageButton2.Image      = FormManager.GetImage("button2_Normal.gif");
      imageButton2.PrPressedImage = FormManager.GetImage("button2_Pressed.gif");
      imageButton2.PrBackground   = imageBackground;
      
      //New expense button3
      imageButton3            = new ImageButton();
      imageButton3.Location   = new Point(163,154);
      imageButton3.Size       = buttonSize;
      Controls.Add(imageButton3);
      imageButton3.Click     += new EventHandler(OnImageButton3_Click);
      imageButton3.Image      = FormManager.GetImage("button3_Normal.gif");
      imageButton3.PrPressedImage = FormManager.GetImage("button3_Pressed.gif");
      imageButton3.PrBackground   = imageBackground;

      //New expense button4
      imageButton4            = new ImageButton();
      imageButton4.Location   = new Point(187,154);
      imageButton4.Size       = buttonSize;
      Controls.Add(imageButton4);
      imageButton4.Click     += new EventHandler(OnImageButton4_Click);
      imageButton4.Image      = FormManager.GetImage("button4_Normal.gif");
      imageButton4.PrPressedImage = FormManager.GetImage("button4_Pressed.gif");
      imageButton4.PrBackground   = imageBackground;
      
      //New expense button5
      imageButton5            = new ImageButton();
      imageButton5.Location   = new Point(211,154);
      imageButton5.Size       = buttonSize;
      Controls.Add(imageButton5);
      imageButton5.Click     += new EventHandler(OnImageButton5_Click);
      imageButton5.Image      = FormManager.GetImage("button5_Normal.gif");
      imageButton5.PrPressedImage = FormManager.GetImage("button5_Pressed.gif");
      imageButton5.PrBackground   = imageBackground;

      //Report Rates Button
      imageButtonReportRates            = new ImageButton();
      imageButtonReportRates.Location   = new System.Drawing.Point(5,244);
      imageButtonReportRates.Size       = new System.Drawing.Size(113,22);
      Controls.Add(imageButtonReportRates);
      // This button and the Online Rates button reuse the menu handlers, so they behave exactly
      // like Rates > Report Rates and Rates > Online Rates.
      imageButtonReportRates.Click     += new EventHandler(menuItemReportRates_Click);
      imageButtonReportRates.Image      = FormManager.GetImage("buttonReportRates_Normal.gif");
      imageButtonReportRates.PrPressedImage = FormManager.GetImage("buttonReportRates_Pressed.gif");
      imageButtonReportRates.PrBackground   = imageBackground;
      
      //Online Rates Button
      imageButtonOnlineRates            = new ImageButton();
      imageButtonOnlineRates.Location   = new System.Drawing.Point(122,244);
      imageButtonOnlineRates.Size       = new System.Drawing.Size(113,22);
      Controls.Add(imageButtonOnlineRates);
      imageButtonOnlineRates.Click     += new EventHandler(menuItem6_Click);
      imageButtonOnlineRates.Image      = FormManager.GetImage("buttonOnlineRates_Normal.gif");
      imageButtonOnlineRates.PrPressedImage = FormManager.GetImage("buttonOnlineRates_Pressed.gif");
      imageButtonOnlineRates.PrBackground   = imageBackground;
    }

    /// <summary>
    /// If the subscription has expired, the handler returns early, so no columns or items are set
    /// up and the list stays hidden.
    /// </summary>
    private void ExpenseReportForm_Load(object sender, System.EventArgs e)
    {
      //Check to see if the user's subscription has expired
      if(FormManager.IsExpired())
        return;

      // Window setup and the localized title are applied before any report is chosen.
      FormManager.SetWindowLong();
			Text = FormManager.GetString("strTitle");
      // The report ID saved under "LastReport" is looked up again. When there is no match,
      // CurrentReport becomes null and the report management dialog opens.
      string reportID = (string)FormManager.AppSettings["LastReport"];
      ExpenseManager.CurrentReport = ExpenseManager.FindReport(reportID);
      // The management dialog opens when there is no current report, or when
      // FormManager.AskToCreateNewReport returns true. Because of short-circuit evaluation, the
      // question is only asked when a report was found.
      if(ExpenseManager.CurrentReport == null || FormManager.AskToCreateNewReport() == true)
      {
        mIgnoreDeactivate = true;
        FormManager.MenuReportManagement(this);
        mIgnoreDeactivate = false;
        // If the management dialog closes and still no home currency is set, the form is left
        // uninitialized: no columns, no items and no image list.
        if(ExpenseManager.PrHomeCurrency == null)
          return;
      }

      InitListColumns();
      LoadReport();
      InitItems();
      listReport.SmallImageList = CategoryUI.Icons;
      // With TwoClick activation, a second tap on an item raises ItemActivate and opens it for
      // editing.
      listReport.Activation     = ItemActivation.TwoClick;
    }

    /// <summary>
    /// The background, title and transparent overlay are painted on every repaint. The empty-list
    /// message is drawn here by hand, because listReport is hidden whenever it has no items.
    /// </summary>
    private void ExpenseReportForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      FormManager.PaintBackground(e.Graphics, FormManager.GetImage("background_ReportSummary.jpg"), ClientRectangle);
      FormManager.PaintTitle(e.Graphics, labelTitle, MainDefines.kShadowColor);
      FormManager.PaintTransparent(this, e.Graphics);
      InitializeImageButtons();

      if(listReport.Visible == false)
      {
        Brush textBrush = new SolidBrush(ForeColor);
        string text = FormManager.GetString("strNoItems1");
        Size textSize = e.Graphics.MeasureString(text, Font).ToSize();
        // Centres each line in a 200-pixel band that starts at x = 25. For example, a text 120
        // pixels wide gives left = 25 + (200 - 120) / 2 = 65.
        int left = 25 + (200 - textSize.Width) / 2;
        int top = 70;
        e.Graphics.DrawString(text, Font, textBrush, left, top);

        text = FormManager.GetString("strNoItems2");
        textSize = e.Graphics.MeasureString(text, Font).ToSize();
        left = 25 + (200 - textSize.Width) / 2;
        top = 85;
        e.Graphics.DrawString(text, Font, textBrush, left, top);
        
        // The brush is created on each paint, so it is disposed here to release it.
        textBrush.Dispose();
      }
    }

    // Initialize the report listview
    private void InitListColumns()
    {
			// The three widths add up to 238 pixels, which fits the 240-pixel-wide list.
			listReport.Columns.Add(FormManager.GetString("strCategory"), 83, HorizontalAlignment.Left);
			listReport.Columns.Add(FormManager.GetString("strDate"), 73, HorizontalAlignment.Left);
			listReport.Columns.Add(FormManager.GetString("strAmount"), 82, HorizontalAlignment.Left);
    }

    // Load the report contents 
    private void LoadReport()
    {
      if(ExpenseManager.CurrentReport == null)
        return;

      // The report name is shortened to fit Width - 85 pixels, which is 155 pixels on a 240-pixel
      // form, leaving room for the localized "Summary:" suffix added on the next line.
      string text = FormManager.TruncateString(ExpenseManager.CurrentReport.PrName, labelTitle.Font, Width - 85);
			labelTitle.Text = text + " " + FormManager.GetString("strSummary") + ":";
    }

    private void imageButtonAddItem_Click(object sender, System.EventArgs e)
    {
      // CreateItem makes a new current item. EditItem then opens the editor for it, and the item
      // is saved only if that editor returns true.
      ExpenseManager.CreateItem();
      EditItem();
    }

    /// <summary>
    /// Returns true when the edit dialog is confirmed. In that case the current item is saved, the
    /// list is rebuilt, and the edited item is selected and scrolled into view. Otherwise the list
    /// just gets focus back.
    /// </summary>
    private bool EditItem()
    {
      bool modified = false;
      mIgnoreDeactivate = true;
      if(FormManager.MenuEditItem(this) == true)
      {
        ExpenseManager.SaveItem(ExpenseManager.CurrentItem);
        InitItems();
        modified = true;

        //Find the edited item and select it.
        int listIndex = -1;
        // The list leaves out deleted items, so the position is counted only over items that are
        // not deleted. For example, with items [A, deleted B, C], C is at list row 1.
        foreach(ExpenseItem item in ExpenseManager.CurrentReport.PrArrItems)
        {
          if(item.PrIsDeleted == false)
          {
            ++listIndex;
            if(item == ExpenseManager.CurrentItem)
            {
              listReport.Items[listIndex].Selected = true;
              listReport.EnsureVisible(listIndex);
              break;
            }
          }
        }
      }
      else
        listReport.Focus();
      // Cleared only after the edit dialog and the list rebuild, so the deactivation caused by the
      // dialog does not set mShowOnlineActivation.
      mIgnoreDeactivate = false;

      return modified;
    }

    private bool DeleteItem()
    {
      // The first selected row is used, or -1 when nothing is selected, in which case the method
      // returns false without asking.
      int index = listReport.SelectedIndices.Count > 0 ? listReport.SelectedIndices[0] : -1;
      if(index >= 0) 
      {
        // The confirmation uses the localized delete title and message along with the report name,
        // and offers Yes and No.
        DialogResult result = FormManager.ShowAlert("strDeleteTitle", "strDeleteMessage", 
                ExpenseManager.CurrentReport.PrName, MessageBoxButtons.YesNo);
        if(result == DialogResult.Yes) 
        {
          ExpenseItem item = (ExpenseItem)ExpenseManager.CurrentReport.PrArrItems[index];
          ExpenseManager.DeleteItem(item);
          // Only the single row is removed instead of rebuilding the list. The list is then hidden
          // if it is empty, so Paint shows the no-items text, and the totals are recomputed.
          listReport.Items.RemoveAt(index);
          listReport.Visible = listReport.Items.Count == 0 ? false : true;
          CalculateTotals();
          return true;
        }
      }
      return false;
    }

    private void listReport_ItemActivate(object sender, System.EventArgs e)
    {
      if(listReport.SelectedIndices.Count > 0)
      {
        int index = listReport.SelectedIndices[0];
        ArrayList arrItems = ExpenseManager.CurrentReport.PrArrItems;
        // The selected row's index is used to pick the item that EditItem will open as
        // CurrentItem.
        ExpenseManager.CurrentItem = (ExpenseItem)arrItems[index];
        EditItem();
      }
    }

    /// <summary>
    /// Rebuilds the whole list from the current report, then recomputes the totals. BeginUpdate and
    /// EndUpdate wrap the refill so the list is not redrawn for each row.
    /// </summary>
    private void InitItems()
    {
      if(ExpenseManager.CurrentReport == null)
        return;

      CategoryManager categoryMgr = FormManager.GetCategoryManager();
      listReport.BeginUpdate();
      listReport.Items.Clear();

      //Sort list by date
      ExpenseManager.CurrentReport.PrArrItems.Sort(0, ExpenseManager.CurrentReport.PrArrItems.Count, new SortByDate(false));
      string category;
      foreach(ExpenseItem item in ExpenseManager.CurrentReport.PrArrItems)
      {
        if(item.PrIsDeleted == true)
          continue;

        category = item.PrSubCategory;
        // An item with a null or empty subcategory shows its main category name in the first
        // column instead.
        if(category == null || category.Length == 0)
          category = item.PrCategory;
        ListViewItem listItem = new ListViewItem(category);
        // The row icon comes from the CategoryManager indexer, which takes the main category name,
        // even when the row text shows the subcategory.
        listItem.ImageIndex = categoryMgr[item.PrCategory];
        listItem.SubItems.Add(item.PrDate.ToShortDateString());
        // The amount is shown with two decimals followed by the item's own currency code. For
        // example, 12.5 becomes "12.50" plus that code.
        listItem.SubItems.Add(item.PrAmount.ToString("F2") + " " + item.PrCurrency.PrISOcode);
        listReport.Items.Add(listItem);
      }	
      if(listReport.Items.Count == 0)
      {
        listReport.Visible = false;
      }
      else
      {
        listReport.Visible = true;
        // Focus moves to the list only when it has rows. An empty list stays hidden, and Paint
        // draws the no-items message in its place.
        listReport.Focus();
      }

      listReport.EndUpdate();

      CalculateTotals();
    }

    /// <summary>
    /// Each item type is totalled separately through ExpenseManager.ReportTotal. The grand total is
    /// their sum; for example, 10.50 + 20.00 + 3.25 shows "33.75". This method reads
    /// CurrentReport.PrReportCurrency, so callers need a current report.
    /// </summary>
    private void CalculateTotals()
    {
      double totalCompanyPaid = ExpenseManager.ReportTotal(ItemType.COMPANY_PAID_BY_CC);
      labelPaidByCompany.Text = totalCompanyPaid.ToString("F2");
      double totalPaidByMe = ExpenseManager.ReportTotal(ItemType.COMPANY_PAID);
      labelPaidByMe.Text = totalPaidByMe.ToString("F2");
      double totalPersonal = ExpenseManager.ReportTotal(ItemType.PERSONAL);
      labelPersonal.Text = totalPersonal.ToString("F2");
      double totalAll = totalPersonal + totalPaidByMe + totalCompanyPaid;
      labelTotal.Text = totalAll.ToString("F2");

      // All four currency labels show the report currency code, not the currency of each item.
      labelTotalCurrency.Text = labelPersonalCurrency.Text = labelPaidByMeCurrency.Text = 
        labelCompanyCurrency.Text = ExpenseManager.CurrentReport.PrReportCurrency.PrISOcode;
      // Invalidate forces a repaint, so Paint shows or hides the no-items text to match the list's
      // new visibility.
      Invalidate();
    }

    private void listReport_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // The context menu is detached when nothing is selected and attached when exactly one row is
      // selected. Any other count matches no case, so the menu stays as it was.
      switch(listReport.SelectedIndices.Count)
      {
        case 0:
          listReport.ContextMenu = null;
          break;
        
        case 1:
          ListViewItem info = listReport.Items[listReport.SelectedIndices[0]];
          if(info == null)
          {
            listReport.ContextMenu = null;
            break;
          }
          listReport.ContextMenu = contextMenu1;
          break;
      }
    }

    /// <summary>
    /// After the report management dialog closes, both the title and the items are reloaded, since
    /// a different report may now be current.
    /// </summary>
    private void menuItemManagement_Click(object sender, System.EventArgs e)
    {
      mIgnoreDeactivate = true;
      FormManager.MenuReportManagement(this);
      mIgnoreDeactivate = false;
      LoadReport();
      InitItems();
    }
    #endregion

    /// <summary>
    /// Each of the five category buttons creates an item pre-set to one entry of the category list,
    /// by position 0 to 4, so the order of that list decides which category a button uses. The
    /// editor then opens as it does for a new item.
    /// </summary>
    private void OnImageButton1_Click(object sender, System.EventArgs e)
    {
      ExpenseItem item = ExpenseManager.CreateItem();
      CategoryManager categoryMngr = FormManager.GetCategoryManager();
      Category category = (Category)categoryMngr.List[0];
      item.PrCategory = category.Name;
      EditItem();
    }

    private void OnImageButton2_Click(object sender, System.EventArgs e)
    {
      ExpenseItem item = ExpenseManager.CreateItem();
      CategoryManager categoryMngr = FormManager.GetCategoryManager();
      Category category = (Category)categoryMngr.List[1];
      item.PrCategory = category.Name;
      EditItem();
    }

    private void OnImageButton3_Click(object sender, System.EventArgs e)
    {
      ExpenseItem item = ExpenseManager.CreateItem();
      CategoryManager categoryMngr = FormManager.GetCategoryManager();
      Category category = (Category)categoryMngr.List[2];
      item.PrCategory = category.Name;
      EditItem();
    }

    private void OnImageButton4_Click(object sender, System.EventArgs e)
    {
      ExpenseItem item = ExpenseManager.CreateItem();
      CategoryManager categoryMngr = FormManager.GetCategoryManager();
      Category category = (Category)categoryMngr.List[3];
      item.PrCategory = category.Name;
      EditItem();
    }

    private void OnImageButton5_Click(object sender, System.EventArgs e)
    {
      ExpenseItem item = ExpenseManager.CreateItem();
      CategoryManager categoryMngr = FormManager.GetCategoryManager();
      Category category = (Category)categoryMngr.List[4];
      item.PrCategory = category.Name;
      EditItem();
    }

    /// <summary>
    /// Saves the current item currency's ISO code and country code into the app settings and writes
    /// them out. When no report is loaded, the settings are left untouched.
    /// </summary>
    private void ExpenseReportForm_Closing(object sender, System.EventArgs e)
    {
      if(ExpenseManager.CurrentReport == null)
        return;

      FormManager.AppSettings["ItemCurrency"]  = ExpenseManager.PrItemCurrency.PrISOcode;
      FormManager.AppSettings["ItemCountry"]   = ExpenseManager.PrItemCurrency.PrCountryCode;
      FormManager.SaveSettings();
    }

    /// <summary>
    /// Runs FormManager.OnlineActivation once per armed activation, then clears the flag so later
    /// activations skip it until OnDeactivate arms it again.
    /// </summary>
    protected override void OnActivated(System.EventArgs e)
    {
      base.OnActivated(e);
      if(mShowOnlineActivation == true)
      {
        FormManager.OnlineActivation();
        mShowOnlineActivation = false;
      }
    }

    /// <summary>
    /// The flag is re-armed only when the deactivation did not come from one of this form's own
    /// dialogs and FormManager.IsApplicationWindow() returns false.
    /// </summary>
    protected override void OnDeactivate(System.EventArgs e)
    {
      base.OnDeactivate (e);
      if(mIgnoreDeactivate == false)
      {
        if(FormManager.IsApplicationWindow() == false)
          mShowOnlineActivation = true;
      }
    }

    private void menuItemNew_Click(object sender, System.EventArgs e)
    {
      ExpenseManager.CreateItem();
      EditItem();      
    }

    /// <summary>
    /// Despite the handler's name, the menu item that calls it is labelled "Exit".
    /// </summary>
    private void menuItemSubscription_Click(object sender, System.EventArgs e)
    {
      FormManager.MenuSubscription(this);
    }

    private void menuItemAbout_Click(object sender, System.EventArgs e)
    {
      FormManager.MenuAbout(this);
      listReport.Focus();
    }

    /// <summary>
    /// The selected item is passed to ExpenseManager.DuplicateItem, and EditItem then opens the
    /// editor on whatever that call leaves as the current item.
    /// </summary>
    private void menuItemDuplicate_Click(object sender, System.EventArgs e)
    {
      if(listReport.SelectedIndices.Count == 0)
        return;
      int index = listReport.SelectedIndices[0];
      ArrayList arrItems = ExpenseManager.CurrentReport.PrArrItems;
      ExpenseItem item = (ExpenseItem)arrItems[index];
      ExpenseManager.DuplicateItem(item);
      EditItem();
    }

    private void menuItemDelete_Click(object sender, System.EventArgs e)
    {
      DeleteItem();
    }

    /// <summary>
    /// The Edit context-menu item reuses the activation handler, so it behaves exactly like a
    /// second tap on the row.
    /// </summary>
    private void menuItem3_Click(object sender, System.EventArgs e)
    {
      listReport_ItemActivate(sender, e);
    }

    private void menuItem6_Click(object sender, System.EventArgs e)
    {
      mIgnoreDeactivate = true;
      // The soft input panel is turned off before the currency rates dialog opens. The
      // deactivation guard is cleared only after focus has returned to the list.
      inputPanel.Enabled = false;
      FormManager.MenuUpdateCurrencyRates(this);
      listReport.Focus();
      mIgnoreDeactivate = false;
    }

    private void menuItem4_Click(object sender, System.EventArgs e)
    {
      mIgnoreDeactivate = true;
      FormManager.MenuPreferences(this);
      mIgnoreDeactivate = false;
    }

    private void menuHelp_Click(object sender, System.EventArgs e)
    {
      FormManager.MenuHelp("Report_Summary");
    }

    private void menuItemReportRates_Click(object sender, System.EventArgs e)
    {
      mIgnoreDeactivate = true;
      // Totals are recalculated only when the rates dialog reports a change, since converted
      // totals depend on the report's rates.
      bool itemChanged = FormManager.MenuReportRates(this);
      if(itemChanged == true)
        CalculateTotals();
      inputPanel.Enabled = false;
      mIgnoreDeactivate = false;
      listReport.Focus();
    }
    
    /// <summary>
    /// Orders items by category name with a string comparison. Passing false flips the sign of each
    /// result, which gives descending order.
    /// </summary>
    public class SortByCategory : IComparer			
    {
      private bool mAccesnding;
      public SortByCategory(bool accesnding)
      {
        mAccesnding = accesnding;
      }

      public int Compare( Object obj1, Object obj2 )
      {
        ExpenseItem item1 = (ExpenseItem)obj1;
        ExpenseItem item2 = (ExpenseItem)obj2;
        int ret = item1.PrCategory.CompareTo(item2.PrCategory);
        if(mAccesnding == false)
          ret = -ret;

        return ret;
      }
    }

    public class SortByDate : IComparer			
    {
      private bool mAccesnding;
      public SortByDate(bool accesnding)
      {
        mAccesnding = accesnding;
      }

      public int Compare( Object obj1, Object obj2 )
      {
        ExpenseItem item1 = (ExpenseItem)obj1;
        ExpenseItem item2 = (ExpenseItem)obj2;
        // Worked example with false: comparing 1 March to 5 March gives a negative result, which
        // is flipped to positive, so 5 March sorts first. InitItems relies on this to list the
        // newest items first.
        int ret = item1.PrDate.CompareTo(item2.PrDate);
        if(mAccesnding == false)
          ret = -ret;

        return ret;
      }
    }

    public class SortByAmount : IComparer			
    {
      private bool mAccesnding;
      public SortByAmount(bool accesnding)
      {
        mAccesnding = accesnding;
      }

      public int Compare( Object obj1, Object obj2 )
      {
        ExpenseItem item1 = (ExpenseItem)obj1;
        ExpenseItem item2 = (ExpenseItem)obj2;
        // Compares the numeric amounts; false flips the sign, so the largest amount comes first.
        int ret = item1.PrAmount.CompareTo(item2.PrAmount);
        if(mAccesnding == false)
          ret = -ret;

        return ret;
      }
    }      

  }
}
