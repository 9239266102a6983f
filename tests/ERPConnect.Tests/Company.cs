// Test helper: the company's SQL Server (the replacement in stubs/sqlserver) on a free loopback
// port, with the tests' own data (testdata.sql).
using System;
using System.Data.SqlClient;
using System.IO;
using SqlServerStandIn;

namespace ERPConnect.Tests
{
    public sealed class Company : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "erpconnect-server-" + Guid.NewGuid().ToString("N"));
        readonly TdsServer server;
        public readonly int Port;
        public string CloudName => "127.0.0.1," + Port;

        public Company()
        {
            server = new TdsServer(folder) { Log = null };
            server.Load(Path.Combine(AppContext.BaseDirectory, "testdata.sql"));
            Port = server.Start(0);
        }

        /// <summary>The first value of a query on one of the server's databases.</summary>
        public object Query(string catalog, string sql, params object[] values)
        {
            using var connection = new SqlConnection("Data Source=" + CloudName + ";Initial Catalog=" + catalog + ";User ID=sa;Password=test;Pooling=false");
            connection.Open();
            using var command = new SqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command.ExecuteScalar();
        }

        public void Dispose()
        {
            server.Stop();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
