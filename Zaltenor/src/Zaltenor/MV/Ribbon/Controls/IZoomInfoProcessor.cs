/*
 * Exposes a zoom track bar control and accepts a zoom factor that can only be written.
 */
using DevExpress.XtraEditors;

namespace Zaltenor.MV.Ribbon.Controls
{
	interface IZoomInfoProcessor
	{
		ZoomTrackBarControl ZoomControl { get; }

		double ZoomFactor { set; }
	}
}
