/*
 * Checks the STC and Non STC type selection windows against a recreated database. Choisir returns
 * a reply for Ecrans.Piloter that clears every box, ticks the given labels and clicks Valider. The
 * chosen codes are saved as a semicolon list in ListFicSTC or ListFicNonSTC, which decides which
 * entries of the main window's Saisie STC menu are visible.
 */
using System;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP_T2A7;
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
			// The Controls indexer searches only direct children, so chklstFic must sit on the
			// form itself.
			return (CheckedListBox)f.Controls["chklstFic"];
		}

		/// <summary>
		/// Coche les libellés donnés seulement, puis Valider
		/// </summary>
		private static Action<Form> Choisir(params string[] tLibelles)
		{
			return delegate (Form f)
			{
				Ecrans.Cliquer(f.Controls["labDeselect"]);
				foreach (string sLibelle in tLibelles)
					Liste(f).SetItemChecked(Liste(f).Items.IndexOf(sLibelle), true);
				((Button)f.Controls.Find("quateviaButtonValider", true)[0]).PerformClick();
			};
		}

		[Fact]
		public void SelectionsSuccessivesDepuisLaFenetrePrincipale()
		{
			MenuPrincipal f = new MenuPrincipal();
			f.Show();
			Ecrans.Piloter(() => Ecrans.Element(f, "&Paramétrage", "&Saisie STC").PerformClick(), Choisir("atu - Activité urgences", "mon - Molécules onéreuses"));

			Assert.True(f.Enabled);
			// Only the code before the dash of each ticked label is saved.
			Assert.Equal("atu;mon", new DatabaseProcessor().RechBDDParamByNom("ListFicSTC"));
			Ecrans.Element(f, "Saisie STC", "mon").PerformClick();
			Assert.Equal("Molécules onéreuses", Assert.Single(f.MdiChildren).Text);

			// A new selection replaces the old one: ald becomes visible, mon is hidden, and the
			// mon window already open stays, giving 2 MDI children.
			Ecrans.Piloter(() => Ecrans.Element(f, "&Paramétrage", "&Saisie STC").PerformClick(), Choisir("ald - Alternatives à la dialyse"));
			Assert.True(f.Enabled);
			Assert.Equal("ald", new DatabaseProcessor().RechBDDParamByNom("ListFicSTC"));
			Assert.True(Ecrans.Element(f, "Saisie STC", "ald").Visible);
			Assert.False(Ecrans.Element(f, "Saisie STC", "mon").Visible);
			Ecrans.Element(f, "Saisie STC", "ald").PerformClick();
			Assert.Equal(2, f.MdiChildren.Length);

			FrmListFichSTD f2 = new FrmListFichSTD();
			f2.Show();
			Assert.Equal(new object[] { "ald - Alternatives à la dialyse" }, new System.Collections.ArrayList(Liste(f2).CheckedItems).ToArray());
			f2.Close();
			f.Close();
		}

		[Fact]
		public void TypeEnregistreAbsentDeLaListeIgnore()
		{
			// xyz matches no entry, so only atu is ticked.
			new DatabaseProcessor().CopieDataToBDD(BaseLivree.Dossier, "ListFicSTC", "atu;xyz");
			FrmListFichSTD f = new FrmListFichSTD();
			f.Show();

			Assert.Equal(new object[] { "atu - Activité urgences" }, new System.Collections.ArrayList(Liste(f).CheckedItems).ToArray());
			f.Close();
		}

		[Fact]
		public void SelectionVideEnregistreUneListeVide()
		{
			MenuPrincipal f = new MenuPrincipal();
			f.Show();
			Ecrans.Piloter(() => Ecrans.Element(f, "&Paramétrage", "Saisie &Non STC").PerformClick(), delegate (Form fListe)
			{
				Ecrans.Cliquer(fListe.Controls["labDeselect"]);
				Ecrans.Cliquer(fListe.Controls["labSelect"]);
				Assert.Equal(14, Liste(fListe).CheckedItems.Count);
				// Select-all ticks 14 entries, then an empty Choisir clears them and validates.
				Choisir()(fListe);
			});

			Assert.True(f.Enabled);
			f.Close();
			// Non STC is saved empty while STC holds all 14 codes.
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
