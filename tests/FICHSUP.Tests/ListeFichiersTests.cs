using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Choix des types de fichiers STC / Non STC (FrmListFichSTD, FrmListFichNonSTD)
	/// </summary>
	public class ListeFichiersTests
	{
		public ListeFichiersTests()
		{
			BaseLivree.Reinitialiser();
		}

		private static CheckedListBox Liste(Form f)
		{
			return (CheckedListBox)f.Controls["chklstFic"];
		}

		[Fact]
		public void SelectionValideeRelueAuChargementSuivant()
		{
			FrmListFichSTD f = new FrmListFichSTD();
			f.Show();
			Assert.Equal(14, Liste(f).CheckedItems.Count);
			Ecrans.Cliquer(f.Controls["labDeselect"]);
			Assert.Empty(Liste(f).CheckedItems);
			Liste(f).SetItemChecked(Liste(f).Items.IndexOf("atu - Activité urgences"), true);
			Liste(f).SetItemChecked(Liste(f).Items.IndexOf("mon - Molécules onéreuses"), true);
			f.quateviaButtonValider.PerformClick();

			Assert.Equal("atu;mon", new DatabaseProcessor().RechBDDParamByNom("ListFicSTC"));
			FrmListFichSTD f2 = new FrmListFichSTD();
			f2.Show();
			Assert.Equal(new object[] { "atu - Activité urgences", "mon - Molécules onéreuses" }, new System.Collections.ArrayList(Liste(f2).CheckedItems).ToArray());
			f2.Close();
		}

		[Fact]
		public void SelectionVideEnregistreUneListeVide()
		{
			FrmListFichNonSTD f = new FrmListFichNonSTD();
			f.Show();
			Ecrans.Cliquer(f.Controls["labDeselect"]);
			Ecrans.Cliquer(f.Controls["labSelect"]);
			Assert.Equal(14, Liste(f).CheckedItems.Count);
			Ecrans.Cliquer(f.Controls["labDeselect"]);
			f.quateviaButtonValider.PerformClick();

			Assert.Equal("", new DatabaseProcessor().RechBDDParamByNom("ListFicNonSTC"));
			Assert.Equal("urg;cnx;urc;exc;mau;mae;atu;ftn;ffm;ivg;dmi;mon;seh;ald", new DatabaseProcessor().RechBDDParamByNom("ListFicSTC"));
			FrmListFichNonSTD f2 = new FrmListFichNonSTD();
			f2.Show();
			Assert.Empty(Liste(f2).CheckedItems);
			f2.quateviaButtonAnnuler.PerformClick();
			Assert.False(f2.Visible);
		}
	}
}
