using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace privolin.Tests
{
	// Drives the program as a user does: starts it on an empty folder, adds the counts that the
	// handheld's counting screen would, presses keys and answers the message boxes.
	internal static class Ui
	{
		/// <summary>
		/// A new GUID folder per call keeps tests apart. gParameters is static, so tests must run
		/// one at a time, as the assembly attribute sets.
		/// </summary>
		public static frmMain Start()
		{
			// the forms never dispose their fonts: let the finalizers of the last test's forms run
			// now, not beside this test's drawing, as Mono's System.Drawing is not thread-safe
			GC.Collect();
			GC.WaitForPendingFinalizers();
			string ls_dir = Path.Combine(Path.GetTempPath(), "privolin-" + Guid.NewGuid().ToString("N"));
			gParameters.DBFile = Path.Combine(ls_dir, "privolin.sdf");
			// Callers append file names directly, so the path must end with a separator.
			gParameters.ExpFile = Path.Combine(ls_dir, "Export") + Path.DirectorySeparatorChar;
			// Only the parent is created. frmMain must make the database and Export folder itself.
			Directory.CreateDirectory(ls_dir);
			return new frmMain();
		}

		public static object Sql(string ls_sql)
		{
			// Each call opens its own connection. ExecuteScalar returns the first column of the
			// first row, or null when there is none.
			SqlCeConnection conn = new SqlCeConnection("Data Source = " + gParameters.DBFile);
			conn.Open();
			SqlCeCommand cmd = conn.CreateCommand();
			cmd.CommandText = ls_sql;
			object lo_result = cmd.ExecuteScalar();
			conn.Close();
			return lo_result;
		}

		public static T Show<T>(T form) where T : Form
		{
			form.Show();
			// DoEvents lets Load run before the test reads fields.
			Application.DoEvents();
			return form;
		}

		public static T Field<T>(object form, string name)
		{
			// Only private instance fields are found. A wrong name throws NullReferenceException.
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		public static void Key(object form, string handler, Keys key)
		{
			// The handler is called directly with the form as sender, so no focus or real key
			// event is needed.
			form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form, new object[] { form, new KeyEventArgs(key) });
		}

		// Runs act; while it waits in a modal loop, each form that opens is handed once to 'on',
		// which takes it by returning true.
		public static void During(Action act, Func<Form, bool> on)
		{
			HashSet<Form> taken = new HashSet<Form>();
			Timer timer = new Timer();
			// Tick runs on the UI thread, so it only fires while act pumps messages, as a modal
			// dialog does.
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f.Visible && !taken.Contains(f) && on(f))
					{
						taken.Add(f);
						// One form per tick. A form opened in answer to it is taken on a later
						// tick.
						break;
					}
			};
			timer.Start();
			try { act(); }
			finally { timer.Dispose(); }
		}

		// Runs act, answers every message box it shows, and returns their texts.
		public static List<string> Answer(DialogResult answer, Action act)
		{
			List<string> texts = new List<string>();
			During(act, delegate (Form f)
			{
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				// Only the program's message box has msgbox_text. Other forms are left to open.
				if (text == null) return false;
				texts.Add((string)text.GetValue(f));
				// Setting DialogResult closes the modal box with that answer.
				f.DialogResult = answer;
				return true;
			});
			return texts;
		}
	}
}
