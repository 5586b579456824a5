namespace Zaltenor.LP
{
	/// <summary>
	/// A licence protection (ICopyProtection extends it).
	/// </summary>
	public interface ILicense
	{
	}
}
