namespace Zaltenor.MV.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraGrid.Views.Grid;
	using Zaltenor.Forms;

	/// <summary>
	/// The grid half of the mail list: the grid view, the check box and icon columns, the icon
	/// drawing (an envelope, with a clip for a mail with attachments) and the start of a drag.
	/// </summary>
	internal class MailListBase : BaseControl
	{
		protected GridView gridView1;
		protected GridColumn _mailSelectCol;
		protected GridColumn _mailImageCol;

		/// <summary>
		/// The mouse left a small box around the point where the left button went down: the
		/// event's location is that point in screen coordinates.
		/// </summary>
		public event MouseEventHandler StartDragging;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The Id column keys the rows to their mails; it is not shown.
			GridColumn idCol = gridView1 != null ? gridView1.Columns.ColumnByFieldName("Id") : null;
			if (idCol != null)
				idCol.Visible = false;
		}

		/// <summary>
		/// Raises StartDragging when the mouse is dragged over control with the left button.
		/// </summary>
		protected void _HandleControlDragging(Control control)
		{
			Rectangle dragBox = Rectangle.Empty;
			Point downPoint = Point.Empty;

			control.MouseDown += (sender, e) =>
			{
				dragBox = Rectangle.Empty;
				if (e.Button == MouseButtons.Left)
				{
					Size size = SystemInformation.DragSize;
					downPoint = e.Location;
					dragBox = new Rectangle(e.X - size.Width / 2, e.Y - size.Height / 2, size.Width, size.Height);
				}
			};
			control.MouseUp += (sender, e) => dragBox = Rectangle.Empty;
			control.MouseMove += (sender, e) =>
			{
				if ((e.Button & MouseButtons.Left) == 0 || dragBox.IsEmpty || dragBox.Contains(e.Location))
					return;

				dragBox = Rectangle.Empty;
				Point screenPoint = control.PointToScreen(downPoint);
				StartDragging?.Invoke(this, new MouseEventArgs(MouseButtons.Left, 1, screenPoint.X, screenPoint.Y, 0));
			};
		}

		protected void GridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			if (e.Column != _mailImageCol || e.RowHandle < 0)
				return;

			e.DefaultDraw();

			Rectangle r = new Rectangle(e.Bounds.X + (e.Bounds.Width - 13) / 2, e.Bounds.Y + (e.Bounds.Height - 9) / 2, 12, 8);
			e.Graphics.DrawRectangle(Pens.SteelBlue, r);
			e.Graphics.DrawLines(Pens.SteelBlue, new Point[] { r.Location, new Point(r.X + r.Width / 2, r.Y + r.Height / 2), new Point(r.Right, r.Y) });

			object hasAttachments = gridView1.GetRowCellValue(e.RowHandle, "HasAttachments");
			if (hasAttachments is bool && (bool)hasAttachments)
			{
				e.Graphics.DrawEllipse(Pens.Black, r.Right - 3, r.Y - 2, 5, 10);
				e.Graphics.DrawEllipse(Pens.Black, r.Right - 2, r.Y, 3, 6);
			}

			e.Handled = true;
		}
	}
}
