/*
 * Registers a throwaway extension for a test ProgId and checks that only that ProgId counts as
 * associated. Both registry keys under the user's Software\Classes are removed afterwards.
 */
using System;
using Microsoft.Win32;
using Xunit;
using Zaltenor.Toys.FileAssociation;

namespace Zaltenor.Tests.Toys
{
	public class AssociationManagerTests
	{
		[Fact]
		public void SetAssociation_ThenIsAssociatedOnlyForThatProgId()
		{
			// Eight random hex characters keep the extension from matching a real one.
			string ext = ".zt" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string progId = "Zaltenor.Test" + ext;
			var am = new AssociationManager();
			try
			{
				Assert.False(am.IsAssociated(progId, ext));

				am.SetAssociation(progId, ext);

				Assert.True(am.IsAssociated(progId, ext));
				Assert.False(am.IsAssociated("Other.ProgId", ext));
				Assert.Equal(progId, new AssociationManager().GetProgIdByExtension(ext));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + ext, false);
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + progId, false);
			}
		}
	}
}
