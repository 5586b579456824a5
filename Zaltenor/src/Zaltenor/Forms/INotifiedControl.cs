namespace Zaltenor.Forms
{
	/// <summary>A control hosted in a form that tells it to show, keep or drop its changes.</summary>
	public interface INotifiedControl
	{
		bool TrackChanges { get; set; }

		void Deploy();

		void AcceptChanges();

		void RejectChanges();

		void DEBUG();

		void Help();
	}
}
