/*
 * Tests for the ISaisie entry screens of each file type, run against a database reset before every
 * test. Ecran opens the screen built by ISaisie.CreerFenSaisie and clicks one of its buttons
 * inside Ecrans.Piloter, applying the given responses to the windows that open. It returns the
 * messages gathered and closes the screen even when an assertion fails. Table and Lignes then read
 * what was stored, so each test checks both the messages shown and the rows left in the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP_T2A7.Interface_graphique;
using QUATEVIA.API.PP.UTILS.BD;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Ecran de saisie ISaisie et fenêtres de saisie des types de fichiers
	/// </summary>
	public class SaisieTests
	{
		public SaisieTests()
		{
			BaseLivree.Reinitialiser();
		}

		internal static DataTable Table(string sTable)
		{
			// The table name is placed directly into the SQL, and sorting by NOBS keeps the row
			// order, and so the output of Lignes, the same from one run to the next.
			return new AccesBD(BaseLivree.ConnectionString).doREQ_SEL_DT("SELECT * FROM " + sTable + " ORDER BY NOBS", sTable);
		}

		/// <summary>
		/// Valeurs des champs saisis (après FINESS, type, année, période) de chaque ligne
		/// </summary>
		internal static string[] Lignes(string sTable)
		{
			// Skip(5) drops the leading columns and the period is put in front: for example, an
			// ivg row for period 03 holding IVM and 7 gives "03:IVM|7".
			return Table(sTable).Rows.Cast<DataRow>().Select(r => r["PERIODE"] + ":" + string.Join("|", r.ItemArray.Skip(5))).ToArray();
		}

		/// <summary>
		/// Ouvre l'écran du type, clique sur un de ses boutons et répond aux fenêtres ouvertes
		/// </summary>
		internal static List<string> Ecran(string sType, string sBouton, params Action<Form>[] tReponses)
		{
			ISaisie ecran = ISaisie.CreerFenSaisie(sType);
			ecran.Show();
			try
			{
				// The finally block closes the screen even if Piloter or an assertion inside a
				// response throws.
				return Ecrans.Piloter(() => Ecrans.Ctrl<Button>(ecran, sBouton).PerformClick(), tReponses);
			}
			finally
			{
				ecran.Close();
			}
		}

		/// <summary>
		/// Each case gives control=value pairs for one type and the fields expected in storage.
		/// Split decimal inputs are stored joined, with the decimal part filled out to a fixed
		/// width: the dmi amount 1250 with 5 gives 1250500, and the count 2 gives 2000. The mae and
		/// ftn amounts take two decimal digits, so 1234 with 5 gives 123450. A CCAM code is stored
		/// with its activity appended: exc with activity 2 gives DEQP00302, and urc without an
		/// activity gives ACQK00101.
		/// </summary>
		[Theory]
		[InlineData("atu", "txtFinGeo=310000002;cmbTypeAutorisation=ATU2;tbxNbPassagesTot=120;tbxNbHospit=15", "310000002|ATU2|120|15")]
		[InlineData("ald", "cmbCodePrestation=D12;txtNbreActPH=4;txtNbTot=30", "D12|4|30")]
		[InlineData("ivg", "cmbCodePrestationIVG=IVM;tbxNbrePrestationIVG=7", "IVM|7")]
		[InlineData("cnx", "cmbCodePrestation=CS;txtNbreActPH=11;txtNbTot=250", "CS|11|250")]
		[InlineData("urg", "cmbCodePrestation=K;txtNbTot=42", "K|42")]
		[InlineData("exc", "txtCodeActe=DEQP0030;txtActivite=2;txtNbreActPH=2;txtNbTot=5", "DEQP00302|2|5")]
		[InlineData("urc", "txtCodeActe=ACQK0010;txtNbTot=3", "ACQK00101|3")]
		[InlineData("dmi", "cmbCodeProthese=3104018;tbxMontantsProthese1=1250;tbxMontantsProtheseMil1=5;tbxNbProthese1=2", "3104018|1250500|2000")]
		[InlineData("mon", "cmbCodeMedicament=9235426;txtPxMoy=12;txtPxMoyMil=345;txtDernierPxAch=11;txtDernierPxAchMil=9;txtNbTot=100;txtNbTherap=0", "9235426|12345|11900|100000|0")]
		[InlineData("mae", "txtCE=1234;txtCECent=5", "123450")]
		[InlineData("mau", "txtUrg=99", "9900")]
		[InlineData("ffm", "txtNbTot=125", "125")]
		[InlineData("seh", "txtSE1=1;txtSE2=2;txtSE3=3", "1|2|3")]
		[InlineData("ftn", "txtFinessAuto=310000009;cmbTypMateriel=IRM;txtValFTN=150;txtValFTNCent=5;txtValFTR=80;txtValFTRCent=25;txtNbFTN=3;txtNbFTR=1", "310000009|IRM|15050|8025|3|1")]
		public void EnregistrementSaisiStockeEtListe(string sType, string sChamps, string sAttendu)
		{
			// Saving must show no message and leave exactly one period 03 row, whose FINESS and
			// year come from the reset Config.
			Assert.Empty(Ecran(sType, "btnNew", Ecrans.Saisir(sChamps.Split(';'))));

			Assert.Equal(new[] { "03:" + sAttendu }, Lignes(sType));
			DataRow r = Table(sType).Rows[0];
			Assert.Equal(new object[] { "310000001", sType, "2026" }, new[] { r["FINESS"], r["TYPFIC"], r["ANNEE"] });
		}

		[Fact]
		public void EnregistrementModifiePuisSupprime()
		{
			Ecran("ivg", "btnNew", Ecrans.Saisir("cmbCodePrestationIVG=IVG", "tbxNbrePrestationIVG=7"));
			Ecran("ivg", "btnNew", Ecrans.Saisir("cmbCodePrestationIVG=IVM", "tbxNbrePrestationIVG=3"));

			// la grille est triée par numéro décroissant : la ligne courante est la dernière saisie
			Ecran("ivg", "btnUpdate", delegate (Form f)
			{
				// The form opened by Update is filled from the current row, which holds the value
				// 3 of the IVM record.
				Assert.Equal("3", Ecrans.Ctrl<TextBox>(f, "tbxNbrePrestationIVG").Text);
				Ecrans.Saisir("tbxNbrePrestationIVG=9")(f);
			});
			// Only the IVM row changed; the IVG row is left as it was.
			Assert.Equal(new[] { "03:IVG|7", "03:IVM|9" }, Lignes("ivg"));

			// Delete shows exactly one message and removes the current IVM row.
			Assert.Single(Ecran("ivg", "btnDelete"));
			Assert.Equal(new[] { "03:IVG|7" }, Lignes("ivg"));
		}

		[Theory]
		[InlineData("atu", "cmbTypeAutorisation")]
		[InlineData("cnx", "cmbCodePrestation")]
		[InlineData("ald", "cmbCodePrestation")]
		[InlineData("urg", "cmbCodePrestation")]
		[InlineData("ftn", "cmbTypMateriel")]
		[InlineData("mon", "cmbCodeMedicament")]
		[InlineData("ivg", "cmbCodePrestationIVG")]
		[InlineData("dmi", "cmbCodeProthese")]
		public void CodeNonChoisiRefuseAvecUnMessage(string sType, string sListe)
		{
			List<string> lMessages = Ecran(sType, "btnNew", delegate (Form f)
			{
				// Setting SelectedIndex to -1 clears the code before OK is clicked.
				Ecrans.Ctrl<ComboBox>(f, sListe).SelectedIndex = -1;
				Ecrans.Ctrl<Button>(f, "btnOK").PerformClick();
			});

			// The save is cancelled with a single message and nothing is stored.
			Assert.Contains("Enregistrement annulé", Assert.Single(lMessages));
			Assert.Empty(Lignes(sType));
		}

		[Theory]
		[InlineData("exc", "txtNbreActPH=1")]
		[InlineData("urc", "txtNbTot=1")]
		public void ActeCCAMSansActiviteDejaSaisiEnActivite1Refuse(string sType, string sNombre)
		{
			Ecran(sType, "btnNew", Ecrans.Saisir("txtCodeActe=DEQP0030", "txtActivite=1", sNombre, "txtNbTot=1"));
			// The second act leaves its activity empty, which is stored as activity 1 (as in the
			// urc case of the theory), so it collides with the first act and is refused.
			List<string> lMessages = Ecran(sType, "btnNew", Ecrans.Saisir("txtCodeActe=DEQP0030", "txtActivite=", sNombre, "txtNbTot=2"));

			Assert.Contains("déjà saisi", Assert.Single(lMessages));
			Assert.Single(Lignes(sType));
		}

		[Fact]
		public void MontantsRedecoupesEtPeriodeAnterieureNonModifiable()
		{
			Ecran("dmi", "btnNew", Ecrans.Saisir("cmbCodeProthese=3104018", "tbxMontantsProthese1=1250", "tbxMontantsProtheseMil1=5", "tbxNbProthese1=2"));
			List<string> lMessages = Ecran("dmi", "btnUpdate", delegate (Form f)
			{
				// Update shows the stored 1250500 split back into 1250 and 500, and 2000 split
				// into 2 and 000.
				Assert.Equal(new[] { "1250", "500", "2", "000" }, new[] { "tbxMontantsProthese1", "tbxMontantsProtheseMil1", "tbxNbProthese1", "tbxNbProtheseMil1" }.Select(n => Ecrans.Ctrl<TextBox>(f, n).Text));
				// une partie décimale vide est acceptée, une valeur non numérique effacée
				TextBox tbxMil = Ecrans.Ctrl<TextBox>(f, "tbxNbProtheseMil1");
				tbxMil.Text = "";
				// Ecrans.Quitter leaves the box: an empty value passes without a message, while
				// "ab" raises the one expected message and is cleared.
				Ecrans.Quitter(tbxMil);
				tbxMil.Text = "ab";
				Ecrans.Quitter(tbxMil);
				Assert.Equal("", tbxMil.Text);
				Ecrans.Saisir("tbxMontantsProtheseMil1=75", "tbxNbProtheseMil1=5")(f);
			});
			Assert.Equal(new[] { "Vous ne devez saisir que des chiffres" }, lMessages);
			// The new decimals 75 and 5 give 1250750 and 2500.
			Assert.Equal(new[] { "03:3104018|1250750|2500" }, Lignes("dmi"));

			// dmi liste toutes les périodes de l'année, mais seule la période en cours se modifie
			new DatabaseProcessor().InsertEnrInBDD(BaseLivree.ConnectionString, "dmi", new[] { "FINESS", "TYPFIC", "ANNEE", "PERIODE", "CODEPROT", "PRIXMOYEN", "NBLPPPOSES" }, new[] { "310000001", "dmi", "2026", "02", "3117625", "1000", "1000" });
			Assert.Contains("Vous ne pouvez modifier", Assert.Single(Ecran("dmi", "btnUpdate")));
			// A new dmi screen lists rows from both periods in its grid.
			Assert.Equal(2, ((DataTable)Ecrans.Ctrl<DataGrid>(ISaisie.CreerFenSaisie("dmi"), "dataGrid1").DataSource).Rows.Count);
		}

		[Fact]
		public void CodeCCAMTrouveParUnePartieDeSonLibelle()
		{
			Ecran("exc", "btnNew", delegate (Form f)
			{
				// btnRech opens the search window, which is handled by the second response; its OK
				// copies the code and label back into the form.
				Ecrans.Ctrl<Button>(f, "btnRech").PerformClick();
				Assert.Equal("DEQP0030", Ecrans.Ctrl<TextBox>(f, "txtCodeActe").Text);
				Assert.Equal("Electrocardiographie", Ecrans.Ctrl<Label>(f, "lblLib").Text);
				Ecrans.Saisir("txtNbreActPH=1", "txtNbTot=1")(f);
			}, delegate (Form rech)
			{
				Ecrans.Ctrl<TextBox>(rech, "txtLib").Text = "cardio";
				Ecrans.Ctrl<Button>(rech, "btnRech").PerformClick();
				Assert.Equal("1 occurence(s) trouvée(s)", Ecrans.Ctrl<Label>(rech, "lblOccurTrouvees").Text);
				Ecrans.Ctrl<Button>(rech, "btnOK").PerformClick();
			});
			// No activity was typed, so the act is stored with activity 1.
			Assert.Equal(new[] { "03:DEQP00301|1|1" }, Lignes("exc"));
		}

		[Fact]
		public void UnSeulEnregistrementParPeriode()
		{
			// seh accepts only one record, so this first save succeeds and the second must be
			// refused.
			Ecran("seh", "btnNew", Ecrans.Saisir("txtSE1=1", "txtSE2=2", "txtSE3=3"));
			List<string> lMessages = Ecran("seh", "btnNew", delegate (Form f)
			{
				Ecrans.Saisir("txtSE1=4", "txtSE2=5", "txtSE3=6")(f);
				// refusé : la fenêtre reste ouverte pour corriger la saisie
				Assert.Equal(DialogResult.None, f.DialogResult);
			});

			// The refusal produces exactly one message, and the first record is left unchanged.
			Assert.Contains("Un seul enregistrement doit être saisi pour ce fichier.", Assert.Single(lMessages));
			Assert.Equal(new[] { "03:1|2|3" }, Lignes("seh"));
		}

		[Fact]
		public void EnregistrementHorsFormatRefuseAvecLeMessageDuControle()
		{
			// "12a" is not a number; the message names NBLIB, the column that txtNbreActPH fills,
			// and nothing is stored.
			List<string> lMessages = Ecran("cnx", "btnNew", Ecrans.Saisir("cmbCodePrestation=C", "txtNbreActPH=12a", "txtNbTot=3"));

			Assert.Contains("NBLIB", Assert.Single(lMessages));
			Assert.Empty(Lignes("cnx"));
		}

		[Fact]
		public void DoublonDeCleRefuse()
		{
			Ecran("atu", "btnNew", Ecrans.Saisir("txtFinGeo=310000002", "cmbTypeAutorisation=ATU1", "tbxNbPassagesTot=1", "tbxNbHospit=1"));
			// The second record repeats the pair of geographic FINESS and authorization type, so
			// it is refused.
			List<string> lMessages = Ecran("atu", "btnNew", Ecrans.Saisir("txtFinGeo=310000002", "cmbTypeAutorisation=ATU1", "tbxNbPassagesTot=2", "tbxNbHospit=2"));

			Assert.Contains("Un enregistrement est déjà saisi pour cette lettre-clé et cet établissement.", Assert.Single(lMessages));
			Assert.Equal(new[] { "03:310000002|ATU1|1|1" }, Lignes("atu"));
			// même type d'autorisation pour un autre établissement géographique
			Ecran("atu", "btnNew", Ecrans.Saisir("txtFinGeo=310000003", "cmbTypeAutorisation=ATU1", "tbxNbPassagesTot=2", "tbxNbHospit=2"));
			// The same type for another geographic FINESS is accepted, which shows the key is the
			// pair.
			Assert.Equal(2, Lignes("atu").Length);
		}

		[Fact]
		public void EnregistrementsDuMoisPrecedentReportes()
		{
			DatabaseProcessor oBD = new DatabaseProcessor();
			string[] tChamps = { "FINESS", "TYPFIC", "ANNEE", "PERIODE", "CODEPREST", "NBLIB", "NBHORSLIB" };
			// Building the screen copies period 02 rows of FINESS 310000001 into period 03. C is
			// copied; CS is not, because it already has a period 03 row; K belongs to another
			// FINESS and is left alone.
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000001", "cnx", "2026", "02", "C", "1", "2" });
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000001", "cnx", "2026", "02", "CS", "3", "4" });
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000001", "cnx", "2026", "03", "CS", "5", "6" });
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000002", "cnx", "2026", "02", "K", "7", "8" });

			ISaisie.CreerFenSaisie("cnx").Dispose();

			Assert.Equal(new[] { "02:C|1|2", "02:CS|3|4", "03:CS|5|6", "02:K|7|8", "03:C|1|2" }, Lignes("cnx"));
			ISaisie.CreerFenSaisie("cnx").Dispose();
			// A second screen adds nothing more, so the carry-over does not create duplicates.
			Assert.Equal(5, Lignes("cnx").Length);
		}

		private static Form OuvrirParLeMenu(FICHSUP_T2A7.MenuPrincipal f, string sType)
		{
			Ecrans.Element(f, "Saisie STC", sType + " ").PerformClick();
			// Returns the window that the menu click has just made the active MDI child.
			return f.ActiveMdiChild;
		}

		[Fact]
		public void ToutFermerFermeToutesLesFenetresDeSaisie()
		{
			FICHSUP_T2A7.MenuPrincipal f = new FICHSUP_T2A7.MenuPrincipal();
			f.Show();
			OuvrirParLeMenu(f, "atu");
			OuvrirParLeMenu(f, "ivg");
			Ecrans.Ctrl<Button>(OuvrirParLeMenu(f, "mon"), "btnClose").PerformClick();
			// The mon window closed itself through btnClose, so only the atu and ivg windows
			// remain, compared by title in sorted order.
			Assert.Equal(new[] { "Activité urgences", "Interruption Volontaire de Grossesse" }, f.MdiChildren.Select(e => e.Text).OrderBy(t => t));

			// btnToutFermer on one screen must close every open entry window.
			Ecrans.Ctrl<Button>(f.MdiChildren.Single(e => e.Text.StartsWith("Interruption")), "btnToutFermer").PerformClick();
			Assert.Empty(f.MdiChildren);
			f.Close();
		}

		[Fact]
		public void MiseAJourEtSuppressionSurListeVideRefusees()
		{
			FICHSUP_T2A7.MenuPrincipal f = new FICHSUP_T2A7.MenuPrincipal();
			f.Show();
			Form ecran = OuvrirParLeMenu(f, "atu");

			// With nothing yet entered, both Update and Delete are refused with the same single
			// message.
			Assert.Equal(new[] { "aucun enregistrement n'a été saisi" }, Ecrans.Piloter(() => Ecrans.Ctrl<Button>(ecran, "btnUpdate").PerformClick()));
			Assert.Equal(new[] { "aucun enregistrement n'a été saisi" }, Ecrans.Piloter(() => Ecrans.Ctrl<Button>(ecran, "btnDelete").PerformClick()));
			f.Close();
		}
	}
}
