using System.Collections.Generic;
using System.Linq;

namespace Zaltenor.Mail
{
	/// <summary>
	/// One mail address: display name and address, either may be empty (never null).
	/// </summary>
	public class MailAddress
	{
		public MailAddress(string name, string address)
		{
			Name = name ?? string.Empty;
			Address = address ?? string.Empty;
		}

		public string Name { get; }
		public string Address { get; }

		/// <summary>"Name &lt;address&gt;", or whichever of the two is set.</summary>
		public override string ToString()
		{
			if (Name.Length == 0)
				return Address;
			if (Address.Length == 0 || Address == Name)
				return Name;
			return Name + " <" + Address + ">";
		}
	}

	/// <summary>
	/// A list of addresses (To, CC, BCC).
	/// </summary>
	public class MailAddresses : List<MailAddress>
	{
		/// <summary>Short form: each entry's name, or its address when it has none, joined by "; ".</summary>
		public string PackToString()
		{
			return string.Join("; ", this.Select(a => a.Name.Length > 0 ? a.Name : a.Address));
		}

		/// <summary>Full form: each entry as "Name &lt;address&gt;", joined by "; ".</summary>
		public override string ToString()
		{
			return string.Join("; ", this.Select(a => a.ToString()));
		}
	}
}
