using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using QUATEVIA.API.PP.UTILS.BD;
using FICHSUP.Fichiers;
using System.Data;// pour utiliser Datatable
using System.Configuration;
using System.Windows.Forms;
namespace FICHSUP.Fichiers
{
    /// <summary>
    /// Text file wrapper that also writes delimited or fixed-width exports from the local Jet
    /// database.
    /// </summary>
    public class CFichierText : CFichier
    {
        private StreamReader _sr;
        private int _nblig;
        #region accesseurs
        public StreamReader Reader
        {
            get
            {
                return _sr;
            }

        }
        public int nblig { get { return _nblig; } }
        #endregion

        public CFichierText()
        {
            _sr = null;
        }
        /// <summary>
        /// Ouvre un flux texte(Lecture seule)
        /// </summary>

        public override void Ouvrir()
        {
            if (Exist(this.RepNom))
            {
                FileStream fsRead = new FileStream(this.RepNom, FileMode.Open, FileAccess.Read);
                this._sr = new StreamReader(fsRead, System.Text.Encoding.Default);
            }
            else
            {
                throw new Exception("Impossible d'ouvrir le fichier " + this.RepNom);
            }
        }
        /// <summary>
        /// ferme le flux texte du fichier
        /// </summary>
        public override void Fermer()
        {
            if (Exist(this.RepNom))
            {
                // Throws NullReferenceException if Ouvrir was never called, since _sr is still
                // null.
                this._sr.Close();
            }
            else
            {
                throw new Exception("Impossible de fermer le fichier " + this.RepNom);
            }
        }
        /// <summary>
        /// Lit le contenu d'un fichier texte
        /// </summary>
        /// <returns>la référence du flux texte</returns>
        public override object Lire()
        {
            // Returns null when Ouvrir has not been called, since a null reader is not a
            // TextReader.
            if (!FicIsTexte(this.Reader))
            {
                return null;
            }
            else
            {
                return this.Reader;
            }
        }
        /// <summary>
        /// vérifie si le contenu du fichier est du texte
        /// </summary>
        /// <param name="sFic">la référence du flux</param>
        /// <returns>true s'il s'agit de texte, false dans le cas contraire</returns>
        public bool FicIsTexte(object sFic)
        {
            if (sFic is TextReader)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// création d'un fichier txt à partir d'un fichier de valeurs séparées(Excel au format csv)
        /// Remplissage du fichier de sortie en fonction des paramètres d'entrée
        /// </summary>
        /// <param name="fs">Référence du flux</param>
        /// <param name="sNomTable">Le nom de la table lue</param>
        /// <param name="sCommandString">La requête de sélection</param>
        /// <param name="sep">le séparateur</param>
        public void RemplirFichierSep(string sPathApp, System.IO.StreamWriter fs, string sNomTable, string sCommandString, string sep)
        {

            // The database path is the application folder plus the "bd" setting, joined with no
            // separator.
            string dataSource = sPathApp + ConfigurationSettings.AppSettings["bd"];
            string connectionString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + dataSource;
            AccesBD objBD = new AccesBD(connectionString);
            DataTable DT;
            int i;
            string ligne = "";

            // The writer is closed on every later failure in this method, but not here, as it is
            // null.
            if (fs == null)
            {
                throw new NullReferenceException("Le fichier de sortie n'a pas de référence");
            }
            if (sNomTable == null || sNomTable == "")
            {
                fs.Close();
                throw new ArgumentException("Table invalide", sNomTable);
            }
            if (sCommandString == null || sCommandString == "")
            {
                fs.Close();
                throw new ArgumentException("requête invalide", sCommandString);
            }
            if (sep == "" || sep == null)
            {
                fs.Close();
                throw new ArgumentException("séparateur inexistant", "sep");
            }
            // The separator must hold at least one character other than a letter, digit or
            // underscore; "a;" passes, "ab" does not.
            Regex r = new Regex(@"[^a-zA-Z0-9_]");
            bool okSep = r.IsMatch(sep);
            if (!okSep)
            {
                fs.Close();
                throw new ArgumentException("séparateur '" + sep + "' invalide", sep);
            }
            //utilisation de la requête préparée
            DT = objBD.doREQ_SEL_DT(sCommandString, sNomTable);
            if (DT == null)
            {
                fs.Close();
                throw new NullReferenceException("Table invalide");
            }
            //on lit le datatable ligne par ligne et colonne par colonne 
            this._nblig = DT.Rows.Count;
            // One output line per row, with values joined by sep; an empty table still leaves the
            // writer open for the caller.
            for (i = 0; i < nblig; i++)
            {
                DataRow dtRow = DT.Rows[i];
                for (int j = 0; j < DT.Columns.Count; j++)
                {
                    if (j != 0)
                    {
                        ligne += sep;
                    }
                    ligne += dtRow[j].ToString();
                }
                fs.WriteLine(ligne);
                ligne = "";
            }
            // An empty result is checked only after the loop, then the writer is closed and an
            // exception raised.
            if (nblig == 0)
            {
                fs.Close();
                throw new System.Exception("Fichier vide");
            }
        }
        /// <summary>
        /// création d'un fichier txt à un format fixe
        /// Remplissage du fichier de sortie en fonction des paramètres d'entrée
        /// </summary>
        /// <param name="fs">Référence du flux</param>
        /// <param name="sNomTable">Le nom de la table lue</param>
        /// <param name="sCommandString">La requête de sélection</param>
        /// <param name="tTailles">les tailles des colonnes</param>
        /// <param name="posdeb">l'indice de la première colonne écrite</param>
        public void RemplirFichierFixe(string sPathApp, System.IO.StreamWriter fs, string sNomTable, string sCommandString, int[] tTailles, int posdeb)
        {
            string dataSource = sPathApp + ConfigurationSettings.AppSettings["bd"];
            string connectionString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + dataSource;
            AccesBD objBD = new AccesBD(connectionString);
            DataTable DT;
            int i;
            string ligne = "";

            if (fs == null)
            {
                throw new NullReferenceException("Le fichier de sortie n'a pas de référence");
            }
            if (sNomTable == null || sNomTable == "")
            {
                fs.Close();
                throw new ArgumentException("Table invalide", sNomTable);
            }
            if (sCommandString == null || sCommandString == "")
            {
                fs.Close();
                throw new ArgumentException("requête invalide", sCommandString);
            }
            //utilisation de la requête préparée
            DT = objBD.doREQ_SEL_DT(sCommandString, sNomTable);
            if (DT == null)
            {
                fs.Close();
                throw new NullReferenceException("Table invalide");
            }
            //on lit le datatable ligne par ligne et colonne par colonne 
            this._nblig = DT.Rows.Count;
            for (i = 0; i < nblig; i++)
            {
                DataRow dtRow = DT.Rows[i];
                // Columns before posdeb are skipped, and tTailles is indexed relative to posdeb.
                for (int j = posdeb; j < DT.Columns.Count; j++)//pour tous les enregistrements 
                {
                    if (DT.Columns[j].DataType.FullName == "System.String")// chaine de caractères
                    {
                        // Strings are left-aligned and space-padded; longer values are not cut, so
                        // the line gets wider.
                        ligne += dtRow[j].ToString().PadRight(tTailles[j - posdeb]);
                    }
                    else if (DT.Columns[j].DataType.FullName == "System.Int32")// entier
                    {
                        // le premier élément est "FINESS"
                        if (j == 0)
                        {
                            // Column 0, when it is an integer, is zero-padded, e.g. 1234 with
                            // width 9 gives "000001234".
                            ligne += dtRow[j].ToString().PadLeft(tTailles[j], '0');
                        }
                        else //pour les autres éléments entiers
                        {
                            ligne += dtRow[j].ToString().PadLeft(tTailles[j - posdeb]);
                        }
                    }
                    else
                    {
                        // Only String and Int32 columns are supported; any other type aborts the
                        // export with the writer left open.
                        throw new Exception("Type de données incompatible");
                    }
                }
                fs.WriteLine(ligne);
                ligne = "";
            }
        }
        /// <summary>
        /// remplace les mois des lignes du fichier par des mois à 00 
        /// elle construit un nouveau fichier à partir d'un fichier de base modifié
        /// </summary>
        /// <param name="sNomFicIn">fichier d'entrée</param>
        /// <param name="sNomFicOut">fichier modifié</param>
        public void RemplaceMoisFichier(string sNomFicIn, string sNomFicOut)
        {
            //on ouvre les flux
            StreamReader fsin = new StreamReader(sNomFicIn, System.Text.Encoding.Default);
            StreamWriter fswrit = new StreamWriter(sNomFicOut, false, System.Text.Encoding.Default);
            string ligne = "";
            string line;
            try
            {
                //on lit les données en entrée
                while ((line = fsin.ReadLine()) != null)
                {
                    // Characters 17 and 18 are replaced with "00"; a line shorter than 18 characters
                    // throws.
                    ligne = line.Substring(0, 16) + "00" + line.Substring(18, (line.Length - 18));
                    fswrit.WriteLine(ligne);
                }
            }
            finally
            {
                //on ferme les flux
                fsin.Close();
                fswrit.Close();
            }
        }
    }
}
