// Test helper: runs the app's start (example/) as its own process, as its user would: HOME and the
// device's data folder in a temp folder, input lines on standard input, the screens on standard output.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace ERPConnect.Tests
{
    public sealed class Phone : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), "erpconnect-" + Guid.NewGuid().ToString("N"));
        public string DataFolder => Path.Combine(Home, "data");

        public Phone() => Directory.CreateDirectory(Home);

        /// <summary>Starts the app, types the lines and quits; returns each screen: the first one, then one per line.</summary>
        public List<string> Run(params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            start.Environment["HOME"] = Home;
            start.Environment["ERPCONNECT_DATA"] = DataFolder;
            using var process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            foreach (string line in lines.Append("quit"))
                process.StandardInput.WriteLine(line);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.Split("\n> ").ToList();
        }

        /// <summary>The first value of a query on the app's local database.</summary>
        public object Local(string sql, params object[] values)
        {
            using var connection = new SqliteConnection("Data Source=" + Path.Combine(Home, "Documents", "cloud.db3"));
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command.ExecuteScalar();
        }

        public string Printed(string file) => File.ReadAllText(Path.Combine(DataFolder, file));

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
