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
            // After the first screen, each screen follows the echo of its input line.
            return output.Split("\n> ").Select((screen, i) => i == 0 ? screen : screen.Substring(screen.IndexOf('\n') + 1)).ToList();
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

        /// <summary>The lines that register this phone to the tests' company (client 2002).</summary>
        public static string[] Registration(Company company) => new[]
        {
            "type txtcloudname " + company.CloudName, "type txtclientid 2002", "type txtmobile 5550100",
            "type txtfullname sales@test.example", "tap select", "tap ok",
        };

        /// <summary>The lines that sign in as the tests' user on the sign-in screen.</summary>
        public static readonly string[] SignIn = { "type edtUname sales", "type edtPwd pass", "tap btnLogin" };

        /// <summary>
        /// On the home screen: MEENA STORES buys two SALT and one OIL (FOOD tab: [0] OIL 150, [1] SALT 20,
        /// both 5% tax); then the cart, the save dialog (MOP CASH) and Save.
        /// </summary>
        public static readonly string[] Sale =
        {
            "tap btnsales", "tap txteditcustomername", "pick lv 1", "pick lv 1", "type txtqty 2", "tap btnupdatecart",
            "pick lv 0", "tap btnupdatecart", "tap btnCart", "tap imgcartsave", "tap btnSave",
        };

        /// <summary>Registers the phone once; later runs sign in, then type the lines. Screen [0] follows the first line.</summary>
        public List<string> SignedIn(Company company, params string[] lines)
        {
            if (!File.Exists(Path.Combine(Home, "Documents", "cloud.db3")))
                Run(Registration(company));
            return Run(SignIn.Concat(lines).ToArray()).Skip(SignIn.Length + 1).ToList();
        }

        /// <summary>The saved preferences of the app.</summary>
        public string Preferences => File.ReadAllText(Path.Combine(DataFolder, "shared_prefs.json"));

        public string Printed(string file) => File.ReadAllText(Path.Combine(DataFolder, file));

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
