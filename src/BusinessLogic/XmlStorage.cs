using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// Keeps each report, with its items, as an XML file "&lt;report name&gt;.xml" in the folder
	/// "Reports" beside the program. Names that differ only in case are the same file, as on the
	/// device.
	/// </summary>
	public class XmlStorage
	{
		#region Data members

		private const string kReportsFolder = "Reports";
		private const string kFileExtension = ".xml";
		private const string kFilePattern = "*.xml";

		private static XmlSerializer mSerializer = null;

		private string mFolder;

		#endregion

		#region Construction

		public XmlStorage()
		{
			string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			mFolder = Path.Combine(directory, kReportsFolder);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Every stored report, in no set order. None when the folder does not exist yet.
		/// </summary>
		public ArrayList Load()
		{
			ArrayList reports = new ArrayList();
			if (!Directory.Exists(mFolder))
			{
				return reports;
			}

			foreach (string file in Directory.GetFiles(mFolder, kFilePattern))
			{
				using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
				{
					reports.Add((ExpenseReport)Serializer.Deserialize(stream));
				}
			}

			return reports;
		}

		/// <summary>
		/// Stores the report under its name, replacing what was stored under that name in any
		/// case.
		/// </summary>
		public void Save(ExpenseReport report)
		{
			Directory.CreateDirectory(mFolder);

			string path = Path.Combine(mFolder, report.PrName + kFileExtension);

			// A file whose name differs only in case would be a second copy of this report
			foreach (string file in FindFiles(report.PrName))
			{
				if (file != path)
				{
					File.Delete(file);
				}
			}

			using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
				writer.Formatting = Formatting.Indented;
				writer.IndentChar = '\t';
				writer.Indentation = 1;
				Serializer.Serialize(writer, report);
				writer.Flush();
			}
		}

		/// <summary>
		/// Removes what is stored under this report name, in any case.
		/// </summary>
		public void Remove(string name)
		{
			foreach (string file in FindFiles(name))
			{
				File.Delete(file);
			}
		}

		#endregion

		#region Private methods

		private static XmlSerializer Serializer
		{
			get
			{
				if (mSerializer == null)
				{
					mSerializer = new XmlSerializer(typeof(ExpenseReport));
				}

				return mSerializer;
			}
		}

		/// <summary>
		/// The report files whose name is this report name, ignoring case.
		/// </summary>
		private ArrayList FindFiles(string name)
		{
			ArrayList files = new ArrayList();
			if (!Directory.Exists(mFolder))
			{
				return files;
			}

			foreach (string file in Directory.GetFiles(mFolder, kFilePattern))
			{
				if (String.Compare(Path.GetFileNameWithoutExtension(file), name, true) == 0)
				{
					files.Add(file);
				}
			}

			return files;
		}

		#endregion
	}
}
