/*
 * A dialog that shows an entry's key, source text and target text in a two-column table, captions
 * on the left. The Key, Source and Target properties read and write the text boxes directly, so a
 * caller sets them before showing the form and reads Target after it closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace L10NTool
{
	/// <summary>
	/// Edits one entry: the key and the source text are shown read-only, the target text is
	/// edited. OK keeps the edited Target.
	/// </summary>
	public class EditForm : Form
	{
		private TextBox _key = new TextBox();
		private TextBox _source = new TextBox();
		private TextBox _target = new TextBox();

		public string Key
		{
			get { return _key.Text; }
			set { _key.Text = value; }
		}

		public string Source
		{
			get { return _source.Text; }
			set { _source.Text = value; }
		}

		public string Target
		{
			get { return _target.Text; }
			set { _target.Text = value; }
		}

		public EditForm()
		{
			Text = "Edit";
			ClientSize = new Size(480, 300);
			StartPosition = FormStartPosition.CenterParent;

			_key.ReadOnly = true;
			_source.ReadOnly = true;
			_source.Multiline = _target.Multiline = true;
			_source.ScrollBars = _target.ScrollBars = ScrollBars.Vertical;
			// Without this, Enter in the target box would press the AcceptButton and close the
			// dialog instead of starting a new line.
			_target.AcceptsReturn = true;

			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			AcceptButton = ok;
			CancelButton = cancel;

			// Rows 1 and 2 (source and target) split the leftover height evenly. Row 0 (key) and
			// row 3 (buttons) take only the height they need.
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			table.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			table.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			_AddRow(table, "Key", _key, 0);
			_AddRow(table, "Source", _source, 1);
			_AddRow(table, "Target", _target, 2);

			// Right-to-left flow puts the first added control rightmost, so Cancel ends at the
			// right edge with OK to its left.
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			table.Controls.Add(buttons, 1, 3);

			Controls.Add(table);
			// The caret starts in the only editable box.
			ActiveControl = _target;
		}

		private static void _AddRow(TableLayoutPanel table, string caption, TextBox box, int row)
		{
			box.Dock = DockStyle.Fill;
			table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, row);
			table.Controls.Add(box, 1, row);
		}
	}
}
