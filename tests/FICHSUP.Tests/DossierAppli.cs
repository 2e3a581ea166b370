/*
 * Creates a throwaway application folder under the temp path, either as a copy of the delivered
 * sys tree and fichsup.cfg or holding only a schema script, and deletes it recursively on Dispose.
 */
using System;
using System.IO;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Dossier d'application temporaire : les chemins de l'App.config (\sys\...) y sont relatifs
	/// </summary>
	public sealed class DossierAppli : IDisposable
	{
		public readonly string Chemin = Path.Combine(Path.GetTempPath(), "fichsup_" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Copie des fichiers livrés (sys\, doc\, fichsup.cfg) du dossier des tests
		/// </summary>
		public DossierAppli()
		{
			// The trailing slash is trimmed so that appending /sys adds one separator;
			// Substring(sLivre.Length) keeps each file's relative part, leading separator
			// included.
			string sLivre = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
			foreach (string sFichier in Directory.GetFiles(sLivre + "/sys", "*", SearchOption.AllDirectories))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Chemin + sFichier.Substring(sLivre.Length)));
				File.Copy(sFichier, Chemin + sFichier.Substring(sLivre.Length));
			}
			File.Copy(sLivre + "/fichsup.cfg", Chemin + "/fichsup.cfg");
		}

		public DossierAppli(string sSchemaSql)
		{
			Directory.CreateDirectory(Path.Combine(Chemin, "sys/bd"));
			Directory.CreateDirectory(Path.Combine(Chemin, "sys/ref"));
			Ecrire("sys/bd/fichsup.sql", sSchemaSql);
		}

		public string ConnectionString
		{
			// Points at fichsup.mdb under this folder, whether or not that file exists yet.
			get { return "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + Chemin + @"\sys\bd\fichsup.mdb"; }
		}

		public string Ecrire(string sRelatif, string sContenu)
		{
			string sFichier = Path.Combine(Chemin, sRelatif);
			Directory.CreateDirectory(Path.GetDirectoryName(sFichier));
			File.WriteAllText(sFichier, sContenu);
			return sFichier;
		}

		public void Dispose()
		{
			Directory.Delete(Chemin, true);
		}
	}
}
