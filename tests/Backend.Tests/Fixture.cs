using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using MySqlConnector;
using TalneNia;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// A fresh copy of the sample company (database podmiot_test_<pid> built from stubs/sql/*.sql), with
    /// SGTHelperCore connected to it through the stand-ins as the program connects.
    /// </summary>
    public class BazaFixture : IDisposable
    {
        /// <summary>
        /// One database per test run, so that runs side by side don't share one.
        /// </summary>
        public static string NazwaBazy { get; } = "podmiot_test_" + System.Diagnostics.Process.GetCurrentProcess().Id;
        public static string Polaczenie { get; private set; }
        public SGTHelperCore Sgt { get; private set; }
        public List<WiadomoscLoga> Log { get; } = new List<WiadomoscLoga>();

        public BazaFixture()
        {
            var csb = new MySqlConnectionStringBuilder(ADODB.Connection.DomyslnyConnectionString) { Database = "" };
            using (var conn = new MySqlConnection(csb.ConnectionString))
            {
                conn.Open();
                new MySqlCommand($"DROP DATABASE IF EXISTS {NazwaBazy}; CREATE DATABASE {NazwaBazy} CHARACTER SET utf8mb4; USE {NazwaBazy};", conn).ExecuteNonQuery();
                foreach (var plik in Directory.GetFiles(KatalogSql(), "*.sql").OrderBy(p => p, StringComparer.Ordinal))
                    new MySqlCommand(File.ReadAllText(plik), conn).ExecuteNonQuery();
            }
            csb.Database = NazwaBazy;
            Polaczenie = csb.ConnectionString;
            Environment.SetEnvironmentVariable("BACKEND_DB", Polaczenie);
            Sgt = Polacz();
        }

        /// <summary>
        /// A new SGTHelperCore connected to the test database, its helpers reporting into Log.
        /// </summary>
        public SGTHelperCore Polacz()
        {
            var sgt = new SGTHelperCore();
            sgt.Uruchom();
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            worker.ProgressChanged += (s, e) => { if (e.UserState is WiadomoscLoga w) Log.Add(w); };
            sgt.Worker = sgt.Towary.Worker = sgt.Klienci.Worker = sgt.Zamowienia.Worker = worker;
            sgt.OnPostepPracZOpisem = (i, s, o) => { };
            sgt.Klienci.OnPostepPracZOpisem = (i, s, o) => { };
            sgt.Zamowienia.OnPostepPracZOpisem = (i, s, o) => { };
            sgt.Towary.OnPostepPracZOpisem = (i, s, o, im, sm) => { };
            return sgt;
        }

        /// <summary>
        /// Runs SQL with positional ? values on the test database; the first column of the first row.
        /// </summary>
        public object Skalar(string sql, params object[] wartosci)
        {
            using (var conn = new MySqlConnection(Polaczenie))
            {
                conn.Open();
                var cmd = new MySqlCommand(sql, conn);
                foreach (var w in wartosci)
                    cmd.Parameters.Add(new MySqlParameter { Value = w });
                return cmd.ExecuteScalar();
            }
        }

        private static string KatalogSql()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string sciezka = Path.Combine(dir.FullName, "stubs", "sql");
                if (Directory.Exists(sciezka)) return sciezka;
            }
            throw new DirectoryNotFoundException("stubs/sql");
        }

        public void Dispose()
        {
            Sgt?.Zakoncz();
            using (var conn = new MySqlConnection(Polaczenie))
            {
                conn.Open();
                new MySqlCommand($"DROP DATABASE {NazwaBazy}", conn).ExecuteNonQuery();
            }
        }
    }

    [CollectionDefinition("Baza")]
    public class BazaCollection : ICollectionFixture<BazaFixture> { }
}
