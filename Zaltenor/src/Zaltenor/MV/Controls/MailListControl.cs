/*
 * A WinForms control that shows mail headers from an IMailTable in a DevExpress grid and turns
 * user actions into MailChose, MailOpen, MailDelete and SelectionChanged events. The constructor
 * creates the table and the debounce timer; binding, column setup and layout restore happen in
 * _Init when the control loads. An unbound check column is backed by _selectedItems, a list of
 * mail ids. Selection queries use those ticked ids first and fall back to the grid's highlighted
 * or focused rows. Focus changes restart a timer, and only the row focused when it fires is
 * reported through MailChose. Dragging exports mails that live inside a mail container to a
 * temporary folder before building the drag data.
 */
namespace Zaltenor.MV.Controls
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Views.Grid.ViewInfo;
	using DevExpress.XtraTreeList.Nodes;
	using DevExpress.XtraEditors.Repository;
	using AppContext = Zaltenor.MV.AppContext;
	using Localizer = Zaltenor.MV.Localizer;
	using System.Collections.Generic;
	using Zaltenor.Mail;
	using System.Data;
	using System.IO;
	using DevExpress.XtraGrid.Views.Base;
	using Zaltenor.Toys;
	using Zaltenor.MV.Controls.MailList;
	using Zaltenor.MV;
	using Zaltenor.MV.Mail;

	#region public event args object

	/// <summary>
	/// Event data naming the mail an event refers to; the header may be null, which DataUpdated
	/// uses to report an emptied list.
	/// </summary>
	public class MailListChoseArgs : EventArgs
	{
		MailHeader _mail;

		public MailListChoseArgs(MailHeader mail)
		{
			_mail = mail;
		}

		public MailHeader Mail
		{
			get
			{
				return _mail;
			}
		}
	}

	/// <summary>
	/// Adds whether a deletion should go to the recycle bin: KeyUp passes false for Shift+Delete
	/// and true for a plain Delete.
	/// </summary>
	public class MailListDeleteArgs : MailListChoseArgs
	{
		bool _useRecycleBin = true;

		public MailListDeleteArgs(MailHeader mail, bool useRecycleBin)
			: base(mail)
		{
			_useRecycleBin = useRecycleBin;
		}

		public bool UseRecycleBin
		{
			get
			{
				return _useRecycleBin;
			}
		}
	}
	#endregion

	internal partial class MailListControl : MailListBase
	{
		/// <summary>
		/// Debounce timer whose Tag holds the row handle focused most recently; its Tick reports
		/// that row through MailChose.
		/// </summary>
		Timer _hit_timer = null;
		/// <summary>
		/// Stays null in design mode, because the constructor only creates it outside the designer.
		/// </summary>
		IMailTable _infos = null;
		DevExpress.XtraBars.PopupMenu _popupRowMenu;
		/// <summary>
		/// Remembers Shift seen on a Shift+Delete KeyDown, so KeyUp still treats the deletion as
		/// permanent if Shift was released before Delete.
		/// </summary>
		Keys _downModifiersKey;
		/// <summary>
		/// Set by the Load handler; DataUpdated only raises the empty-list MailChose once this is
		/// true.
		/// </summary>
		bool _loaded;

		/// <summary>
		/// Mail ids ticked in the check column; while it is non-empty it overrides the grid's
		/// highlighted selection in SelectionCount and SelectionCollect.
		/// </summary>
		List<int> _selectedItems = new List<int>();

		/// <summary>
		/// Header count seen by the previous DataUpdated; if the count grows, the ticked ids are
		/// cleared.
		/// </summary>
		int _maxCount;

		System.ComponentModel.IContainer components = null;
		DevExpress.XtraGrid.GridControl gridControl1;
		RepositoryItemCheckEdit repositoryItemCheckEdit_Select;

		static Size _imageSize = new Size(16, 16);

		public MailListControl()
		{
			InitializeComponent();

			// Runtime wiring is skipped in the designer; columns and layout are set up later in
			// _Init.
			if (!DesignMode)
			{
				_hit_timer = new Timer();
				_infos = new MailTable(AppContext.Settings.DateFormat);

				// configure default controll dragging
				_HandleControlDragging(gridControl1);
				gridControl1.KeyDown += _GridControl_KeyDown;
				gridControl1.KeyUp += _GridControl_KeyUp;


				StartDragging += _BaseControl_StartDragging;
				AppContext.SettingsChanged += _AppContext_SettingsChanged;
				_infos.DataUpdated += _MailInfoTable_DataUpdated;
			}
		}

		#region public properties

		public GridView GridView
		{
			get { return gridView1; }
		}

		// all mails in view
		public IMailTable Headers
		{
			get { return _infos; }
		}

		public DevExpress.XtraBars.PopupMenu PopupMenu
		{
			get { return _popupRowMenu; }
			set { _popupRowMenu = value; }
		}

		/// <summary>
		/// With 3 ticked mails and 10 highlighted rows this returns 3; with nothing ticked it
		/// counts the highlighted rows, or the focused row alone if none are highlighted.
		/// </summary>
		public int SelectionCount
		{
			get
			{
                if (_selectedItems.Count > 0) return _selectedItems.Count;
                else return _GetBlueSelectedRows().Count;
			}
		}

		/// <summary>
		/// Null when the focused row has no Id value or that id is not in the table.
		/// </summary>
		public MailHeader FocusedHeader
		{
			get
			{
				return _GetMailInfoByRow(GridView.FocusedRowHandle);
			}
		}
		#endregion

		#region internal methods

		/// <summary>
		/// Appends to the caller's collection without clearing it, and skips ids that no longer
		/// resolve to a header. In the row path the Id cell text is parsed as an int, so a
		/// non-integer Id throws FormatException.
		/// </summary>
		public void SelectionCollect(ICollection<MailHeader> headers)
		{
			if (_selectedItems.Count > 0)
			{
				foreach (int mailId in _selectedItems)
				{
					MailHeader h = _infos.GetInfoById(mailId);
					if (h != null) headers.Add(h);
				}
			}
			else
			{
				foreach (int row in _GetBlueSelectedRows())
				{
					object id = GridView.GetRowCellValue(row, "Id");
					if (id != null)
					{
						string idString = id.ToString();
						MailHeader info = _infos.GetInfoById(int.Parse(idString));
						if (info != null) headers.Add(info);
					}
				}
			}
		}

		/// <summary>
		/// Writes the grid's column layout to the file in the settings folder. Errors are traced
		/// and not rethrown. A GlobalLocker is held during the write, as in _RestoreLayout.
		/// </summary>
		public void SaveLayout()
		{
			using (new GlobalLocker())
			{
				try
				{
					string layoutFile = System.IO.Path.Combine(AppContext.SettingsPath, AppContext.Settings.MailListLayoutSettingsFileName);
					GridView.SaveLayoutToXml(layoutFile);
				}
				catch (Exception ex)
				{
					Tracer.TraceException(ex, true, ErrorLevel.Error);
				}
			}
		}
		#endregion

		#region protected methods

		/// <summary>
		/// The data source is refreshed and the date format strings are reapplied, so the headers
		/// and date cells follow the current culture and the configured format.
		/// </summary>
		protected override void _UpdateLocalization()
		{
			base._UpdateLocalization();

			#region Update column headers with new culture info

			gridControl1.RefreshDataSource();

			GridColumn deliveryTimeColumn = GridView.Columns.ColumnByFieldName("DeliveryTime");
			if (deliveryTimeColumn != null) deliveryTimeColumn.DisplayFormat.FormatString = AppContext.Settings.DateFormat;

			GridColumn submitTimeColumn = GridView.Columns.ColumnByFieldName("SubmitTime");
			if (submitTimeColumn != null) submitTimeColumn.DisplayFormat.FormatString = AppContext.Settings.DateFormat;
			#endregion

			long count = Headers.Count;
			AppContext.Viewer.ViewerStatus.SetStatusInfoText(Localizer.Form_MailList_ReportItems + ": " + count.ToString(), false);
		}

		/// <summary>
		/// Unsubscribes from the static AppContext.SettingsChanged even when disposing is false, so
		/// the application-wide event no longer holds this control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			AppContext.SettingsChanged -= _AppContext_SettingsChanged;
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Private region

		/// <summary>
		/// Returns true when the saved layout was applied. Any exception, such as a missing or
		/// malformed file, falls back to the default column layout and returns false.
		/// </summary>
		bool _RestoreLayout()
		{
			bool result = false;
			using (new GlobalLocker())
			{
				try
				{
					string settingsLayoutFile = System.IO.Path.Combine(AppContext.SettingsPath, AppContext.Settings.MailListLayoutSettingsFileName);
					GridView.RestoreLayoutFromXml(settingsLayoutFile);
					result = true;
				}
				catch
				{
					_ConfigureDefaultColumnsLayout();
				}
			}
			return result;
		}

		/// <summary>
		/// Takes an index into the data source rather than a visible row handle, so the lookup does
		/// not depend on sorting or filtering.
		/// </summary>
		MailHeader _GetMailInfoByRowId(int rowId)
		{
			MailHeader info = null;
			object id = gridView1.GetListSourceRowCellValue(rowId, "Id");
			if (id != null)
			{
				int mailId = int.Parse(id.ToString());
				info = _infos.GetInfoById(mailId);
			}
			return info;
		}

		/// <summary>
		/// A row handle is the row's position in the view after sorting and filtering; a handle
		/// without an Id value yields null.
		/// </summary>
		MailHeader _GetMailInfoByRow(int row_handle)
		{
			MailHeader info = null;
			object id = gridView1.GetRowCellValue(row_handle, "Id");
			if (id != null)
			{
				int mailId = int.Parse(id.ToString());
				info = _infos.GetInfoById(mailId);
			}
			return info;
		}

		/// <summary>
		/// Returns the highlighted row handles. If none are highlighted and the focused handle is a
		/// data row (non-negative), that row is returned alone.
		/// </summary>
		ICollection<int> _GetBlueSelectedRows()
		{
			List<int> selectedRows = new List<int>();

			selectedRows.AddRange(GridView.GetSelectedRows());

			if (selectedRows.Count == 0 && GridView.FocusedRowHandle >= 0)
			{
				selectedRows.Add(GridView.FocusedRowHandle);
			}
			return selectedRows;
		}

		/// <summary>
		/// Widths are percentages of the client width: 25, 25, 31, 11 and 8. For a width of 680
		/// this gives From 170, Subject 210, DeliveryTime 74 and Size 54 after integer division.
		/// Every field other than Size must exist, because a missing column makes ColumnByFieldName
		/// return null.
		/// </summary>
		void _ConfigureDefaultColumnsLayout()
		{
			_mailSelectCol.Width = 25;
			_mailSelectCol.VisibleIndex = 0;

			_mailImageCol.Width = 25;
			_mailImageCol.VisibleIndex = 1;

			GridColumn col;

			col = gridView1.Columns.ColumnByFieldName("From");
			col.Width = (25 * ClientSize.Width) / 100;
			col.VisibleIndex = 2;

			col = gridView1.Columns.ColumnByFieldName("To");
			col.Width = (25 * ClientSize.Width) / 100;
			col.VisibleIndex = 3;

			col = gridView1.Columns.ColumnByFieldName("Subject");
			col.Width = (31 * ClientSize.Width) / 100;
			col.VisibleIndex = 4;

			col = gridView1.Columns.ColumnByFieldName("DeliveryTime");
			col.Width = (11 * ClientSize.Width) / 100;
			col.VisibleIndex = 5;

			col = gridView1.Columns.ColumnByFieldName("Size");
			if (col != null)
			{
				col.Width = (8 * ClientSize.Width) / 100;
				col.VisibleIndex = 6;
			}

			col = gridView1.Columns.ColumnByFieldName("CC");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("BCC");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("SubmitTime");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("SourceFormat");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("SourcePath");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("InternalPath");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("HasAttachments");
			col.Visible = false;

			col = gridView1.Columns.ColumnByFieldName("File");
			col.Visible = false;
		}
		#endregion

		#region Init and UI handlers

		/// <summary>
		/// Runs once from Load. The data source is bound first so the table's columns exist before
		/// they are looked up by field name. The layout is restored last, so a saved layout
		/// overrides the defaults set here.
		/// </summary>
		void _Init()
		{
			#region Some general wiring
			
			gridControl1.DataSource = _infos.Data;

			// init columns
			// Select mail column
			_mailSelectCol = GridView.Columns.AddVisible("colSelectItem", Localizer.Form_MailList_SelectColumn);
			_mailSelectCol.Width = 25;
			_mailSelectCol.MinWidth = 25;
			_mailSelectCol.MaxWidth = 25;
			_mailSelectCol.VisibleIndex = 0;
			_mailSelectCol.ColumnEdit = repositoryItemCheckEdit_Select;
			_mailSelectCol.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
			_mailSelectCol.OptionsFilter.AllowFilter = false;
			_mailSelectCol.OptionsColumn.AllowEdit = true;
			_mailSelectCol.OptionsColumn.AllowMove = false;
			_mailSelectCol.OptionsColumn.ReadOnly = false;
			_mailSelectCol.OptionsColumn.AllowGroup = DefaultBoolean.False;
			_mailSelectCol.OptionsColumn.AllowSize = false;
			_mailSelectCol.OptionsColumn.AllowSort = DefaultBoolean.False;
			_mailSelectCol.OptionsColumn.ShowCaption = false;
			_mailSelectCol.OptionsColumn.FixedWidth = true;

			_mailImageCol = GridView.Columns.AddVisible("colIcon", Localizer.Form_MailList_IconColumn);
			_mailImageCol.Width = 25;
			_mailImageCol.MinWidth = 25;
			_mailImageCol.MaxWidth = 25;
			_mailImageCol.VisibleIndex = 1;
			_mailImageCol.OptionsFilter.AllowFilter = false;
			_mailImageCol.OptionsColumn.AllowEdit = false;
			_mailImageCol.OptionsColumn.ReadOnly = true;
			_mailImageCol.OptionsColumn.AllowGroup = DefaultBoolean.False;
			_mailImageCol.OptionsColumn.AllowSize = false;
			_mailImageCol.OptionsColumn.AllowSort = DefaultBoolean.False;
			_mailImageCol.OptionsColumn.ShowCaption = false;
			_mailImageCol.OptionsColumn.FixedWidth = true;


			GridColumn attachCol = GridView.Columns.ColumnByFieldName("HasAttachments");
			if (attachCol != null) attachCol.OptionsColumn.ShowCaption = false;

			GridColumn sizeCol = GridView.Columns.ColumnByFieldName("Size");
			if (sizeCol != null)
			{
				sizeCol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
				// Sizes are shown through DecimalSizeFormatter as a rounded "N KB" text.
				sizeCol.DisplayFormat.Format = new DecimalSizeFormatter();
			}

			GridColumn deliveryTimeCol = GridView.Columns.ColumnByFieldName("DeliveryTime");
			// Delivery times use the current UI culture as the format provider together with the
			// configured date format string.
			deliveryTimeCol.DisplayFormat.Format = System.Threading.Thread.CurrentThread.CurrentUICulture;
			deliveryTimeCol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			deliveryTimeCol.DisplayFormat.FormatString = AppContext.Settings.DateFormat;

			GridColumn submitTimeCol = GridView.Columns.ColumnByFieldName("SubmitTime");
			submitTimeCol.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
			submitTimeCol.DisplayFormat.FormatString = AppContext.Settings.DateFormat;


			GridView.Click += _GridView_Click;
			GridView.CustomDrawCell += this.GridView_CustomDrawCell;
			GridView.CustomUnboundColumnData += _GridView_CustomUnboundColumnData;
			#endregion

			_UpdateTimerInterval();
			_hit_timer.Tick += _Hit_timer_Tick;

			GridView.RowCellDefaultAlignment += _GridView_RowCellDefaultAlignment;

			_RestoreLayout();
		}

		/// <summary>
		/// The timer is restarted only when the focused row differs from the stored one, so
		/// repeated calls for the same row do not delay its report. A null Tag counts as -1.
		/// SelectionChanged is raised on every call.
		/// </summary>
		void _OnSelectionChanged()
		{
			int tagId;
			if (_hit_timer.Tag != null)
				tagId = (int)_hit_timer.Tag;
			else tagId = -1;
			if (tagId != GridView.FocusedRowHandle)
			{
				_hit_timer.Tag = GridView.FocusedRowHandle;
				_hit_timer.Stop();
				_hit_timer.Start();
			}
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// A WinForms Timer rejects intervals of zero or less, so a non-positive configured timeout
		/// becomes 1 ms.
		/// </summary>
		void _UpdateTimerInterval()
		{
			if (AppContext.Settings.WaitBeforeExploreTimeout > 0)
			{
				_hit_timer.Interval = AppContext.Settings.WaitBeforeExploreTimeout;
			}
			else
			{
				_hit_timer.Interval = 1;
			}
		}

		private void _GridControl_KeyDown(object sender, KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Delete) && e.Shift)
			{
				_downModifiersKey = Keys.Shift;
			}
		}

		/// <summary>
		/// Shift+Delete raises MailDelete with no recycle bin and a plain Delete raises it with
		/// one. Other modifiers, such as Ctrl+Delete, raise nothing. Only the focused header is
		/// sent, and the Shift flag is reset after every Delete release.
		/// </summary>
		private void _GridControl_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				MailListDeleteArgs delEvent = null;
				var mail = this.FocusedHeader;
				if (e.Modifiers == Keys.Shift || _downModifiersKey == Keys.Shift)
				{
					e.Handled = true;
					delEvent = new MailListDeleteArgs(mail, false);
				}
				else if (e.Modifiers == Keys.None)
				{
					e.Handled = true;
					delEvent = new MailListDeleteArgs(mail, true);
				}
				if (delEvent != null && this.MailDelete != null && mail != null)
				{
					this.MailDelete(this, delEvent);
				}
				_downModifiersKey = Keys.None;
			}
		}

		/// <summary>
		/// Highlights every row; ticked mails in _selectedItems are left unchanged.
		/// </summary>
		internal void SelectAll()
		{
			GridView.SelectAll();
			_OnSelectionChanged();
		}

		/// <summary>
		/// Ctrl+A is marked handled so that this control's SelectAll, which also raises
		/// SelectionChanged, runs instead of the grid's own handling.
		/// </summary>
		private void gridControl1_ProcessGridKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.A && e.Modifiers == Keys.Control)
			{
				e.Handled = true;
				SelectAll();
			}
		}

		private void _AppContext_SettingsChanged(object sender, EventArgs e)
		{
			_UpdateTimerInterval();
			// The date columns take the new date format.
			_UpdateLocalization();
		}

		/// <summary>
		/// _loaded is set even in design mode; only the grid setup is skipped there.
		/// </summary>
		private void _MailListControl_Load(object sender, EventArgs e)
		{
			_loaded = true;
			if (!DesignMode)
			{
				_Init();
			}
		}

		/// <summary>
		/// A plain click on a cell narrows the selection to that row. A click on the check column
		/// then toggles every highlighted row to the opposite of the clicked row's value. Because a
		/// plain click has already reduced the highlight to one row, several rows toggle together
		/// only when Ctrl or Shift is held. For example, with 3 rows highlighted by Ctrl and the
		/// clicked row ticked, all 3 become unticked.
		/// </summary>
		private void _GridView_Click(object sender, EventArgs e)
		{
			Point clickedPoint = gridControl1.PointToClient(Control.MousePosition);
			GridHitInfo hitInfo = GridView.CalcHitInfo(clickedPoint);
			if (hitInfo != null && hitInfo.InRowCell && Control.ModifierKeys == Keys.None)
			{
				GridView.ClearSelection();
				GridView.SelectRow(hitInfo.RowHandle);
				_OnSelectionChanged();
			}
			//Handle the check event
			if (hitInfo != null && hitInfo.InRowCell && hitInfo.Column == _mailSelectCol)
			{
				List<int> selectedRows = new List<int>();
				selectedRows.AddRange(GridView.GetSelectedRows());
				if (!selectedRows.Contains(hitInfo.RowHandle))
				{
					selectedRows.Clear();
					selectedRows.Add(hitInfo.RowHandle);
				}

				object checkValue = GridView.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column);
				if (checkValue != null)
				{
					GridView.BeginUpdate();
					bool currentValue = (bool)checkValue;
					foreach (int row in selectedRows)
					{
						// Writing the unbound cell goes through _GridView_CustomUnboundColumnData,
						// which updates _selectedItems.
						GridView.SetRowCellValue(row, hitInfo.Column, !currentValue);
						GridView.InvalidateRowCell(hitInfo.RowHandle, hitInfo.Column);
					}
					GridView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// For the check column, the row's mail id is read as an int from the first field of its
		/// DataRowView. Reading returns whether that id is ticked. Writing adds or removes the id
		/// only when its state changes, so the list never holds duplicates. Negative list indexes
		/// are ignored.
		/// </summary>
		private void _GridView_CustomUnboundColumnData(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDataEventArgs e)
		{
            if (_mailSelectCol == e.Column && e.ListSourceRowIndex >= 0)
            {
                int mailHeaderId = (int)((DataRowView)e.Row)[0];
                bool isSelected = _selectedItems.Contains(mailHeaderId);
                if (e.IsGetData) e.Value = isSelected;
                else
                {
                    bool selected = (bool)e.Value;
                    if (selected && !isSelected) _selectedItems.Add(mailHeaderId);
                    else if (!selected && isSelected) _selectedItems.Remove(mailHeaderId);
                }
            }
		}

		private void _GridView_RowCellDefaultAlignment(object sender, DevExpress.XtraGrid.Views.Base.RowCellAlignmentEventArgs e)
		{
			if ((e.Column.FieldName == "DeliveryTime") || (e.Column.FieldName == "SubmitTime"))
			{
				e.HorzAlignment = DevExpress.Utils.HorzAlignment.Center;
			}
		}

		/// <summary>
		/// The timer is stopped first so each restart fires once. If the stored row no longer maps
		/// to a header, nothing is raised. Otherwise the row is selected and MailChose is raised.
		/// </summary>
		void _Hit_timer_Tick(object sender, EventArgs e)
		{
			_hit_timer.Stop();
			if (_hit_timer.Tag == null) return;
			int row = (int)_hit_timer.Tag;
			MailHeader info = _GetMailInfoByRow(row);
			if (info != null && MailChose != null)
			{
				GridView.SelectRow(row);
				MailChose(this, new MailListChoseArgs(info));
			}
		}

		private void _GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			_OnSelectionChanged();
		}

		public event EventHandler SelectionChanged;
		#endregion

		#region Drag-End-Drop
		/// <summary>
		/// Dragging starts only from a data row. Mails whose source path is a mail container are
		/// copied one by one into a single temporary folder, created on first need, and re-read
		/// into headers. Other mails are dragged as they are, with Copy and Link effects allowed.
		/// </summary>
		private void _BaseControl_StartDragging(object sender, MouseEventArgs e)
		{
			Point hitPoint = gridControl1.PointToClient(e.Location);
			GridHitInfo hitInfo = (gridControl1.MainView as GridView).CalcHitInfo(hitPoint);
			if (hitInfo.InRow && hitInfo.HitTest != GridHitTest.RowIndicator)
			{
				List<MailHeader> infos = new List<MailHeader>();
				SelectionCollect(infos);

				// copy infos to files and generate headers from this
				// do not move outlook container!
				if (infos.Count > 0)
				{
					string tmpFolder = null;
					List<MailHeader> desired = new List<MailHeader>();
					foreach (MailHeader header in infos)
					{
						if (!Helper.IsMailContainer(header.SourcePath))
						{
							desired.Add(header);
						}
						else
						{
							if (tmpFolder == null)
							{
								tmpFolder = TempFolder.CreateFolder();
							}

							string tmpFilePath = System.IO.Path.Combine(tmpFolder, header.FileNameForSaving);
							MessageMailItem mailItem = new MessageMailItem(header);
							mailItem.CopyTo(tmpFilePath);

							string[] files = new string[] { tmpFilePath };
							List<MailHeader> tmpHeaders = new List<MailHeader>();
							MailManagerReplacementHelper.CollectHeaders(files, tmpHeaders);

							desired.AddRange(tmpHeaders);
						}
					}

					DataObject dataObject = new DataObject();
					DragAndDrop.Generate(dataObject, desired.ToArray());
					this.DoDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Link);
				}
			}
		}

		/// <summary>
		/// Refreshes the status bar count on every update. After Load, an empty table raises
		/// MailChose with a null header.
		/// </summary>
		private void _MailInfoTable_DataUpdated(object sender, EventArgs e)
		{
			int headersCount = Headers.Count;
			if (headersCount == 0)
			{
				// raise chose event with empty selection
				if (_loaded)
				{
					if (this.MailChose != null)
					{
						this.MailChose(this, new MailListChoseArgs(null));
					}
				}
				else
				{
					MailHeader header = null;
					foreach (MailHeader info in Headers)
					{
						header = info;
						break;
					}
					if (header != null && this.MailChose != null)
					{
						this.MailChose(this, new MailListChoseArgs(header));
					}
				}
			}
			AppContext.Viewer.ViewerStatus.SetStatusInfoText(Localizer.Form_MailList_ReportItems + ": " + headersCount.ToString(), false);
			// Growth clears the ticked ids while shrinking keeps them: going from 50 to 60 headers
			// clears them, going from 60 to 40 does not.
			if (_maxCount < headersCount)
			{
				_selectedItems.Clear();
			}
			_maxCount = headersCount;
		}
		#endregion

		/// <summary>
		/// The grid fills this control at (0,0), so the grid-relative menu point maps to the screen
		/// through this control's PointToScreen.
		/// </summary>
		private void _GridView_ShowGridMenu(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
		{
			if ((e.MenuType == GridMenuType.Row) && (_popupRowMenu != null))
			{
				this.Focus();
				_popupRowMenu.ShowPopup(PointToScreen(e.Point));
			}
		}

		/// <summary>
		/// Opens the focused header, which the double-clicked cell has become, only when the hit
		/// lands in a row cell.
		/// </summary>
		private void _GridView_DoubleClick(object sender, EventArgs e)
		{
			Point clickedPoint = gridControl1.PointToClient(Control.MousePosition);
			GridHitInfo hitInfo = GridView.CalcHitInfo(clickedPoint);
			if (hitInfo.InRowCell)
			{
				var mail = this.FocusedHeader;
				if (MailOpen != null && mail != null)
				{
					MailOpen(this, new MailListChoseArgs(mail));
				}
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Builds a non-editable multi-select grid view with an auto-filter row and no row
		/// indicator. It hooks focus change, double-click, the popup menu and key handling.
		/// </summary>
		void InitializeComponent()
		{
			this.gridControl1 = new DevExpress.XtraGrid.GridControl();
			this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.repositoryItemCheckEdit_Select = new RepositoryItemCheckEdit();
			((ISupportInitialize)(this.gridControl1)).BeginInit();
			((ISupportInitialize)(this.gridView1)).BeginInit();
			((ISupportInitialize)(this.repositoryItemCheckEdit_Select)).BeginInit();
			this.SuspendLayout();
			// 
			// gridControl1
			// 
			this.gridControl1.Dock = DockStyle.Fill;
			this.gridControl1.Location = new Point(0, 0);
			this.gridControl1.MainView = this.gridView1;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.RepositoryItems.AddRange(new RepositoryItem[] { this.repositoryItemCheckEdit_Select });
			this.gridControl1.Size = new Size(680, 464);
			this.gridControl1.TabIndex = 0;
			this.gridControl1.ViewCollection.AddRange(new BaseView[] { this.gridView1 });
			this.gridControl1.ProcessGridKey += new KeyEventHandler(this.gridControl1_ProcessGridKey);
			// 
			// gridView1
			// 
			this.gridView1.FocusRectStyle = DrawFocusRectStyle.RowFocus;
			this.gridView1.GridControl = this.gridControl1;
			this.gridView1.Name = "gridView1";
			this.gridView1.OptionsBehavior.Editable = false;
			this.gridView1.OptionsDetail.EnableDetailToolTip = true;
			this.gridView1.OptionsNavigation.EnterMoveNextColumn = true;
			this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView1.OptionsSelection.MultiSelect = true;
			this.gridView1.OptionsView.ShowAutoFilterRow = true;
			this.gridView1.OptionsView.ShowIndicator = false;
			this.gridView1.OptionsView.ShowButtonMode = ShowButtonModeEnum.ShowForFocusedCell;
			this.gridView1.FocusedRowChanged += new FocusedRowChangedEventHandler(this._GridView_FocusedRowChanged);
			this.gridView1.DoubleClick += new EventHandler(this._GridView_DoubleClick);
			this.gridView1.PopupMenuShowing += new PopupMenuShowingEventHandler(this._GridView_ShowGridMenu);
			// 
			// repositoryItemCheckEdit_Select
			// 
			this.repositoryItemCheckEdit_Select.AutoHeight = false;
			this.repositoryItemCheckEdit_Select.Name = "repositoryItemCheckEdit_Select";
			// 
			// MailListControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.gridControl1);
			this.Name = "MailListControl";
			this.Size = new Size(680, 464);
			this.Load += new EventHandler(this._MailListControl_Load);
			((ISupportInitialize)(this.gridControl1)).EndInit();
			((ISupportInitialize)(this.gridView1)).EndInit();
			((ISupportInitialize)(this.repositoryItemCheckEdit_Select)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// MailChose is raised once the focus has settled, MailOpen on a double-click, and
		/// MailDelete on a Delete key release.
		/// </summary>
		internal event EventHandler<MailListChoseArgs> MailChose;
		internal event EventHandler<MailListChoseArgs> MailOpen;
		internal event EventHandler<MailListDeleteArgs> MailDelete;
	}

	/// <summary>
	/// Ignores the format string: the argument is cast to decimal, rounded to a whole number and
	/// given a " KB" suffix. Math.Round on decimal rounds halves to even, so 12.5 gives "12 KB" and
	/// 13.5 gives "14 KB". A boxed value that is not a decimal throws InvalidCastException.
	/// </summary>
	class DecimalSizeFormatter : System.IFormatProvider, System.ICustomFormatter
	{
		#region IFormatProvider Members

		/// <summary>
		/// Returns itself for any requested type, so the grid uses this object as the custom
		/// formatter.
		/// </summary>
		public object GetFormat(Type type)
		{
			return this;
		}

		#endregion

		#region ICustomFormatter Members

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			decimal result = Math.Round((decimal)arg, 0);
			return string.Format("{0} KB", result);
		}
		#endregion
	}
}
