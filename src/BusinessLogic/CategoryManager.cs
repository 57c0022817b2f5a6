using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// The expense categories, read from a file of the form
	/// &lt;categories&gt;&lt;category name=".."&gt;&lt;subcategory&gt;..&lt;/subcategory&gt;&lt;note&gt;..&lt;/note&gt;&lt;/category&gt;&lt;/categories&gt;.
	/// A category's position in the list is also its icon index.
	/// </summary>
	public class CategoryManager
	{
		#region Data members

		private const string kCategoryElement = "category";
		private const string kNameAttribute = "name";
		private const string kSubCategoryElement = "subcategory";
		private const string kNoteElement = "note";

		private ArrayList mList = new ArrayList();

		#endregion

		#region Construction

		/// <summary>
		/// Reads the categories file at path.
		/// </summary>
		public CategoryManager(string path)
		{
			XmlDocument document = new XmlDocument();
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				document.Load(stream);
			}

			foreach (XmlElement element in document.DocumentElement.GetElementsByTagName(kCategoryElement))
			{
				Category category = new Category(element.GetAttribute(kNameAttribute));
				foreach (XmlElement subCategory in element.GetElementsByTagName(kSubCategoryElement))
				{
					category.List.Add(subCategory.InnerText);
				}
				foreach (XmlElement note in element.GetElementsByTagName(kNoteElement))
				{
					category.AddNote(note.InnerText);
				}
				mList.Add(category);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The Category objects, in file order.
		/// </summary>
		public ArrayList List
		{
			get { return mList; }
		}

		/// <summary>
		/// Position of the category with this name, or -1 when there is none.
		/// </summary>
		public int this[string name]
		{
			get { return mList.IndexOf(new Category(name)); }
		}

		#endregion
	}
}
