using System;
using System.Text;
using System.IO;
using System.Collections;

namespace FICHSUP.metier
{
	#region Classe CFonctions
	public class CFonctions
	{
		#region Constructeurs
		public CFonctions() { }
		#endregion
		
		#region Méthodes Publiques

        /// <summary>
        /// Retourne true si chaîne de caractère est bien un entier, false sinon
        /// </summary>
        /// <param name="Valeur">string</param>
		public bool IsInteger(string Valeur)
		{
			try
			{
				//on teste la valeur
				Convert.ToInt64(Valeur);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Retourne true si libelle a l'interieur du tableau liste
		/// </summary>
		public Boolean bCompListe(string Val, string[] Liste)
		{
			if (Liste == null)
				return false;
			if (Val == null)
				return false;
			for (int i = 0; i < Liste.Length; i++)
			{
				if (Val == Liste[i])
					return true;
			}   
			return false;
		}

		/// <summary>
		/// Rend 2 dates, la premiere est le premier jour de l'année et la seconde le dernier jour du mois 
		/// </summary>
		public String[] TrPeriodeToDate(String sPer, String sAnnee, String sep)
		{

			String[] sData = new String[2];
			// The year must be exactly four characters, or the message about the period is thrown.
			if (Convert.ToInt32(sPer) > 12 || Convert.ToInt32(sPer) < 0 || sAnnee.Length != 4)
			{
				throw new Exception("Date de début et de fin de période impossibles à calculer");
			}
			int i = DateTime.DaysInMonth(Convert.ToInt32(sAnnee), sPer == "0" ? 12 : Convert.ToInt32(sPer));
			//traitement pour le cas des periodes commencant par 0 : 0 et voir les 12 derniers mois
			if (sPer == "0")
				sPer = "12";
			if (sep == null)
				sep = "";
			//entre les deux sep peut etre la barre de separation voulue
			sData[0] = "01" + sep + "01" + sep + sAnnee;
			sData[1] = i.ToString().PadLeft(2, '0') + sep + sPer.PadLeft(2, '0') + sep + sAnnee;
			return sData;
		}

		//pour cas des mois un peu particulier ou l'on veut avoir le numero de la periode a envoyer comme le 12 et le 01
		public System.String[] TrPeriodeToDateMois(System.String sPer, System.String sAnnee, System.String sep)
		{
			System.String[] sData = new System.String[2];
			if (System.Convert.ToInt32(sPer) > 12 || System.Convert.ToInt32(sPer) < 0 || sAnnee.Length != 4)
			{
				throw new System.Exception("Date de début et de fin de période impossibles à calculer");
			}
			int i = System.DateTime.DaysInMonth(System.Convert.ToInt32(sAnnee), sPer == "0" ? 12 : System.Convert.ToInt32(sPer));
			//traitement pour le cas des periodes commencant par 0 : 0 et voir les 12 derniers mois
			if (sPer == "0")
				sPer = "12";
			if (sep == null)
				sep = "";
			//entre les deux sep peut etre la barre de separation voulue
			sData[0] = "01" + sep + sPer.PadLeft(2, '0') + sep + sAnnee;
			sData[1] = i.ToString().PadLeft(2, '0') + sep + sPer.PadLeft(2, '0') + sep + sAnnee;
			return sData;
		}

		/// <param name="sFolderPath">chemin du repertoire à supprimer</param>
		public Boolean DeleteFolder(System.String sFolderPath)
		{
			try
			{
				//suppression du repertoire des fichiers xml
				Directory.Delete(sFolderPath, true);
			}
			catch (DirectoryNotFoundException) { }
			catch (System.Security.SecurityException)
			{
				return false;
			}
			return true;
		}
		/// <param name="sFolderPath">chemin du repertoire à creer</param>
		public Boolean CreateFolder(System.String sFolderPath)
		{
			try
			{
				//création du repertoire
				Directory.CreateDirectory(sFolderPath);
			}
			catch (DirectoryNotFoundException) { }
			catch (System.Security.SecurityException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The folder is deleted and created again, so it ends up empty; any exception is rethrown
		/// with the folder name only and the original cause is lost.
		/// </summary>
		public void ReinitDir(System.String sDir)
		{
			//suppression du dossier des fichiers Xml
			try
			{
				if (Directory.Exists(sDir))
					DeleteFolder(sDir);
				CreateFolder(sDir);
			}
			catch (System.Exception)
			{
				throw new System.Exception("Impossible de réinitialiser le dossier " + sDir);
			}
		}
		/// <summary>
		/// vérifie que le fichier n'est pas dans le répertoire de l'application
		/// </summary>
		public System.Boolean isThePathCorrect(System.String sFilePath, System.String sPathApplication)
		{
			if (sFilePath.StartsWith(sPathApplication))
				return false;
			return true;
		}

        /// <summary>
        /// Suppression d'un fichier
        /// </summary>
        /// <param name="sFilePath">Nom+Chemin du fichier à supprimer</param>
		public System.Boolean DeleteFile(System.String sFilePath)
		{
			try
			{
				File.Delete(sFilePath);
			}
			catch (System.IO.FileNotFoundException)
			{ }
			catch (System.Security.SecurityException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Transforme une chaine au format ddmmyy au format datetime yyyy -mm-dd
		/// </summary>
        public System.DateTime StringToDate(System.String sDate)
        {
            char[] cSep = new char[2] { '/', '-' };
            System.DateTime date = new DateTime();
            switch (sDate.Length)
            {
                case 6:
                    date = new DateTime(System.Globalization.CultureInfo.CurrentCulture.Calendar.ToFourDigitYear(Convert.ToInt32(sDate.Substring(4, 2))), Convert.ToInt32(sDate.Substring(2, 2)), System.Convert.ToInt32(sDate.Substring(0, 2)));
                    break;
                case 8:
                    // Trim only strips '/' and '-' at the ends; an 8-character string with inner
                    // separators gives wrong parts and Convert.ToInt32 throws.
                    sDate = sDate.Trim(cSep);
                    date = new DateTime(Convert.ToInt32(sDate.Substring(4, 4)), Convert.ToInt32(sDate.Substring(2, 2)), System.Convert.ToInt32(sDate.Substring(0, 2)));
                    break;
                case 10:
                    //transforme le datetime au format bd aaaa-mm-jj
                    date = new DateTime(System.Convert.ToInt32(sDate.Substring(6, 4)), Convert.ToInt32(sDate.Substring(3, 2)), Convert.ToInt32(sDate.Substring(0, 2)));
                    break;
                default:
                    throw new System.ArgumentException("Date Invalide. Impossible à transformer", sDate);
            }// END Switch

            return date;
        } // END StringToDate()

        /// <summary>
        /// Vérifie si la date de validation est bien compris dans une fourchette de date valide
        /// </summary>
        /// <param name="sDateDeb">Début Période</param>
        /// <param name="sDateFin">Fin Période</param>
        /// <param name="sDateValid">Date de Validation</param>
        public System.Boolean ValidDate(System.String sDateDeb, System.String sDateFin, System.String sDateValid)
        {
            System.DateTime dDebut = StringToDate(sDateDeb);
            System.DateTime dFin = StringToDate(sDateFin);
            System.DateTime dValid = StringToDate(sDateValid);
            // Both bounds are strict, so a date equal to the start or to the end is rejected.
            if (dValid > dDebut)
            {
                if (dValid < dFin)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        } // END ValidDate()

        /// <summary>
        /// Calcule la période (trimestre précede)
        /// </summary>
        /// <param name="trim">trimestre courant</param>
        /// <param name="an">annee courante</param>
        /// <returns></returns>
		public System.String CalculTrimPrec(System.String trim, System.String an)
		{
            if (!IsInteger(an))
                return null;
            if (!IsInteger(trim))
                return null;

            String strReturn = null;
			// The match is made on the text, so "01" is neither 1 nor 0 and gives null.
			switch (trim)
			{
				case "1":
					strReturn = "4;" + Convert.ToString(Convert.ToInt32(an) - 1);
					break;
				case "2":
				case "3":
				case "4":
					strReturn = Convert.ToString(Convert.ToInt32(trim) - 1) + ";" + an;
					break;
				case "0":
					strReturn = trim + ";" + an;
					break;
				default: return null;
			}
            return strReturn;
		} // END CalculTrimPrec()

        /// <summary>
        /// Calcule la période (mois précedent) 
        /// </summary>
        /// <param name="mois">mois courant</param>
        /// <param name="an">annee courante</param>
        public System.String CalculMoisPrec(String mois, String an)
        {
            // Lookup table, built once and shared, from two-digit month codes to 0-11, with "0"
            // mapped to 12; single digits like "3" are not keys and give null.
            if (StaticTables.CodesMois == null)
            {
                Hashtable hash = new Hashtable(28,(float)0.5);
                hash.Add("01", 0);
                hash.Add("02", 1);
                hash.Add("03", 2);
                hash.Add("04", 3);
                hash.Add("05", 4);
                hash.Add("06", 5);
                hash.Add("07", 6);
                hash.Add("08", 7);
                hash.Add("09", 8);
                hash.Add("10", 9);
                hash.Add("11", 10);
                hash.Add("12", 11);
                hash.Add("0", 12); 
                StaticTables.CodesMois = hash;
            }
            if (!IsInteger(an))
                return null;
            if (!IsInteger(mois))
                return null;
            if (mois == null || StaticTables.CodesMois[mois] == null)
                return null;

            String strReturn;
            switch ((int)StaticTables.CodesMois[mois])
            {
                case 0:
                    // January goes back to December of the year before, e.g. "01", "2022" gives
                    // "12;2021".
                    strReturn = "12;" + Convert.ToString(Convert.ToInt32(an) - 1);
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                    // The result keeps the two-digit form, e.g. "10" gives "09".
                    strReturn = Convert.ToString(Convert.ToInt32(mois) - 1).PadLeft(2, '0') + ";" + an;
                    break;
                case 12:
                    strReturn = mois + ";" + an;
                    break;
                default: return null;
            }
            return strReturn;
        }

		/// <summary>
		/// fonction liste les dll et les exe dans le répertoire de l'application
		/// </summary>
		public String[] RecupListDllEtExe(String sPathApp)
		{
			if (Directory.Exists(sPathApp))
			{
				String[] lstFicsExe = Directory.GetFiles(sPathApp, "*.exe");
				String[] lstFicsDll = Directory.GetFiles(sPathApp, "*.dll");
				// DLL files come first and EXE files after them, in the order Directory.GetFiles
				// returns them.
				String[] lstFics = new String[lstFicsExe.Length + lstFicsDll.Length];
				//et on concatene les deux
                int i;
				for (i = 0; i < lstFicsDll.Length; i++)
				{
					lstFics[i] = lstFicsDll[i];
				}
				for (int j = lstFicsDll.Length; j < lstFicsExe.Length + lstFicsDll.Length; j++)
				{
					lstFics[j] = lstFicsExe[j - lstFicsDll.Length];
				}
				return lstFics;
			}
			else
				throw new Exception("Dossier " + sPathApp + " inexistant");
		}

        /// <summary>
        /// Copies line by line using the system default code page; every line, the last one
        /// included, ends with a newline in the output. bAppend adds to an existing target instead
        /// of replacing it.
        /// </summary>
        public void CopieFicInFic(String sNomFicSrc, String sNomFicDest, Boolean bAppend)
        {
            using (StreamReader srSrc = new StreamReader(sNomFicSrc, System.Text.Encoding.Default))
            using (StreamWriter swDest = new StreamWriter(sNomFicDest, bAppend, System.Text.Encoding.Default))
            {
                try
                {
                    String sLigne;
                    while ((sLigne = srSrc.ReadLine()) != null)
                    {
                        swDest.WriteLine(sLigne);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Erreur de copie de fichier : " + e.Message);
                }
            }
        }
		#endregion
	}
	#endregion
}
