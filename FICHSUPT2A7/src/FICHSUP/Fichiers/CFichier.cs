using System;
using System.IO;

///Classe abstraite
///permet de gérer différents formats de fichiers

namespace FICHSUP.Fichiers
{
    /// <summary>
    /// Base for file wrappers: holds a name, a folder and a type tag; subclasses supply opening,
    /// closing and reading.
    /// </summary>
    public abstract class CFichier
    {
        private string nom;
        private string rep;
        private string repnom;
        //énumération
        public enum LstTypeFic
        {
            Indef,
            Xml,
            Zip,
            Texte
        }
        protected LstTypeFic typfic;
        public abstract void Ouvrir();
        public abstract void Fermer();
        public abstract object Lire();
        #region accesseurs
        /// <summary>
        /// Throws rather than returning null, so callers can rely on a non-null name.
        /// </summary>
        public string FileName
        {
            get
            {
                if (nom != null)
                {
                    return nom;
                }
                else
                {
                    throw new FileNotFoundException("Le nom de fichier donné est incorrect");
                }
            }
        }
        public string Folder
        {
            get
            {
                if (rep != null)
                {
                    return rep;
                }
                else
                {
                    throw new DirectoryNotFoundException("Le chemin du dossier donné est incorrect");
                }
            }
        }
        /// <summary>
        /// retourne le chemin complet du fichier
        /// </summary>
        public string RepNom
        {
            get
            {
                if (nom == null)
                    throw new FileNotFoundException("Le nom de fichier donné est incorrect");
                if (rep == null)
                    throw new DirectoryNotFoundException("Le chemin du dossier donné est incorrect");
                // Avoids a doubled separator when the folder already ends with a backslash, e.g.
                // "c:\dir\" + "a.txt" gives "c:\dir\a.txt".
                if (Folder.EndsWith("\\"))
                {
                    repnom = rep + nom;
                }
                else
                {
                    repnom = rep + "\\" + nom;
                }

                return repnom;
            }

        }
        public LstTypeFic FileType
        {
            get { return typfic; }
        }
        #endregion

        /// <summary>
        /// Placeholder name and folder keep RepNom from throwing, but the resulting path will not
        /// exist.
        /// </summary>
        public CFichier()
        {
            nom = "Nom du fichier";
            typfic = LstTypeFic.Indef;
            rep = "chemin du fichier";
        }

        public CFichier(string sNom, string sChemin)
        {
            this.nom = sNom;
            typfic = LstTypeFic.Indef;
            this.rep = sChemin;
        }
        public CFichier(string sNom, LstTypeFic sTypFic, string sChemin)
        {
            this.nom = sNom;
            this.typfic = sTypFic;
            this.rep = sChemin;
        }
        /// <summary>
        /// vérifie l'existence d'un fichier
        /// </summary>
        /// <param name="sPathFic">chemin complet du fichier à vérifier</param>
        /// <returns>true s'il existe ou false</returns>
        public bool Exist(string sPathFic)
        {
            // A null path counts as not existing instead of raising an exception.
            if (sPathFic == null)
            {
                return false;
            }
            else
            {
                FileInfo fic = new FileInfo(sPathFic);
                if (fic.Exists == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// vérifie l'existence d'un répertoire
        /// </summary>
        /// <param name="sFolder">chemin complet du répertoire à vérifier</param>
        /// <returns>true s'il existe ou false</returns>
        public bool ExistFolder(string sFolder)
        {
            if (Directory.Exists(sFolder))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Fonction permettant de séparer un chemin complet en 2 parties
        /// la fonction retourne un tableau de 2 valeurs[2]
        /// Elément[0] :  nom du fichier
        /// Elément[1] :  chemin où se trouve le fichier
        /// <example>
        /// [0] : fmt_2012_T1.txt
        /// [1] : q:\inetpub\ftproot
        /// </example> 
        /// </summary>
        /// <param name="sCheminComplet">Chemin à scinder</param>
        /// <returns>Un tableau de deux valeurs</returns>
        public String[] SepRepNom(string sCheminComplet)
        {
            string[] tRepNom = new string[2];
            //Vérification valeur ne soit pas null
            if (sCheminComplet == null || sCheminComplet.Trim() == "")
                throw new ArgumentException("Chemin invalide", sCheminComplet);
            //Le nom du fichier est la partie comprise entre la fin du chemin repertoire + \ et la fin de la chaine
            tRepNom[0] = sCheminComplet.Substring(sCheminComplet.LastIndexOf(@"\") + 1, sCheminComplet.Length - sCheminComplet.LastIndexOf(@"\") - 1);
            //le repertoire est la partie comprise entre le début de la chaine et la longueur de la chaine - la longueur du fichier
            tRepNom[1] = sCheminComplet.Substring(0, Math.Max(sCheminComplet.LastIndexOf(@"\"), 0));
            return tRepNom;
        }
    }
}
