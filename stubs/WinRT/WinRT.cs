// Stand-in for the Windows Runtime API the viewer names (Windows.Foundation.Metadata.ApiInformation,
// Windows.UI.ViewManagement.UISettings). No Windows Runtime exists on Mono: ApiInformation looks
// the type up among the loaded assemblies, and this UISettings has no properties, so a property
// of it is never present.
using System;
using System.Linq;

namespace Windows.Foundation.Metadata
{
	public static class ApiInformation
	{
		/// <summary>True when a loaded type of that full name has a public property of that name.</summary>
		public static bool IsPropertyPresent(string typeName, string propertyName)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
			return type != null && type.GetProperty(propertyName) != null;
		}
	}
}

namespace Windows.UI.ViewManagement
{
	public class UISettings
	{
	}
}
