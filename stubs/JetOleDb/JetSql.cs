// Part of the stand-in for the Jet OLE DB provider (see OleDbConnection.cs): turns the Jet SQL
// that the program sends into SQLite SQL, and plays Jet's Text driver, which reads a delimited
// or fixed-length text file described by the schema.ini of its folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal static class JetSql
	{
		private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

		/// <summary>
		/// Jet's functions that SQLite lacks, under names SQLite accepts (left is a keyword there,
		/// format a builtin of another meaning)
		/// </summary>
		public static string Traduire(SqliteConnection conn, string sSql)
		{
			// Only left, cint and format get SQLite versions; other Jet functions and operators,
			// such as IIf, Mid, the & concatenation or the \ integer division, pass through
			// unchanged.
			sSql = Regex.Replace(sSql, @"\b(left|cint|format)\s*\(", "jet_$1(", RegexOptions.IgnoreCase);
			// '/' de Jet divise toujours en réels (sa division entière est '\') : l'opérande gauche
			// passe en réel, hors des chaînes et des noms entre crochets
			sSql = Regex.Replace(sSql, @"('[^']*'|""[^""]*""|\[[^\]]*\])|/", mm => mm.Groups[1].Success ? mm.Value : "*1.0/");
			// SELECT ... INTO t FROM ... : création de la table t
			Match m = Regex.Match(sSql, @"^\s*SELECT\s+(.*?)\s+INTO\s+(\w+)\s+(FROM\s.*)$", Options);
			if (m.Success)
				return "CREATE TABLE " + m.Groups[2].Value + " AS SELECT " + m.Groups[1].Value + " " + m.Groups[3].Value;
			// DELETE x.* FROM a x, b y WHERE ... : suppression des lignes de a retenues par la jointure
			m = Regex.Match(sSql, @"^\s*DELETE\s+(\w+)\.\*\s+FROM\s+(.*?)\s+WHERE\s+(.*)$", Options);
			if (m.Success)
			{
				string sAlias = m.Groups[1].Value;
				string sTable = null;
				foreach (string sSource in m.Groups[2].Value.Split(','))
				{
					string[] tMots = sSource.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (string.Equals(tMots[tMots.Length - 1], sAlias, StringComparison.OrdinalIgnoreCase))
						sTable = tMots[0];
				}
				if (sTable == null)
					throw new InvalidOperationException("Table de l'alias " + sAlias + " introuvable");
				return "DELETE FROM " + sTable + " WHERE rowid IN (SELECT " + sAlias + ".rowid FROM " + m.Groups[2].Value + " WHERE " + m.Groups[3].Value + ")";
			}
			sSql = Regex.Replace(sSql, @"^\s*DELETE\s+\*\s+FROM\b", "DELETE FROM", Options);
			// INSERT INTO t SELECT ... : Jet associe les colonnes par leur nom
			m = Regex.Match(sSql, @"^\s*INSERT\s+INTO\s+(\w+)\s+(SELECT\s.*)$", Options);
			if (m.Success)
			{
				List<string> lNoms = new List<string>();
				using (SqliteCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "SELECT * FROM (" + m.Groups[2].Value + ") LIMIT 0";
					using (SqliteDataReader rd = cmd.ExecuteReader())
						for (int i = 0; i < rd.FieldCount; i++)
							lNoms.Add(rd.GetName(i));
				}
				return "INSERT INTO " + m.Groups[1].Value + " (" + string.Join(",", lNoms.ToArray()) + ") " + m.Groups[2].Value;
			}
			return sSql;
		}

		/// <summary>
		/// Requête d'action : l'import par le pilote texte est fait ici (retourne null), le reste
		/// est traduit
		/// </summary>
		public static string Executer(SqliteConnection conn, string sSql)
		{
			// The Text driver is played only for this exact form, SELECT * INTO a new table FROM
			// [Text;Database=...].[file]; any other query on a text file is handed to Traduire as
			// plain SQL.
			Match m = Regex.Match(sSql, @"^\s*SELECT\s+\*\s+INTO\s+(\w+)\s+FROM\s+\[Text;Database=([^;\]]*)[^\]]*\]\.\[([^\]]+)\]\s*$", Options);
			if (!m.Success)
				return Traduire(conn, sSql);
			ImporterTexte(conn, m.Groups[1].Value, m.Groups[2].Value.Replace('\\', '/'), m.Groups[3].Value);
			return null;
		}

		private static void ImporterTexte(SqliteConnection conn, string sTable, string sDossier, string sFichier)
		{
			// section [fichier] du schema.ini du dossier
			Dictionary<string, string> dSection = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			bool bDansSection = false;
			foreach (string sLigne in File.ReadAllLines(Path.Combine(sDossier, "schema.ini"), Encoding.Default))
			{
				string s = sLigne.Trim();
				if (s.StartsWith("["))
					bDansSection = string.Equals(s, "[" + sFichier + "]", StringComparison.OrdinalIgnoreCase);
				else if (bDansSection && s.IndexOf('=') > 0)
					dSection[s.Substring(0, s.IndexOf('=')).Trim()] = s.Substring(s.IndexOf('=') + 1).Trim();
			}
			string sFormat;
			if (!dSection.TryGetValue("Format", out sFormat))
				throw new InvalidOperationException("Fichier " + sFichier + " non décrit dans schema.ini");

			// colN=nom type Width n
			List<string> lNoms = new List<string>(), lTypes = new List<string>();
			List<int> lTailles = new List<int>();
			for (int i = 1; dSection.ContainsKey("col" + i); i++)
			{
				Match mc = Regex.Match(dSection["col" + i], @"^(\S+)\s+(\S+)(?:\s+Width\s+(\d+))?", RegexOptions.IgnoreCase);
				lNoms.Add(mc.Groups[1].Value);
				lTypes.Add(TypeSqlite(mc.Groups[2].Value));
				lTailles.Add(mc.Groups[3].Success ? int.Parse(mc.Groups[3].Value) : 0);
			}
			Match md = Regex.Match(sFormat, @"^Delimited\((.)\)$", RegexOptions.IgnoreCase);
			bool bFixe = string.Equals(sFormat, "FixedLength", StringComparison.OrdinalIgnoreCase);
			// Jet's TabDelimited and CSVDelimited formats are refused here.
			if (!md.Success && !bFixe)
				throw new InvalidOperationException("Format " + sFormat + " non pris en charge");

			// CharacterSet from the section is ignored: the data file is always read in the
			// default code page, where Jet honours ANSI or OEM.
			string[] tLignes = File.ReadAllLines(Path.Combine(sDossier, sFichier), Encoding.Default);
			string sEntete;
			int iDebut = dSection.TryGetValue("ColNameHeader", out sEntete) && sEntete.ToLower() == "true" ? 1 : 0;

			using (SqliteTransaction tr = conn.BeginTransaction())
			{
				List<string> lColonnes = new List<string>(), lParams = new List<string>();
				for (int i = 0; i < lNoms.Count; i++)
				{
					lColonnes.Add("[" + lNoms[i] + "] " + lTypes[i]);
					lParams.Add("?");
				}
				using (SqliteCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "CREATE TABLE " + sTable + " (" + string.Join(",", lColonnes.ToArray()) + ")";
					cmd.ExecuteNonQuery();
				}
				for (int l = iDebut; l < tLignes.Length; l++)
				{
					if (tLignes[l].Trim() == "")
						continue;
					string[] tValeurs = new string[lNoms.Count];
					if (bFixe)
					{
						for (int i = 0, iPos = 0; i < lNoms.Count; iPos += lTailles[i], i++)
							if (iPos < tLignes[l].Length)
								tValeurs[i] = tLignes[l].Substring(iPos, Math.Min(lTailles[i], tLignes[l].Length - iPos)).TrimEnd();
					}
					else
					{
						// Fields are split on every delimiter, without the double-quote text
						// qualifier that Jet applies by default.
						string[] tChamps = tLignes[l].Split(md.Groups[1].Value[0]);
						Array.Copy(tChamps, tValeurs, Math.Min(tChamps.Length, tValeurs.Length));
					}
					using (SqliteCommand cmd = conn.CreateCommand())
					{
						cmd.CommandText = "INSERT INTO " + sTable + " VALUES (" + string.Join(",", lParams.ToArray()) + ")";
						for (int i = 0; i < lNoms.Count; i++)
							cmd.Parameters.Add(new SqliteParameter { Value = ValeurTexte(tValeurs[i], lTypes[i]) });
						cmd.ExecuteNonQuery();
					}
				}
				tr.Commit();
			}
		}

		private static string TypeSqlite(string sTypeJet)
		{
			switch (sTypeJet.ToLower())
			{
				case "integer":
				case "long":
				case "short":
				case "byte":
					return "INTEGER";
				case "double":
				case "single":
				case "float":
				case "currency":
					return "REAL";
				default:
					return "TEXT";
			}
		}

		private static object ValeurTexte(string sValeur, string sType)
		{
			if (sValeur == null || (sType != "TEXT" && sValeur.Trim() == ""))
				return DBNull.Value;
			if (sType == "TEXT")
				return sValeur;
			double dValeur;
			if (!double.TryParse(sValeur.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dValeur))
				return DBNull.Value;
			return sType == "INTEGER" ? (object)(long)dValeur : dValeur;
		}

		public static void EnregistrerFonctions()
		{
			SqliteFunction.RegisterFunction(typeof(JetLeft));
			SqliteFunction.RegisterFunction(typeof(JetCInt));
			SqliteFunction.RegisterFunction(typeof(JetFormat));
		}

		[SqliteFunction(Name = "jet_left", Arguments = 2, FuncType = FunctionType.Scalar)]
		private class JetLeft : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[0] == null || args[0] is DBNull)
					return DBNull.Value;
				string s = Convert.ToString(args[0], CultureInfo.InvariantCulture);
				int n = Convert.ToInt32(args[1]);
				return s.Length <= n ? s : s.Substring(0, n);
			}
		}

		[SqliteFunction(Name = "jet_cint", Arguments = 1, FuncType = FunctionType.Scalar)]
		private class JetCInt : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[0] == null || args[0] is DBNull)
					return DBNull.Value;
				// The result is not held to Jet's 16-bit Integer range, past which Jet's CInt
				// fails with an overflow.
				return (long)Math.Round(Convert.ToDouble(args[0], CultureInfo.InvariantCulture), MidpointRounding.ToEven);
			}
		}

		/// <summary>
		/// format(x,'0') : le nombre arrondi, en texte
		/// </summary>
		[SqliteFunction(Name = "jet_format", Arguments = 2, FuncType = FunctionType.Scalar)]
		private class JetFormat : SqliteFunction
		{
			public override object Invoke(object[] args)
			{
				if (args[0] == null || args[0] is DBNull)
					return DBNull.Value;
				double d = Convert.ToDouble(args[0], CultureInfo.InvariantCulture);
				// The format string is read as a .NET numeric format and non-numeric text throws;
				// Jet's named formats such as Fixed or Percent are not recognised.
				return d.ToString(Convert.ToString(args[1]), CultureInfo.InvariantCulture);
			}
		}
	}
}
