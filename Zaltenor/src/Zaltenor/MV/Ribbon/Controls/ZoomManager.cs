using System;
using DevExpress.XtraBars;

namespace Zaltenor.MV.Ribbon.Controls
{
	/// <summary>
	/// Zoom of the mail pane from the zoom track bar: the bar's value in tenths (10 is 100%) becomes
	/// the viewer's zoom factor.
	/// </summary>
	internal class ZoomManager
	{
		internal ZoomManager(IZoomInfoProcessor processor, BarEditItem zoomItem)
		{
			this.processor = processor;
			this.zoomItem = zoomItem;
			zoomItem.EditValueChanged += new EventHandler(ZoomItem_EditValueChanged);
			_ApplyZoom();
		}

		/// <summary>
		/// While the track bar is being moved its editor holds the newest value; else the item's.
		/// A value that is not a positive number leaves the zoom as it is.
		/// </summary>
		private void _ApplyZoom()
		{
			object value = processor.ZoomControl != null ? processor.ZoomControl.Value : zoomItem.EditValue;
			int tenths;
			if (value != null && int.TryParse(Convert.ToString(value), out tenths) && tenths > 0)
			{
				processor.ZoomFactor = tenths / 10.0;
			}
		}

		private void ZoomItem_EditValueChanged(object sender, EventArgs e)
		{
			_ApplyZoom();
		}

		private IZoomInfoProcessor processor;
		private BarEditItem zoomItem;
	}
}
