/*
 * Holds the app settings as static fields, read from appSettings when the class is first used.
 * Each file setting is made relative to the application base folder.
 */
using System;
using System.Configuration;
using System.IO;

namespace privolin
{
	/// <summary>
	/// Program settings, read from the appSettings of App.config.
	/// </summary>
	public class gParameters
	{
		public static string DBFile = AppPath(ConfigurationManager.AppSettings["DBFile"]);
		/// <summary>
		/// The trailing separator lets callers append a bare file name.
		/// </summary>
		public static string ExpFile = AppPath(ConfigurationManager.AppSettings["ExpFile"]) + Path.DirectorySeparatorChar;
		public static string sysHID = ConfigurationManager.AppSettings["sysHID"];
		public static string sysSEP = ConfigurationManager.AppSettings["sysSEP"];

		/// <summary>
		/// Path.Combine returns ls_path unchanged when it is absolute, and it throws when the
		/// setting is missing (null).
		/// </summary>
		private static string AppPath(string ls_path)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ls_path);
		}
	}
}
