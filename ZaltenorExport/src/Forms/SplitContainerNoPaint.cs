/*
 * Split container whose painting step is skipped, base painting included.
 */
using System.Windows.Forms;

namespace Zaltenor.Export.Forms
{
	internal class SplitContainerNoPaint : SplitContainer
	{
		protected override void OnPaint(PaintEventArgs e) {}
	}
}
