using System;
using System.Data;
using System.IO;
using FICHSUP.Fichiers;
using System.Configuration;
using FICHSUP.metier;
using QUATEVIA.API.PP.UTILS;
using System.Xml;
using System.Windows.Forms;
using System.Text.RegularExpressions;
/// <summary>
/// classe pour gérer les différents types de fichiers de format 
/// </summary>
namespace FICHSUP.Format
{
    /// <summary>
    /// Loads format descriptions and builds schema and format files for import and export.
    /// </summary>
    public class FormatHandler
    {
        private DataSet _dtset;
        //énumération
        public enum LstTypeFmt
        {
            Indef,
            Fichier,
            BDD,
            IG
        }
        public FormatHandler()
        { 
        }
        /// <summary>
        /// Accesseur de _dtset 
        /// </summary>
        public DataSet DtSet
        {
            get 
            {
                // Throws rather than returning null, so LectFmtFicXml's null check after it never
                // sees null.
                if (_dtset == null)
                {
                    throw new System.NullReferenceException("Impossible de récupérer les données de format.");
                }
                return _dtset; 
            }

        }

        /// <summary>
        /// Lit un format d'entrée (Xml, Ig, CSV ...)
        /// </summary>
        /// <param name="lTypFmt">le type de format à lire</param>
        /// <param name="lTypFic">le type du fichier de format</param>
        /// <param name="sChFic">le chemin d'accès du fichier de format</param>
        public void LectFmt(LstTypeFmt lTypFmt, CFichier.LstTypeFic lTypFic, string sChFic)
        {
            switch (lTypFmt)
            {
                case LstTypeFmt.BDD:
                    LectFmtBDD();
                    break;
                case LstTypeFmt.Fichier:
                    LectFmtFichier(lTypFic, sChFic);
                    break;
                case LstTypeFmt.IG:
                    LectFmtIG();
                    break;
                case LstTypeFmt.Indef:
                    LectFmtIndef();
                    break;
                default:
                    throw new System.FormatException("Le type indiqué ne fait pas partie des formats pris en charge.");
            }
        }
        /// <summary>
        /// permet de créer un datatable en lisant une bdd
        /// </summary>
        private void LectFmtBDD()
        {


        }
        /// <summary>
        /// Depuis un fichier selon son type : Xml, Texte Ou indéfini
        /// </summary>
        /// <param name="lTypFic">Type du fichier de format à afficher</param>
        /// <param name="sChFic">Chemin du fichier de format</param>
        private void LectFmtFichier(CFichier.LstTypeFic lTypFic, string sChFic)
        {
            switch (lTypFic)
            {
                case FICHSUP.Fichiers.CFichier.LstTypeFic.Indef: this.LectFmtFicIndef();
                    break;
                case FICHSUP.Fichiers.CFichier.LstTypeFic.Texte: this.LectFmtFicTxt(sChFic);
                    break;
                case FICHSUP.Fichiers.CFichier.LstTypeFic.Xml: this.LectFmtFicXml(sChFic);
                    break;
                default:
                    throw new System.FormatException("Le type indiqué ne fait pas partie des formats pris en charge.");
            }
        }
        /// <summary>
        /// permet de créer un datatable en faisant une requête in -line sur la bdd
        /// </summary>
        private void LectFmtIG()
        {

        }
        /// <summary>
        /// permet de créer un datatable à partir d'un format inconnu
        /// </summary>
        private void LectFmtIndef()
        {

        }
        /// <summary>
        /// lecture d'un fichier  de format de type indéfini
        /// </summary>
        private void LectFmtFicIndef()
        {

        }
        /// <summary>
        /// lecture d'un fichier  de format de type Texte
        /// </summary>
        private void LectFmtFicTxt(string sCheminFic)
        {

        }
        /// <summary>
        /// lecture d'un fichier de format de type Xml
        /// </summary>
        /// <param name="sCheminFic">Chemin du fichier de format</param>
        private void LectFmtFicXml(string sCheminFic)
        {
            this._dtset = this.ReadXmlToDataset(sCheminFic);
            if (this.DtSet == null)
            {
                //lance l'exception si DS=null
                throw new ArgumentException("Chemin du fichier de format incorrect.");
            }
        }
        #region public
        /// <summary>
        /// Crée un fichier ini prêt pour Access afin de pouvoir l'importer
        /// </summary>
        /// <param name="sNomFic">Le fichier source </param>
        /// <param name="sep">Le séparateur du fichier source</param>
        /// <param name="sFicFmt">Le fichier de format</param>
        public void SchemaIni(string sPathApplication, string sNomFic, string sep, string sFicFmt)
        {
            //SCHEMA.ini doit être copié dans le dossier contenant les fichiers d'import
            string sFicIni = sPathApplication + ConfigurationSettings.AppSettings["Schema"];
            //Création du fichier schema.ini
            string sNomTable = sNomFic.Substring(sNomFic.LastIndexOf(@"\") + 1, sNomFic.Length - sNomFic.LastIndexOf(@"\") - 1);
            if (sNomFic == "" || sNomFic == null)
            {
                throw new ArgumentException("Fichier inexistant ou invalide", sNomFic);
            }
            if (!File.Exists(sNomFic))
            {
                throw new ArgumentException("Fichier introuvable", sNomFic);
            }
            FileStream fsReadDBF = new FileStream(sNomFic, FileMode.Open);
            StreamReader swRead = new StreamReader(fsReadDBF, System.Text.Encoding.Default);
            FileStream fsReadFMT = new FileStream(sFicFmt, FileMode.Open);
            StreamReader swFmt = new StreamReader(fsReadFMT, System.Text.Encoding.Default);
            StreamWriter fs = new StreamWriter(sFicIni, false, System.Text.Encoding.Default);
            try
            {
                //Debut du fichier Schema de l'ini
                fs.WriteLine("[" + sNomTable + "]");
                fs.WriteLine("ColNameHeader=False");
                fs.WriteLine("Format=Delimited(" + sep + ")");
                // Only the first 10 rows are scanned to guess the column types.
                fs.WriteLine("MaxScanRows=10");
                fs.WriteLine("CharacterSet=ANSI");
                string fmtDBF;
                int i = 0;
                do
                {
                    fmtDBF = swFmt.ReadLine();
                    if (fmtDBF != null)
                    {
                        // Each format line is "name;offset;width;type"; fields 0 and 2 become a
                        // Char column of that width.
                        string[] tLigSplit = fmtDBF.Split(';');
                        i++;
                        fmtDBF = "col" + i + "=" + tLigSplit[0] + " Char Width " + tLigSplit[2];
                        fs.WriteLine(fmtDBF);
                    }
                } while (fmtDBF != null);
                if (!File.Exists(sFicIni))
                {
                    throw new Exception("Erreur dans la création du fichier schema");
                }
            }
            catch
            {
                throw new Exception("Erreur de copie de fichier");
            }
            finally
            {
                // swRead is never read; it is opened only to be closed here.
                swRead.Close();
                swFmt.Close();
                fs.Close();
            }
        }
        /// <summary>
        /// création des fichiers de format en fonction de la table et du datatable en cours
        /// </summary>
        /// <param name="sExtension">L'extension des fichiers de format(.t1, .r2, .l3, .anfh,) </param>
        /// <param name="sFicXml">Le chemin d'accès du fichier xml de référence</param>
        /// <param name="sNomTable">le nom de la table en cours</param>
        public void CreationFmtBdd(string sPathApplication, string[] sExtension, string[] sFicXml, string[] sNomTable)
        {
            string fmtdestpath = sPathApplication + ConfigurationSettings.AppSettings["bdfmt"];
            string strNomFicFmt;//nom du fichier de format en cours de création
            StreamWriter fsttx;
            CFonctions cf = new CFonctions();

            //Verif des paramètres d'entrée du dossier contenant les fichiers de format
            if (fmtdestpath == "" || fmtdestpath == null)
            {
                throw new ArgumentException("Répertoire inexistant ou invalide", fmtdestpath);
            }
            if (!Directory.Exists(fmtdestpath))
            {
                if( !cf.CreateFolder(fmtdestpath))
                    throw new ArgumentException("Répertoire impossible à créer", fmtdestpath);
               
            }
            //verif des paramètres d'entrée des fichiers xml de reconnaissance de format
            if (sExtension == null)
            {
                throw new NullReferenceException("Création de tables impossible");
            }
            if (sFicXml == null)
            {
                throw new NullReferenceException("Aucune référence de fichiers n'existe." +
                                                "Importation impossible.");
            }
            if (sNomTable == null)
            {
                throw new NullReferenceException("Création de tables impossible");
            }
            foreach (string fs in sFicXml)
            {
                if (fs == "" || fs == null)
                {
                    throw new ArgumentException("Un des fichiers de la liste est invalide", fs);
                }
                if (!File.Exists(fs))
                {
                    throw new ArgumentException("Fichier introuvable", fs);
                }
            }
            if (sExtension.Length != sFicXml.Length)
            {
                throw new ArgumentException("Création des fichiers de format impossible.");
            }
            if (sExtension.Length != sNomTable.Length)
            {
                throw new ArgumentException("Création des fichiers de format impossible.");
            }
            try
            {
                //Pour chaque fichier valide de la liste du dossier, on crée le format si il n'a pas été déjà créé
                for (int i = 0; i < sExtension.Length; i++)
                {
                    // Existing .fmt files are kept, so a changed reference XML has no effect until
                    // the file is deleted.
                    strNomFicFmt = fmtdestpath + "\\" + sExtension[i] + ".fmt";
                    if (!File.Exists(strNomFicFmt))
                    {
                        DataTable DT = ReadXmlToDatatable(sFicXml[i], sNomTable[i]);
                        //Pour chaque matrice créer un fichier de format en lecture fixe du fichier 
                        fsttx = new StreamWriter(strNomFicFmt, false, System.Text.Encoding.Default);
                        //ecriture dans le fichier tx avec des attributs séparés par des ;
                        int k = 0;
                        try
                        {
                            foreach (DataRow dtRow in DT.Rows)
                            {
                                fsttx.WriteLine(dtRow["libdd"].ToString() + ";" + k.ToString() + ";" + dtRow["taille"].ToString() + ";" + dtRow["type"].ToString());
                                // A non-numeric "taille" value aborts: the truncated file is removed,
                                // otherwise it would be kept as the format.
                                k += Convert.ToInt32(dtRow["taille"]);
                            }
                        }
                        catch
                        {
                            fsttx.Close();
                            File.Delete(strNomFicFmt);
                            throw;
                        }
                        fsttx.Close();
                    }
                }
            }
            catch (Exception crfmt)
            {
                throw new Exception("Impossible de créer le fichier de format d'importation. " + crfmt.Message);
            }
        
        }
        /// <summary>
        /// permet de vérifier le format finess
        /// </summary>
        /// <param name="sNumFiness"></param>
        /// <returns></returns>
        public bool VerifFmtFiness(string sNumFiness)
        {
            //le Finess est un numéro composé de 9 caractères 
            // dont les 2 premiers sont des chiffres ou 2A / 2B, suivis de 7 chiffres.
            Regex rx = new Regex(@"^(\d{2}|[2][AB])\d{7}$");

            //si le numéro est dans le bon format, on continue.
            if (rx.IsMatch(sNumFiness.ToUpper()))
                return true;
            else
                throw new System.FormatException("Format du FINESS incorrect.");
        }
        /// <summary>
        /// The three counters are zeroed before validation so the out parameters are set even when
        /// validation throws.
        /// </summary>
        public void ControlValidFic(string sPathApp, string sNomFic, string sNomLog, string sFicSor, string Dir, out int iNbLu, out int iNbOK, out int iNbKO)
        {

            string sRef = sPathApp + ConfigurationSettings.AppSettings["repref"];
            try
            {
                iNbKO = 0;
                iNbLu = 0;
                iNbOK = 0;
                QUATEVIA.API.PP.UTILS.CCtrlFmtFic obj = new CCtrlFmtFic(Dir);
                obj.ValidFic(sNomFic, sRef, sNomLog, sFicSor, ref iNbLu, out iNbOK, out iNbKO);
            }
            catch (Exception e)
            {
                throw new System.Exception("Fichier invalide : " + e.Message);
            }
        }
        /// <summary>
        ///  SAISIE VALIDATION  : Vérifie que la ligne correspond bien au format d'import
        /// </summary>
        /// <param name="Dir"></param>
        /// <param name="Enr"></param>
        public void SaisieValide(string sPathApp, string Dir, string Enr)
        {

            string sRef = sPathApp + ConfigurationSettings.AppSettings["repref"];
            QUATEVIA.API.PP.UTILS.CCtrlFmtFic obj = new CCtrlFmtFic(Dir);
            // On failure the validator's message becomes the exception text.
            if (!obj.ValidFmtEnr(Enr, sRef))
            {
                throw new System.Exception(obj.MsgErr);

            }

        }

        /// <summary>
        /// transforme un fichier xml en dataset
        /// </summary>
        /// <param name="xmlFilename">chemin d'accès du fichier xml</param>
        /// <param name="sNomDataSet">Nom du Dataset</param>
        /// <returns></returns>
        public DataSet ReadXmlToDataset(string xmlFilename, string sNomDataSet)
        {
            try
            {
                DataSet objDataset = new DataSet(sNomDataSet);
                StreamReader sr = new StreamReader(xmlFilename, System.Text.Encoding.Default);
                try
                {
                    objDataset.ReadXml(sr);
                }
                finally
                {
                    sr.Close();
                }
                return objDataset;
            }
            catch (Exception e)
            {
                // Rethrowing only the message drops the exception type and stack trace.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// transforme un fichier xml en dataset
        /// le dataset est auto crée par ReadXml
        /// </summary>
        /// <param name="xmlFilename">chemin d'accès du fichier xml</param>
        /// <returns></returns>
        public DataSet ReadXmlToDataset(string xmlFilename)
        {
            //creer le dataset sans nom donc AUTO par ReadXml
            try
            {
                DataSet objDataset = new DataSet();
                StreamReader sr = new StreamReader(xmlFilename, System.Text.Encoding.Default);
                try
                {
                    objDataset.ReadXml(sr);
                }
                finally
                {
                    sr.Close();
                }
                return objDataset;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        
        /// <summary>
        /// retourne une datatable à partir d'un dataset
        /// </summary>
        /// <param name="xmlFilename">chemin d'accès du fichier xml à convertir</param>
        /// <param name="sNomTable">le nom de la table en cours</param>
        /// <returns></returns>
        public DataTable ReadXmlToDatatable(string xmlFilename, string sNomTable)
        {
            DataSet ds = this.ReadXmlToDataset(xmlFilename);
            if (ds == null)
            {
                throw new NullReferenceException("Le fichier xml retourne une valeur nulle");
            }
            // Table lookup by name ignores case when the match is unique; no match gives null.
            DataTable DT = ds.Tables[sNomTable];
            if (DT == null)
            {
                throw new NullReferenceException("La table de référence retourne une valeur nulle");
            }
            return DT;
        }
        #endregion
    }
}
