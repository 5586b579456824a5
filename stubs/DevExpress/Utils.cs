// Stand-in for DevExpress: DevExpress.Utils, LookAndFeel, Skins, Data and Drawing, the appearance,
// tooltip, image-list and format helpers the viewer calls, on plain .NET types. Skins are accepted
// and have no effect.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum WordWrap { Default, Wrap, NoWrap }
	public enum FormatType { None, Numeric, DateTime }
	public enum ToolTipAnchor { Default }

	/// <summary>Look of a control; the owner applies it when Changed fires.</summary>
	public class AppearanceObject
	{
		static Font _defaultFont = new Font("Tahoma", 8.25f);
		Font _font;
		Color _foreColor;
		Image _image;

		public AppearanceObject()
		{
			Options = new AppearanceOptions();
			TextOptions = new TextOptions(this);
		}

		/// <summary>Font the editors start with; never null.</summary>
		public static Font DefaultFont
		{
			get { return _defaultFont; }
			set { if (value != null) _defaultFont = value; }
		}

		public Font Font { get { return _font; } set { _font = value; OnChanged(); } }
		public Color ForeColor { get { return _foreColor; } set { _foreColor = value; OnChanged(); } }
		public Image Image { get { return _image; } set { _image = value; OnChanged(); } }
		public AppearanceOptions Options { get; private set; }
		public TextOptions TextOptions { get; private set; }

		internal event EventHandler Changed;
		internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
	}

	public class SerializableAppearanceObject : AppearanceObject { }

	public class AppearanceOptions
	{
		public bool UseForeColor { get; set; }
		public bool UseImage { get; set; }
		public bool UseTextOptions { get; set; }
	}

	public class TextOptions
	{
		readonly AppearanceObject _owner;
		HorzAlignment _hAlignment;
		WordWrap _wordWrap;

		internal TextOptions(AppearanceObject owner) { _owner = owner; }

		public HorzAlignment HAlignment { get { return _hAlignment; } set { _hAlignment = value; _owner.OnChanged(); } }
		public WordWrap WordWrap { get { return _wordWrap; } set { _wordWrap = value; _owner.OnChanged(); } }
	}

	/// <summary>Title and text lines shown as a bar item's tooltip.</summary>
	public class SuperToolTip
	{
		public SuperToolTip() { Items = new Collection<ToolTipItem>(); }

		public Collection<ToolTipItem> Items { get; private set; }

		internal string ToText()
		{
			List<string> lines = new List<string>();
			foreach (ToolTipItem item in Items)
				if (!string.IsNullOrEmpty(item.Text)) lines.Add(item.Text);
			return string.Join(Environment.NewLine, lines);
		}
	}

	public class ToolTipItem
	{
		public string Text { get; set; }
	}

	public class ToolTipTitleItem : ToolTipItem { }

	/// <summary>Images for bars and docks. The designer's image stream cannot be read here, so the
	/// collection stays empty and items show their captions.</summary>
	public class ImageCollection : Component, ISupportInitialize
	{
		public ImageCollection() { Images = new ImageNames(); ImageSize = new Size(16, 16); }
		public ImageCollection(IContainer container) : this() { container?.Add(this); }

		public Size ImageSize { get; set; }
		public Color TransparentColor { get; set; }
		public ImageCollectionStreamer ImageStream { get; set; }
		public ImageNames Images { get; private set; }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public class ImageNames
		{
			public void SetKeyName(int index, string name) { }
		}
	}

	[Serializable]
	public class ImageCollectionStreamer { }

	public class KeyShortcut
	{
		public KeyShortcut(Keys key) { Key = key; }

		public Keys Key { get; private set; }
	}

	public struct PointFloat
	{
		public PointFloat(float x, float y) { X = x; Y = y; }

		public float X { get; set; }
		public float Y { get; set; }
	}

	/// <summary>Display format of a grid column: String.Format with Format as provider, so a custom
	/// formatter gets every value.</summary>
	public class FormatInfo
	{
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; }
		public IFormatProvider Format { get; set; }

		internal bool IsSet { get { return FormatType != FormatType.None || !string.IsNullOrEmpty(FormatString) || Format != null; } }

		internal string GetDisplayText(object value)
		{
			if (value == null || value is DBNull) return string.Empty;
			string pattern = string.IsNullOrEmpty(FormatString) ? "{0}" : "{0:" + FormatString + "}";
			try { return string.Format(Format, pattern, value); }
			catch (FormatException) { return value.ToString(); }
			catch (InvalidCastException) { return value.ToString(); }
		}
	}
}

namespace DevExpress.LookAndFeel
{
	/// <summary>Skin settings: the name is kept, the look does not change.</summary>
	public class UserLookAndFeel
	{
		static readonly UserLookAndFeel _default = new UserLookAndFeel();
		string _skinName;

		public static UserLookAndFeel Default { get { return _default; } }
		public UserLookAndFeel ActiveLookAndFeel { get { return this; } }

		public string SkinName
		{
			get { return _skinName; }
			set
			{
				if (_skinName == value) return;
				_skinName = value;
				StyleChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		internal event EventHandler StyleChanged;
	}

	public class DefaultLookAndFeel : Component
	{
		public DefaultLookAndFeel(IContainer container) { container?.Add(this); }

		public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
	}
}

namespace DevExpress.Skins
{
	public static class SkinManager
	{
		public static void EnableFormSkins() { }
	}
}

namespace DevExpress.Data
{
	public enum UnboundColumnType { Bound, Boolean }
}

namespace DevExpress.Drawing
{
	/// <summary>Report margins in hundredths of an inch.</summary>
	public class DXMargins
	{
		public DXMargins(float left, float right, float top, float bottom)
		{
			Left = left; Right = right; Top = top; Bottom = bottom;
		}

		public float Left { get; set; }
		public float Right { get; set; }
		public float Top { get; set; }
		public float Bottom { get; set; }
	}
}

// Namespaces the files import without using any of their types.
namespace DevExpress.Utils.Drawing { static class NamespaceMarkerUtilsDrawing { } }
namespace DevExpress.Utils.Internal { static class NamespaceMarkerUtilsInternal { } }
namespace DevExpress.Utils.Menu { static class NamespaceMarkerUtilsMenu { } }
namespace DevExpress.Utils.UI { static class NamespaceMarkerUtilsUI { } }
namespace DevExpress.Data.Filtering { static class NamespaceMarkerDataFiltering { } }
namespace DevExpress.XtraLayout { static class NamespaceMarkerXtraLayout { } }
namespace DevExpress.XtraTreeList.StyleFormatConditions { static class NamespaceMarkerTreeListStyle { } }
namespace DevExpress.XtraBars.Ribbon { static class NamespaceMarkerBarsRibbon { } }
