// Stand-in for DevExpress: DevExpress.XtraEditors (with .Controls and .Repository) and XtraTab,
// each editor on the nearest Windows Forms control. A Properties object (RepositoryItem) holds the
// editor's settings; changing it updates every editor built on it.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public enum LabelAutoSizeMode { Default, None, Horizontal }
	public enum ImageLocation { Default, TopCenter, MiddleCenter, MiddleRight, BottomCenter }

	public class XtraForm : Form
	{
		public XtraForm()
		{
			IconOptions = new FormIconOptions(this);
			Appearance = new AppearanceObject();
			Appearance.Changed += (s, e) => { if (Appearance.Font != null) Font = Appearance.Font; };
		}

		public FormIconOptions IconOptions { get; private set; }
		public AppearanceObject Appearance { get; private set; }

		bool _activated;

		protected override void OnActivated(EventArgs e) { _activated = true; base.OnActivated(e); }

		/// <summary>Mono under a bare X server (no window manager) never activates a form: then Activated comes with Shown.</summary>
		protected override void OnShown(EventArgs e) { if (!_activated) OnActivated(e); base.OnShown(e); }

		public Image BackgroundImageStore { get { return BackgroundImage; } set { BackgroundImage = value; } }
		public ImageLayout BackgroundImageLayoutStore { get { return BackgroundImageLayout; } set { BackgroundImageLayout = value; } }

		public class FormIconOptions
		{
			readonly Form _form;

			internal FormIconOptions(Form form) { _form = form; }

			public Icon Icon { get { return _form.Icon; } set { if (value != null) _form.Icon = value; } }
			public bool ShowIcon { get { return _form.ShowIcon; } set { _form.ShowIcon = value; } }
		}
	}

	public class XtraUserControl : UserControl
	{
		public XtraUserControl()
		{
			LookAndFeel = new UserLookAndFeel();
			LookAndFeel.StyleChanged += (s, e) => LookAndFeelStyleChanged();
		}

		public UserLookAndFeel LookAndFeel { get; private set; }

		/// <summary>Called when LookAndFeel changes its skin.</summary>
		protected virtual void LookAndFeelStyleChanged() { }
	}

	public class SimpleButton : Button
	{
		BorderStyles _buttonStyle;

		public SimpleButton() { ImageOptions = new SimpleButtonImageOptions(this); }

		public BorderStyles ButtonStyle
		{
			get { return _buttonStyle; }
			set
			{
				_buttonStyle = value;
				FlatStyle = (value == BorderStyles.UltraFlat || value == BorderStyles.Flat || value == BorderStyles.NoBorder) ? FlatStyle.Flat : FlatStyle.Standard;
			}
		}

		public SimpleButtonImageOptions ImageOptions { get; private set; }

		public class SimpleButtonImageOptions
		{
			readonly Button _button;
			ImageLocation _location;

			internal SimpleButtonImageOptions(Button button) { _button = button; }

			public Image Image { get { return _button.Image; } set { _button.Image = value; } }

			public ImageLocation Location
			{
				get { return _location; }
				set
				{
					_location = value;
					_button.TextImageRelation = value == ImageLocation.TopCenter ? TextImageRelation.ImageAboveText
						: value == ImageLocation.BottomCenter ? TextImageRelation.TextAboveImage
						: value == ImageLocation.MiddleCenter ? TextImageRelation.Overlay
						: value == ImageLocation.MiddleRight ? TextImageRelation.TextBeforeImage : TextImageRelation.ImageBeforeText;
				}
			}
		}
	}

	/// <summary>Label; with AllowHtmlString the tags are dropped from the text (line breaks kept).</summary>
	public class LabelControl : Label
	{
		LabelAutoSizeMode _autoSizeMode;
		string _text;

		public LabelControl()
		{
			AutoSize = true;
			// Drawn on the parent's background, as over a form's picture.
			BackColor = Color.Transparent;
			Appearance = new AppearanceObject();
			Appearance.Changed += (s, e) => _ApplyAppearance();
		}

		public AppearanceObject Appearance { get; private set; }
		public bool AllowHtmlString { get; set; }

		public LabelAutoSizeMode AutoSizeMode
		{
			get { return _autoSizeMode; }
			set { _autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; }
		}

		public override string Text
		{
			get { return _text ?? base.Text; }
			set
			{
				_text = value;
				// Tags are only removed here, so the formatting they ask for (bold, colour and the
				// like) is lost in this stub, unlike DevExpress, which draws the text with that
				// formatting.
				base.Text = (AllowHtmlString && value != null) ? Regex.Replace(Regex.Replace(value, @"<br\s*/?>", Environment.NewLine, RegexOptions.IgnoreCase), "<[^>]*>", "") : value;
			}
		}

		void _ApplyAppearance()
		{
			if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
			if (Appearance.Font != null) Font = Appearance.Font;
			Image = Appearance.Image;
			if (Image != null) ImageAlign = ContentAlignment.MiddleLeft;
			HorzAlignment h = Appearance.TextOptions.HAlignment;
			TextAlign = h == HorzAlignment.Center ? ContentAlignment.TopCenter : h == HorzAlignment.Far ? ContentAlignment.TopRight : ContentAlignment.TopLeft;
		}
	}

	/// <summary>Check box; CheckedChanged fires only on a real change. Properties.Caption is the text.</summary>
	public class CheckEdit : CheckBox
	{
		static readonly ToolTip _toolTips = new ToolTip();
		string _toolTip;

		public CheckEdit() { Properties = new RepositoryItemCheckEdit(); Properties.Changed += (s, e) => { if (Properties.Caption != null) Text = Properties.Caption; }; }

		public RepositoryItemCheckEdit Properties { get; private set; }

		public object EditValue { get { return Checked; } set { Checked = value is bool && (bool)value; } }

		public string ToolTip
		{
			get { return _toolTip; }
			set { _toolTip = value; _toolTips.SetToolTip(this, value); }
		}
	}

	/// <summary>Text box. EditValueChanged and KeyDown of its Properties fire with this editor as sender.</summary>
	public class TextEdit : TextBox
	{
		readonly RepositoryItemTextEdit _properties;

		public TextEdit() : this(null) { }

		internal TextEdit(RepositoryItemTextEdit properties)
		{
			_properties = properties ?? CreateProperties();
			_properties.Changed += (s, e) => ApplyProperties();
			ApplyProperties();
		}

		public RepositoryItemTextEdit Properties { get { return _properties; } }

		internal virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(); }

		internal virtual void ApplyProperties() { ReadOnly = _properties.ReadOnly; PasswordChar = _properties.PasswordChar; }

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			_properties.RaiseEditValueChanged(this);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			_properties.RaiseKeyDown(this, e);
			if (!e.Handled) base.OnKeyDown(e);
			else e.SuppressKeyPress = true;
		}
	}

	/// <summary>Text box with buttons (clickable labels) at its right edge; a click raises
	/// ButtonPressed and Properties.ButtonClick.</summary>
	public class ButtonEdit : TextEdit
	{
		public ButtonEdit() : this(null) { }

		internal ButtonEdit(RepositoryItemButtonEdit properties) : base(properties)
		{
			_BuildButtons();
			Properties.Buttons.Changed += (s, e) => _BuildButtons();
		}

		public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

		public event ButtonPressedEventHandler ButtonPressed;

		internal override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemButtonEdit(); }

		internal override void ApplyProperties()
		{
			// DisableTextEditor and HideTextEditor both only make the text read-only here, so the
			// text stays visible with HideTextEditor in this stub, unlike DevExpress, which then
			// shows the buttons alone.
			ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
		}

		void _BuildButtons()
		{
			Controls.Clear();
			foreach (EditorButton eb in Properties.Buttons.Count > 0 ? Properties.Buttons : new Collection<EditorButton> { new EditorButton() })
			{
				if (!eb.Visible) continue;
				Label b = new Label { Dock = DockStyle.Right, Width = 20, Enabled = eb.Enabled, Cursor = Cursors.Hand, BorderStyle = BorderStyle.FixedSingle, BackColor = SystemColors.Control, TextAlign = ContentAlignment.MiddleCenter };
				if (eb.Image != null) b.Image = eb.Image;
				else b.Text = eb.Kind == ButtonPredefines.Combo ? "v" : !string.IsNullOrEmpty(eb.Caption) ? eb.Caption : "...";
				b.Click += (s, e) => _Press();
				Controls.Add(b);
			}
		}

		void _Press()
		{
			ButtonPressed?.Invoke(this, new ButtonPressedEventArgs());
			Properties.RaiseButtonClick(this);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			foreach (EditorButton eb in Properties.Buttons)
			{
				if (eb.Shortcut != null && eb.Shortcut.Key == e.KeyData && eb.Enabled)
				{
					e.Handled = e.SuppressKeyPress = true;
					_Press();
					return;
				}
			}
			base.OnKeyDown(e);
		}
	}

	/// <summary>Date picker with a check box: unchecked is "no date" (EditValue null, DateTime
	/// MinValue). EditValueChanging can refuse a new date before it is taken.</summary>
	public class DateEdit : DateTimePicker
	{
		object _editValue;
		bool _syncing;

		public DateEdit()
		{
			Properties = new RepositoryItemDateEdit();
			ShowCheckBox = true;
			Format = DateTimePickerFormat.Short;
			_Show(null);
		}

		public RepositoryItemDateEdit Properties { get; private set; }

		public event ChangingEventHandler EditValueChanging;

		public object EditValue
		{
			get { return _editValue; }
			set
			{
				object v = value is System.DateTime ? (object)((System.DateTime)value) : null;
				if (Equals(v, _editValue)) return;
				if (!_Changing(v)) return;
				_editValue = v;
				_Show(v);
			}
		}

		public System.DateTime DateTime
		{
			get { return _editValue is System.DateTime ? (System.DateTime)_editValue : System.DateTime.MinValue; }
			set { EditValue = value; }
		}

		bool _Changing(object newValue)
		{
			ChangingEventArgs args = new ChangingEventArgs(newValue);
			EditValueChanging?.Invoke(this, args);
			return !args.Cancel;
		}

		void _Show(object v)
		{
			_syncing = true;
			try
			{
				if (v is System.DateTime) Value = (System.DateTime)v;
				Checked = v != null;
			}
			finally { _syncing = false; }
		}

		/// <summary>Mono toggles the check box on a click without raising ValueChanged: raise it here.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			bool was = Checked;
			base.OnMouseDown(e);
			if (Checked != was) OnValueChanged(EventArgs.Empty);
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			if (_syncing) return;
			object v = Checked ? (object)Value.Date : null;
			if (!Equals(v, _editValue))
			{
				if (!_Changing(v)) { _Show(_editValue); return; }
				_editValue = v;
			}
			base.OnValueChanged(eventargs);
		}
	}

	/// <summary>Combo box whose list is Properties.Items.</summary>
	public class ComboBoxEdit : ComboBox
	{
		public ComboBoxEdit() : this(null) { }

		internal ComboBoxEdit(RepositoryItemComboBox properties)
		{
			Properties = properties ?? new RepositoryItemComboBox();
			Properties.Items.Changed += (s, e) => _SyncItems();
			Properties.Changed += (s, e) => _ApplyStyle();
			_ApplyStyle();
			_SyncItems();
		}

		void _ApplyStyle()
		{
			DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
		}

		public RepositoryItemComboBox Properties { get; private set; }

		/// <summary>The text as given. A ComboBox takes an item that matches it without case instead;
		/// here an item is taken only where it matches as CaseSensitiveSearch asks.</summary>
		public override string Text
		{
			get { return base.Text; }
			set
			{
				StringComparison comparison = Properties.CaseSensitiveSearch ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				if (value == null || DropDownStyle == ComboBoxStyle.DropDownList || Items.Cast<object>().Any(i => string.Equals(GetItemText(i), value, comparison)))
				{
					base.Text = value;
					return;
				}
				object[] items = Items.Cast<object>().ToArray();
				BeginUpdate();
				Items.Clear();
				base.Text = value;
				Items.AddRange(items);
				EndUpdate();
			}
		}

		void _SyncItems()
		{
			string text = Text;
			object selected = SelectedItem;
			BeginUpdate();
			Items.Clear();
			foreach (object item in Properties.Items) Items.Add(item);
			EndUpdate();
			if (DropDownStyle == ComboBoxStyle.DropDownList) { if (selected != null && Items.Contains(selected)) SelectedItem = selected; }
			else Text = text;
		}
	}

	public class GroupControl : GroupBox, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	public class PanelControl : Panel, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	/// <summary>Endless progress bar shown while a blocking call runs.</summary>
	public class MarqueeProgressBarControl : ProgressBar
	{
		public MarqueeProgressBarControl()
		{
			Style = ProgressBarStyle.Marquee;
			Properties = new RepositoryItemMarqueeProgressBar();
		}

		public RepositoryItemMarqueeProgressBar Properties { get; private set; }
		public object EditValue { get; set; }
	}

	/// <summary>Track bar for the zoom factor; its range comes from Properties.</summary>
	public class ZoomTrackBarControl : TrackBar
	{
		internal ZoomTrackBarControl(RepositoryItemZoomTrackBar properties)
		{
			AutoSize = false;
			Height = 22;
			TickStyle = TickStyle.None;
			properties.Changed += (s, e) => { Minimum = properties.Minimum; Maximum = properties.Maximum; };
			Minimum = properties.Minimum;
			Maximum = properties.Maximum;
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum ButtonPredefines { Ellipsis, Glyph, Combo }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum BorderStyles { Default, NoBorder, Flat, UltraFlat }
	public enum StringId { CaptionError }

	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class ButtonPressedEventArgs : EventArgs { }

	/// <summary>A value about to be taken; Cancel keeps the old one.</summary>
	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object newValue) { NewValue = newValue; }

		public object NewValue { get; private set; }
	}

	public class EditorButton
	{
		public EditorButton() : this(ButtonPredefines.Ellipsis) { }

		public EditorButton(ButtonPredefines kind) { Kind = kind; Enabled = true; Visible = true; }

		/// <summary>
		/// This stub ignores width, isLeft, the appearances, toolTip, tag, superTip and
		/// toolTipAnchor, unlike DevExpress, which applies them; ButtonEdit draws each shown button
		/// 20 pixels wide at the right edge whatever these say.
		/// </summary>
		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
			EditorButtonImageOptions imageOptions, KeyShortcut shortcut, SerializableAppearanceObject appearance,
			SerializableAppearanceObject appearanceHovered, SerializableAppearanceObject appearancePressed,
			SerializableAppearanceObject appearanceDisabled, string toolTip, object tag, SuperToolTip superTip, ToolTipAnchor toolTipAnchor)
		{
			Kind = kind;
			Caption = caption;
			Enabled = enabled;
			Visible = visible;
			Image = imageOptions?.Image;
			Shortcut = shortcut;
		}

		internal ButtonPredefines Kind { get; private set; }
		internal string Caption { get; private set; }
		internal bool Enabled { get; private set; }
		internal bool Visible { get; private set; }
		internal Image Image { get; private set; }
		internal KeyShortcut Shortcut { get; private set; }
	}

	public class EditorButtonImageOptions
	{
		public bool EnableTransparency { get; set; }
		public Image Image { get; set; }
	}

	public class EditorButtonCollection : Collection<EditorButton>
	{
		internal event EventHandler Changed;

		/// <summary>
		/// Only AddRange raises Changed here, so a button added, inserted or removed one by one
		/// through the Collection methods never reaches the editor in this stub, unlike DevExpress,
		/// where any change of Buttons updates the editors built on it.
		/// </summary>
		public void AddRange(EditorButton[] buttons)
		{
			foreach (EditorButton b in buttons) Items.Add(b);
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>The editors' built-in strings, in English.</summary>
	public class Localizer
	{
		static readonly Localizer _active = new Localizer();

		public static Localizer Active { get { return _active; } }

		public string GetLocalizedString(StringId id)
		{
			return id == StringId.CaptionError ? "Error" : id.ToString();
		}
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>Settings of an editor, shared by the editors built on it (in bars, grids or as
	/// Properties of one editor).</summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		public string Name { get; set; }
		public bool AutoHeight { get; set; }

		public event EventHandler EditValueChanged;
		public event KeyEventHandler KeyDown;

		internal event EventHandler Changed;
		internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
		internal void RaiseEditValueChanged(object editor) { EditValueChanged?.Invoke(editor, EventArgs.Empty); }
		internal void RaiseKeyDown(object editor, KeyEventArgs e) { KeyDown?.Invoke(editor, e); }

		/// <summary>The control that edits a value with these settings (bar edit items use it).</summary>
		internal virtual Control CreateEditor() { return new TextEdit(this as RepositoryItemTextEdit ?? new RepositoryItemTextEdit()); }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		string _caption;

		public string Caption { get { return _caption; } set { _caption = value; OnChanged(); } }
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		bool _readOnly;
		char _passwordChar;

		public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; OnChanged(); } }
		public char PasswordChar { get { return _passwordChar; } set { _passwordChar = value; OnChanged(); } }
		/// <summary>
		/// NullText is kept but never shown in this stub, unlike DevExpress, which draws it in an
		/// editor whose value is null.
		/// </summary>
		public string NullText { get; set; }
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		TextEditStyles _textEditStyle;

		public RepositoryItemButtonEdit() { Buttons = new EditorButtonCollection(); }

		public EditorButtonCollection Buttons { get; private set; }
		public TextEditStyles TextEditStyle { get { return _textEditStyle; } set { _textEditStyle = value; OnChanged(); } }

		public event ButtonPressedEventHandler ButtonClick;

		internal void RaiseButtonClick(object editor) { ButtonClick?.Invoke(editor, new ButtonPressedEventArgs()); }

		internal override Control CreateEditor() { return new ButtonEdit(this); }
	}

	public class RepositoryItemComboBox : RepositoryItemButtonEdit
	{
		public RepositoryItemComboBox() { Items = new ComboBoxItems(); }

		public ComboBoxItems Items { get; private set; }
		public bool CaseSensitiveSearch { get; set; }
		public DefaultBoolean AllowNullInput { get; set; }

		internal override Control CreateEditor() { return new ComboBoxEdit(this); }

		public class ComboBoxItems : Collection<object>
		{
			internal event EventHandler Changed;

			protected override void InsertItem(int index, object item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
			protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
			protected override void SetItem(int index, object item) { base.SetItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
			protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
		}
	}

	public class RepositoryItemDateEdit : RepositoryItemButtonEdit
	{
		public RepositoryItemDateEdit() { CalendarTimeProperties = new RepositoryItemTimeEdit(); }

		public RepositoryItemTimeEdit CalendarTimeProperties { get; private set; }
	}

	public class RepositoryItemTimeEdit : RepositoryItemButtonEdit { }

	public class RepositoryItemProgressBar : RepositoryItem
	{
		int _maximum = 100;

		public int Maximum { get { return _maximum; } set { _maximum = value; OnChanged(); } }
		/// <summary>
		/// ShowTitle and PercentView are kept but CreateEditor ignores them, so the bar shows no
		/// text in this stub, unlike DevExpress, where ShowTitle prints the progress on the bar.
		/// </summary>
		public bool ShowTitle { get; set; }
		public bool PercentView { get; set; }

		internal override Control CreateEditor()
		{
			ProgressBar bar = new ProgressBar { Maximum = Math.Max(1, Maximum), Height = 16 };
			Changed += (s, e) => bar.Maximum = Math.Max(1, Maximum);
			return bar;
		}
	}

	public class RepositoryItemMarqueeProgressBar : RepositoryItem
	{
		internal override Control CreateEditor() { return new MarqueeProgressBarControl(); }
	}

	public class RepositoryItemZoomTrackBar : RepositoryItem
	{
		int _minimum;
		int _maximum = 10;

		public int Minimum { get { return _minimum; } set { _minimum = value; OnChanged(); } }
		public int Maximum { get { return _maximum; } set { _maximum = value; OnChanged(); } }

		internal override Control CreateEditor() { return new ZoomTrackBarControl(this); }
	}

	public class RepositoryItemCollection : Collection<RepositoryItem>
	{
		public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) Add(i); }
	}
}

namespace DevExpress.XtraTab
{
	public class XtraTabControl : TabControl, ISupportInitialize
	{
		public XtraTabPage SelectedTabPage
		{
			get { return SelectedTab as XtraTabPage; }
			set { if (value != null && TabPages.Contains(value)) SelectedTab = value; }
		}
		public int SelectedTabPageIndex { get { return SelectedIndex; } set { SelectedIndex = value; } }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}

	public class XtraTabPage : TabPage { }
}
