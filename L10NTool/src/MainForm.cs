/*
 * Hosts one ListControl that fills the window under a File menu and a View menu. File items ask
 * for a path through an open or save dialog and pass it to the list's LoadLoc, SaveLoc, Export or
 * Import, doing nothing when the dialog is cancelled. View items flip the menu check mark and copy
 * it into one of the list's two display flags. The title shows the target file name and adds " *"
 * while the list reports changes; it is rebuilt on the list's DataChanged event and after each
 * save. Closing with changes asks whether to save, discard or stay open.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace L10NTool
{
	/// <summary>
	/// The tool's window: one ListControl and a menu that reaches each of its jobs.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Shared by every open and save dialog: language files (.lng or .txt) are offered first,
		/// then all files.
		/// </summary>
		private const string _FileFilter = "Language files (*.lng;*.txt)|*.lng;*.txt|All files (*.*)|*.*";

		private ListControl _list = new ListControl();
		private ToolStripMenuItem _showTranslated;
		private ToolStripMenuItem _highlight;

		public ListControl List
		{
			get { return _list; }
		}

		public MainForm()
		{
			ClientSize = new System.Drawing.Size(800, 560);
			_list.Dock = DockStyle.Fill;
			// Keeps the title's file name and " *" mark in step with edits made inside the list.
			_list.DataChanged += delegate { _UpdateTitle(); };

			var file = new ToolStripMenuItem("&File");
			file.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, _Open_Click) { ShortcutKeys = Keys.Control | Keys.O });
			file.DropDownItems.Add(new ToolStripMenuItem("&Save", null, _Save_Click) { ShortcutKeys = Keys.Control | Keys.S });
			file.DropDownItems.Add("Save &as...", null, _SaveAs_Click);
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add("&Export untranslated...", null, _Export_Click);
			file.DropDownItems.Add("&Import...", null, _Import_Click);
			file.DropDownItems.Add(new ToolStripSeparator());
			file.DropDownItems.Add("E&xit", null, delegate { Close(); });

			var view = new ToolStripMenuItem("&View");
			// Both check marks start from the list's current flags, so the first click flips the
			// mark and the flag to the same value.
			_showTranslated = new ToolStripMenuItem("Show &translated", null, _ShowTranslated_Click) { Checked = _list.ShowTranslated };
			_highlight = new ToolStripMenuItem("&Highlight not translated", null, _Highlight_Click) { Checked = _list.HighlightNotTranslated };
			view.DropDownItems.Add(_showTranslated);
			view.DropDownItems.Add(_highlight);

			var menu = new MenuStrip();
			menu.Items.Add(file);
			menu.Items.Add(view);

			// The list is added before the menu, so the menu is docked first and the filled list
			// takes only the space below it.
			Controls.Add(_list);
			Controls.Add(menu);
			MainMenuStrip = menu;
			_UpdateTitle();
		}

		private void _UpdateTitle()
		{
			// An empty or null target name shows "untitled"; otherwise only the last path part is
			// kept, so "C:\work\de.lng" shows as "de.lng".
			string name = string.IsNullOrEmpty(_list.Target.Filename) ? "untitled" : Path.GetFileName(_list.Target.Filename);
			Text = "L10NTool - " + name + (_list.Changed ? " *" : "");
		}

		private static string _AskOpen(string title)
		{
			// The dialog is disposed on return; a cancelled dialog yields null, which every caller
			// treats as "do nothing".
			using (var dlg = new OpenFileDialog { Title = title, Filter = _FileFilter })
				return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
		}

		private static string _AskSave(string title)
		{
			using (var dlg = new SaveFileDialog { Title = title, Filter = _FileFilter })
				return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
		}

		private void _Open_Click(object sender, EventArgs e)
		{
			string src = _AskOpen("Open source file");
			if (src == null)
				return;
			// Cancelling the second dialog opens the source alone, with an empty target.
			_list.LoadLoc(src, _AskOpen("Open target file"));
		}

		private void _Save_Click(object sender, EventArgs e)
		{
			// A target that has never been saved has no name, so Save falls back to Save as, which
			// asks for one.
			if (string.IsNullOrEmpty(_list.Target.Filename))
				_SaveAs_Click(sender, e);
			else
				_list.SaveLoc();
			// Refreshed after either path so the title reflects the list's Changed flag once
			// saving is done.
			_UpdateTitle();
		}

		private void _SaveAs_Click(object sender, EventArgs e)
		{
			string file = _AskSave("Save target file as");
			// On cancel nothing is saved and the title keeps its " *" mark.
			if (file != null)
				_list.SaveLoc(file);
			_UpdateTitle();
		}

		private void _Export_Click(object sender, EventArgs e)
		{
			string file = _AskSave("Export untranslated entries");
			if (file != null)
				_list.Export(file);
		}

		private void _Import_Click(object sender, EventArgs e)
		{
			string file = _AskOpen("Import translated entries");
			if (file != null)
				_list.Import(file);
		}

		private void _ShowTranslated_Click(object sender, EventArgs e)
		{
			// The menu's check mark is the source of the new value; the list flag is set from it
			// so the two cannot disagree.
			_showTranslated.Checked = !_showTranslated.Checked;
			_list.ShowTranslated = _showTranslated.Checked;
		}

		private void _Highlight_Click(object sender, EventArgs e)
		{
			_highlight.Checked = !_highlight.Checked;
			_list.HighlightNotTranslated = _highlight.Checked;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (_list.Changed)
			{
				// Cancel sets e.Cancel and keeps the window open; Yes saves through the same path
				// as the Save item, which may show the Save as dialog; No closes without saving.
				var answer = MessageBox.Show(this, "Save the changes to the target file?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (answer == DialogResult.Cancel)
					e.Cancel = true;
				else if (answer == DialogResult.Yes)
					_Save_Click(this, EventArgs.Empty);
			}
			// Called after e.Cancel is decided so Closing handlers see the final value.
			base.OnClosing(e);
		}
	}
}
