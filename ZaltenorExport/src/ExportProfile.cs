using System;
using System.Xml;
using Zaltenor.Toys;

namespace Zaltenor.Export
{
	/// <summary>
	/// A named set of export settings, read from one &lt;Profile&gt; element of the profiles file:
	/// <code>
	/// &lt;Profile Name="pdf" Method="Pdf" Store="Folder" Attachments="None"&gt;
	///   &lt;Method FileNaming="Source" /&gt; &lt;Format /&gt; &lt;Store /&gt;
	/// &lt;/Profile&gt;
	/// </code>
	/// The attributes of the profile are its settings (Method, Store, AllInOne, Attachments, Zip);
	/// those of its Method, Format and Store elements are the property sets of the same names.
	/// </summary>
	public class ExportProfile
	{
		/// <summary>Where the exported files go: a folder, or a ZIP file of them.</summary>
		public enum epStore
		{
			Folder,
			Zip
		}

		private readonly PropertyStorage _settings = new PropertyStorage();

		internal ExportProfile(XmlElement element)
		{
			foreach (XmlAttribute attr in element.Attributes)
				this._settings.SetPropertyValue(attr.Name, attr.Value);
			_ReadProperties(element, "Method", this.MethodProperties);
			_ReadProperties(element, "Format", this.FormatProperties);
			_ReadProperties(element, "Store", this.StoreProperties);
		}

		private static void _ReadProperties(XmlElement element, string name, PropertyStorage properties)
		{
			XmlElement section = element[name];
			if (section == null)
				return;
			foreach (XmlAttribute attr in section.Attributes)
				properties.SetPropertyValue(attr.Name, attr.Value);
		}

		public string Name
		{
			get { return this._settings.GetPropertyValue(Const.Name) ?? string.Empty; }
		}

		/// <summary>The exporter: Original, Text, Html, Mht, Pdf, Bitmap, Csv, Eml or Mbox.</summary>
		public string Method
		{
			get { return this._settings.GetPropertyValue(Const.Method) ?? string.Empty; }
		}

		public epStore Store
		{
			get { return _Parse(this._settings.GetPropertyValue("Store"), epStore.Folder); }
		}

		/// <summary>All mails go into one file (Pdf, Csv).</summary>
		public bool AllInOne
		{
			get { return _Parse(this._settings.GetPropertyValue(Const.ALLINONE), false); }
		}

		public ExportAttachmentAction AttachmentPolicy
		{
			get { return _Parse(this._settings.GetPropertyValue("Attachments"), ExportAttachmentAction.None); }
		}

		/// <summary>Each exported file is packed into "&lt;file&gt;.zip" beside it.</summary>
		public bool ZipTarget
		{
			get { return _Parse(this._settings.GetPropertyValue(Const.Zip), false); }
		}

		/// <summary>Naming of the exported files (FileNaming, PickString, InvalidNameHandler).</summary>
		public PropertyStorage MethodProperties { get; } = new PropertyStorage();

		/// <summary>Settings of the exporter, handed on to its converter.</summary>
		public PropertyStorage FormatProperties { get; } = new PropertyStorage();

		/// <summary>Settings of the store (RootFolder, SingleFileName, ZipFile), handed on to the ZIP converter.</summary>
		public PropertyStorage StoreProperties { get; } = new PropertyStorage();

		/// <summary>Date format of the export, set by ExportManager.</summary>
		internal string DateFormat { get; set; }

		/// <summary>
		/// Sets a setting ("Attachments") or, with a section prefix, a property ("Method.FileNaming",
		/// "Format.Separator", "Store.ZipFile").
		/// </summary>
		public void SetProperty(string key, string value)
		{
			int dot = key.IndexOf('.');
			string section = dot < 0 ? string.Empty : key.Substring(0, dot);
			string name = key.Substring(dot + 1);
			if (string.Equals(section, "Method", StringComparison.OrdinalIgnoreCase))
				this.MethodProperties.SetPropertyValue(name, value);
			else if (string.Equals(section, "Format", StringComparison.OrdinalIgnoreCase))
				this.FormatProperties.SetPropertyValue(name, value);
			else if (string.Equals(section, "Store", StringComparison.OrdinalIgnoreCase))
				this.StoreProperties.SetPropertyValue(name, value);
			else
				this._settings.SetPropertyValue(key, value);
		}

		private T _Parse<T>(string value, T empty) where T : struct
		{
			T result;
			if (string.IsNullOrEmpty(value))
				return empty;
			if (!Enum.TryParse(value, true, out result))
				throw new ExportException(string.Format(Localizer.Error_UnknownSetting, this.Name, value));
			return result;
		}

		private bool _Parse(string value, bool empty)
		{
			bool result;
			if (string.IsNullOrEmpty(value))
				return empty;
			if (!bool.TryParse(value, out result))
				throw new ExportException(string.Format(Localizer.Error_UnknownSetting, this.Name, value));
			return result;
		}
	}
}
