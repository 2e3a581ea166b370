// Stand-in for the Jet OLE DB provider's command (see OleDbConnection.cs): the Jet SQL is
// translated by JetSql and run on SQLite; "?" parameters are passed in order.
using System.Collections;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbParameterCollection
	{
		internal readonly ArrayList Valeurs = new ArrayList();

		/// <summary>
		/// Returns the value itself, not an OleDbParameter as the framework's does.
		/// </summary>
		public object AddWithValue(string parameterName, object value)
		{
			Valeurs.Add(value);
			return value;
		}
	}

	public class OleDbCommand
	{
		private readonly string _Sql;
		private readonly OleDbConnection _Connexion;
		private readonly OleDbParameterCollection _Parametres = new OleDbParameterCollection();

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			_Sql = cmdText;
			_Connexion = connection;
		}

		public int CommandTimeout { get; set; }

		public OleDbParameterCollection Parameters
		{
			get { return _Parametres; }
		}

		public int ExecuteNonQuery()
		{
			string sSql = JetSql.Executer(_Connexion.Sqlite, _Sql);
			if (sSql == null)
				return 0;
			using (SqliteCommand cmd = Preparer(sSql))
				return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// An empty result gives DBNull here, not null as in the framework.
		/// </summary>
		public object ExecuteScalar()
		{
			using (SqliteCommand cmd = Preparer(JetSql.Traduire(_Connexion.Sqlite, _Sql)))
				return cmd.ExecuteScalar() ?? DBNull.Value;
		}

		private SqliteCommand Preparer(string sSql)
		{
			SqliteCommand cmd = _Connexion.Sqlite.CreateCommand();
			cmd.CommandText = sSql;
			foreach (object oValeur in _Parametres.Valeurs)
				cmd.Parameters.Add(new SqliteParameter { Value = oValeur });
			return cmd;
		}

		public void Dispose()
		{
		}
	}
}
