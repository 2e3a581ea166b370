using System;
using System.IO;
using QUATEVIA.API.PP.UTILS.BD;

namespace QUATEVIA.API.FICHSUP
{
	/// <summary>
	/// Chargement en base des fichiers de référence ref_*.txt (CODE;LIBELLE;M1..M12) dans les
	/// tables ref_* (ref_mon, ref_ngap, ...)
	/// </summary>
	public class RefFichSup
	{
		private string _ConnectionString;
		private string _ReferencesDir;

		/// <summary>
		/// Chaîne de connexion à la base
		/// </summary>
		public string ConnectionString
		{
			set { _ConnectionString = value; }
		}

		/// <summary>
		/// Répertoire des fichiers de référence
		/// </summary>
		public string ReferencesDir
		{
			set { _ReferencesDir = value; }
		}

		/// <summary>
		/// Charge chaque fichier ref_*.txt du répertoire dans la table du même nom
		/// </summary>
		/// <returns>true si tous les fichiers ont été chargés</returns>
		public bool LoadRefs()
		{
			AccesBD oBD = new AccesBD(_ConnectionString);
			string sSchema = _ReferencesDir + "\\schema.ini";
			bool bOk = true;
			foreach (string sFichier in Directory.GetFiles(_ReferencesDir, "ref_*.txt"))
			{
				FileInfo fi = new FileInfo(sFichier);
				// le pilote texte lit la description des colonnes dans le schema.ini du répertoire
				StreamWriter sw = new StreamWriter(sSchema, false, System.Text.Encoding.Default);
				try
				{
					sw.WriteLine("[{0}]", fi.Name);
					sw.WriteLine("ColNameHeader=False");
					sw.WriteLine("Format=Delimited(;)");
					sw.WriteLine("CharacterSet=ANSI");
					sw.WriteLine("col1=CODE Text Width 20");
					sw.WriteLine("col2=LIBELLE Text Width 255");
					for (int iMois = 1; iMois <= 12; iMois++)
						sw.WriteLine("col{0}=M{1} Integer Width 1", iMois + 2, iMois);
					sw.Close();
					bOk &= oBD.ImporterFichier(sFichier, Path.GetFileNameWithoutExtension(fi.Name), 1);
				}
				finally
				{
					sw.Close();
					File.Delete(sSchema);
				}
			}
			return bOk;
		}
	}
}
