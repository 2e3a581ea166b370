// Stand-in for the Microsoft Jet OLE DB 4.0 provider (System.Data.OleDb), which Mono lacks.
// Compiled into fichsup.exe from source, so these types win over the framework's (CS0436).
// The .mdb named by "Data Source" is a SQLite file (Mono.Data.Sqlite); a missing one is created
// from the SQL script of the same name ending in .sql. Only the members AccesBD calls exist.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		private readonly string _Fichier;
		internal SqliteConnection Sqlite;

		static OleDbConnection()
		{
			JetSql.EnregistrerFonctions();
		}

		public OleDbConnection(string connectionString)
		{
			Match m = Regex.Match(connectionString ?? "", @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase);
			if (!m.Success)
				throw new ArgumentException("Chaîne de connexion sans Data Source");
			_Fichier = m.Groups[1].Value.Trim().Replace('\\', '/');
		}

		public void Open()
		{
			bool bCreer = !File.Exists(_Fichier);
			string sScript = Path.ChangeExtension(_Fichier, ".sql");
			if (bCreer && !File.Exists(sScript))
				throw new FileNotFoundException("Base introuvable", _Fichier);
			Sqlite = new SqliteConnection("Data Source=" + _Fichier);
			Sqlite.Open();
			if (bCreer)
			{
				using (SqliteCommand cmd = Sqlite.CreateCommand())
				{
					cmd.CommandText = File.ReadAllText(sScript);
					cmd.ExecuteNonQuery();
				}
			}
		}

		public void Close()
		{
			if (Sqlite != null)
				Sqlite.Close();
			Sqlite = null;
		}
	}
}
