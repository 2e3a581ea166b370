/*
 * Tests for the main window; the constructor resets the database through BaseLivree.Reinitialiser,
 * and xUnit builds a new instance for each test. Config values are written with
 * DatabaseProcessor.CopieDataToBDD before a MenuPrincipal is built, and they decide which entry
 * menu shows and which of its items are visible. After each config change the test builds a new
 * window to see the effect. Other tests click menu items and check the MDI child that opens or the
 * reference file written to the temp folder.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP_T2A7;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Fenêtre principale : démarrage (références, menus selon Config) et menus
	/// </summary>
	public class MenuPrincipalTests
	{
		public MenuPrincipalTests()
		{
			BaseLivree.Reinitialiser();
		}

		/// <summary>
		/// Returns the first three characters of the Text of each visible sub-item, so items are
		/// compared by their leading type code; Substring throws if a visible text is shorter than
		/// three characters.
		/// </summary>
		private static string[] Visibles(MenuItem menu)
		{
			return menu.MenuItems.Cast<MenuItem>().Where(m => m.Visible).Select(m => m.Text.Substring(0, 3)).ToArray();
		}

		[Fact]
		public void DemarrageChargeLesReferencesEtMontreLesMenusDeConfig()
		{
			DatabaseProcessor oBD = new DatabaseProcessor();
			// The semicolon-separated ListFicSTC value is expected to leave only the atu and mon
			// items visible in the STC menu.
			oBD.CopieDataToBDD(BaseLivree.Dossier, "ListFicSTC", "atu;mon");
			MenuPrincipal f = new MenuPrincipal();

			Assert.True(Ecrans.Menu(f, "Saisie STC").Visible);
			Assert.False(Ecrans.Menu(f, "Saisie Non STC").Visible);
			Assert.Equal(new[] { "atu", "mon" }, Visibles(Ecrans.Menu(f, "Saisie STC")));
			AccesBD oAcces = new AccesBD(BaseLivree.ConnectionString);
			// Checks the REF table as it stands once the window has been built: 12 rows of TYPE
			// 'P', and no row in ref_mon for that code with M3 set to 1.
			Assert.Equal(12, oAcces.doREQ_SEL_DT("SELECT * FROM REF WHERE TYPE='P'", "REF").Rows.Count);
			Assert.Equal(0, oAcces.doREQ_SEL_DT("select code from ref_mon r where r.M3=1 and code='9252634'", "Tmp").Rows.Count);
			f.Dispose();

			// With STC set to "0" the visible menus swap, and a new window is built to read the
			// change.
			oBD.CopieDataToBDD(BaseLivree.Dossier, "STC", "0");
			f = new MenuPrincipal();
			Assert.False(Ecrans.Menu(f, "Saisie STC").Visible);
			Assert.True(Ecrans.Menu(f, "Saisie Non STC").Visible);
			Assert.Equal(14, Visibles(Ecrans.Menu(f, "Saisie Non STC")).Length);
			f.Dispose();
		}

		[Fact]
		public void ElementDeSaisieOuvreLEcranDuType()
		{
			MenuPrincipal f = new MenuPrincipal();
			f.Show();
			Ecrans.Element(f, "Saisie STC", "ald").PerformClick();

			// Assert.Single returns the only MDI child and fails if none or several are open.
			Form ecran = Assert.Single(f.MdiChildren);
			Assert.Equal("Alternatives à la dialyse", ecran.Text);
			f.Close();

			// The same "ald" item in the Non STC menu must open the same screen.
			new DatabaseProcessor().CopieDataToBDD(BaseLivree.Dossier, "STC", "0");
			f = new MenuPrincipal();
			f.Show();
			Ecrans.Element(f, "Saisie Non STC", "ald").PerformClick();
			Assert.Equal("Alternatives à la dialyse", Assert.Single(f.MdiChildren).Text);
			f.Close();
		}

		[Fact]
		public void FichierDeReferenceCopieAvecSonEntete()
		{
			string sRef = Path.GetTempPath() + "Ref.csv";
			// The export is expected at Ref.csv in the temp folder, so it is deleted first to keep
			// a file from an earlier run from passing the test.
			File.Delete(sRef);
			MenuPrincipal f = new MenuPrincipal();
			f.Show();
			Ecrans.Piloter(() => Ecrans.Menu(f, "Fichiers de références").MenuItems[0].PerformClick());

			string[] tLignes = File.ReadAllLines(sRef);
			Assert.Equal("CODE;LIBELLE;M1;M2;M3;M4;M5;M6;M7;M8;M9;M10;M11;M12", tLignes[0]);
			// Every line after the header must match ref_mon.txt line for line, in the same order.
			Assert.Equal(File.ReadAllLines(BaseLivree.Dossier + "/sys/ref/ref_mon.txt"), tLignes.Skip(1));
			f.Close();
		}
	}
}
