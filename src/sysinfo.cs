/*
 * Keeps registration state in static fields and checks an entered serial number against one
 * derived from the device's unique unit ID, which is read through TerminalInfo. getPID turns that
 * ID into a masked ten-digit hex code shown as five dash-separated pairs. chkSN derives the
 * expected serial from that code and a user name, compares it with the entered serial, and records
 * the result in RegSta. The static properties expose the user, the serial and the status, shared
 * by all instances.
 */
using System;
using System.Windows.Forms;
using Symbol.ResourceCoordination;

namespace privolin
{
	/// <summary>
	/// Summary description for sysinfo.
	/// </summary>
	internal class sysinfo
	{
		/// <summary>
		/// Stays false until chkSN runs. Because it is static, one result is shared by every
		/// instance.
		/// </summary>
		private static bool gb_reg = false;
		private static string gs_usr = "XXX";
		private static string gb_sn = "0000-00-00-0000-0000";
		
		public static string RegUser
		{
			get{return gs_usr;}
			set{gs_usr = value;}
		}
		public static string RegSN
		{
			get{return gb_sn;}
			set{gb_sn = value;}
		}
		public static bool RegSta
		{
			get{return gb_reg;}
			set{gb_reg = value;}
		}
		/// <summary>
		/// Needs GetDevid to return at least 10 hex digits; otherwise Substring throws.
		/// </summary>
		public string getPID()
		{
			string  ls_pid = "";
			string  ls_fid = "";
			ls_pid = GetDevid();
			ls_pid = mdec(ls_pid);
			ls_fid = ls_pid.Substring(0,2) + "-" + ls_pid.Substring(2,2) + "-" + ls_pid.Substring(4,2);
			ls_fid = ls_fid + "-" + ls_pid.Substring(6,2) + "-" + ls_pid.Substring(8,2);
			
			return ls_fid;
		}
		/// <summary>
		/// Removes the dashes, reorders and masks the digits, and groups them as 2-4-4. It prefixes
		/// the result with characters taken from the user name and uppercases everything. usr needs
		/// at least two characters, or Substring throws.
		/// </summary>
		private string getSN(string pid,string usr)
		{
			string ls_pid = "";
			string ls_fid = "";
			ls_pid = pid.Replace("-","");
			ls_pid = pseq(ls_pid);
			ls_pid = msdec(ls_pid);
			ls_fid = ls_pid.Substring(0,2) + "-" + ls_pid.Substring(2,4) + "-" + ls_pid.Substring(6,4);
			ls_pid = usr.Substring(1,1) + "X" + usr.Substring(usr.Length-1,1) +"L";
			ls_fid = ls_pid + "-MC-" +ls_fid;
			ls_fid = ls_fid.ToUpper();
			return ls_fid;
		}
		/// <summary>
		/// Uppercases the entered serial and turns spaces into dashes, so spaces can stand in for
		/// dashes. The outcome goes only into gb_reg; nothing is returned.
		/// </summary>
		public void chkSN(string usr,string sn)
		{
			string pid = "";
			string tsn = "";
			pid = this.getPID();
			tsn = this.getSN(pid,usr);
			sn = sn.ToUpper();
			sn = sn.Replace(" ","-");
			if (tsn.Equals(sn))
				gb_reg = true;
			else
				gb_reg = false;
		}
		/// <summary>
		/// Applies the same fixed reordering of ten characters twice, using the first pass's output
		/// as the second pass's input.
		/// </summary>
		private string pseq(string pid)
		{
			string ls_pid = "";
			ls_pid = pid.Substring(3,2)+pid.Substring(0,1) +pid.Substring(9,1)+ pid.Substring(5,2);
			ls_pid = ls_pid + pid.Substring(1,2)+ pid.Substring(7,2);
			pid = ls_pid;
			ls_pid = pid.Substring(3,2)+pid.Substring(0,1) +pid.Substring(9,1)+ pid.Substring(5,2);
			ls_pid = ls_pid + pid.Substring(1,2)+ pid.Substring(7,2);
			return ls_pid;

		}
		/// <summary>
		/// Each of the ten hex digits is XORed with a fixed mask for its position. A digit XOR a
		/// value below 16 stays one digit, so the result keeps length 10. It is uppercased because
		/// Convert.ToString with base 16 yields lowercase.
		/// </summary>
		private string mdec(string pid)
		{
			int  li_ele;
			string  ls_mid ="";

			li_ele =  System.Convert.ToInt32(pid.Substring(0,1),16);
			li_ele = li_ele ^ 0x07; 
			ls_mid = System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(1,1),16);
			li_ele = li_ele ^ 0x06; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(2,1),16);
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(3,1),16);
			li_ele = li_ele ^ 0x06; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(4,1),16);
			li_ele = li_ele ^ 0x01; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(5,1),16);
			li_ele = li_ele ^ 0x02; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(6,1),16);
			li_ele = li_ele ^ 0x01; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(7,1),16);
			li_ele = li_ele ^ 0x09; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(8,1),16);
			li_ele = li_ele ^ 0x07; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(9,1),16);
			li_ele = li_ele ^ 0x06; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			ls_mid = ls_mid.ToUpper();
			return ls_mid;
		}
		/// <summary>
		/// Uses the same per-digit scheme as mdec with a different set of masks.
		/// </summary>
		private string msdec(string pid)
		{
			int  li_ele;
			string  ls_mid ="";
			
			li_ele =  System.Convert.ToInt32(pid.Substring(0,1),16);
			li_ele = li_ele ^ 0x03; 
			ls_mid = System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(1,1),16);
			li_ele = li_ele ^ 0x04; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(2,1),16);
			li_ele = li_ele ^ 0x06; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(3,1),16);
			li_ele = li_ele ^ 0x02; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(4,1),16);
			li_ele = li_ele ^ 0x07; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(5,1),16);
			li_ele = li_ele ^ 0x01; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(6,1),16);
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(7,1),16);
			li_ele = li_ele ^ 0x06; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(8,1),16);
			li_ele = li_ele ^ 0x01; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			li_ele = System.Convert.ToInt32(pid.Substring(9,1),16);
			li_ele = li_ele ^ 0x02; 
			ls_mid = ls_mid + System.Convert.ToString(li_ele,16);
			ls_mid = ls_mid.ToUpper();
			return ls_mid;
		}
		/// <summary>
		/// Writes each byte as two uppercase hex characters and keeps the ten characters that start
		/// at index 3. That needs at least 13 characters, meaning 7 bytes, or Substring throws.
		/// </summary>
		private string GetDevid()
		{
			string charValuesList = "";
			TerminalInfo my_devid = new TerminalInfo();
			byte [] deviceID = my_devid.UniqueUnitID;
			foreach (byte deviceIDByte in deviceID)
			{
				charValuesList = charValuesList + deviceIDByte.ToString("X2");
			}
			charValuesList = charValuesList.Substring(3,10);
			
			return charValuesList;
		}
	}
}
