/*
 * Tests the data layer against a throwaway folder built by DossierAppli from a small SQL schema: a
 * Config table seeded with one FINESS, Periode and Annee row, and an essai table keyed by an
 * auto-incremented NOBS. DatabaseProcessor reads and writes parameters and records, while AccesBD
 * runs raw statements on the same database through the connection string. FormatHandler checks
 * fixed-width lines against an XML field format whose CODE field is looked up in ref_essai.txt.
 * The constructor writes that reference file before each test, and Dispose removes the whole
 * folder.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP.Format;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Couche de données : base (remplaçant de Jet), import de fichiers texte, contrôle de format
	/// </summary>
	public class CoucheDonneesTests : IDisposable
	{
		/// <summary>
		/// Config starts with exactly one row, which the parameter lookups below rely on.
		/// </summary>
		private const string Schema =
			"CREATE TABLE Config (FINESS TEXT, Periode TEXT, Annee TEXT);" +
			"INSERT INTO Config VALUES ('310000001','03','2026');" +
			"CREATE TABLE essai (NOBS INTEGER PRIMARY KEY AUTOINCREMENT, FINESS TEXT, CODE TEXT, NB INTEGER);";

		// FINESS(9) + CODE(5, obligatoire, dans ref_essai.txt) + NB(4, numérique)
		private const string Format =
			"<?xml version=\"1.0\"?><format>" +
			"<champ><taille>9</taille><libdd>FINESS</libdd><type>Text</type><oblig>O</oblig><ref></ref><libelle>FINESS</libelle><nomchamp>FINESS</nomchamp></champ>" +
			"<champ><taille>5</taille><libdd>CODE</libdd><type>Text</type><oblig>O</oblig><ref>ref_essai.txt</ref><libelle>Code</libelle><nomchamp>CODE</nomchamp></champ>" +
			"<champ><taille>4</taille><libdd>NB</libdd><type>Integer</type><oblig>N</oblig><ref></ref><libelle>Nombre</libelle><nomchamp>NB</nomchamp></champ>" +
			"</format>";

		/// <summary>
		/// The schema overload starts from an empty sys tree, so only Config, essai and the
		/// reference files written by the tests exist.
		/// </summary>
		private readonly DossierAppli _App = new DossierAppli(Schema);
		private readonly DatabaseProcessor _Bd = new DatabaseProcessor();

		public CoucheDonneesTests()
		{
			// A1 and B22 are the only valid CODE values for the format tests; Z9 and XX are
			// rejected against this list.
			_App.Ecrire("sys/ref/ref_essai.txt", "A1;Code A1\nB22;Code B22\n");
		}

		public void Dispose()
		{
			_App.Dispose();
		}

		[Fact]
		public void ParametreConfigEcritPuisRelu()
		{
			// Overwrites FINESS in the single Config row; Periode keeps its seeded value 03.
			_Bd.CopieDataToBDD(_App.Chemin, "FINESS", "2A0000001");
			Assert.Equal("2A0000001", _Bd.RechBDDParamByNom(_App.Chemin, "FINESS"));
			Assert.Equal("03", _Bd.RechBDDParamByNom(_App.Chemin, "Periode"));
		}

		[Fact]
		public void ParametreAbsentOuMultipleRefuse()
		{
			Assert.ThrowsAny<Exception>(() => _Bd.RechBDDParamByNom(_App.Chemin, "Inconnu"));
			// A second Config row makes the lookup ambiguous; the test expects exactly
			// System.Exception, not a subtype.
			new AccesBD(_App.ConnectionString).doREQ_ACT("INSERT INTO Config VALUES ('310000002','04','2026')");
			Assert.Throws<Exception>(() => _Bd.RechBDDParamByNom(_App.Chemin, "FINESS"));
		}

		[Fact]
		public void AppelStatiqueSansEffetSurLaBaseDUneInstance()
		{
			AccesBD oBD = new AccesBD(_App.ConnectionString);
			// The static do_REQ is not tied to this connection string: it returns true while
			// essai, read through the instance, stays empty.
			Assert.True(AccesBD.do_REQ("UPDATE Config SET FINESS = FINESS"));
			Assert.Equal(0L, oBD.doREQ_SEL("SELECT COUNT(*) FROM essai"));
		}

		[Fact]
		public void ReportDuTrimestrePrecedentAccepteOuRefuse()
		{
			AccesBD oBD = new AccesBD(_App.ConnectionString);
			oBD.doREQ_ACT("CREATE TABLE trim (NOBS INTEGER PRIMARY KEY AUTOINCREMENT, FINESSGEO TEXT, FINESSJUR TEXT, DATEDEBUT TEXT, DATEFIN TEXT, Trimestre TEXT, Annee TEXT, CODE TEXT)");
			oBD.doREQ_ACT("INSERT INTO trim (FINESSGEO, FINESSJUR, DATEDEBUT, DATEFIN, Trimestre, Annee, CODE) VALUES ('G', 'J', '01012026', '28022026', '2', '2026', 'A1')");
			// Reporting the quarter 2 row into quarter 3 raises one yes/no question, answered by
			// Piloter with the given DialogResult.
			Action report = () => _Bd.AjoutTrimPrec1(_App.Chemin, "trim", new[] { "CODE" }, null, "G", "J", "3", "2026", null, null);

			// No leaves the single row; Yes adds a copy as NOBS 2 with Trimestre set to 3.
			Assert.Single(Ecrans.Piloter(report, DialogResult.No));
			Assert.Equal(1L, oBD.doREQ_SEL("SELECT COUNT(*) FROM trim"));
			Assert.Single(Ecrans.Piloter(report, DialogResult.Yes));
			Assert.Equal("3", oBD.doREQ_SEL("SELECT Trimestre FROM trim WHERE NOBS = 2"));
		}

		[Fact]
		public void FormatDImportIncompletNonConserve()
		{
			// The second field has the non-numeric size x, so format creation throws and must
			// leave no essai.fmt behind.
			string sXml = _App.Ecrire("sys/ref/essai.xml", "<format><champ><libdd>A</libdd><taille>2</taille><type>Text</type></champ><champ><libdd>B</libdd><taille>x</taille><type>Text</type></champ></format>");

			Assert.ThrowsAny<Exception>(() => new FormatHandler().CreationFmtBdd(_App.Chemin, new[] { "essai" }, new[] { sXml }, new[] { "champ" }));
			Assert.False(File.Exists(_App.Chemin + "/sys/fmt/essai.fmt"));
		}

		[Fact]
		public void EnregistrementInsereLuModifieSupprime()
		{
			string[] tChamps = { "FINESS", "CODE", "NB" };
			// The apostrophe in O'K must be stored and read back unchanged.
			_Bd.InsertEnrInBDD(_App.ConnectionString, "essai", tChamps, new[] { "310000001", "O'K", "12" });
			string sNobs = new AccesBD(_App.ConnectionString).doREQ_SEL("SELECT MAX(NOBS) FROM essai").ToString();

			DataRow r = _Bd.ChgtMAJ(_App.ConnectionString, "essai", sNobs);
			Assert.Equal("O'K", r["CODE"]);
			// NB comes back as an int, not as text.
			Assert.Equal(12, r["NB"]);

			_Bd.UpdateEnrInBDD(_App.ConnectionString, "essai", tChamps, new[] { "310000001", "B22", "7" }, "NOBS", sNobs);
			Assert.Equal(7, _Bd.ChgtMAJ(_App.ConnectionString, "essai", sNobs)["NB"]);

			_Bd.DeleteEnrInBDD(_App.ConnectionString, "essai", "NOBS", sNobs);
			// After deletion the lookup throws System.Exception; a non-numeric key such as 1 OR
			// 1=1 is expected to throw FormatException.
			Assert.Throws<Exception>(() => _Bd.ChgtMAJ(_App.ConnectionString, "essai", sNobs));
			Assert.Throws<FormatException>(() => _Bd.ChgtMAJ(_App.ConnectionString, "essai", "1 OR 1=1"));
		}

		[Fact]
		public void FichierDelimiteImporteAvecSchemaIni()
		{
			_App.Ecrire("sys/ref/imp.txt", "A1;Premier;3\nB22;Second;\n");
			// Declares imp.txt as semicolon-separated with no header line and three columns, NB
			// being a 4-wide integer.
			_App.Ecrire("sys/ref/schema.ini", "[imp.txt]\nColNameHeader=False\nFormat=Delimited(;)\ncol1=CODE Text Width 10\ncol2=LIBELLE Text Width 50\ncol3=NB Integer Width 4\n");
			AccesBD oBD = new AccesBD(_App.ConnectionString);

			Assert.True(oBD.ImporterFichier(_App.Chemin + @"\sys\ref\imp.txt", "IMP", 1));
			// Importing the same file a second time still leaves 2 rows in IMP.
			Assert.True(oBD.ImporterFichier(_App.Chemin + @"\sys\ref\imp.txt", "IMP", 1));

			DataTable dt = oBD.doREQ_SEL_DT("SELECT * FROM IMP ORDER BY CODE", "IMP");
			Assert.Equal(2, dt.Rows.Count);
			Assert.Equal(typeof(int), dt.Columns["NB"].DataType);
			Assert.Equal(3, dt.Rows[0]["NB"]);
			// The second line has an empty third field, read back as DBNull.
			Assert.Equal(DBNull.Value, dt.Rows[1]["NB"]);
			Assert.Equal("Second", dt.Rows[1]["LIBELLE"]);
			Assert.False(oBD.ImporterFichier(_App.Chemin + @"\sys\ref\absent.txt", "ABS", 1));
		}

		[Fact]
		public void SaisieValideAccepteOuRefuseAvecLeMessageDuControle()
		{
			string sFormat = _App.Ecrire("sys/fmt/essai.xml", Format);
			FormatHandler oFmt = new FormatHandler();

			// The layout is FINESS 9 + CODE 5 + NB 4 = 18 characters: 310000001, then A1 padded to
			// 5, then 12 right-aligned in 4; this line must not throw.
			oFmt.SaisieValide(_App.Chemin, sFormat, "310000001A1     12");
			Assert.Contains("CODE", Assert.Throws<Exception>(() => oFmt.SaisieValide(_App.Chemin, sFormat, "310000001Z9     12")).Message);
			Assert.Contains("obligatoire", Assert.Throws<Exception>(() => oFmt.SaisieValide(_App.Chemin, sFormat, "310000001       12")).Message);
			// NB here is 12 followed by two spaces, which fails the integer check.
			Assert.Contains("NB", Assert.Throws<Exception>(() => oFmt.SaisieValide(_App.Chemin, sFormat, "310000001A1   12  ")).Message);
			// 31000001 followed by a space fills the FINESS field and fails it.
			Assert.Contains("FINESS", Assert.Throws<Exception>(() => oFmt.SaisieValide(_App.Chemin, sFormat, "31000001 A1     12")).Message);
			// 17 characters instead of 18 gives the length error.
			Assert.Contains("Longueur", Assert.Throws<Exception>(() => oFmt.SaisieValide(_App.Chemin, sFormat, "310000001A1     1")).Message);
		}

		[Fact]
		public void ControlValidFicCompteEtSepareLesLignes()
		{
			string sFormat = _App.Ecrire("sys/fmt/essai.xml", Format);
			string sEntree = _App.Ecrire("entree.txt", "310000001A1     12\n310000001XX      1\n310000001B22      \n");
			int iNbLu, iNbOK, iNbKO;

			new FormatHandler().ControlValidFic(_App.Chemin, sEntree, _App.Chemin + "/ctrl.val", _App.Chemin + "/sortie.txt", sFormat, out iNbLu, out iNbOK, out iNbKO);

			Assert.Equal(new[] { 3, 2, 1 }, new[] { iNbLu, iNbOK, iNbKO });
			// Only accepted lines reach the output file, unchanged; the refused one is reported by
			// its line number in the .val file.
			Assert.Equal(new[] { "310000001A1     12", "310000001B22      " }, File.ReadAllLines(_App.Chemin + "/sortie.txt"));
			Assert.Contains("[Ligne 2]", File.ReadAllText(_App.Chemin + "/ctrl.val"));
			// A missing input file throws System.Exception.
			Assert.Throws<Exception>(() => new FormatHandler().ControlValidFic(_App.Chemin, _App.Chemin + "/absent.txt", _App.Chemin + "/a.val", _App.Chemin + "/a.txt", sFormat, out iNbLu, out iNbOK, out iNbKO));
		}
	}
}
