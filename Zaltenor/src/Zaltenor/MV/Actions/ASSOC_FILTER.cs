/*
 * Bit flags for association filtering: zero means none, bit one means recommended.
 */
using System;

namespace Zaltenor.MV.Actions
{
	#region ShellDLL

	/// <summary>
	/// ASSOC_FILTER
	/// </summary>
	[Flags]
	enum ASSOC_FILTER : int
	{
		ASSOC_FILTER_NONE = 0,
		ASSOC_FILTER_RECOMMENDED = 0x00000001
	}
	#endregion ShellDLL
}
