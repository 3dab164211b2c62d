// Stand-in for System.Data.SqlServerCe (SQL Server CE), whose engine is native Windows code.
// It holds only the members that the forms call and hands the work to Mono.Data.Sqlite,
// on the file that "Data Source = ..." names. Readers are read whole at once, so that a
// reader left open holds no lock, and Close and Dispose may be called any number of times.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public class SqlCeEngine : IDisposable
	{
		private string is_file;

		public SqlCeEngine(string connectionString)
		{
			is_file = SqlCeConnection.DataSource(connectionString);
		}

		/// <summary>
		/// SQL Server CE throws when the database file already exists, but this stub makes no such
		/// check before handing the path to SqliteConnection.CreateFile.
		/// </summary>
		public void CreateDatabase()
		{
			SqliteConnection.CreateFile(is_file);
		}

		public void Dispose()
		{
		}
	}

	public class SqlCeConnection : IDisposable
	{
		internal SqliteConnection conn;

		public SqlCeConnection(string connectionString)
		{
			conn = new SqliteConnection("Data Source=" + DataSource(connectionString));
		}

		internal static string DataSource(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			return (string)builder["Data Source"];
		}

		public void Open()
		{
			conn.Open();
		}

		public SqlCeCommand CreateCommand()
		{
			return new SqlCeCommand(this);
		}

		public void Close()
		{
			conn.Close();
		}

		public void Dispose()
		{
			conn.Dispose();
		}
	}

	public class SqlCeParameter
	{
		public string ParameterName;
		public object Value;

		public SqlCeParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			Value = value;
		}
	}

	public class SqlCeCommand : IDisposable
	{
		private SqlCeConnection conn;
		public string CommandText;
		public List<SqlCeParameter> Parameters = new List<SqlCeParameter>();

		internal SqlCeCommand(SqlCeConnection connection)
		{
			conn = connection;
		}

		private SqliteCommand Prepare()
		{
			SqliteCommand cmd = conn.conn.CreateCommand();
			cmd.CommandText = CommandText;
			foreach (SqlCeParameter p in Parameters)
				cmd.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value));
			return cmd;
		}

		internal void Fill(DataTable table)
		{
			using (SqliteCommand cmd = Prepare())
			using (SqliteDataReader rdr = cmd.ExecuteReader())
				table.Load(rdr);
		}

		public object ExecuteScalar()
		{
			using (SqliteCommand cmd = Prepare())
				return cmd.ExecuteScalar();
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand cmd = Prepare())
				return cmd.ExecuteNonQuery();
		}

		public SqlCeDataReader ExecuteReader()
		{
			DataTable table = new DataTable();
			Fill(table);
			return new SqlCeDataReader(table.CreateDataReader());
		}

		public void Dispose()
		{
		}
	}

	public class SqlCeDataReader
	{
		private DataTableReader rdr;

		internal SqlCeDataReader(DataTableReader reader)
		{
			rdr = reader;
		}

		public bool Read()
		{
			return rdr.Read();
		}

		public object GetValue(int ordinal)
		{
			return rdr.GetValue(ordinal);
		}

		public void Close()
		{
			rdr.Close();
		}
	}

	public class SqlCeDataAdapter
	{
		public SqlCeCommand SelectCommand;

		public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection)
		{
			SelectCommand = connection.CreateCommand();
			SelectCommand.CommandText = selectCommandText;
		}

		/// <summary>
		/// DbDataAdapter.Fill returns the number of rows it added, but this stub returns all rows
		/// in the table, including any already there before the call.
		/// </summary>
		public int Fill(DataSet dataSet, string srcTable)
		{
			DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
			SelectCommand.Fill(table);
			return table.Rows.Count;
		}
	}
}
