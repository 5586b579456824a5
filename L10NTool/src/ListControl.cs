/*
 * Shows a source and a target Localization side by side in a three-column list and lets the user
 * edit target strings by double-clicking a row. Loading, clearing, deploying and importing each
 * rebuild the list through _UpdateList and then raise DataChanged. Saving only refreshes the
 * snapshot in _old, and Changed compares that snapshot with the live target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Zaltenor.Toys;

namespace L10NTool
{
	public partial class ListControl : UserControl
	{
		private Localization _src = new Localization();
		public Localization Source
		{
			get { return _src; }
		}
		
		private Localization _tgt = new Localization();
		public Localization Target
		{
			get { return _tgt; }
		}

		/// <summary>
		/// Setting either flag rebuilds the whole list at once but does not raise DataChanged.
		/// </summary>
		private bool _showTranslated = true;
		public bool ShowTranslated
		{
			get { return _showTranslated; }
			set
			{
				_showTranslated = value;
				_UpdateList();
			}
		}

		private bool _highlightNotTranslated = true;
		public bool HighlightNotTranslated
		{
			get { return _highlightNotTranslated; }
			set
			{
				_highlightNotTranslated = value;
				_UpdateList();
			}
		}

		/// <summary>
		/// False until a snapshot exists. After LoadLoc with no target path the snapshot is empty,
		/// so adding any target entry later makes this true.
		/// </summary>
		public bool Changed
		{
			get { return _old != null && !_old.IsEqual(_tgt); }
		}

		public bool Empty
		{
			get { return 0 == _src.Dictionary.Count; }
		}


		/// <summary>
		/// Copy of the target taken at the last clear, load, deploy or save.
		/// </summary>
		private Localization _old = null;

		public event EventHandler DataChanged;

		public ListControl()
		{
			InitializeComponent();
		}
		public void Clear()
		{
			Source.Clear();
			Target.Clear();
			// Snapshot of the now-empty target, so Changed starts out false.
			_old = new Localization(Target);
			_UpdateList();
			_RaiseDataChanged();
		}
		public void LoadLoc(string src_path, string tgt_path)
		{
			// Target.Load adds to whatever the target already holds, so Clear must run first; a
			// null or empty target path leaves the target empty.
			Clear();
			Source.Load(src_path);
			if (!String.IsNullOrEmpty(tgt_path))
			{
				Target.Load(tgt_path);
				_old = new Localization(Target);
			}
			_UpdateList();
			_RaiseDataChanged();
		}
		public void Deploy(Localization src, Localization tgt)
		{
			// Keeps the caller's own objects, so edits made here show up in them; only the
			// snapshot is a copy.
			_src = src;
			_tgt = tgt;
			_old = new Localization(_tgt);
			_UpdateList();
			_RaiseDataChanged();
		}
		public void SaveLoc()
		{
			SaveLoc(Target.Filename);
		}
		public void SaveLoc(string file)
		{
			// Replacing the snapshot makes Changed false until the next edit; DataChanged is not
			// raised here.
			Target.Save(file);
			_old = new Localization(_tgt);
		}
		public void Export(string file)
		{
			Localization output = new Localization();
			// Writes each untranslated key with its source text, in the same format that Import
			// reads back.
			foreach (KeyValuePair<string, string> pair in _src.Dictionary)
			{
				if (!_IsKeyTranslated(pair))
					output.Dictionary.Add(pair);
			}
			output.Save(file);
		}
		public void Import(string file)
		{
			Localization import = new Localization();
			import.Load(file);

			foreach (KeyValuePair<string, string> pair in import.Dictionary)
			{
				// Keys absent from the source are dropped, and existing target values are
				// overwritten.
				if (_src.Dictionary.ContainsKey(pair.Key))
					_tgt.Dictionary[pair.Key] = pair.Value;
			}

			_UpdateList();
			_RaiseDataChanged();
		}

		private void _UpdateList()
		{
			listView1.SuspendLayout();
			listView1.Items.Clear();

			foreach (KeyValuePair<string, string> pair in _src.Dictionary)
			{
				string tgt;
				bool translated = _IsKeyTranslated(pair.Key, pair.Value, out tgt);

				if (!_showTranslated && translated)
					continue;

				var item = new ListViewItem(pair.Key);
				item.SubItems.Add(pair.Value);
				// With no target text the row keeps only two subitems, which _EditItem relies on
				// when it checks for three.
				if(!String.IsNullOrEmpty(tgt))
					item.SubItems.Add(tgt);

				_HighlightItem(item, translated);

				listView1.Items.Add(item);
			}

			listView1.ResumeLayout();
		}

		private void _EditItem(ListViewItem item)
		{
			string src;
			// Items whose key is no longer in the source are ignored.
			if (!_src.Dictionary.TryGetValue(item.Text, out src))
				return;

			string tgt;

			var form = new EditForm();
			form.Key = item.Text;
			form.Source = src;
			if (_tgt.Dictionary.TryGetValue(item.Text, out tgt))
				form.Target = tgt;

			if (DialogResult.OK == form.ShowDialog())
			{
				_tgt.Dictionary[item.Text] = form.Target;
				tgt = form.Target;

				// Removing the old target subitem first keeps the new text in the third column
				// instead of appending a fourth.
				if (3 == item.SubItems.Count)
					item.SubItems.RemoveAt(2);

				item.SubItems.Add(form.Target);
			}

			// Runs even when the dialog is cancelled; a key still missing from the target stays
			// untranslated.
			_HighlightItem(item, _IsKeyTranslated(item.Text, src, out tgt));

			_RaiseDataChanged();
		}

		private bool _IsKeyTranslated(KeyValuePair<string, string> pair)
		{
			string tgt;
			return _IsKeyTranslated(pair.Key, pair.Value, out tgt);
		}
		/// <summary>
		/// A key counts as translated when its source is null or empty, or when the target holds
		/// the key with a different value. For example, source "OK" with target "OK" is
		/// untranslated, as is a key missing from the target, in which case tgt comes back null.
		/// </summary>
		private bool _IsKeyTranslated(string key, string src, out string tgt)
		{
			// With an empty source the out value stays empty, so the list shows no target text for
			// such keys.
			tgt = String.Empty;
			if (String.IsNullOrEmpty(src))
				return true;

			if (!_tgt.Dictionary.TryGetValue(key, out tgt))
				return false;

			return tgt != src;
		}
		private bool _IsStrTranslated(string src, string tgt)
		{
			if (String.IsNullOrEmpty(src))
				return true;

			return src != tgt;
		}
		private void _HighlightItem(ListViewItem item, bool translated)
		{
			if (_highlightNotTranslated && !translated)
				item.BackColor = Color.FromKnownColor(KnownColor.LightYellow);
			else
				item.BackColor = Color.Transparent;
		}

		private void _RaiseDataChanged()
		{
			if (null != DataChanged)
				DataChanged(this, EventArgs.Empty);
		}

		private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// A double-click on empty space finds no item and does nothing.
			ListViewItem item = listView1.GetItemAt(e.X, e.Y);
			if (null != item)
			{
				_EditItem(item);
			}
		}

	}
}
