// Stand-in for DevExpress: DevExpress.XtraBars.Docking. A DockPanel is a Panel docked to an edge of
// the form, with a caption bar whose close button hides it and a grip on its inner edge that
// resizes it. A panel holding other DockPanels shows one at a time, with a tab per shown panel.
// Visibility hides and shows a panel; the DockManager reports every change in VisibilityChanged
// and saves and restores the panels' visibility, size and active tab as XML.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DevExpress.XtraBars.Docking
{
	public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
	/// <summary>
	/// DevExpress also has AutoHide; this stub has no auto-hidden panels.
	/// </summary>
	public enum DockVisibility { Visible, Hidden }

	public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);

	/// <summary>
	/// Empty in this stub; the DevExpress arguments carry the panel and its visibility.
	/// </summary>
	public class VisibilityChangedEventArgs : EventArgs { }

	public class DockPanelEventArgs : EventArgs
	{
		/// <summary>
		/// Never set in this stub, so Panel is always null; DevExpress passes the panel concerned.
		/// </summary>
		public DockPanel Panel { get; private set; }
	}

	/// <summary>The area of a DockPanel that holds its content.</summary>
	public class ControlContainer : Panel { }

	public class DockPanel : Panel
	{
		const int GripSize = 4;
		readonly Panel _caption = new Panel { Dock = DockStyle.Top, Height = 20 };
		readonly Label _captionText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
		readonly Label _close = new Label { Dock = DockStyle.Right, Width = 18, Text = "X", TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand };
		readonly Control _grip = new Control();
		readonly ToolStrip _tabs = new ToolStrip { Dock = DockStyle.Bottom, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
		readonly List<DockPanel> _children = new List<DockPanel>();
		DockVisibility _visibility = DockVisibility.Visible;
		DockingStyle _dock;
		DockPanel _activeChild;
		Point _dragStart;
		Size _dragSize;

		public DockPanel()
		{
			ImageOptions = new DockPanelImageOptions();
			_close.Click += (s, e) => Visibility = DockVisibility.Hidden;
			_caption.Controls.Add(_captionText);
			_caption.Controls.Add(_close);
			_grip.Visible = false;
			_grip.MouseDown += (s, e) => { _dragStart = Control.MousePosition; _dragSize = Size; _grip.Capture = true; };
			_grip.MouseMove += (s, e) => _Resize();
			_grip.MouseUp += (s, e) => _grip.Capture = false;
			Controls.Add(_caption);
			Controls.Add(_tabs);
			Controls.Add(_grip);
		}

		public DockPanelImageOptions ImageOptions { get; private set; }
		public Guid ID { get; set; }
		public Size OriginalSize { get; set; }
		public bool FloatVertical { get; set; }
		/// <summary>
		/// OriginalSize, FloatVertical and Tabbed are not read in this stub; a holder shows one
		/// child at a time whatever Tabbed is, whereas DevExpress lays the children out side by
		/// side when Tabbed is false.
		/// </summary>
		public bool Tabbed { get; set; }

		public new DockingStyle Dock
		{
			get { return _dock; }
			set
			{
				_dock = value;
				// Float gives DockStyle.None in this stub, so the panel stays inside its parent;
				// DevExpress moves a floating panel into its own window.
				base.Dock = value == DockingStyle.Left ? DockStyle.Left : value == DockingStyle.Right ? DockStyle.Right
					: value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom
					: value == DockingStyle.Fill ? DockStyle.Fill : DockStyle.None;
				_grip.Visible = value != DockingStyle.Fill && value != DockingStyle.Float;
				bool vertical = value == DockingStyle.Left || value == DockingStyle.Right;
				_grip.Dock = value == DockingStyle.Left ? DockStyle.Right : value == DockingStyle.Right ? DockStyle.Left : value == DockingStyle.Top ? DockStyle.Bottom : DockStyle.Top;
				_grip.Cursor = vertical ? Cursors.VSplit : Cursors.HSplit;
				_grip.Width = _grip.Height = GripSize;
			}
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				_captionText.Text = value;
				(Parent as DockPanel)?._RefreshTabs();
			}
		}

		/// <summary>Hidden takes the panel (and its tab) off the form; Visible brings it back.</summary>
		public DockVisibility Visibility
		{
			get { return _visibility; }
			set
			{
				if (_visibility == value) return;
				_visibility = value;
				DockPanel container = Parent as DockPanel;
				if (container != null && container._children.Contains(this)) container._RefreshTabs();
				else _RefreshTabs();
				_Owner?.OnVisibilityChanged();
			}
		}

		/// <summary>In a panel holding others: the one shown.</summary>
		public DockPanel ActiveChild
		{
			get { return _activeChild; }
			set { _activeChild = value; _RefreshTabs(); }
		}

		internal DockManager Manager;

		DockManager _Owner { get { return Manager ?? (Parent as DockPanel)?._Owner; } }

		internal IEnumerable<DockPanel> Children { get { return _children; } }

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			DockPanel child = e.Control as DockPanel;
			if (child != null)
			{
				_children.Add(child);
				child.Dock = DockingStyle.Fill;
				_caption.Visible = false;
				_RefreshTabs();
			}
			else if (e.Control is ControlContainer)
			{
				e.Control.Dock = DockStyle.Fill;
				e.Control.BringToFront();
			}
		}

		/// <summary>Shows the active child (or the first shown one) with one tab per shown child, and
		/// hides a holder whose children are all hidden.</summary>
		internal void _RefreshTabs()
		{
			bool shown = _visibility != DockVisibility.Hidden;
			if (_children.Count > 0)
			{
				List<DockPanel> visible = _children.Where(c => c._visibility != DockVisibility.Hidden).ToList();
				if (_activeChild == null || !visible.Contains(_activeChild)) _activeChild = visible.FirstOrDefault() ?? _activeChild;
				_tabs.Items.Clear();
				foreach (DockPanel child in visible)
				{
					DockPanel current = child;
					ToolStripButton tab = new ToolStripButton(child.Text) { Checked = child == _activeChild };
					tab.Click += (s, e) => ActiveChild = current;
					_tabs.Items.Add(tab);
				}
				_tabs.Visible = visible.Count > 1;
				foreach (DockPanel child in _children)
				{
					child.Visible = child == _activeChild && child._visibility != DockVisibility.Hidden;
					if (child.Visible) child.BringToFront();
				}
				shown = shown && visible.Count > 0;
			}
			Visible = shown;
		}

		void _Resize()
		{
			if (!_grip.Capture) return;
			Point now = Control.MousePosition;
			int dx = now.X - _dragStart.X, dy = now.Y - _dragStart.Y;
			if (_dock == DockingStyle.Left) Width = Math.Max(GripSize * 4, _dragSize.Width + dx);
			else if (_dock == DockingStyle.Right) Width = Math.Max(GripSize * 4, _dragSize.Width - dx);
			else if (_dock == DockingStyle.Top) Height = Math.Max(GripSize * 4, _dragSize.Height + dy);
			else if (_dock == DockingStyle.Bottom) Height = Math.Max(GripSize * 4, _dragSize.Height - dy);
		}

		public class DockPanelImageOptions
		{
			public int ImageIndex { get; set; }
		}
	}

	public class DockManager : Component, ISupportInitialize
	{
		const string LayoutRoot = "DockManagerLayout";
		Control _form;
		DockPanel _activePanel;
		int _updating;

		public DockManager() { RootPanels = new RootPanelCollection(this); TopZIndexControls = new StringCollection(); }
		public DockManager(IContainer container) : this() { container?.Add(this); }

		public Control Form { get { return _form; } set { _form = value; } }
		public object MenuManager { get; set; }
		public object Images { get; set; }
		public RootPanelCollection RootPanels { get; private set; }
		public StringCollection TopZIndexControls { get; private set; }

		public event VisibilityChangedEventHandler VisibilityChanged;

		/// <summary>Brings a panel forward: a panel in a tabbed holder becomes its shown tab.</summary>
		public DockPanel ActivePanel
		{
			get { return _activePanel; }
			set
			{
				_activePanel = value;
				if (value == null) return;
				DockPanel holder = value.Parent as DockPanel;
				if (holder != null) holder.ActiveChild = value;
				value.Focus();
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

		public void SaveLayoutToXml(string xmlFile)
		{
			// Only visibility, size and active tab are saved; a DevExpress layout also records
			// docking, floating position and how the panels are nested.
			XElement root = new XElement(LayoutRoot);
			foreach (DockPanel panel in _AllPanels())
				root.Add(new XElement("Panel", new XAttribute("ID", panel.ID), new XAttribute("Visibility", panel.Visibility),
					new XAttribute("Width", panel.Width), new XAttribute("Height", panel.Height),
					new XAttribute("ActiveChild", panel.ActiveChild != null ? panel.ActiveChild.ID.ToString() : "")));
			root.Save(xmlFile);
		}

		/// <summary>Throws when the file is missing or is not a layout this manager wrote.</summary>
		public void RestoreLayoutFromXml(string xmlFile)
		{
			XElement root = XElement.Load(xmlFile);
			if (root.Name != LayoutRoot) throw new InvalidDataException("Not a dock layout: " + xmlFile);
			List<DockPanel> panels = _AllPanels().ToList();
			foreach (XElement e in root.Elements("Panel"))
			{
				DockPanel panel = panels.FirstOrDefault(p => p.ID.ToString() == (string)e.Attribute("ID"));
				if (panel == null) continue;
				panel.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), (string)e.Attribute("Visibility"));
				if (panel.Dock == DockingStyle.Left || panel.Dock == DockingStyle.Right) panel.Width = (int)e.Attribute("Width");
				if (panel.Dock == DockingStyle.Top || panel.Dock == DockingStyle.Bottom) panel.Height = (int)e.Attribute("Height");
				DockPanel active = panels.FirstOrDefault(p => p.ID.ToString() == (string)e.Attribute("ActiveChild"));
				if (active != null && active.Parent == panel) panel.ActiveChild = active;
			}
		}

		internal void OnVisibilityChanged()
		{
			VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs());
		}

		IEnumerable<DockPanel> _AllPanels()
		{
			Stack<DockPanel> stack = new Stack<DockPanel>(RootPanels.Reverse());
			while (stack.Count > 0)
			{
				DockPanel panel = stack.Pop();
				yield return panel;
				foreach (DockPanel child in panel.Children.Reverse()) stack.Push(child);
			}
		}

		void ISupportInitialize.BeginInit() { }

		/// <summary>The panels come up at the end of the form's initialisation: that is reported once.</summary>
		void ISupportInitialize.EndInit() { OnVisibilityChanged(); }

		public class RootPanelCollection : Collection<DockPanel>
		{
			readonly DockManager _manager;

			internal RootPanelCollection(DockManager manager) { _manager = manager; }

			public void AddRange(DockPanel[] panels) { foreach (DockPanel p in panels) Add(p); }

			protected override void InsertItem(int index, DockPanel item)
			{
				item.Manager = _manager;
				base.InsertItem(index, item);
			}
		}
	}
}
