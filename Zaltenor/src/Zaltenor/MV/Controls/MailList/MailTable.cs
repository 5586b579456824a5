using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Zaltenor.Mail;

namespace Zaltenor.MV.Controls.MailList
{
	/// <summary>
	/// The mails of the mail list, and the DataTable the grid shows: one row per header, its Id
	/// (int) in the first column. Headers added between Begin and Commit reach Data together at
	/// Commit; Rollback drops them. The grid is bound to Data, so change the table on the UI
	/// thread only.
	/// </summary>
	public class MailTable : IMailTable
	{
		DataTable _data = new DataTable("Mails");
		List<MailHeader> _headers = new List<MailHeader>();
		List<int> _ids = new List<int>();
		Dictionary<int, MailHeader> _byId = new Dictionary<int, MailHeader>();
		List<DataRow> _pending;
		// Ids are never reused, so an id kept by the list (checked rows) cannot name another mail.
		int _nextId;

		/// <summary>
		/// The date columns hold DateTime values (empty when the mail has no date); the grid shows
		/// them in dateFormat through its column format.
		/// </summary>
		public MailTable(string dateFormat)
		{
			DataColumn id = _data.Columns.Add("Id", typeof(int));
			_data.PrimaryKey = new DataColumn[] { id };
			_data.Columns.Add("From", typeof(string));
			_data.Columns.Add("To", typeof(string));
			_data.Columns.Add("CC", typeof(string));
			_data.Columns.Add("BCC", typeof(string));
			_data.Columns.Add("Subject", typeof(string));
			_data.Columns.Add("SubmitTime", typeof(DateTime));
			_data.Columns.Add("DeliveryTime", typeof(DateTime));
			// kilobytes, as the list's size column shows them
			_data.Columns.Add("Size", typeof(decimal));
			_data.Columns.Add("HasAttachments", typeof(bool));
			_data.Columns.Add("SourceFormat", typeof(string));
			_data.Columns.Add("SourcePath", typeof(string));
			_data.Columns.Add("InternalPath", typeof(string));
			_data.Columns.Add("File", typeof(string));
		}

		public event EventHandler DataUpdated;

		public DataTable Data
		{
			get { return _data; }
		}

		public int Count
		{
			get { return _headers.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Begin()
		{
			if (_pending == null)
				_pending = new List<DataRow>();
		}

		public void Commit()
		{
			if (_pending == null)
				return;

			_data.BeginLoadData();
			foreach (DataRow row in _pending)
				_data.Rows.Add(row);
			_data.EndLoadData();
			_pending = null;
			_OnDataUpdated();
		}

		public void Rollback()
		{
			if (_pending == null)
				return;

			foreach (DataRow row in _pending)
			{
				int id = (int)row["Id"];
				int index = _ids.IndexOf(id);
				_ids.RemoveAt(index);
				_headers.RemoveAt(index);
				_byId.Remove(id);
			}
			_pending = null;
		}

		public void Add(MailHeader header)
		{
			int id = _nextId++;
			DataRow row = _data.NewRow();
			row["Id"] = id;
			row["From"] = header.From.ToString();
			row["To"] = header.To.ToString();
			row["CC"] = header.CC.ToString();
			row["BCC"] = header.BCC.ToString();
			row["Subject"] = header.Subject;
			row["SubmitTime"] = header.HasSubmitTime ? (object)header.SubmitTime : DBNull.Value;
			row["DeliveryTime"] = header.HasDeliveryTime ? (object)header.DeliveryTime : DBNull.Value;
			row["Size"] = header.Size / 1024m;
			row["HasAttachments"] = header.HasAttachments;
			row["SourceFormat"] = header.SourceFormat.ToString();
			row["SourcePath"] = header.SourcePath;
			row["InternalPath"] = header.InternalPath;
			row["File"] = Path.GetFileName(header.SourcePath);

			_headers.Add(header);
			_ids.Add(id);
			_byId[id] = header;

			if (_pending != null)
			{
				_pending.Add(row);
			}
			else
			{
				_data.Rows.Add(row);
				_OnDataUpdated();
			}
		}

		/// <summary>Outside Begin/Commit the headers are shown at once, with one DataUpdated.</summary>
		public void Add(MailHeader[] headers)
		{
			bool own = _pending == null;
			Begin();
			foreach (MailHeader header in headers)
				Add(header);
			if (own)
				Commit();
		}

		public MailHeader GetInfoById(int id)
		{
			MailHeader header;
			return _byId.TryGetValue(id, out header) ? header : null;
		}

		public void Clear()
		{
			_headers.Clear();
			_ids.Clear();
			_byId.Clear();
			if (_pending != null)
				_pending.Clear();
			_data.Rows.Clear();
			_OnDataUpdated();
		}

		public bool Contains(MailHeader item)
		{
			return _headers.Contains(item);
		}

		public void CopyTo(MailHeader[] array, int arrayIndex)
		{
			_headers.CopyTo(array, arrayIndex);
		}

		public bool Remove(MailHeader item)
		{
			int index = _headers.IndexOf(item);
			if (index < 0)
				return false;

			int id = _ids[index];
			_headers.RemoveAt(index);
			_ids.RemoveAt(index);
			_byId.Remove(id);
			if (_pending != null && _pending.RemoveAll(r => (int)r["Id"] == id) > 0)
				return true;

			_data.Rows.Remove(_data.Rows.Find(id));
			_OnDataUpdated();
			return true;
		}

		public IEnumerator<MailHeader> GetEnumerator()
		{
			return _headers.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _headers.GetEnumerator();
		}

		void _OnDataUpdated()
		{
			DataUpdated?.Invoke(this, EventArgs.Empty);
		}
	}
}
