// Stand-in for DevExpress: DevExpress.XtraBars (classic bars). A BarManager turns its bars into a
// MenuStrip (MainMenu), a StatusStrip (StatusBar) and ToolStrips inside the BarDockControls; every
// link of a BarItem becomes a ToolStripItem that follows the item's Caption, Enabled, Visibility,
// Checked, Glyph and SuperTip. A PopupMenu is a ContextMenuStrip. Item shortcuts are handled by
// the manager's form.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarDockStyle { None, Left, Top, Right, Bottom }
	/// <summary>
	/// Only None and Bottom are defined in this stub; DevExpress also has Floating, Left, Top,
	/// Right and other docking flags.
	/// </summary>
	[Flags] public enum BarCanDockStyle { None = 0, Bottom = 16 }
	/// <summary>
	/// DevExpress also has OnlyInCustomizing and OnlyInRuntime; this stub knows only Always and
	/// Never.
	/// </summary>
	public enum BarItemVisibility { Always, Never }
	public enum BarItemPaintStyle { Standard, CaptionGlyph }
	[Flags] public enum BarLinkUserDefines { None = 0, Caption = 1, PaintStyle = 4, Width = 8 }
	public enum BarItemLinkAlignment { Default, Right }
	public enum BarStaticItemSize { None, Spring }

	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item) { Item = item; }

		public BarItem Item { get; private set; }
	}

	public class BarShortcut
	{
		public BarShortcut(Keys key) { Key = key; }

		internal Keys Key { get; private set; }
		internal string Text { get { return new KeysConverter().ConvertToString(Key); } }
	}

	/// <summary>One place where an item shows: its bar or menu, a separator before it, and its own
	/// caption or width when UserDefines says so.</summary>
	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false) { }

		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; Visible = true; }

		/// <summary>
		/// paintStyle is ignored in this stub, while DevExpress gives the link that paint style.
		/// </summary>
		public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, BarItemPaintStyle paintStyle) : this(item)
		{
			UserDefines = userDefines;
		}

		public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width)
			: this(item, beginGroup)
		{
			UserDefines = userDefines;
			Caption = caption;
			Visible = visible;
			Width = width;
		}

		/// <summary>
		/// glyph, paintStyle and mostRecentlyUsed are dropped in this stub, and the seven-argument
		/// constructor also drops mostRecentlyUsed; DevExpress keeps them for the link.
		/// </summary>
		public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string caption, bool beginGroup, bool visible, bool mostRecentlyUsed, int width, Image glyph, BarItemPaintStyle paintStyle)
			: this(userDefines, item, caption, beginGroup, visible, mostRecentlyUsed, width) { }

		internal BarItem Item { get; private set; }
		internal bool BeginGroup { get; private set; }
		internal bool Visible { get; private set; }
		internal string Caption { get; private set; }
		internal int Width { get; private set; }
		internal BarLinkUserDefines UserDefines { get; private set; }
	}

	public class LinksInfo : Collection<LinkPersistInfo>
	{
		public void AddRange(LinkPersistInfo[] links) { foreach (LinkPersistInfo l in links) Add(l); }
	}

	/// <summary>A shown link: the strip item, the separator before it and where it came from.</summary>
	internal class BarLink
	{
		public ToolStripItem Item;
		public ToolStripSeparator Separator;
		public LinkPersistInfo Info;
		public bool InMenu;
	}

	[DesignTimeVisible(false), ToolboxItem(false)]
	public abstract class BarItem : Component
	{
		string _caption;
		bool _enabled = true;
		BarItemVisibility _visibility;
		SuperToolTip _superTip;
		Image _glyph;
		internal readonly List<BarLink> Links = new List<BarLink>();

		protected BarItem() { ImageOptions = new BarItemImageOptions(); }

		public string Caption { get { return _caption; } set { _caption = value; Refresh(); } }
		public bool Enabled { get { return _enabled; } set { _enabled = value; Refresh(); } }
		public BarItemVisibility Visibility { get { return _visibility; } set { _visibility = value; Refresh(); } }
		public SuperToolTip SuperTip { get { return _superTip; } set { _superTip = value; Refresh(); } }
		public Image Glyph { get { return _glyph; } set { _glyph = value; Refresh(); } }
		public string Description { get; set; }
		public int Id { get; set; }
		public string Name { get; set; }
		public BarShortcut ItemShortcut { get; set; }
		public BarItemImageOptions ImageOptions { get; private set; }
		public BarManager Manager { get; internal set; }

		public event ItemClickEventHandler ItemClick;

		internal virtual bool CaptionOnBar { get { return true; } }

		internal virtual void PerformClick() { ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }

		internal abstract ToolStripItem CreateStripItem(bool inMenu, bool onStatusBar);

		internal BarLink AddLink(LinkPersistInfo info, ToolStripSeparator separator, bool inMenu, bool onStatusBar)
		{
			BarLink link = new BarLink { Item = CreateStripItem(inMenu, onStatusBar), Separator = separator, Info = info, InMenu = inMenu };
			Links.Add(link);
			Apply(link);
			return link;
		}

		internal void Refresh() { foreach (BarLink link in Links) Apply(link); }

		internal virtual void Apply(BarLink link)
		{
			ToolStripItem t = link.Item;
			bool ownCaption = (link.Info.UserDefines & BarLinkUserDefines.Caption) != 0 && link.Info.Caption != null;
			t.Text = ownCaption ? link.Info.Caption : Caption;
			t.Enabled = Enabled;
			t.Available = Visibility != BarItemVisibility.Never && link.Info.Visible;
			if (link.Separator != null) link.Separator.Available = t.Available;
			t.Image = Glyph;
			t.ToolTipText = SuperTip != null ? SuperTip.ToText() : Caption;
			if (!link.InMenu && !(t is ToolStripStatusLabel))
				t.DisplayStyle = t.Image == null ? ToolStripItemDisplayStyle.Text : CaptionOnBar ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
			ToolStripMenuItem menuItem = t as ToolStripMenuItem;
			if (menuItem != null && ItemShortcut != null) menuItem.ShortcutKeyDisplayString = ItemShortcut.Text;
		}

		public class BarItemImageOptions
		{
			/// <summary>
			/// Image indexes are never read in this stub, so an item shows only its Glyph;
			/// DevExpress takes the image at ImageIndex from the manager's Images.
			/// </summary>
			public int ImageIndex { get; set; }
			public int LargeImageIndex { get; set; }
		}
	}

	public class BarButtonItem : BarItem
	{
		internal override ToolStripItem CreateStripItem(bool inMenu, bool onStatusBar)
		{
			ToolStripItem t = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
			t.Click += (s, e) => PerformClick();
			return t;
		}
	}

	public class BarLargeButtonItem : BarButtonItem
	{
		bool _showCaptionOnBar = true;

		public bool ShowCaptionOnBar { get { return _showCaptionOnBar; } set { _showCaptionOnBar = value; Refresh(); } }
		/// <summary>
		/// MinSize is stored but not applied in this stub, unlike DevExpress, which keeps the
		/// button at least this size.
		/// </summary>
		public Size MinSize { get; set; }

		internal override bool CaptionOnBar { get { return _showCaptionOnBar; } }
	}

	/// <summary>A menu (or drop-down button on a toolbar) holding its own links.</summary>
	public class BarSubItem : BarItem
	{
		public BarSubItem() { LinksPersistInfo = new LinksInfo(); }

		public LinksInfo LinksPersistInfo { get; private set; }

		internal override ToolStripItem CreateStripItem(bool inMenu, bool onStatusBar)
		{
			ToolStripDropDownItem t = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			BarManager.Fill(t.DropDownItems, LinksPersistInfo, true, false);
			return t;
		}
	}

	/// <summary>A checkable item; a click toggles Checked, then raises ItemClick. CheckedChanged fires
	/// on every change of Checked.</summary>
	public class BarCheckItem : BarItem
	{
		bool _checked;

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value) return;
				_checked = value;
				Refresh();
				CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
			}
		}

		public event ItemClickEventHandler CheckedChanged;

		internal override ToolStripItem CreateStripItem(bool inMenu, bool onStatusBar)
		{
			ToolStripItem t = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
			t.Click += (s, e) => PerformClick();
			return t;
		}

		internal override void PerformClick()
		{
			Checked = !Checked;
			base.PerformClick();
		}

		internal override void Apply(BarLink link)
		{
			base.Apply(link);
			if (link.Item is ToolStripMenuItem) ((ToolStripMenuItem)link.Item).Checked = _checked;
			else ((ToolStripButton)link.Item).Checked = _checked;
		}
	}

	/// <summary>Text (and glyph) field, a ToolStripStatusLabel on the status bar.</summary>
	public class BarStaticItem : BarItem
	{
		public BarStaticItemSize AutoSize { get; set; }
		/// <summary>
		/// Border is stored but never drawn in this stub; DevExpress draws the chosen border around
		/// the item.
		/// </summary>
		public BorderStyles Border { get; set; }
		public BarItemPaintStyle PaintStyle { get; set; }
		public Size Size { get; set; }
		public int Width { get; set; }
		public StringAlignment TextAlignment { get; set; }

		internal override ToolStripItem CreateStripItem(bool inMenu, bool onStatusBar)
		{
			return onStatusBar ? new ToolStripStatusLabel() : new ToolStripLabel();
		}

		internal override void Apply(BarLink link)
		{
			base.Apply(link);
			ToolStripLabel t = (ToolStripLabel)link.Item;
			t.TextAlign = TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
			t.ImageAlign = ContentAlignment.MiddleLeft;
			t.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			ToolStripStatusLabel status = t as ToolStripStatusLabel;
			if (status != null) status.Spring = AutoSize == BarStaticItemSize.Spring;
			if (AutoSize == BarStaticItemSize.None)
			{
				t.AutoSize = false;
				t.Width = Width > 0 ? Width : Size.Width;
			}
		}
	}

	/// <summary>An editor in a bar: the control its Edit creates, hosted in a ToolStripControlHost.
	/// EditValue is the editor's value; EditValueChanged fires when either side changes it.</summary>
	public class BarEditItem : BarItem
	{
		object _editValue;
		bool _writing;

		public RepositoryItem Edit { get; set; }
		public int EditWidth { get; set; }
		public BarItemLinkAlignment Alignment { get; set; }

		public object EditValue
		{
			get { return _editValue; }
			set
			{
				if (Equals(_editValue, value)) return;
				_editValue = value;
				_Write(value);
				EditValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler EditValueChanged;

		internal Control Editor { get; private set; }

		internal override ToolStripItem CreateStripItem(bool inMenu, bool onStatusBar)
		{
			Editor = Edit != null ? Edit.CreateEditor() : new TextEdit();
			ToolStripControlHost host = new ToolStripControlHost(Editor) { AutoSize = false };
			_SetWidth(host, EditWidth > 0 ? EditWidth : 100);
			if (Alignment == BarItemLinkAlignment.Right) host.Alignment = ToolStripItemAlignment.Right;
			if (_editValue != null) _Write(_editValue);
			EventHandler changed = (s, e) => _Read();
			if (Editor is ComboBox) ((ComboBox)Editor).SelectedIndexChanged += changed;
			if (Editor is TrackBar) ((TrackBar)Editor).ValueChanged += changed;
			else Editor.TextChanged += changed;
			return host;
		}

		internal override void Apply(BarLink link)
		{
			ToolStripItem t = link.Item;
			t.Enabled = Enabled;
			t.Available = Visibility != BarItemVisibility.Never && link.Info.Visible;
			// Mono leaves the control of a host that is not available on the strip.
			((ToolStripControlHost)t).Control.Visible = t.Available;
			if (link.Separator != null) link.Separator.Available = t.Available;
			t.ToolTipText = SuperTip != null ? SuperTip.ToText() : Caption;
			if ((link.Info.UserDefines & BarLinkUserDefines.Width) != 0 && link.Info.Width > 0) _SetWidth(t, link.Info.Width);
		}

		/// <summary>The editor's minimum width is what keeps a hosted text box wide on Mono.</summary>
		static void _SetWidth(ToolStripItem host, int width)
		{
			host.Width = width;
			((ToolStripControlHost)host).Control.MinimumSize = new Size(width, 0);
		}

		void _Read()
		{
			if (_writing) return;
			object value;
			if (Editor is ComboBox) value = ((ComboBox)Editor).SelectedItem ?? (((ComboBox)Editor).DropDownStyle == ComboBoxStyle.DropDownList ? null : Editor.Text);
			else if (Editor is TrackBar) value = ((TrackBar)Editor).Value;
			else value = Editor.Text;
			if (Equals(value, _editValue)) return;
			_editValue = value;
			EditValueChanged?.Invoke(this, EventArgs.Empty);
		}

		void _Write(object value)
		{
			if (Editor == null) return;
			_writing = true;
			try
			{
				string text = Convert.ToString(value, CultureInfo.InvariantCulture);
				long number;
				if (Editor is ComboBox)
				{
					ComboBox cb = (ComboBox)Editor;
					if (value != null && cb.Items.Contains(value)) cb.SelectedItem = value;
					else if (cb.DropDownStyle == ComboBoxStyle.DropDownList) cb.SelectedIndex = -1;
					else cb.Text = text;
				}
				else if (Editor is TrackBar)
				{
					TrackBar tb = (TrackBar)Editor;
					if (long.TryParse(text, out number)) tb.Value = (int)Math.Max(tb.Minimum, Math.Min(tb.Maximum, number));
				}
				else if (Editor is ProgressBar)
				{
					ProgressBar pb = (ProgressBar)Editor;
					if (long.TryParse(text, out number)) pb.Value = (int)Math.Max(pb.Minimum, Math.Min(pb.Maximum, number));
				}
				else Editor.Text = text;
			}
			finally { _writing = false; }
		}
	}

	/// <summary>One menu bar, toolbar or status bar of a BarManager.</summary>
	public class Bar
	{
		bool _visible = true;
		string _text;

		public Bar() { LinksPersistInfo = new LinksInfo(); OptionsBar = new BarOptions(); }

		public string BarName { get; set; }
		public BarDockStyle DockStyle { get; set; }
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		/// <summary>
		/// CanDockStyle and FloatLocation are not read in this stub: a bar stays where it is built
		/// and cannot be dragged or floated, as it can in DevExpress.
		/// </summary>
		public BarCanDockStyle CanDockStyle { get; set; }
		public Point FloatLocation { get; set; }
		public LinksInfo LinksPersistInfo { get; private set; }
		public BarOptions OptionsBar { get; private set; }

		public string Text
		{
			get { return _text; }
			set { _text = value; if (Strip != null) Strip.Text = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (Strip == null) return;
				Strip.Visible = value;
				(Strip.Parent as BarDockControl)?.UpdateSize();
			}
		}

		internal ToolStrip Strip { get; set; }

		/// <summary>Adds a link to item at position index (out of range: at the end); a bar already
		/// built shows it at once. (DevExpress names the position by the link before it.)</summary>
		public void InsertItem(int index, BarItem item)
		{
			LinkPersistInfo info = new LinkPersistInfo(item);
			if (index < 0 || index > LinksPersistInfo.Count) index = LinksPersistInfo.Count;
			LinksPersistInfo.Insert(index, info);
			if (Strip == null) return;
			BarLink next = index + 1 < LinksPersistInfo.Count ? LinksPersistInfo[index + 1].Item.Links.Find(l => l.Info == LinksPersistInfo[index + 1]) : null;
			int at = next == null ? Strip.Items.Count : Strip.Items.IndexOf((ToolStripItem)next.Separator ?? next.Item);
			Strip.Items.Insert(at, item.AddLink(info, null, Strip is MenuStrip, Strip is StatusStrip).Item);
		}

		/// <summary>
		/// Of these options the stub reads only DrawSizeGrip, for the status bar; DevExpress
		/// applies the others as well, such as whole-row, multi-line and the drag border.
		/// </summary>
		public class BarOptions
		{
			public bool UseWholeRow { get; set; }
			public bool MultiLine { get; set; }
			public bool DrawDragBorder { get; set; }
			public bool DrawSizeGrip { get; set; }
			public bool DisableClose { get; set; }
			public bool AllowQuickCustomization { get; set; }
		}
	}

	/// <summary>Panel along one edge of the form that holds the bars docked there and takes their
	/// height (or width).</summary>
	public class BarDockControl : Panel
	{
		public BarDockControl() { Size = Size.Empty; }

		public BarManager Manager { get; set; }

		internal void UpdateSize()
		{
			bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
			int size = 0;
			foreach (Control c in Controls)
			{
				Bar bar = c.Tag as Bar;
				if (bar != null && bar.Visible) size += vertical ? c.Width : c.Height;
			}
			if (vertical) Width = size;
			else Height = size;
			// Mono may give an empty dock its old size back when the form first lays out: hide it.
			Visible = size > 0;
		}
	}

	public class PopupMenu : Component, ISupportInitialize
	{
		ContextMenuStrip _menu;

		public PopupMenu() { LinksPersistInfo = new LinksInfo(); }
		public PopupMenu(IContainer container) : this() { container?.Add(this); }

		public LinksInfo LinksPersistInfo { get; private set; }
		public BarManager Manager { get; set; }
		public string Name { get; set; }

		/// <summary>Shows the menu at a screen point.</summary>
		public void ShowPopup(Point point)
		{
			if (_menu == null)
			{
				_menu = new ContextMenuStrip();
				BarManager.Fill(_menu.Items, LinksPersistInfo, true, false);
			}
			_menu.Show(point);
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing && _menu != null) _menu.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>Builds the bars into strips when initialisation ends, runs the item shortcuts of its
	/// form, lets the user choose the shown toolbars (Customize), and saves and restores which bars
	/// are shown as XML.</summary>
	public class BarManager : Component, ISupportInitialize
	{
		const string LayoutRoot = "BarManagerLayout";
		Control _form;
		int _updating;

		public BarManager()
		{
			Bars = new BarCollection();
			DockControls = new Collection<BarDockControl>();
			Items = new BarItemCollection(this);
			RepositoryItems = new RepositoryItemCollection();
		}

		public BarManager(IContainer container) : this() { container?.Add(this); }

		public BarCollection Bars { get; private set; }
		public Collection<BarDockControl> DockControls { get; private set; }
		public BarItemCollection Items { get; private set; }
		public RepositoryItemCollection RepositoryItems { get; private set; }
		public Bar MainMenu { get; set; }
		public Bar StatusBar { get; set; }
		public int MaxItemId { get; set; }
		public object Images { get; set; }
		public object LargeImages { get; set; }
		public Docking.DockManager DockManager { get; set; }

		public Control Form
		{
			get { return _form; }
			set
			{
				if (_form is Form) ((Form)_form).KeyDown -= _Form_KeyDown;
				_form = value;
				Form form = value as Form;
				if (form != null)
				{
					form.KeyPreview = true;
					form.KeyDown += _Form_KeyDown;
				}
			}
		}

		/// <summary>The bar editor that has the focus, or null.</summary>
		public Control ActiveEditor
		{
			get
			{
				foreach (BarItem item in Items)
				{
					Control editor = (item as BarEditItem)?.Editor;
					if (editor != null && editor.ContainsFocus) return editor;
				}
				return null;
			}
		}

		public void BeginUpdate()
		{
			if (_updating++ == 0) _form?.SuspendLayout();
		}

		public void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0) _form?.ResumeLayout(true);
		}

		/// <summary>Lets the user choose which toolbars and status bars are shown.</summary>
		public void Customize()
		{
			// DevExpress opens its full customization window here; this stub only lists the bars
			// other than the main menu, each with a check box for shown or hidden.
			List<Bar> bars = Bars.Where(b => b != MainMenu).ToList();
			using (Form dialog = new Form())
			{
				dialog.Text = "Customize";
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.MinimizeBox = dialog.MaximizeBox = dialog.ShowInTaskbar = false;
				dialog.ClientSize = new Size(260, 200);
				CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
				foreach (Bar bar in bars) list.Items.Add(bar.Text ?? bar.BarName, bar.Visible);
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				dialog.Controls.Add(list);
				dialog.Controls.Add(ok);
				dialog.AcceptButton = ok;
				if (dialog.ShowDialog(_form?.FindForm()) != DialogResult.OK) return;
				for (int i = 0; i < bars.Count; i++) bars[i].Visible = list.GetItemChecked(i);
			}
		}

		public void SaveLayoutToXml(string xmlFile)
		{
			// Only each bar's name and visibility are written; the DevExpress layout also holds
			// links, positions and docking, none of which this stub saves or restores.
			XElement root = new XElement(LayoutRoot);
			foreach (Bar bar in Bars)
				root.Add(new XElement("Bar", new XAttribute("Name", bar.BarName ?? ""), new XAttribute("Visible", bar.Visible)));
			root.Save(xmlFile);
		}

		/// <summary>Throws when the file is missing or is not a layout this manager wrote.</summary>
		public void RestoreLayoutFromXml(string xmlFile)
		{
			XElement root = XElement.Load(xmlFile);
			if (root.Name != LayoutRoot) throw new InvalidDataException("Not a bar layout: " + xmlFile);
			foreach (XElement e in root.Elements("Bar"))
			{
				Bar bar = Bars.FirstOrDefault(b => (b.BarName ?? "") == (string)e.Attribute("Name"));
				if (bar != null) bar.Visible = (bool)e.Attribute("Visible");
			}
		}

		void ISupportInitialize.BeginInit() { }

		void ISupportInitialize.EndInit()
		{
			foreach (Bar bar in Bars.OrderBy(b => b.DockRow).ThenBy(b => b.DockCol))
				_Build(bar);
			foreach (BarDockControl dock in DockControls) dock.UpdateSize();
		}

		void _Build(Bar bar)
		{
			if (bar.Strip != null) return;
			ToolStrip strip = bar == MainMenu ? new MenuStrip()
				: bar == StatusBar ? new StatusStrip { SizingGrip = bar.OptionsBar.DrawSizeGrip }
				: new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
			strip.Text = bar.Text;
			strip.Tag = bar;
			strip.Dock = DockStyle.Top;
			Fill(strip.Items, bar.LinksPersistInfo, strip is MenuStrip, strip is StatusStrip);
			bar.Strip = strip;

			DockStyle side = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left
				: bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
			BarDockControl dock = DockControls.FirstOrDefault(d => d.Dock == side);
			Control host = (Control)dock ?? _form;
			if (host == null) return;
			if (dock == null) strip.Dock = side;
			host.Controls.Add(strip);
			host.Controls.SetChildIndex(strip, 0);
			strip.Visible = bar.Visible;
			if (strip is MenuStrip && _form is Form) ((Form)_form).MainMenuStrip = (MenuStrip)strip;
			if (dock != null)
			{
				strip.SizeChanged += (s, e) => dock.UpdateSize();
				dock.UpdateSize();
			}
		}

		/// <summary>Adds a strip item for every link, with a separator before each group.</summary>
		internal static void Fill(ToolStripItemCollection target, LinksInfo links, bool inMenu, bool onStatusBar)
		{
			foreach (LinkPersistInfo info in links)
			{
				if (info.Item == null) continue;
				ToolStripSeparator separator = null;
				if (info.BeginGroup && target.Count > 0)
				{
					separator = new ToolStripSeparator();
					target.Add(separator);
				}
				target.Add(info.Item.AddLink(info, separator, inMenu, onStatusBar).Item);
			}
		}

		void _Form_KeyDown(object sender, KeyEventArgs e)
		{
			foreach (BarItem item in Items)
			{
				if (item.ItemShortcut == null || item.ItemShortcut.Key != e.KeyData) continue;
				if (!item.Enabled || item.Visibility == BarItemVisibility.Never) continue;
				e.Handled = e.SuppressKeyPress = true;
				item.PerformClick();
				return;
			}
		}

		public class BarCollection : Collection<Bar>
		{
			public void AddRange(Bar[] bars) { foreach (Bar b in bars) Add(b); }
		}

		public class BarItemCollection : Collection<BarItem>
		{
			readonly BarManager _manager;

			internal BarItemCollection(BarManager manager) { _manager = manager; }

			public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }

			protected override void InsertItem(int index, BarItem item)
			{
				item.Manager = _manager;
				base.InsertItem(index, item);
			}
		}
	}
}
