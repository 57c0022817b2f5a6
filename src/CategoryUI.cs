/*
 * Keeps an expense item's category, subcategory and notes combos in step with a shared list of
 * Category objects. InitCategoryCombo fills the category list and selects the item's category.
 * OnCategorySelected rebuilds the notes and subcategory combos for the selected category.
 * InitSubCategoryCombo runs that rebuild and then selects the item's own subcategory.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using FenroFen.Controls.PocketPC;
using FenroFen.Expense.BusinessLogic;

namespace FenroFen.PocketPC.Expenses
{
	public class CategoryUI
	{
		private ArrayList mCategories;
		private OwnerDrawnCombo mComboCategories;
		private ComboBox mComboSubCategories;
		private ExpenseItem mExpenseItem;
		private ComboBox mComboNotes;
		private bool mCategoryInited = false;
		
		public CategoryUI(ArrayList categories, OwnerDrawnCombo comboCategories, ComboBox comboSubCategories, ComboBox comboNotes, ExpenseItem item)
		{
			mCategories = categories;
			mComboCategories = comboCategories;
			mComboSubCategories = comboSubCategories;
			mComboNotes = comboNotes;
			mExpenseItem = item;
		}

		public void InitCategoryCombo()
		{
			// The lookup uses ArrayList.IndexOf, so the temporary Category is matched through its
			// Equals; with no match the current selection is left as it is.
			mComboCategories.ListBox.Items = mCategories;

			Category cat = new Category(mExpenseItem.PrCategory);
			int index = mCategories.IndexOf(cat);
			if (index >= 0)
				mComboCategories.ListBox.SelectedIndex = index;
			// Until this flag is set, OnCategorySelected returns without touching the notes or
			// subcategory combos.
			mCategoryInited = true;

			mComboCategories.ListBox.Images = Icons;
		}

		public void OnCategorySelected()
		{
			if (!mCategoryInited)
				return;
			int index = mComboCategories.ListBox.SelectedIndex;
			if (index < 0)
				return;

			Category cat = (Category)mCategories[index];

			// Initialize notes
			mComboNotes.Items.Clear();
			foreach (string note in cat.Notes)
			{
				mComboNotes.Items.Add(note);
			}

			// Initialize subcategory list
			mComboSubCategories.SelectedIndex = -1;
			mComboSubCategories.Items.Clear();
			// With no subcategories the combo is hidden rather than left visible and empty.
			if (cat.List.Count == 0)
			{
				mComboSubCategories.Visible = false;
			}
			else
			{
				foreach (string subcat in cat.List)
				{
					mComboSubCategories.Items.Add(subcat);
				}
				mComboSubCategories.Visible = true;
			}
		}

		public void InitSubCategoryCombo()
		{
			// Rebuilds the subcategory items first, so the lookup below searches the list of the
			// category that is selected now.
			OnCategorySelected();
			int index = mComboCategories.ListBox.SelectedIndex;
			if (index >= 0)
			{
				Category cat = (Category)mCategories[index];
				// IndexOf gives -1 when the item's subcategory is not in the list, which leaves
				// the combo with no selection.
				int subcatindex = cat.List.IndexOf(mExpenseItem.PrSubCategory);
				mComboSubCategories.SelectedIndex = subcatindex;
			}
		}

		static ImageList mImageList;
		public static ImageList Icons
		{
			get
			{
				// Built on first use and shared by all instances; the five images take indexes 0
				// to 4 in the order they are added, each drawn at 17 by 17 pixels.
				if (mImageList == null)
				{
					Bitmap bitmap = FormManager.GetImage("categoryicon1.gif");
					mImageList = new ImageList();
					mImageList.ImageSize = new Size(17, 17);
					mImageList.Images.Add(bitmap);
					mImageList.Images.Add(FormManager.GetImage("categoryicon2.gif"));
					mImageList.Images.Add(FormManager.GetImage("categoryicon3.gif"));
					mImageList.Images.Add(FormManager.GetImage("categoryicon4.gif"));
					mImageList.Images.Add(FormManager.GetImage("categoryicon5.gif"));
				}
				return mImageList;
			}
		}
	}
}
