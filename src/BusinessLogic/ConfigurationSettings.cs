using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// The program's settings file:
	/// &lt;configuration&gt;&lt;appSettings&gt;&lt;add key=".." value=".."/&gt;&lt;/appSettings&gt;&lt;/configuration&gt;.
	/// Its values are read into AppSettings, and Flush writes them all back.
	/// </summary>
	public class ConfigurationSettings
	{
		#region Data members

		private const string kAppSettingsElement = "appSettings";
		private const string kAddElement = "add";
		private const string kKeyAttribute = "key";
		private const string kValueAttribute = "value";

		private string mPath;
		private XmlDocument mDocument;
		private Hashtable mAppSettings = new Hashtable();

		#endregion

		#region Construction

		/// <summary>
		/// Reads the settings file at path.
		/// </summary>
		public ConfigurationSettings(string path)
		{
			mPath = path;

			mDocument = new XmlDocument();
			using (FileStream stream = new FileStream(mPath, FileMode.Open, FileAccess.Read))
			{
				mDocument.Load(stream);
			}

			foreach (XmlElement element in AppSettingsElement.GetElementsByTagName(kAddElement))
			{
				mAppSettings[element.GetAttribute(kKeyAttribute)] = element.GetAttribute(kValueAttribute);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// String values by string key. A missing key reads as null.
		/// </summary>
		public Hashtable AppSettings
		{
			get { return mAppSettings; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Writes every setting back to the file. A key whose value is null is left out, so it
		/// reads back as missing.
		/// </summary>
		public void Flush()
		{
			XmlElement appSettings = AppSettingsElement;

			// Update the entries already in the file, in their order
			Hashtable written = new Hashtable();
			ArrayList elements = new ArrayList();
			foreach (XmlElement element in appSettings.GetElementsByTagName(kAddElement))
			{
				elements.Add(element);
			}
			foreach (XmlElement element in elements)
			{
				string key = element.GetAttribute(kKeyAttribute);
				string value = (string)mAppSettings[key];
				if (value == null || written.ContainsKey(key))
				{
					element.ParentNode.RemoveChild(element);
				}
				else
				{
					element.SetAttribute(kValueAttribute, value);
					written[key] = true;
				}
			}

			// Then add the new ones
			foreach (DictionaryEntry entry in mAppSettings)
			{
				string key = (string)entry.Key;
				string value = (string)entry.Value;
				if (value != null && !written.ContainsKey(key))
				{
					XmlElement element = mDocument.CreateElement(kAddElement);
					element.SetAttribute(kKeyAttribute, key);
					element.SetAttribute(kValueAttribute, value);
					appSettings.AppendChild(element);
				}
			}

			using (FileStream stream = new FileStream(mPath, FileMode.Create, FileAccess.Write))
			{
				XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
				writer.Formatting = Formatting.Indented;
				writer.IndentChar = '\t';
				writer.Indentation = 1;
				mDocument.Save(writer);
				writer.Flush();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The appSettings element, made when the file has none.
		/// </summary>
		private XmlElement AppSettingsElement
		{
			get
			{
				XmlElement root = mDocument.DocumentElement;
				XmlElement appSettings = root[kAppSettingsElement];
				if (appSettings == null)
				{
					appSettings = mDocument.CreateElement(kAppSettingsElement);
					root.AppendChild(appSettings);
				}

				return appSettings;
			}
		}

		#endregion
	}
}
