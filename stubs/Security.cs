// Stand-in for the K2 app server's user credentials.
using System;

namespace GrassValley.Mseries.Security
{
	/// <summary>
	/// The account that the transfers run as.
	/// </summary>
	public class UserCredentials2
	{
		private String m_name;
		private String m_password;
		private String m_domain;

		public UserCredentials2(String name, String password, String domain, bool domainAccount)
		{
			m_name = name;
			m_password = password;
			m_domain = domain;
		}

		public String Name
		{
			get { return m_name; }
		}

		public String ClearPassword
		{
			get { return m_password; }
		}

		public String ClearDomain
		{
			get { return m_domain; }
		}
	}
}
