using System;
using System.IO;
using commun;
namespace FICHSUP.Fichiers
{
    /// <summary>
    /// Zip wrapper; opening, closing and reading are no-ops, and work goes through ZipFolder and
    /// UnZipToFolder.
    /// </summary>
    public class CFichierZip : CFichier
    {

        #region Constructeurs
        public CFichierZip()
        {

        }
        #endregion
        #region méthodes
        public override void Ouvrir()
        {
           
        }
        public override void Fermer()
        {
        
        }
        public override object Lire()
        {
            return null;
        }
        /// <summary>
        /// Crée un fichier zip à partir d'un tableau de fichiers
        /// </summary>
        /// <param name="sFilesPath">Un tableau des fichiers à compresser</param>
        /// <param name="sFileOut">Le chemin et nom du fichier compressé</param>
        /// <returns>true si succès, false si échec</returns>
		public bool ZipFolder(string[] sFilesPath, string sFileOut)
        {
            try
            {
                string concFichInputPath = "";
                foreach (String fichier in sFilesPath)
                {
                    if (concFichInputPath != "")
                        concFichInputPath += ";";
                    // Each path is quoted and the paths are joined with ";", e.g. "a.txt";"b.txt".
                    concFichInputPath += "\"" + fichier + "\"";

                }
                //on archive les fichiers
                commun.QUATEVIAZipLib64.ArchiverFichiers(concFichInputPath, sFileOut);
                return true;
            }
            catch (NullReferenceException e)
            {
                new NullReferenceException("Un des paramêtres renvoie la valeur nulle", e);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
     
        }
        /// <summary>
        /// Décompression d'un fichier zip
        /// </summary>
        /// <param name="sFilePath">Nom et chemin d'accès absolu du fichier zip</param>
        /// <param name="sFolder">Chemin d'accès absolu du dossier où l'on veut dézipper les fichiers</param>
        /// <returns>true si succès, false si échec</returns>
        public bool UnZipToFolder(string sFilePath, string sFolder)
        {
            // The target folder must already exist; it is not created here.
            if (!Directory.Exists(sFolder))
                return false;

            // Exceptions from extraction reach the caller, unlike ZipFolder.
            commun.QUATEVIAZipLib64.DezipperDossier(sFilePath, sFolder);

            return true;
        }
        #endregion
    }
}
