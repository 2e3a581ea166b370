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
		/// Tables de référence (ref_*, REF) chargées par le démarrage de l'application
		/// </summary>
		public static void ChargerReferences()
		{
			new FICHSUP_T2A7.MenuPrincipal().Dispose();
		}
	}
}
