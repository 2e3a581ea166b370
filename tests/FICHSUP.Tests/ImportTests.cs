/*
 * Drives FrmImport on a recreated database. Importer sets the file type, the file path and the
 * import mode radio button, clicks Valider with Ecrans.Piloter answering Yes, and returns the
 * messages shown, the last one holding the read, imported and refused counts. Ligne builds cnx
 * records in the fixed layout, and results are read back through SaisieTests.Lignes as
 * period:fields strings. Every test reuses one temp file path and overwrites it before importing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP;
using FICHSUP_T2A7.metier;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Import des fichiers (FrmImport) : contrôle de période, de format, chargement et regroupement
	/// </summary>
	public class ImportTests
	{
		private readonly string _Fichier = Path.Combine(Path.GetTempPath(), "import_cnx.txt");

		public ImportTests()
		{
			BaseLivree.Reinitialiser();
		}

		/// <summary>
		/// Enregistrement cnx de format fixe : FINESS, type, année, période, code (9), deux nombres (10)
		/// </summary>
		private static string Ligne(string sFiness, string sPeriode, string sCode, string sNbLib, string sNbHorsLib)
		{
			// Ligne("310000001", "03", "C", "1", "2") gives 310000001cnx202603, C followed by 8
			// spaces, then 1 and 2 each right-aligned in 10 characters.
			return sFiness + "cnx2026" + sPeriode + sCode.PadRight(9) + sNbLib.PadLeft(10) + sNbHorsLib.PadLeft(10);
		}

		private static List<string> Importer(string sFichier, string sTypeImport, string sType = "cnx")
		{
			FrmImport f = new FrmImport();
			f.Show();
			try
			{
				Ecrans.Ctrl<ComboBox>(f, "cmbFichier").SelectedValue = sType;
				Ecrans.Ctrl<TextBox>(f, "txtFichier").Text = sFichier;
				Ecrans.Ctrl<RadioButton>(f, sTypeImport).Checked = true;
				return Ecrans.Piloter(() => f.quateviaButtonValider.PerformClick());
			}
			finally
			{
				f.Close();
			}
		}

		[Fact]
		public void FichierValideImporteDansLaTable()
		{
			File.WriteAllLines(_Fichier, new[] { Ligne("310000001", "03", "C", "1", "2"), Ligne("310000001", "03", "CS", "3", "4"), Ligne("310000001", "03", "C", "10", "20") });

			List<string> lMessages = Importer(_Fichier, "radioButtonRemplace");

			// The two C lines are merged: 1 + 10 = 11 and 2 + 20 = 22.
			Assert.Equal(new[] { "03:C|11|22", "03:CS|3|4" }, SaisieTests.Lignes("cnx"));
			Assert.Contains("3 enregistrement(s) lu(s), 3 importé(s), 0 refusé(s)", lMessages[lMessages.Count - 1]);
		}

		[Fact]
		public void LignesDUnAutreFinessOuMalFormeesRefuseesEtJournalisees()
		{
			// One valid line, one of another FINESS, one with NBLIB 3x and one in period 04; only
			// the first is kept, the three others are logged.
			File.WriteAllLines(_Fichier, new[] { Ligne("310000001", "03", "C", "1", "2"), Ligne("310000002", "03", "CS", "3", "4"), Ligne("310000001", "03", "CS", "3x", "4"), Ligne("310000001", "04", "K", "1", "1") });

			List<string> lMessages = Importer(_Fichier, "radioButtonAjoutTous");

			Assert.Equal(new[] { "03:C|1|2" }, SaisieTests.Lignes("cnx"));
			Assert.Contains("4 enregistrement(s) lu(s), 1 importé(s), 3 refusé(s)", lMessages[lMessages.Count - 1]);
			string sRapport = File.ReadAllText(BaseLivree.Dossier + "/log/fichsup.log");
			Assert.Contains("Finess incorrect-> Finess attendu : 310000001, Finess trouvé : 310000002", sRapport);
			Assert.Contains("Enregistrement hors période", sRapport);
			Assert.Contains("Champ NBLIB", sRapport);
		}

		[Fact]
		public void ReimportSansDoublon()
		{
			File.WriteAllLines(_Fichier, new[] { Ligne("310000001", "03", "C", "1", "2"), Ligne("310000001", "03", "CS", "3", "4") });
			Importer(_Fichier, "radioButtonRemplace");
			// Replace mode run twice must leave two rows, not four.
			Importer(_Fichier, "radioButtonRemplace");
			Assert.Equal(new[] { "03:C|1|2", "03:CS|3|4" }, SaisieTests.Lignes("cnx").OrderBy(s => s));

			// ajout en remplaçant les lettres-clés présentes, puis en les conservant
			File.WriteAllLines(_Fichier, new[] { Ligne("310000001", "03", "C", "5", "6"), Ligne("310000001", "03", "K", "7", "8") });
			// AjoutTous overwrites C with 5|6 and adds K.
			Importer(_Fichier, "radioButtonAjoutTous");
			Assert.Equal(new[] { "03:C|5|6", "03:CS|3|4", "03:K|7|8" }, SaisieTests.Lignes("cnx").OrderBy(s => s));
			File.WriteAllLines(_Fichier, new[] { Ligne("310000001", "03", "C", "9", "9") });
			// Ajout keeps the existing C at 5|6 and ignores 9|9.
			Importer(_Fichier, "radioButtonAjout");
			Assert.Equal(new[] { "03:C|5|6", "03:CS|3|4", "03:K|7|8" }, SaisieTests.Lignes("cnx").OrderBy(s => s));
		}

		[Fact]
		public void RegroupementDesForfaitsSansLettreCleRepetee()
		{
			AccesBD oBD = new AccesBD(BaseLivree.ConnectionString);
			// The table is dropped and recreated so it holds only the two rows inserted below.
			oBD.doREQ_ACT("DROP TABLE tmpftn");
			oBD.doREQ_ACT("CREATE TABLE tmpftn (FINESS TEXT, TYPFIC TEXT, ANNEE TEXT, PERIODE TEXT, FINAUTO TEXT, TYPMAT TEXT, VALFTN INTEGER, VALFTR INTEGER, NBFTN INTEGER, NBFTR INTEGER)");
			oBD.doREQ_ACT("INSERT INTO tmpftn VALUES ('310000001', 'ftn', '2026', '03', '310000009', 'IRM', 15050, 8025, 3, 1)");
			oBD.doREQ_ACT("INSERT INTO tmpftn VALUES ('310000001', 'ftn', '2026', '03', '310000009', 'SCAN', 100, 0, 1, 0)");

			// The two rows differ by TYPMAT, so grouping keeps both with their values unchanged.
			new CMetier().GroupTable(BaseLivree.Dossier, "tmpftn", "ftn", "champ", BaseLivree.Dossier + @"\sys\fmt\ftn.xml", _Fichier + ".log", 1, 0, 0, 5);

			Assert.Equal(new[] { "03:310000009|IRM|15050|8025|3|1", "03:310000009|SCAN|100|0|1|0" }, SaisieTests.Lignes("ftn"));
		}

		[Fact]
		public void PrixMoyenDuRegroupementPondereEtArrondi()
		{
			// mon : code UCD (7), prix moyen, dernier prix d'achat, UCD totales, UCD essais (10 chacun)
			File.WriteAllLines(_Fichier, new[] { "310000001mon2026039235426" + "12000".PadLeft(10) + "11000".PadLeft(10) + "1000".PadLeft(10) + "0".PadLeft(10),
				"310000001mon2026039235426" + "12200".PadLeft(10) + "11500".PadLeft(10) + "5000".PadLeft(10) + "0".PadLeft(10) });

			// Both lines share UCD 9235426 and merge into one: total 1000 + 5000 = 6000, the
			// weighted mean rounded to 12167, and the last purchase price 11000 from the first
			// line.
			Importer(_Fichier, "radioButtonRemplace", "mon");

			// (12000 x 1000 + 12200 x 5000) / 6000 = 12166,67
			Assert.Equal(new[] { "03:9235426|12167|11000|6000|0" }, SaisieTests.Lignes("mon"));
		}
	}
}
