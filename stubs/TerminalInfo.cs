// Stand-in for Symbol.ResourceCoordination.TerminalInfo, the handheld's own device information.
// UniqueUnitID is taken from this machine: the MD5 hash of its name, so that it always has the
// 16 bytes that sysinfo.GetDevid reads from.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Symbol.ResourceCoordination
{
	public class TerminalInfo
	{
		public byte[] UniqueUnitID
		{
			get
			{
				using (MD5 md5 = MD5.Create())
					return md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
			}
		}
	}
}
