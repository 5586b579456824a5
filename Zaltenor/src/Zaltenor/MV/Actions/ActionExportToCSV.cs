/*
 * Declares a CSV export action whose only member is an empty constructor.
 */
using System;
using Zaltenor.Toys;
using Zaltenor.Forms;
using System.Windows.Forms;

namespace Zaltenor.MV.Actions
{
	class ActionExportToCSV : Zaltenor.Toys.Action
	{
		/// <summary>
		/// The base class's parameterless constructor runs implicitly here.
		/// </summary>
		public ActionExportToCSV()
		{
		}
	}
}
