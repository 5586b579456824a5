/*
 * Selection choices (check, uncheck or invert), plus an event handler delegate that carries an
 * HTML element.
 */
using System.Windows.Forms;

namespace Zaltenor.MV.Controls
{
	enum ChoiceType : int
	{
		Checked = 0,
		Unchecked = 1,
		Invert = 2
	}

	delegate void HTMLViewerElementEventHandler(object sender, HtmlElement element);
}
