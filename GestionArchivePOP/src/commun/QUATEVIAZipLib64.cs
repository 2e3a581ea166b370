using System;
using System.IO;
using System.IO.Compression;

namespace commun
{
	/// <summary>
	/// Compression zip des fichiers (les entrées sont rangées à plat sous leur nom de fichier)
	/// </summary>
	public static class QUATEVIAZipLib64
	{
		/// <summary>
		/// Archive un fichier, ou une liste "a";"b" de fichiers, dans sZip (remplacé s'il existe)
		/// </summary>
		public static void ArchiverFichiers(string sFichiers, string sZip)
		{
			string[] tFichiers = sFichiers.IndexOf('"') < 0 ? new string[] { sFichiers } : sFichiers.Split(';');
			for (int i = 0; i < tFichiers.Length; i++)
			{
				tFichiers[i] = tFichiers[i].Trim().Trim('"');
				if (!File.Exists(tFichiers[i]))
					throw new FileNotFoundException("Fichier à archiver introuvable", tFichiers[i]);
			}
			using (ZipArchive zip = new ZipArchive(new FileStream(sZip, FileMode.Create), ZipArchiveMode.Create))
			{
				foreach (string sFichier in tFichiers)
					zip.CreateEntryFromFile(sFichier, Path.GetFileName(sFichier.Replace('\\', '/')));
			}
		}

		/// <summary>
		/// Extrait les fichiers de sZip dans sDossier, en remplaçant ceux qui existent
		/// </summary>
		public static void DezipperDossier(string sZip, string sDossier)
		{
			using (ZipArchive zip = ZipFile.OpenRead(sZip))
			{
				foreach (ZipArchiveEntry entree in zip.Entries)
					entree.ExtractToFile(Path.Combine(sDossier, Path.GetFileName(entree.FullName)), true);
			}
		}

		/// <summary>
		/// Découpe un fichier en parties de iTaille octets au plus, nommées nom.000, nom.001, ... dans sDossier
		/// </summary>
		public static void DecouperFichier(string sFichier, string sDossier, int iTaille)
		{
			byte[] tTampon = new byte[iTaille];
			string sNom = Path.GetFileName(sFichier.Replace('\\', '/'));
			using (FileStream fs = File.OpenRead(sFichier))
			{
				int iLu, iPartie = 0;
				while ((iLu = fs.Read(tTampon, 0, iTaille)) > 0)
				{
					using (FileStream fsPartie = new FileStream(Path.Combine(sDossier, sNom + "." + iPartie.ToString("000")), FileMode.Create))
						fsPartie.Write(tTampon, 0, iLu);
					iPartie++;
				}
			}
		}
	}
}
