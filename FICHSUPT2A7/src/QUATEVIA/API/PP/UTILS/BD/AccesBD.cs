/*
 * Runs SQL text against OLE DB data sources through two separate connection paths. Instance
 * methods use the static sConnectionBase set by the string constructor, while static methods
 * rebuild a Jet 4.0 connection string on every call from the executable's folder and the "bd"
 * application setting. The delete, update and insert helpers build SQL from field-name arrays:
 * DELETE and UPDATE bind values as positional "?" parameters through do_REQ_PARAMETRES, while
 * INSERT embeds quoted literals and goes through do_REQ. Most failures come back as false or null
 * instead of an exception; the adapter-based select methods let Fill errors propagate.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Configuration;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using System.Globalization;

namespace QUATEVIA.API.PP.UTILS.BD
{
    /// <summary>
    /// Classe de base d'accès à la base de données
    /// </summary>
    public class AccesBD
    {
        #region Variables
        /// <summary>
        /// Set only by the parameterless constructor, to the directory holding the running
        /// executable; the string constructor leaves it null.
        /// </summary>
        public string _PathApplication;
        /// <summary>
        /// Static, so it is shared by every AccesBD instance: the last call to AccesBD(string)
        /// decides which database all instance methods use, and it stays null until that
        /// constructor has run once.
        /// </summary>
        static string sConnectionBase;
        #endregion

        #region Constructeur
        public AccesBD(string sCnxString)
        {
            sConnectionBase = sCnxString;
        }


        public AccesBD()
        {

            // FileInfo is used here only to split the executable path and keep its directory.
            FileInfo F1 = new FileInfo(System.Windows.Forms.Application.ExecutablePath);
            _PathApplication = F1.DirectoryName;
        }
        #endregion

        #region Methodes

        public static string GetConnection()
        {
            FileInfo F1 = new FileInfo(System.Windows.Forms.Application.ExecutablePath);
            string szWorkingDirectory = F1.DirectoryName;
            // The directory and the setting are joined with no separator added, so the "bd" value
            // must carry its own leading path separator before the file name.
            string _FichierHGAPMSI = szWorkingDirectory + ConfigurationSettings.AppSettings["bd"];
            // Built again on every call, so a change to the "bd" setting picks up a different file
            // without any cached state.
            string szConnexion = "provider = Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + _FichierHGAPMSI;
            return szConnexion;
        }

        /// <summary>
        /// Executer une requete qui retourne un dataset
        /// </summary>
        /// <param name="sRequete">La requete à executer</param>
        /// <param name="sNomTable">Le nom de la table dans le Dataset</param>
        /// <returns>Retourne un objet DataTable contenant les données provenant de la BD</returns>
        public DataSet doREQ_SEL_DS(string sRequete, string sNomTable)
        {
            // The adapter opens and closes its own connection during Fill, so no explicit
            // connection is managed here.
            OleDbDataAdapter my_ODBC_Data_Adapter = new OleDbDataAdapter(sRequete, sConnectionBase);
            DataSet myDataSet = new DataSet();
            try
            {
                // There is no catch block: a bad query or connection raises out of this method,
                // and only the adapter disposal is guaranteed.
                my_ODBC_Data_Adapter.Fill(myDataSet, sNomTable);
                return myDataSet;
            }
            finally
            {
                my_ODBC_Data_Adapter.Dispose();
            }
        }

        /// <summary>
        /// Executer une requete qui retourne un dataset
        /// </summary>
        /// <param name="sRequete">La requete à executer</param>
        /// <param name="sNomTable">Le nom de la table dans le Dataset</param>
        /// <returns>Retourne un objet DataTable contenant les données provenant de la BD</returns>
        public static DataSet do_REQ_SEL_DS(string sRequete, string sNomTable)
        {
            // Same as doREQ_SEL_DS, but reads from the file given by GetConnection rather than
            // from sConnectionBase.
            OleDbDataAdapter my_ODBC_Data_Adapter = new OleDbDataAdapter(sRequete, GetConnection());
            DataSet myDataSet = new DataSet();
            try
            {
                my_ODBC_Data_Adapter.Fill(myDataSet, sNomTable);
                return myDataSet;
            }
            finally
            {
                my_ODBC_Data_Adapter.Dispose();
            }
        }


        public DataTable doREQ_SEL_DT(string sRequete, string sNomTable)
        {
            OleDbDataAdapter my_ODBC_Data_Adapter = new OleDbDataAdapter(sRequete, sConnectionBase);
            DataSet myDataSet = new DataSet();
            try
            {
                my_ODBC_Data_Adapter.Fill(myDataSet, sNomTable);
                // The table is looked up by the name Fill just gave it; it stays attached to
                // myDataSet, which the caller never sees.
                DataTable myDataTable = myDataSet.Tables[sNomTable];
                return myDataTable;
            }
            finally
            {
                my_ODBC_Data_Adapter.Dispose();
            }
        }

        /// <summary>
        /// Executer les requetes de mise à jour des données (Insert, Update, Delete)
        /// </summary>
        /// <param name="sRequete">La requête à executer</param>
        /// <returns>True si OK, False si NOK</returns>
        public bool doREQ_ACT(string sRequete)
        {
            OleDbConnection conn = new OleDbConnection(sConnectionBase);
            OleDbCommand cmd = new OleDbCommand(sRequete, conn);
            try
            {
                // A timeout of zero makes the command wait with no time limit.
                cmd.CommandTimeout = 0;
                conn.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                // The exception is only written to the console; callers see a plain false with no
                // detail.
                System.Console.WriteLine(e);
                return false;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }
        }
        /// <summary>
        /// Executer les requetes de selection de données (select) qui retournent une seule valeur
        /// </summary>
        /// <param name="sRequete">La requête à executer</param>
        /// <returns>Object si OK, null si NOK</returns>
        public virtual Object doREQ_SEL(string sRequete)
        {
            OleDbConnection conn = new OleDbConnection(sConnectionBase);
            OleDbCommand cmd = new OleDbCommand(sRequete, conn);
            try
            {
                cmd.CommandTimeout = 0;
                conn.Open();
                // ExecuteScalar gives the first column of the first row, or null when no row comes
                // back.
                return cmd.ExecuteScalar();
            }
            catch
            {
                // A failure also yields null, so the caller cannot tell an error apart from an
                // empty result.
                return null;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }
        }

        /// <summary>
        /// Importe le fichier qui porte le nom passé en paramètre
        /// </summary>
        /// <param name="sNomFichier">Nom du fichier à importer (slt le nom, pas le chemin d'accès, sans la use_extension)</param>
        /// <param name="sNomTable">Nom de la table qui recevra le fichier</param>
        /// <param name="iTypBD">1 = Jet , 2 = Microsoft SQL Server</param>
        /// <returns></returns>
        public bool ImporterFichier(string sNomFichier, string sNomTable, int iTypBD)
        {
            string sRequete = "";
            // FileInfo is used only to split the argument into a directory (the text-driver
            // database) and a file name (the table).
            FileInfo F1 = new FileInfo(sNomFichier);

            switch (iTypBD)
            {
                // Jet text-driver syntax: the folder acts as the database and the file as a table;
                // HDR=no reads the first line as data rather than column names.
                case 1:
                    //Pour Jet
                    sRequete = "SELECT * INTO " + sNomTable + " FROM " +
                          "[Text;Database=" + F1.DirectoryName + ";" +
                          "HDR=no;FMT=Delimited]." +
                          "[" + F1.Name + "]";
                    break;
                // The OPENROWSET query embeds sNomFichier exactly as passed, while the Jet branch
                // uses only F1.Name.
                case 2:
                    //Pour SQLServer
                    sRequete = "SELECT * INTO " + sNomTable + " FROM OPENROWSET(" +
                    "'Microsoft.Jet.OLEDB.4.0'," +
                    "'Text;Database=" + F1.DirectoryName + ";'," +
                    "'SELECT * FROM " + sNomFichier + "')";
                    break;
                default:
                    // Any type other than 1 or 2 returns false before anything touches the
                    // database.
                    return false;
            }

            // on supprime la table au préalable
            doREQ_ACT("DROP TABLE " + sNomTable);
            // The DROP result is ignored, so a table that does not exist yet does not block the
            // import; only the SELECT INTO outcome is returned.
            return doREQ_ACT(sRequete);
        }

        /// <summary>
        /// Executer les requetes de mise à jour des données (Insert, Update, Delete)
        /// </summary>
        /// <param name="sRequete">La requête à executer</param>
        /// <returns>True si OK, False si NOK</returns>
        public static bool do_REQ(string sRequete)
        {
            // Static counterpart of doREQ_ACT, running against the GetConnection file instead of
            // sConnectionBase.
            OleDbConnection conn = new OleDbConnection(GetConnection());
            OleDbCommand cmd = new OleDbCommand(sRequete, conn);
            try
            {
                cmd.CommandTimeout = 0;
                conn.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                return false;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }
        }

        /// <summary>
        /// OLE DB binds "?" markers by position, not by name, so the array order must match the
        /// order of "?" in sRequete.
        /// </summary>
        private static bool do_REQ_PARAMETRES(string sRequete, object[] oParametres)
        {
            OleDbConnection conn = new OleDbConnection(GetConnection());
            OleDbCommand cmd = new OleDbCommand(sRequete, conn);
            try
            {
                // A null array throws inside the try and ends in a false return.
                foreach (object oParametre in oParametres)
                    cmd.Parameters.AddWithValue("?", oParametre);
                cmd.CommandTimeout = 0;
                conn.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                return false;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
            }
        }

        /// <summary>
        /// Tries long first, then double, both with the invariant culture, and falls back to the
        /// original string: "42" gives long 42, "3.5" gives double 3.5, "3,5" and "abc" stay
        /// strings. A null input fails both parses and is returned as null.
        /// </summary>
        private static object ValeurCondition(string sValeur)
        {
            long lValeur;
            double dValeur;
            if (long.TryParse(sValeur, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValeur))
                return lValeur;
            if (double.TryParse(sValeur, NumberStyles.Float, CultureInfo.InvariantCulture, out dValeur))
                return dValeur;
            return sValeur;
        }

        /// <summary>
        /// With fields {"id","nom"} and values {"7","x"}, the SQL is "DELETE FROM t WHERE  id=? AND
        /// nom=?" and the parameters are {7L,"x"}. An empty field array leaves the WHERE clause
        /// blank, and a values array shorter than the fields throws and returns false.
        /// </summary>
        public static bool do_REQ_SUPPRESSION(string sNomTable, string[] sChampsCondition, string[] sValeursCondition)
        {
            try
            {
                string sCondition = " ";
                object[] oParametres = new object[sChampsCondition.Length];
                // The single-field branch gives the same condition as the loop would, apart from a
                // trailing space.
                if (sChampsCondition.Length == 1)
                {
                    sCondition += sChampsCondition[0] + "=? ";
                    oParametres[0] = ValeurCondition(sValeursCondition[0]);
                }
                else
                {
                    for (int i = 0; i < sChampsCondition.Length; i++)
                    {
                        if (i == 0)
                            sCondition += sChampsCondition[i] + "=?";
                        else
                            sCondition += " AND " + sChampsCondition[i] + "=?";
                        oParametres[i] = ValeurCondition(sValeursCondition[i]);
                    }
                }
                string sRequete = "DELETE FROM " + sNomTable + " WHERE " + sCondition;
                if (do_REQ_PARAMETRES(sRequete, oParametres))
                {
                    // The confirmation box appears only on success; a failure returns false
                    // without any message.
                    MessageBox.Show("Suppression faite avec succès", "Suppression faite avec succès", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Every value is sent as a quoted text literal with single quotes doubled, so O'Neil
        /// becomes 'O''Neil' and 5 becomes '5'. A null value throws on Replace, and that exception
        /// ends in false.
        /// </summary>
        public static bool do_REQ_AJOUT(string sNomTable, string[] sChamps, string[] sValeurs)
        {
            try
            {
                string sListeChamps = "(";
                string sListeValeurs = "(";
                for (int i = 0; i < sChamps.Length; i++)
                {
                    if (i == 0)
                    {
                        sListeChamps += sChamps[i];
                        sListeValeurs += "'" + sValeurs[i].Replace("'", "''") + "'";
                    }
                    else
                    {
                        sListeChamps += "," + sChamps[i];
                        sListeValeurs += ",'" + sValeurs[i].Replace("'", "''") + "'";
                    }
                }
                sListeChamps += ")";
                sListeValeurs += ")";
                // No space separates the table name from its field list, giving for example
                // "INSERT INTO t(a,b) VALUES ('1','2')".
                string sRequete = "INSERT INTO " + sNomTable + sListeChamps + " VALUES " + sListeValeurs;
                if (do_REQ(sRequete))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        public static bool do_REQ_MODIFICATION(string sNomTable, string[] sChampsCondition, string[] sValeursCondition, string[] sChamps, string[] sValeurs)
        {
            try
            {
                string sCondition = " ";
                string sValeur = " ";
                // Holds the SET values first, then the condition values, matching the order of "?"
                // in the final UPDATE.
                object[] oParametres = new object[sChamps.Length + sChampsCondition.Length];
                for (int i = 0; i < sChamps.Length; i++)
                {

                    if (i == 0)
                        sValeur += sChamps[i] + "=?";
                    else
                        sValeur += "," + sChamps[i] + "=?";
                    // SET values are bound as the raw strings; only condition values go through
                    // ValeurCondition.
                    oParametres[i] = sValeurs[i];
                }
                if (sChampsCondition.Length == 1)
                {
                    sCondition += sChampsCondition[0] + "=? ";
                    // Condition parameters start right after the SET parameters, at index
                    // sChamps.Length.
                    oParametres[sChamps.Length] = ValeurCondition(sValeursCondition[0]);

                }
                else
                {
                    for (int i = 0; i < sChampsCondition.Length; i++)
                    {
                        if (i == 0)
                        {
                            sCondition += sChampsCondition[i] + "=?";
                        }
                        else
                        {
                            sCondition += " AND " + sChampsCondition[i] + "=?";
                        }
                        oParametres[sChamps.Length + i] = ValeurCondition(sValeursCondition[i]);
                    }
                }
                // With sChamps {"nom"}, sValeurs {"x"}, condition {"id"} and {"7"}, the SQL is
                // "UPDATE t SET  nom=? WHERE  id=? " with parameters {"x",7L}.
                string sRequete = "UPDATE " + sNomTable + " SET " + sValeur + " WHERE " + sCondition;
                if (do_REQ_PARAMETRES(sRequete, oParametres))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;

            }
        }
        #endregion
    }

}
