using System;
using System.Collections;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// An expense category: its name, its subcategory names and the notes offered for it.
	/// Categories are equal when their names are.
	/// </summary>
	public class Category
	{
		#region Data members

		private string mName;
		private ArrayList mList = new ArrayList();
		private ArrayList mNotes = new ArrayList();

		#endregion

		#region Construction

		public Category(string name)
		{
			mName = name;
		}

		#endregion

		#region Properties

		public string Name
		{
			get { return mName; }
		}

		/// <summary>
		/// Subcategory names; empty when the category has none.
		/// </summary>
		public ArrayList List
		{
			get { return mList; }
		}

		/// <summary>
		/// Notes (strings) offered as item descriptions for this category.
		/// </summary>
		public ArrayList Notes
		{
			get { return mNotes; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Adds a note that is not empty and not there yet. It is kept in memory only.
		/// </summary>
		public void AddNote(string note)
		{
			if (note == null || note.Length == 0)
			{
				return;
			}

			if (!mNotes.Contains(note))
			{
				mNotes.Add(note);
			}
		}

		public override bool Equals(object obj)
		{
			Category other = obj as Category;
			if (other == null)
			{
				return false;
			}

			return String.Equals(mName, other.mName);
		}

		public override int GetHashCode()
		{
			if (mName == null)
			{
				return 0;
			}

			return mName.GetHashCode();
		}

		public override string ToString()
		{
			return mName;
		}

		#endregion
	}
}
