// Stand-in for the K2 licence server's interop types: it holds no licence and always refuses.
using System;

namespace Interop.LicenseServer
{
	/// <summary>
	/// Finds a licence by its name.
	/// </summary>
	public interface ILicenseHandler
	{
		int LcFindLicense(String name, int flags);
	}

	/// <summary>
	/// The licence server: it finds no licence.
	/// </summary>
	public class LicenseHandlerClass : ILicenseHandler
	{
		public int LcFindLicense(String name, int flags)
		{
			return 0;
		}
	}
}
