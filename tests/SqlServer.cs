using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
	/// <summary>
	/// Starts the SQL Server stand-in on a free port of this machine for the tests of a class,
	/// with the schema of src/Sql and no rows.
	/// </summary>
	public sealed class SqlServer : IDisposable
	{
		readonly Process m_Process;
		public readonly string ConnectionString;

		public SqlServer()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "stubs", "sqlserver", "tds_server.py")))
				root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ProcessStartInfo start = new ProcessStartInfo("python3",
				"stubs/sqlserver/tds_server.py --port " + port + " --schema src/Sql/Schema.sql");
			start.WorkingDirectory = root;
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			m_Process = Process.Start(start);
			m_Process.StandardOutput.ReadLine();
			ConnectionString = "Data Source=127.0.0.1," + port + ";User ID=test;Password=test;Pooling=false;Encrypt=false";
		}

		public SqlConnection Open()
		{
			SqlConnection connection = new SqlConnection(ConnectionString);
			connection.Open();
			return connection;
		}

		/// <summary>
		/// Inserts a row with a parameterized INSERT that SQL Server takes too, and returns its id.
		/// </summary>
		public static int Insert(SqlConnection connection, string table, params object[] namesAndValues)
		{
			SqlCommand insert = connection.CreateCommand();
			string[] names = Enumerable.Range(0, namesAndValues.Length / 2).Select(i => (string)namesAndValues[2 * i]).ToArray();
			insert.CommandText = "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (@" + string.Join(", @", names) + ")";
			for (int i = 0; i < names.Length; i++)
				insert.Parameters.AddWithValue("@" + names[i], namesAndValues[2 * i + 1] ?? DBNull.Value);
			insert.ExecuteNonQuery();
			SqlCommand last = connection.CreateCommand();
			last.CommandText = "SELECT MAX(id) FROM " + table + " WHERE id > @none";
			last.Parameters.AddWithValue("@none", 0);
			return (int)last.ExecuteScalar();
		}

		public void Dispose()
		{
			m_Process.Kill();
			m_Process.WaitForExit();
		}
	}
}
