// Stand-in for the Jet OLE DB provider's data adapter (see OleDbConnection.cs). Fill gives Jet's
// column types: integer columns come back as Int32, real ones as Double, the rest as String.
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbDataAdapter
	{
		private readonly string _Sql;
		private readonly string _ConnectionString;

		public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
		{
			_Sql = selectCommandText;
			_ConnectionString = selectConnectionString;
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			OleDbConnection conn = new OleDbConnection(_ConnectionString);
			conn.Open();
			try
			{
				DataTable dt = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
				using (SqliteCommand cmd = conn.Sqlite.CreateCommand())
				{
					cmd.CommandText = JetSql.Traduire(conn.Sqlite, _Sql);
					using (SqliteDataReader rd = cmd.ExecuteReader())
					{
						Type[] tTypes = new Type[rd.FieldCount];
						for (int i = 0; i < rd.FieldCount; i++)
						{
							tTypes[i] = TypeJet(rd.GetFieldType(i));
							string sNom = rd.GetName(i);
							// A name already in the table, even from a former Fill, gets its index
							// appended, so refilling adds columns where the framework's Fill
							// reuses matching ones.
							if (dt.Columns.Contains(sNom))
								sNom = sNom + i;
							dt.Columns.Add(sNom, tTypes[i]);
						}
						while (rd.Read())
						{
							object[] oValeurs = new object[rd.FieldCount];
							for (int i = 0; i < rd.FieldCount; i++)
								oValeurs[i] = ValeurJet(rd.GetValue(i), tTypes[i]);
							dt.Rows.Add(oValeurs);
						}
					}
				}
				dt.AcceptChanges();
				// Counts every row of the table, not only those added as the framework does.
				return dt.Rows.Count;
			}
			finally
			{
				conn.Close();
			}
		}

		private static Type TypeJet(Type t)
		{
			if (t == typeof(long) || t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(bool))
				return typeof(int);
			if (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
				return typeof(double);
			return typeof(string);
		}

		private static object ValeurJet(object o, Type t)
		{
			if (o == null || o is DBNull)
				return DBNull.Value;
			if (t == typeof(string))
				return Convert.ToString(o, CultureInfo.InvariantCulture);
			if (o is string && ((string)o).Trim() == "")
				return DBNull.Value;
			return Convert.ChangeType(o, t, CultureInfo.InvariantCulture);
		}

		public void Dispose()
		{
		}
	}
}
