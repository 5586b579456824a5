/*
 * Vertical grid that ignores the mouse wheel; base wheel handling never runs.
 */
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;

namespace Zaltenor.Export.Controls
{
	internal class SansWheelVGridControl : VGridControl
	{
		protected override void OnMouseWheel(MouseEventArgs e) {}
	}
}
