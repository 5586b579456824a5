// Stand-in for DevExpress: DevExpress.XtraGrid (with .Columns and .Views). A GridControl is a
// DataGridView over the DataSource (a DataTable is shown through a DataView of its own, so sorting
// by a column header stays in the grid). Its GridView is the object the code talks to: columns
// (taken from the data source when none are defined), row handles (the rows as shown), the focused
// and selected rows, cell values, unbound columns whose values come from CustomUnboundColumnData,
// hit info, the row popup-menu event, and the column layout saved and restored as XML.
// ShowGroupPanel and ShowAutoFilterRow show bars over the grid: a column to group by (the rows are
// sorted by it and each of its values is shown once) and a text that keeps the rows whose text
// columns contain it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
	public class GridControl : DataGridView, ISupportInitialize
	{
		/// <summary>Handle of "no row".</summary>
		public const int InvalidRowHandle = int.MinValue;
		object _dataSource;
		BaseView _mainView;
		KeyEventArgs _lastKey;

		public GridControl()
		{
			AutoGenerateColumns = false;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			AllowUserToOrderColumns = true;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			MultiSelect = false;
			ReadOnly = true;
			RowHeadersVisible = false;
			BackgroundColor = SystemColors.Window;
			RepositoryItems = new RepositoryItemCollection();
			ViewCollection = new ViewCollectionItems();
		}

		public BaseView MainView
		{
			get { return _mainView; }
			set { _mainView = value; if (value != null) value.GridControl = this; }
		}

		/// <summary>The rows shown: a DataTable, DataView or list.</summary>
		public new object DataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				(_mainView as GridView)?.Bind();
			}
		}

		public RepositoryItemCollection RepositoryItems { get; private set; }
		public ViewCollectionItems ViewCollection { get; private set; }

		/// <summary>Raised for a key before the grid handles it; Handled stops the grid's handling.</summary>
		public event KeyEventHandler ProcessGridKey;

		/// <summary>Repaints the grid once the caller is done (a later change of a column format shows too).</summary>
		public void RefreshDataSource()
		{
			Invalidate();
		}

		internal void SetList(object list) { base.DataSource = list; }

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (!_RaiseGridKey(e)) base.OnKeyDown(e);
		}

		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			return _RaiseGridKey(e) || base.ProcessDataGridViewKey(e);
		}

		/// <summary>Raises ProcessGridKey once per key event, whichever path sees it first.</summary>
		bool _RaiseGridKey(KeyEventArgs e)
		{
			if (!ReferenceEquals(e, _lastKey))
			{
				_lastKey = e;
				ProcessGridKey?.Invoke(this, e);
			}
			return e.Handled;
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public class ViewCollectionItems : Collection<BaseView>
		{
			public void AddRange(BaseView[] views) { foreach (BaseView v in views) Add(v); }
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	/// <summary>A column of a GridView. It has a DataGridView column while its view is bound;
	/// settings made before that are applied when it gets one.</summary>
	public class GridColumn
	{
		string _caption;
		int _width = 75, _minWidth = 20, _visibleIndex = -1;
		bool _visible, _move;
		RepositoryItem _columnEdit;
		UnboundColumnType _unboundType;

		public GridColumn()
		{
			DisplayFormat = new FormatInfo();
			OptionsColumn = new OptionsColumnSettings(this);
			OptionsFilter = new OptionsFilterSettings();
		}

		public string FieldName { get; set; }
		public FormatInfo DisplayFormat { get; private set; }
		public OptionsColumnSettings OptionsColumn { get; private set; }
		public OptionsFilterSettings OptionsFilter { get; private set; }
		/// <summary>
		/// MaxWidth is stored but never applied to the DataGridView column in this stub, unlike
		/// DevExpress, which keeps the column from being widened past it.
		/// </summary>
		public int MaxWidth { get; set; }

		/// <summary>Without a caption of its own the field name is shown split into words ("DeliveryTime" -> "Delivery Time").</summary>
		public string Caption { get { return _caption ?? System.Text.RegularExpressions.Regex.Replace(FieldName ?? "", "(?<=[a-z])(?=[A-Z])", " "); } set { _caption = value; Apply(); } }
		public int Width { get { return GridCell != null ? GridCell.Width : _width; } set { _width = value; Apply(); } }
		public int MinWidth { get { return _minWidth; } set { _minWidth = value; Apply(); } }
		/// <summary>
		/// ColumnEdit only decides here whether the cell is a check box (for a
		/// RepositoryItemCheckEdit); any other repository item edits nothing in this stub, unlike
		/// DevExpress, where it becomes the column's in-place editor.
		/// </summary>
		public RepositoryItem ColumnEdit { get { return _columnEdit; } set { _columnEdit = value; Apply(); } }
		public UnboundColumnType UnboundType { get { return _unboundType; } set { _unboundType = value; Apply(); } }

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_move = value && !_visible;
				_visible = value;
				if (!value) _visibleIndex = -1;
				else if (_visibleIndex < 0) _visibleIndex = View != null ? View.Columns.Count(c => c._visible) - 1 : 0;
				Apply();
			}
		}

		/// <summary>Position among the shown columns; a negative value hides the column.</summary>
		public int VisibleIndex
		{
			get { return _visible && GridCell != null ? GridCell.DisplayIndex : _visibleIndex; }
			set { _visibleIndex = value; _visible = _move = value >= 0; Apply(); }
		}

		internal GridView View { get; set; }
		internal DataGridViewColumn GridCell { get; set; }

		internal bool IsCheck
		{
			get { return _unboundType == UnboundColumnType.Boolean || _columnEdit is RepositoryItemCheckEdit || View?.FieldType(FieldName) == typeof(bool); }
		}

		/// <summary>Pushes the settings to the DataGridView column, replacing it when the kind of cell
		/// (check box or text) has changed.</summary>
		internal void Apply()
		{
			if (View == null || View.Grid == null) return;
			DataGridView grid = View.Grid;
			if (GridCell == null || (GridCell is DataGridViewCheckBoxColumn) != IsCheck)
			{
				DataGridViewColumn cell = IsCheck ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
				cell.Tag = this;
				if (View.IsBound(FieldName)) cell.DataPropertyName = FieldName;
				cell.Name = FieldName;
				if (GridCell != null && GridCell.DataGridView == grid)
				{
					int index = GridCell.Index;
					grid.Columns.RemoveAt(index);
					grid.Columns.Insert(index, cell);
				}
				else grid.Columns.Add(cell);
				GridCell = cell;
			}
			GridCell.HeaderText = OptionsColumn.ShowCaption ? Caption : "";
			GridCell.MinimumWidth = Math.Max(2, _minWidth);
			GridCell.Width = Math.Max(GridCell.MinimumWidth, _width);
			GridCell.Resizable = OptionsColumn.AllowSize && !OptionsColumn.FixedWidth ? DataGridViewTriState.True : DataGridViewTriState.False;
			GridCell.SortMode = OptionsColumn.AllowSort != DefaultBoolean.False && GridCell.DataPropertyName.Length > 0 ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
			GridCell.ReadOnly = OptionsColumn.ReadOnly || !OptionsColumn.AllowEdit;
			GridCell.Visible = _visible;
			if (_visible && _move) { _move = false; View.MoveColumn(GridCell, _visibleIndex); }
		}

		public class OptionsColumnSettings
		{
			readonly GridColumn _column;
			bool _allowSize = true, _showCaption = true, _allowEdit = true, _readOnly, _fixedWidth;
			DefaultBoolean _allowSort = DefaultBoolean.Default;

			internal OptionsColumnSettings(GridColumn column) { _column = column; }

			public bool AllowEdit { get { return _allowEdit; } set { _allowEdit = value; _column.Apply(); } }
			/// <summary>
			/// AllowMove is not read by this stub, and the GridControl lets the user drag every
			/// column, unlike DevExpress, where false keeps the column from being moved.
			/// </summary>
			public bool AllowMove { get; set; }
			public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; _column.Apply(); } }
			public DefaultBoolean AllowGroup { get; set; }
			public bool AllowSize { get { return _allowSize; } set { _allowSize = value; _column.Apply(); } }
			public DefaultBoolean AllowSort { get { return _allowSort; } set { _allowSort = value; _column.Apply(); } }
			public bool ShowCaption { get { return _showCaption; } set { _showCaption = value; _column.Apply(); } }
			public bool FixedWidth { get { return _fixedWidth; } set { _fixedWidth = value; _column.Apply(); } }
		}

		public class OptionsFilterSettings
		{
			/// <summary>
			/// AllowFilter is not read by this stub, and the filter bar searches every shown text
			/// column, unlike DevExpress, where false takes the column out of filtering.
			/// </summary>
			public bool AllowFilter { get; set; }
		}
	}

	public class GridColumnCollection : Collection<GridColumn>
	{
		readonly GridView _view;

		internal GridColumnCollection(GridView view) { _view = view; }

		/// <summary>The column of a field, or null.</summary>
		public GridColumn ColumnByFieldName(string fieldName)
		{
			return this.FirstOrDefault(c => c.FieldName == fieldName);
		}

		/// <summary>Adds a shown column; a field missing from the data source makes it unbound.</summary>
		public GridColumn AddVisible(string fieldName, string caption)
		{
			GridColumn column = new GridColumn { FieldName = fieldName, Caption = caption };
			Add(column);
			column.VisibleIndex = Count - 1;
			return column;
		}

		protected override void InsertItem(int index, GridColumn item)
		{
			base.InsertItem(index, item);
			item.View = _view;
			item.Apply();
		}
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	public enum ShowButtonModeEnum { Default, ShowForFocusedCell }

	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
	public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
	public delegate void RowCellAlignmentEventHandler(object sender, RowCellAlignmentEventArgs e);
	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

	public class FocusedRowChangedEventArgs : EventArgs { }

	/// <summary>Asks for (IsGetData) or hands over the value of an unbound column in one data row.</summary>
	public class CustomColumnDataEventArgs : EventArgs
	{
		internal CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, bool isGetData, object value)
		{
			Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; IsGetData = isGetData; Value = value;
		}

		public GridColumn Column { get; private set; }
		public int ListSourceRowIndex { get; private set; }
		public object Row { get; private set; }
		public bool IsGetData { get; private set; }
		public object Value { get; set; }
	}

	public class RowCellAlignmentEventArgs : EventArgs
	{
		internal RowCellAlignmentEventArgs(GridColumn column) { Column = column; }

		public GridColumn Column { get; private set; }
		public HorzAlignment HorzAlignment { get; set; }
	}

	/// <summary>Lets a handler paint a cell; with Handled set the grid paints nothing more.
	/// DefaultDraw paints the cell the usual way first.</summary>
	public class RowCellCustomDrawEventArgs : EventArgs
	{
		readonly DataGridViewCellPaintingEventArgs _e;

		internal RowCellCustomDrawEventArgs(DataGridViewCellPaintingEventArgs e, GridColumn column)
		{
			_e = e;
			Column = column;
		}

		public Graphics Graphics { get { return _e.Graphics; } }
		public Rectangle Bounds { get { return _e.CellBounds; } }
		public int RowHandle { get { return _e.RowIndex; } }
		public GridColumn Column { get; private set; }
		public bool Handled { get; set; }

		public void DefaultDraw() { _e.Paint(_e.ClipBounds, DataGridViewPaintParts.All); }
	}

	public class BaseView : Component, ISupportInitialize
	{
		GridControl _grid;

		public string Name { get; set; }

		public GridControl GridControl
		{
			get { return _grid; }
			set
			{
				if (_grid == value) return;
				_grid = value;
				if (value != null) OnGridControl(value);
			}
		}

		internal virtual void OnGridControl(GridControl grid) { }

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum GridMenuType { User, Column, Row }
	public enum DrawFocusRectStyle { None, RowFocus }

	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class PopupMenuShowingEventArgs : EventArgs
	{
		internal PopupMenuShowingEventArgs(GridMenuType menuType, Point point) { MenuType = menuType; Point = point; }

		public GridMenuType MenuType { get; private set; }
		/// <summary>Where the menu was asked for, in grid coordinates.</summary>
		public Point Point { get; private set; }
	}

	public class GridView : BaseView
	{
		const string LayoutRoot = "GridViewLayout";
		DataTable _table;
		IList _list;
		PropertyDescriptorCollection _fields;
		int _focusedRow = GridControl.InvalidRowHandle;
		int _updating;
		Panel _groupPanel, _filterRow;
		ComboBox _groupBy;
		TextBox _filter;
		GridColumn _groupColumn;

		public GridView()
		{
			Columns = new GridColumnCollection(this);
			OptionsView = new ViewSettings(this);
			OptionsSelection = new SelectionSettings(this);
			OptionsBehavior = new BehaviorSettings(this);
			OptionsDetail = new DetailSettings();
			OptionsNavigation = new NavigationSettings();
		}

		public GridColumnCollection Columns { get; private set; }
		public ViewSettings OptionsView { get; private set; }
		public SelectionSettings OptionsSelection { get; private set; }
		public BehaviorSettings OptionsBehavior { get; private set; }
		public DetailSettings OptionsDetail { get; private set; }
		public NavigationSettings OptionsNavigation { get; private set; }
		/// <summary>
		/// FocusRectStyle is not read by this stub, and DataGridView draws its own focus, unlike
		/// DevExpress, where RowFocus draws a rectangle around the focused row.
		/// </summary>
		public DrawFocusRectStyle FocusRectStyle { get; set; }

		public event EventHandler Click;
		public event EventHandler DoubleClick;
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event PopupMenuShowingEventHandler PopupMenuShowing;
		public event CustomColumnDataEventHandler CustomUnboundColumnData;
		public event RowCellAlignmentEventHandler RowCellDefaultAlignment;
		public event RowCellCustomDrawEventHandler CustomDrawCell;

		internal GridControl Grid { get { return GridControl; } }

		/// <summary>The focused row, or GridControl.InvalidRowHandle.</summary>
		public int FocusedRowHandle
		{
			get { return Grid?.CurrentCell != null ? Grid.CurrentCell.RowIndex : GridControl.InvalidRowHandle; }
			set
			{
				if (!_IsRow(value)) return;
				DataGridViewColumn first = Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
				if (first != null) Grid.CurrentCell = Grid.Rows[value].Cells[first.Index];
			}
		}

		public int[] GetSelectedRows()
		{
			if (Grid == null) return new int[0];
			return Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
		}

		public void SelectAll() { if (Grid != null && Grid.MultiSelect) Grid.SelectAll(); }
		public void ClearSelection() { Grid?.ClearSelection(); }
		public void SelectRow(int rowHandle) { if (_IsRow(rowHandle)) Grid.Rows[rowHandle].Selected = true; }

		public object GetRowCellValue(int rowHandle, string fieldName)
		{
			return _IsRow(rowHandle) ? _Value(Grid.Rows[rowHandle].DataBoundItem, fieldName) : null;
		}

		public object GetRowCellValue(int rowHandle, GridColumn column)
		{
			return column == null ? null : GetRowCellValue(rowHandle, column.FieldName);
		}

		/// <summary>Value by index in the data source, whatever the sorting.</summary>
		public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName)
		{
			if (_table != null)
			{
				if (listSourceRowIndex < 0 || listSourceRowIndex >= _table.Rows.Count) return null;
				DataRow row = _table.Rows[listSourceRowIndex];
				return _list.Cast<DataRowView>().FirstOrDefault(v => v.Row == row) is DataRowView view ? _Value(view, fieldName)
					: _table.Columns.Contains(fieldName) ? row[fieldName] : null;
			}
			return _list != null && listSourceRowIndex >= 0 && listSourceRowIndex < _list.Count ? _Value(_list[listSourceRowIndex], fieldName) : null;
		}

		public void SetRowCellValue(int rowHandle, GridColumn column, object value)
		{
			if (column == null || !_IsRow(rowHandle)) return;
			object item = Grid.Rows[rowHandle].DataBoundItem;
			if (!IsBound(column.FieldName)) _Unbound(column, item, false, value);
			else _fields[column.FieldName].SetValue(item, value);
			InvalidateRowCell(rowHandle, column);
		}

		public void InvalidateRowCell(int rowHandle, GridColumn column)
		{
			if (column?.GridCell != null && column.GridCell.DataGridView == Grid && _IsRow(rowHandle))
				Grid.InvalidateCell(column.GridCell.Index, rowHandle);
		}

		/// <summary>
		/// The counter does not stop the grid from repainting while it is above zero in this stub,
		/// unlike DevExpress, whose BeginUpdate holds the view's updates until the matching
		/// EndUpdate; here EndUpdate only repaints once when the count falls back to zero.
		/// </summary>
		public void BeginUpdate() { _updating++; }

		public void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0) Grid?.Invalidate();
		}

		public GridHitInfo CalcHitInfo(Point pt)
		{
			GridHitInfo info = new GridHitInfo();
			if (Grid == null) return info;
			DataGridView.HitTestInfo hit = Grid.HitTest(pt.X, pt.Y);
			if (hit.ColumnIndex >= 0) info.Column = Grid.Columns[hit.ColumnIndex].Tag as GridColumn;
			if (hit.Type == DataGridViewHitTestType.Cell) { info.RowHandle = hit.RowIndex; info.HitTest = GridHitTest.RowCell; }
			else if (hit.Type == DataGridViewHitTestType.RowHeader) { info.RowHandle = hit.RowIndex; info.HitTest = GridHitTest.RowIndicator; }
			else if (hit.Type == DataGridViewHitTestType.ColumnHeader) info.HitTest = GridHitTest.Column;
			else if (Grid.ClientRectangle.Contains(pt)) info.HitTest = GridHitTest.EmptyRow;
			return info;
		}

		/// <summary>Writes the columns' order, width and visibility and the sorting.</summary>
		public void SaveLayoutToXml(string xmlFile)
		{
			// The file uses this stub's own format under the root GridViewLayout and keeps only
			// the columns and the sort, unlike DevExpress, which saves the view's other settings
			// too in a format of its own. A layout written by DevExpress is therefore refused by
			// RestoreLayoutFromXml.
			XElement root = new XElement(LayoutRoot);
			foreach (GridColumn c in Columns)
				root.Add(new XElement("Column", new XAttribute("FieldName", c.FieldName ?? ""), new XAttribute("Visible", c.Visible),
					new XAttribute("VisibleIndex", c.VisibleIndex), new XAttribute("Width", c.Width)));
			if (Grid?.SortedColumn != null && Grid.SortOrder != SortOrder.None)
				root.Add(new XElement("Sort", new XAttribute("FieldName", Grid.SortedColumn.Name), new XAttribute("Descending", Grid.SortOrder == SortOrder.Descending)));
			root.Save(xmlFile);
		}

		/// <summary>Throws when the file is missing or is not a layout this view wrote.</summary>
		public void RestoreLayoutFromXml(string xmlFile)
		{
			XElement root = XElement.Load(xmlFile);
			if (root.Name != LayoutRoot) throw new InvalidDataException("Not a grid layout: " + xmlFile);
			foreach (XElement e in root.Elements("Column").OrderBy(e => (int)e.Attribute("VisibleIndex")))
			{
				GridColumn c = Columns.ColumnByFieldName((string)e.Attribute("FieldName"));
				if (c == null) continue;
				c.Width = (int)e.Attribute("Width");
				if ((bool)e.Attribute("Visible")) c.VisibleIndex = (int)e.Attribute("VisibleIndex");
				else c.Visible = false;
			}
			XElement sort = root.Element("Sort");
			GridColumn sorted = sort != null ? Columns.ColumnByFieldName((string)sort.Attribute("FieldName")) : null;
			if (sorted?.GridCell != null && sorted.GridCell.SortMode != DataGridViewColumnSortMode.NotSortable)
			{
				ListSortDirection direction = (bool)sort.Attribute("Descending") ? ListSortDirection.Descending : ListSortDirection.Ascending;
				Grid.Sort(sorted.GridCell, direction);
				// Mono leaves the data unsorted while the grid has no rows: sort the list itself too.
				if (_list is IBindingList list && list.SupportsSorting) list.ApplySort(_fields[sorted.FieldName], direction);
				sorted.GridCell.HeaderCell.SortGlyphDirection = direction == ListSortDirection.Descending ? SortOrder.Descending : SortOrder.Ascending;
			}
		}

		/// <summary>Puts a shown column at index among the shown ones (the others move up), the hidden
		/// ones last. The grid's columns are added again in that order: Mono's DisplayIndex setter
		/// misplaces a column that passes another.</summary>
		internal void MoveColumn(DataGridViewColumn cell, int index)
		{
			List<DataGridViewColumn> order = Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c != cell).OrderBy(c => c.DisplayIndex).ToList();
			order.Insert(Math.Min(index, order.Count), cell);
			order.AddRange(Grid.Columns.Cast<DataGridViewColumn>().Where(c => !order.Contains(c)).OrderBy(c => c.DisplayIndex));
			if (order.SequenceEqual(Grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex))) return;
			Grid.Columns.Clear();
			Grid.Columns.AddRange(order.ToArray());
		}

		internal bool IsBound(string fieldName) { return fieldName != null && _fields?.Find(fieldName, false) != null; }

		internal Type FieldType(string fieldName) { return fieldName != null ? _fields?.Find(fieldName, false)?.PropertyType : null; }

		/// <summary>Shows GridControl.DataSource; with no columns defined, one per field.</summary>
		internal void Bind()
		{
			object source = Grid?.DataSource;
			_table = source as DataTable;
			_list = _table != null ? new DataView(_table) : source is IListSource ? ((IListSource)source).GetList() : source as IList;
			_fields = _list != null ? ListBindingHelper.GetListItemProperties(_list) : null;
			Grid.Columns.Clear();
			foreach (GridColumn c in Columns) c.GridCell = null;
			if (Columns.Count == 0 && _fields != null)
				foreach (PropertyDescriptor pd in _fields)
					Columns.AddVisible(pd.Name, pd.DisplayName);
			else
				foreach (GridColumn c in Columns) c.Apply();
			Grid.SetList(_list);
			_ApplyFilter();
		}

		/// <summary>Shows or hides the group panel and the auto filter row: bars docked over the grid in its parent.</summary>
		internal void ShowBars()
		{
			if (Grid?.Parent == null) return;
			if (_groupPanel == null && OptionsView.ShowGroupPanel)
			{
				_groupBy = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Left, Width = 200 };
				_groupBy.Enter += (s, e) =>
				{
					_groupBy.Items.Clear();
					_groupBy.Items.Add("");
					foreach (GridColumn c in Columns.Where(c => c.Visible && IsBound(c.FieldName) && c.OptionsColumn.AllowGroup != DefaultBoolean.False))
						_groupBy.Items.Add(c.Caption);
				};
				_groupBy.SelectedIndexChanged += (s, e) => _GroupBy(Columns.FirstOrDefault(c => c.Visible && c.Caption == _groupBy.Text));
				_groupPanel = _Bar("Group by:", _groupBy);
			}
			if (_filterRow == null && OptionsView.ShowAutoFilterRow)
			{
				_filter = new TextBox { Dock = DockStyle.Fill };
				_filter.TextChanged += (s, e) => _ApplyFilter();
				_filterRow = _Bar("Filter:", _filter);
			}
			if (_groupPanel != null) _groupPanel.Visible = OptionsView.ShowGroupPanel;
			if (_filterRow != null) _filterRow.Visible = OptionsView.ShowAutoFilterRow;
			if (!OptionsView.ShowGroupPanel) _GroupBy(null);
			if (!OptionsView.ShowAutoFilterRow && _filter != null) _filter.Text = "";
		}

		Panel _Bar(string caption, Control editor)
		{
			Panel bar = new Panel { Dock = DockStyle.Top, Height = editor.PreferredSize.Height + 4, Padding = new Padding(2) };
			bar.Controls.Add(editor);
			bar.Controls.Add(new Label { Text = caption, Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft });
			Grid.Parent.Controls.Add(bar);
			return bar;
		}

		/// <summary>Sorts by the column, whose repeated values are then left blank; null ends the grouping.</summary>
		void _GroupBy(GridColumn column)
		{
			_groupColumn = column?.GridCell != null && column.GridCell.SortMode != DataGridViewColumnSortMode.NotSortable ? column : null;
			if (_groupColumn != null) Grid.Sort(_groupColumn.GridCell, ListSortDirection.Ascending);
			Grid.Invalidate();
		}

		/// <summary>Keeps the rows of the DataView whose shown text columns contain the filter text.</summary>
		void _ApplyFilter()
		{
			DataView view = _list as DataView;
			if (view == null || _filter == null) return;
			string text = Regex.Replace(_filter.Text, @"[\[\]*%]", "[$0]").Replace("'", "''");
			view.RowFilter = text.Length == 0 ? "" : string.Join(" OR ", Columns.Where(c => c.Visible && FieldType(c.FieldName) == typeof(string))
				.Select(c => "[" + c.FieldName.Replace("]", "\\]") + "] LIKE '%" + text + "%'"));
		}

		internal override void OnGridControl(GridControl grid)
		{
			grid.MultiSelect = OptionsSelection.MultiSelect;
			grid.ReadOnly = !OptionsBehavior.Editable;
			grid.RowHeadersVisible = OptionsView.ShowIndicator;
			grid.CurrentCellChanged += (s, e) => _OnCurrentCellChanged();
			grid.MouseClick += (s, e) => { if (e.Button == MouseButtons.Left) Click?.Invoke(this, EventArgs.Empty); };
			grid.MouseDoubleClick += (s, e) => { if (e.Button == MouseButtons.Left) DoubleClick?.Invoke(this, EventArgs.Empty); };
			grid.MouseDown += (s, e) => _OnMouseDown(e);
			grid.MouseUp += (s, e) => _OnMouseUp(e);
			grid.CellFormatting += (s, e) => _OnCellFormatting(e);
			grid.CellPainting += (s, e) => _OnCellPainting(e);
			grid.ParentChanged += (s, e) => ShowBars();
			if (grid.DataSource != null) Bind();
		}

		bool _IsRow(int rowHandle) { return Grid != null && rowHandle >= 0 && rowHandle < Grid.Rows.Count; }

		object _Value(object item, string fieldName)
		{
			GridColumn column = Columns.ColumnByFieldName(fieldName);
			if (column != null && !IsBound(fieldName)) return _Unbound(column, item, true, null);
			PropertyDescriptor pd = fieldName != null ? _fields?.Find(fieldName, false) : null;
			return pd != null && item != null ? pd.GetValue(item) : null;
		}

		object _Unbound(GridColumn column, object item, bool get, object value)
		{
			if (CustomUnboundColumnData == null) return null;
			DataRowView view = item as DataRowView;
			int index = view != null && _table != null ? _table.Rows.IndexOf(view.Row) : _list != null ? _list.IndexOf(item) : -1;
			CustomColumnDataEventArgs args = new CustomColumnDataEventArgs(column, index, item, get, value);
			CustomUnboundColumnData(this, args);
			return args.Value;
		}

		void _OnCurrentCellChanged()
		{
			int row = FocusedRowHandle;
			if (row == _focusedRow) return;
			_focusedRow = row;
			FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs());
		}

		void _OnMouseDown(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right) return;
			GridHitInfo hit = CalcHitInfo(e.Location);
			if (hit.InRow && !Grid.Rows[hit.RowHandle].Selected)
			{
				Grid.ClearSelection();
				FocusedRowHandle = hit.RowHandle;
				SelectRow(hit.RowHandle);
			}
		}

		void _OnMouseUp(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right) return;
			GridHitInfo hit = CalcHitInfo(e.Location);
			GridMenuType type = hit.InRow ? GridMenuType.Row : hit.HitTest == GridHitTest.Column ? GridMenuType.Column : GridMenuType.User;
			PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(type, e.Location));
		}

		void _OnCellFormatting(DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
			GridColumn column = Grid.Columns[e.ColumnIndex].Tag as GridColumn;
			if (column == null) return;
			if (column == _groupColumn && e.RowIndex > 0 && Equals(e.Value, Grid[e.ColumnIndex, e.RowIndex - 1].Value))
			{
				e.Value = "";
				e.FormattingApplied = true;
			}
			else if (!IsBound(column.FieldName))
			{
				object value = _Unbound(column, Grid.Rows[e.RowIndex].DataBoundItem, true, null);
				e.Value = column.IsCheck ? (object)(value is bool && (bool)value) : Convert.ToString(value);
				e.FormattingApplied = true;
			}
			else if (column.DisplayFormat.IsSet && !column.IsCheck)
			{
				e.Value = column.DisplayFormat.GetDisplayText(e.Value);
				e.FormattingApplied = true;
			}
			if (RowCellDefaultAlignment != null)
			{
				RowCellAlignmentEventArgs args = new RowCellAlignmentEventArgs(column);
				RowCellDefaultAlignment(this, args);
				if (args.HorzAlignment != HorzAlignment.Default)
					e.CellStyle.Alignment = args.HorzAlignment == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
						: args.HorzAlignment == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
			}
		}

		void _OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			if (CustomDrawCell == null || e.RowIndex < 0 || e.ColumnIndex < 0) return;
			RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(e, Grid.Columns[e.ColumnIndex].Tag as GridColumn);
			CustomDrawCell(this, args);
			if (args.Handled) e.Handled = true;
		}

		public class ViewSettings
		{
			readonly GridView _view;
			bool _showIndicator = true;

			internal ViewSettings(GridView view) { _view = view; }

			bool _showGroupPanel, _showAutoFilterRow;

			public bool ShowGroupPanel { get { return _showGroupPanel; } set { _showGroupPanel = value; _view.ShowBars(); } }
			public bool ShowAutoFilterRow { get { return _showAutoFilterRow; } set { _showAutoFilterRow = value; _view.ShowBars(); } }
			public ShowButtonModeEnum ShowButtonMode { get; set; }

			public bool ShowIndicator
			{
				get { return _showIndicator; }
				set { _showIndicator = value; if (_view.Grid != null) _view.Grid.RowHeadersVisible = value; }
			}
		}

		public class SelectionSettings
		{
			readonly GridView _view;
			bool _multiSelect;

			internal SelectionSettings(GridView view) { _view = view; }

			public bool EnableAppearanceFocusedCell { get; set; }

			public bool MultiSelect
			{
				get { return _multiSelect; }
				set { _multiSelect = value; if (_view.Grid != null) _view.Grid.MultiSelect = value; }
			}
		}

		public class BehaviorSettings
		{
			readonly GridView _view;
			bool _editable = true;

			internal BehaviorSettings(GridView view) { _view = view; }

			public bool Editable
			{
				get { return _editable; }
				set { _editable = value; if (_view.Grid != null) _view.Grid.ReadOnly = !value; }
			}
		}

		public class DetailSettings
		{
			public bool EnableDetailToolTip { get; set; }
		}

		public class NavigationSettings
		{
			/// <summary>
			/// Not read by this stub, unlike DevExpress, where Enter then moves the focus to the
			/// next cell of the row.
			/// </summary>
			public bool EnterMoveNextColumn { get; set; }
		}
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public enum GridHitTest { None, Column, RowCell, RowIndicator, EmptyRow }

	/// <summary>What lies under a point of the grid.</summary>
	public class GridHitInfo
	{
		internal GridHitInfo() { RowHandle = GridControl.InvalidRowHandle; }

		public int RowHandle { get; internal set; }
		public GridColumn Column { get; internal set; }
		public GridHitTest HitTest { get; internal set; }
		public bool InRow { get { return HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator; } }
		public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
	}
}
