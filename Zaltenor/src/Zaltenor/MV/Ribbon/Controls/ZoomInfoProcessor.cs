/*
 * Connects a zoom track bar to a mail viewer. ZoomControl finds the track bar among the bar
 * manager's editors, and ZoomFactor passes set values on to the viewer.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace Zaltenor.MV.Ribbon.Controls
{
	internal class ZoomInfoProcessor : IZoomInfoProcessor
	{
		internal ZoomInfoProcessor(BarManager barManager, ucMailViewer messageViewer)
		{
			this.barManager = barManager;
			this.messageViewer = messageViewer;
		}
		ZoomTrackBarControl IZoomInfoProcessor.ZoomControl
		{
			get
			{
				// Null when there is no bar manager or its active editor is some other control.
				return (this.barManager != null ? this.barManager.ActiveEditor : null) as ZoomTrackBarControl;
			}
		}
		public double ZoomFactor
		{
			set
			{
				// Set-only; each value is forwarded to the viewer unchanged.
				messageViewer.ZoomFactor = value;
			}
		}

		private BarManager barManager;
		private ucMailViewer messageViewer;
	}
}
