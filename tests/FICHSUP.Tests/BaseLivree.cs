using System;
using System.IO;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Base du dossier des tests (celui de Application.ExecutablePath) : recréée depuis le script
	/// livré, pour les classes qui la trouvent par le chemin de l'exécutable
	/// </summary>
	public static class BaseLivree
	{
		public static readonly string Dossier = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');

		public static readonly string ConnectionString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + Dossier + @"\sys\bd\fichsup.mdb";

		public static void Reinitialiser()
		{
			File.Delete(Dossier + "/sys/bd/fichsup.mdb");
		}

		/// <summary>
		/// Table REF des périodes et années, chargée comme au démarrage de l'application
		/// </summary>
		public static void ChargerREF()
		{
			File.WriteAllText(Dossier + "/sys/ref/schema.ini", "[REF.txt]\nColNameHeader=False\nFormat=Delimited(;)\ncol1=CODE Text Width 10\ncol2=LIBELLE Text Width 50\ncol3=TYPE Text Width 10\n");
			new QUATEVIA.API.PP.UTILS.BD.AccesBD(ConnectionString).ImporterFichier(Dossier + @"\sys\ref\REF.txt", "REF", 1);
			File.Delete(Dossier + "/sys/ref/schema.ini");
		}
	}
}
