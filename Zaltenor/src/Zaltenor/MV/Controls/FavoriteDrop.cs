/*
 * An internal static class in the controls namespace that declares no members.
 */
using Zaltenor.Toys;

namespace Zaltenor.MV.Controls
{
    internal static class FavoriteDrop
    {
    }
}
