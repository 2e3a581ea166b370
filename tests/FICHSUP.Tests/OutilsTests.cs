/*
 * Tests for shared helpers: parsing six-digit dates, masking amounts, resizing DataGrid columns,
 * reading XML reference files and searching them in the RechList window. Each test instance gets
 * its own temp folder named with a new Guid. The constructor creates that folder and Dispose,
 * which xUnit calls after every test, deletes it with all its content. Fichier writes a file into
 * the folder and returns its full path for the XML helpers.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FICHSUP.Fichiers;
using FICHSUP.metier;
using FICHSUP.RechListe;
using FICHSUP_T2A7.Classe;
using QUATEVIA.API.PP.UTILS.DESIGN;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Outils communs : dates, montants, grilles, fichiers xml de référence et leur recherche
	/// </summary>
	public class OutilsTests : IDisposable
	{
		private readonly string _Dossier = Path.Combine(Path.GetTempPath(), "outils_" + Guid.NewGuid().ToString("N"));

		public OutilsTests()
		{
			Directory.CreateDirectory(_Dossier);
		}

		public void Dispose()
		{
			Directory.Delete(_Dossier, true);
		}

		private string Fichier(string sNom, string sContenu)
		{
			File.WriteAllText(Path.Combine(_Dossier, sNom), sContenu);
			return Path.Combine(_Dossier, sNom);
		}

		[Fact]
		public void DateSurSixChiffresAuSiecleCourant()
		{
			CFonctions oFct = new CFonctions();
			// "150326" reads as day 15, month 03, year 26, and the two-digit year is expected to
			// become 2026.
			Assert.Equal(new DateTime(2026, 3, 15), oFct.StringToDate("150326"));
			// The same string must also pass ValidDate against the bounds 01/01/2026 and
			// 31/12/2026.
			Assert.True(oFct.ValidDate("01/01/2026", "31/12/2026", "150326"));
		}

		[Fact]
		public void MontantDeMoinsDeDixCentimes()
		{
			// The last two digits are cents, so "5" must keep a leading zero and give "0,05",
			// while "1234" gives "12,34".
			Assert.Equal("0,05", new Util().MaskMontant("5"));
			Assert.Equal("12,34", new Util().MaskMontant("1234"));
		}

		[Fact]
		public void LargeursAjusteesAuDelaDeVingtColonnes()
		{
			DataTable dt = new DataTable("t");
			// There are 21 columns, one more than twenty, each with one text value so the resize
			// has content to measure.
			for (int i = 0; i < 21; i++)
				dt.Columns.Add("C" + i);
			dt.Rows.Add(Enumerable.Range(0, 21).Select(i => (object)("v" + i)).ToArray());
			QUATEVIADataGrid grille = new QUATEVIADataGrid();
			grille.DataSource = dt;
			DataGridTableStyle ts = new DataGridTableStyle { MappingName = dt.TableName };
			foreach (DataColumn dc in dt.Columns)
				ts.GridColumnStyles.Add(new DataGridTextBoxColumn { MappingName = dc.ColumnName, HeaderText = dc.ColumnName, Width = 50 });
			grille.TableStyles.Add(ts);
			// Every column starts at width 50; the check is only that the 21st column, index 20,
			// still has a positive width after the resize.
			new Util().DataGridColumnAutoResize(ref grille, 0);
			Assert.True(grille.TableStyles["t"].GridColumnStyles[20].Width > 0);
		}

		[Fact]
		public void FluxXmlRenduOuvertAuDebutDuFichier()
		{
			Fichier("a.xml", "<references><acte><code>A1</code></acte></references>");
			// XmlSource is passed straight to DataSet.ReadXml, so it must start at the beginning
			// of the file; it is closed before Dispose deletes the folder.
			XmlTextReader xtr = new CFichierXml("a.xml", _Dossier).XmlSource;
			DataSet ds = new DataSet();
			ds.ReadXml(xtr);
			xtr.Close();
			Assert.Equal("A1", ds.Tables["acte"].Rows[0]["code"]);
		}

		[Fact]
		public void StructureDuFichierDeReferenceApresUneListe()
		{
			string sRef = Fichier("ref.xml", "<references><acte><code>A</code><Libelle>a</Libelle></acte><acte><code>B</code><Libelle>b</Libelle></acte>" +
				"<info><date>x</date></info></references>");

			// The array, sized by the second argument, can hold null slots, which is why every
			// lookup below filters out nulls.
			CFichierXml[] tElements = new CFichierXml().DecrypteurXml(sRef, 20);

			CFichierXml info = tElements.Single(e => e != null && e.NomElem == "info");
			// info comes after the two acte entries and must be found with Index 1 under the root
			// "references", and its child date must have Type "Champ2".
			Assert.Equal(1, info.Index);
			Assert.Equal("references", info.Conteneur);
			Assert.Equal("Champ2", tElements.Single(e => e != null && e.NomElem == "date").Type);
		}

		[Fact]
		public void RechercheDansUneTableQuiNEstPasLaPremiere()
		{
			// l'attribut de la racine en fait une table, avant celle des actes
			string sRef = Fichier("ccam.xml", "<references version=\"2026\"><acte><code>DEQP0030</code><Libelle>Electrocardiographie</Libelle></acte>" +
				"<acte><code>ACQK0010</code><Libelle>Scanographie</Libelle></acte></references>");
			// RechList is built over the temporary file rather than a reference file from
			// BaseLivree.
			RechList rech = new RechList(BaseLivree.Dossier, "Actes", "Code", "Libelle", sRef);
			rech.Show();

			// Searching "cardio" in the label must match only Electrocardiographie, and the status
			// label must report a single hit.
			Ecrans.Ctrl<TextBox>(rech, "txtLib").Text = "cardio";
			Ecrans.Ctrl<Button>(rech, "btnRech").PerformClick();

			Assert.Equal("1 occurence(s) trouvée(s)", Ecrans.Ctrl<Label>(rech, "lblOccurTrouvees").Text);
			rech.Close();
		}
	}
}
