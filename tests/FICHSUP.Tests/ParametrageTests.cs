/*
 * Tests for the general settings window FrmNFiness, each starting from a reset database with its
 * references loaded. Values typed into the window are written on Valider to Config parameters, and
 * Config() reads them back by name. A second window must show the saved values again. An invalid
 * FINESS must keep the window open and leave every parameter unchanged.
 */
using System.Linq;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Paramétrage général (FrmNFiness)
	/// </summary>
	public class ParametrageTests
	{
		public ParametrageTests()
		{
			BaseLivree.Reinitialiser();
			BaseLivree.ChargerReferences();
		}

		private static string[] Config()
		{
			DatabaseProcessor oBD = new DatabaseProcessor();
			// Reads five parameters in a fixed order (FINESS, Periode, Annee, STC, PathEpop), so
			// arrays taken before and after a save can be compared directly.
			return new[] { "FINESS", "Periode", "Annee", "STC", "PathEpop" }.Select(s => oBD.RechBDDParamByNom(s)).ToArray();
		}

		[Fact]
		public void ParametresEnregistresRelusDansConfig()
		{
			FrmNFiness f = new FrmNFiness();
			f.Show();
			Assert.Equal("310000001", Ecrans.Ctrl<TextBox>(f, "txtFINESS").Text);
			Assert.Equal("Mars", Ecrans.Ctrl<ComboBox>(f, "cmbPeriode").Text);

			Ecrans.Ctrl<TextBox>(f, "txtFINESS").Text = "2A0000007";
			// Both combos are set by SelectedValue; the stored period "11" reappears as "Novembre"
			// when the window is reopened.
			Ecrans.Ctrl<ComboBox>(f, "cmbPeriode").SelectedValue = "11";
			Ecrans.Ctrl<ComboBox>(f, "cmbAnnee").SelectedValue = "2025";
			Ecrans.Ctrl<RadioButton>(f, "radioButtonNonSTC").Checked = true;
			Ecrans.Ctrl<TextBox>(f, "quateviaTextboxEpop").Text = "/opt/e-POP";
			f.quateviaButtonValider.PerformClick();

			// The Non STC radio is saved as "0", and the e-POP path is stored with a backslash
			// added at the end.
			Assert.Equal(new[] { "2A0000007", "11", "2025", "0", "/opt/e-POP\\" }, Config());
			FrmNFiness f2 = new FrmNFiness();
			f2.Show();
			Assert.Equal("Novembre", Ecrans.Ctrl<ComboBox>(f2, "cmbPeriode").Text);
			Assert.True(Ecrans.Ctrl<RadioButton>(f2, "radioButtonNonSTC").Checked);
			f2.Close();
		}

		[Fact]
		public void FinessIncorrectNeModifiePasConfig()
		{
			string[] tAvant = Config();
			FrmNFiness f = new FrmNFiness();
			f.Show();
			Ecrans.Ctrl<TextBox>(f, "txtFINESS").Text = "31000000";
			Ecrans.Ctrl<ComboBox>(f, "cmbPeriode").SelectedValue = "11";

			// "31000000" has only eight characters; the click must produce exactly one message
			// containing the format error.
			Assert.Contains("Format du FINESS incorrect.", Assert.Single(Ecrans.Piloter(() => f.quateviaButtonValider.PerformClick())));
			Assert.True(f.Visible);
			Assert.Equal(tAvant, Config());
			f.Close();
		}
	}
}
