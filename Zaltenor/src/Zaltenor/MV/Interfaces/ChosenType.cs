/*
 * How many items are chosen: none, one or several.
 */
namespace Zaltenor.MV.Interfaces
{
	enum ChosenType : int
	{
		None = 0,
		Single = 1,
		Multiple = 2
	}
}
