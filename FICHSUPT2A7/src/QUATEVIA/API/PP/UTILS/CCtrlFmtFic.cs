using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace QUATEVIA.API.PP.UTILS
{
	/// <summary>
	/// Contrôle des enregistrements de format fixe par rapport au format d'un type de fichier
	/// (table "champ" du xml de format : taille, libdd, type, oblig, ref, libelle, nomchamp)
	/// </summary>
	public class CCtrlFmtFic
	{
		private DataTable _dtFormat;
		private int _iLongueur;
		private Hashtable _htRef = new Hashtable();
		private string _MsgErr = "";

		/// <summary>
		/// Message de la dernière erreur de contrôle
		/// </summary>
		public string MsgErr
		{
			get { return _MsgErr; }
		}

		/// <param name="sFicFormat">chemin du fichier xml de format du type de fichier</param>
		public CCtrlFmtFic(string sFicFormat)
		{
			DataSet ds = new DataSet();
			StreamReader sr = new StreamReader(sFicFormat, System.Text.Encoding.Default);
			try
			{
				ds.ReadXml(sr);
			}
			finally
			{
				sr.Close();
			}
			_dtFormat = ds.Tables["champ"];
			if (_dtFormat == null)
				throw new Exception("Le fichier de format " + sFicFormat + " ne décrit aucun champ.");
			foreach (DataRow r in _dtFormat.Rows)
				_iLongueur += Convert.ToInt32(r["taille"]);
		}

		/// <summary>
		/// Vérifie qu'un enregistrement respecte le format
		/// </summary>
		/// <param name="sEnr">enregistrement de format fixe</param>
		/// <param name="sRepRef">répertoire des fichiers de référence</param>
		/// <returns>true si l'enregistrement est valide, false sinon (MsgErr en donne la raison)</returns>
		public bool ValidFmtEnr(string sEnr, string sRepRef)
		{
			if (sEnr == null || sEnr.Length != _iLongueur)
			{
				_MsgErr = "Longueur de l'enregistrement incorrecte : " + (sEnr == null ? 0 : sEnr.Length) + " caractères au lieu de " + _iLongueur + ".";
				return false;
			}

			int iPos = 0;
			foreach (DataRow r in _dtFormat.Rows)
			{
				int iTaille = Convert.ToInt32(r["taille"]);
				string sNom = r["libdd"].ToString();
				string sVal = sEnr.Substring(iPos, iTaille);
				string sErr = ControleChamp(r, sNom, sVal, sRepRef);
				if (sErr != null)
				{
					_MsgErr = "Champ " + sNom + " (position " + (iPos + 1) + ", longueur " + iTaille + ") : " + sErr;
					return false;
				}
				iPos += iTaille;
			}
			_MsgErr = "";
			return true;
		}

		/// <summary>
		/// Contrôle d'un champ, retourne null s'il est valide ou la description de l'erreur
		/// </summary>
		private string ControleChamp(DataRow r, string sNom, string sVal, string sRepRef)
		{
			string sValeur = sVal.Trim();
			switch (sNom.ToUpper())
			{
				case "FINESS":
					if (!Regex.IsMatch(sVal.ToUpper(), @"^(\d{2}|[2][AB])\d{7}$"))
						return "numéro FINESS incorrect '" + sVal + "'.";
					break;
				case "ANNEE":
					if (!Regex.IsMatch(sVal, @"^\d{4}$"))
						return "année incorrecte '" + sVal + "'.";
					break;
				case "PERIODE":
					if (!Regex.IsMatch(sVal, @"^\d{2}$"))
						return "période incorrecte '" + sVal + "'.";
					break;
			}
			if (sValeur == "")
			{
				if (r["oblig"].ToString() == "O")
					return "champ obligatoire non renseigné.";
				return null;
			}
			switch (r["type"].ToString().ToUpper())
			{
				case "INTEGER":
				case "LONG":
				case "SHORT":
				case "BYTE":
					// numérique cadré à droite, comme le produit la saisie (PadLeft)
					if (!Regex.IsMatch(sVal, @"^ *\d+$"))
						return "valeur numérique attendue, '" + sVal + "' trouvé.";
					break;
			}
			string sFicRef = r["ref"].ToString();
			if (sFicRef != "" && !ChargerRef(sRepRef + "\\" + sFicRef).Contains(sValeur))
				return "le code '" + sValeur + "' n'existe pas dans la référence " + sFicRef + ".";
			return null;
		}

		/// <summary>
		/// Codes (1ère colonne) d'un fichier de référence délimité par des ';'
		/// </summary>
		private Hashtable ChargerRef(string sFicRef)
		{
			Hashtable htCodes = (Hashtable)_htRef[sFicRef];
			if (htCodes != null)
				return htCodes;
			htCodes = new Hashtable();
			StreamReader sr = new StreamReader(sFicRef, System.Text.Encoding.Default);
			try
			{
				string sLigne;
				while ((sLigne = sr.ReadLine()) != null)
				{
					string sCode = sLigne.Split(';')[0].Trim();
					if (sCode != "")
						htCodes[sCode] = sCode;
				}
			}
			finally
			{
				sr.Close();
			}
			_htRef[sFicRef] = htCodes;
			return htCodes;
		}

		/// <summary>
		/// Contrôle toutes les lignes d'un fichier
		/// </summary>
		/// <param name="sFicIn">fichier à contrôler</param>
		/// <param name="sRepRef">répertoire des fichiers de référence</param>
		/// <param name="sFicLog">rapport des lignes rejetées</param>
		/// <param name="sFicOut">fichier des lignes valides</param>
		/// <param name="iNbLu">nombre de lignes lues</param>
		/// <param name="iNbOK">nombre de lignes valides</param>
		/// <param name="iNbKO">nombre de lignes rejetées</param>
		public void ValidFic(string sFicIn, string sRepRef, string sFicLog, string sFicOut, ref int iNbLu, out int iNbOK, out int iNbKO)
		{
			iNbOK = 0;
			iNbKO = 0;
			string sTxtKo = "";
			StreamReader sr = new StreamReader(sFicIn, System.Text.Encoding.Default);
			// lignes valides écrites telles quelles, sans marque d'ordre des octets
			StreamWriter sw = new StreamWriter(sFicOut, false);
			try
			{
				string sLigne;
				while ((sLigne = sr.ReadLine()) != null)
				{
					iNbLu++;
					if (ValidFmtEnr(sLigne, sRepRef))
					{
						iNbOK++;
						sw.WriteLine(sLigne);
					}
					else
					{
						iNbKO++;
						sTxtKo += "[Ligne " + iNbLu + "][" + sLigne + "]" + Environment.NewLine + "  [" + _MsgErr + "]" + Environment.NewLine;
					}
				}
			}
			finally
			{
				sr.Close();
				sw.Close();
			}

			StreamWriter swLog = new StreamWriter(sFicLog, false, System.Text.Encoding.Default);
			try
			{
				swLog.WriteLine("Contrôle du format du fichier " + Path.GetFileName(sFicIn.Replace('\\', '/')));
				swLog.WriteLine("------------------------------------------------------------------");
				swLog.WriteLine("Nombre d'enregistrements lus : " + iNbLu);
				swLog.WriteLine("Nombre d'enregistrements corrects : " + iNbOK);
				swLog.WriteLine("Nombre d'enregistrements erronés : " + iNbKO);
				swLog.Write(sTxtKo);
			}
			finally
			{
				swLog.Close();
			}
		}
	}
}
