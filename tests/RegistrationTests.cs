/*
 * Checks that the device number is five dash-joined hex bytes and a wrong serial leaves RegSta
 * false.
 */
using System;
using Xunit;

namespace privolin.Tests
{
	public class RegistrationTests
	{
		[Fact]
		public void DeviceNumberComesFromTheUnitIdAndAWrongSerialIsRefused()
		{
			sysinfo my_sys = new sysinfo();
			Assert.Matches("^[0-9A-F]{2}(-[0-9A-F]{2}){4}$", my_sys.getPID());
			my_sys.chkSN("XXX", "0000-00-00-0000-0000");
			Assert.False(sysinfo.RegSta);
		}
	}
}
