/*
 * Drives the export window FrmListExportFichier against the database in the test output folder.
 * The constructor recreates that database, loads the reference tables and seeds three cnx records:
 * C and K for period 03, and CS for period 02. Exporter ticks only the cnx type, points the form
 * at a fresh folder and clicks a given button, with Ecrans.Piloter answering No to yes/no
 * questions and collecting the messages shown. The tests check the archive, its saved copy, the
 * remembered folder, the fixed-width text file, the report of unauthorised codes and the hand-off
 * to an external program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP;
using GestionArchivePop;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Export liste fichier (FrmListExportFichier) : archive e-POP, fichier texte, contrôles des
	/// codes, panier e-POP
	/// </summary>
	public class ExportTests : IDisposable
	{
		private readonly string _Dossier = Path.Combine(Path.GetTempPath(), "export_" + Guid.NewGuid().ToString("N"));

		public ExportTests()
		{
			BaseLivree.Reinitialiser();
			BaseLivree.ChargerReferences();
			Directory.CreateDirectory(_Dossier);
			// The sauvegarde folder is removed first because one test expects exactly one saved
			// archive in it.
			if (Directory.Exists(BaseLivree.Dossier + "/sauvegarde"))
				Directory.Delete(BaseLivree.Dossier + "/sauvegarde", true);
			string[] tChamps = { "FINESS", "TYPFIC", "ANNEE", "PERIODE", "CODEPREST", "NBLIB", "NBHORSLIB" };
			DatabaseProcessor oBD = new DatabaseProcessor();
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000001", "cnx", "2026", "03", "C", "12", "345" });
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000001", "cnx", "2026", "03", "K", "1", "0" });
			oBD.InsertEnrInBDD(BaseLivree.ConnectionString, "cnx", tChamps, new[] { "310000001", "cnx", "2026", "02", "CS", "5", "5" });
		}

		public void Dispose()
		{
			Directory.Delete(_Dossier, true);
		}

		/// <summary>
		/// Export du type cnx seul par le bouton donné
		/// </summary>
		private List<string> Exporter(string sBouton)
		{
			FrmListExportFichier f = new FrmListExportFichier();
			f.Show();
			try
			{
				Ecrans.Ctrl<TextBox>(f, "quateviaTextboxDossier").Text = _Dossier;
				Ecrans.Cliquer(Ecrans.Ctrl<Label>(f, "labDeselect"));
				CheckedListBox chklstFic = Ecrans.Ctrl<CheckedListBox>(f, "chklstFic");
				// labDeselect clears every box first, so only the cnx entry is exported.
				chklstFic.SetItemChecked(chklstFic.Items.IndexOf("cnx - Actes externes hors urgences NGAP"), true);
				// Yes/no questions are answered No; the finally block closes the form even if the
				// click throws.
				return Ecrans.Piloter(() => Ecrans.Ctrl<Button>(f, sBouton).PerformClick(), DialogResult.No);
			}
			finally
			{
				f.Close();
			}
		}

		[Fact]
		public void ArchiveExporteeVerifieeAvecUneLigneParEnregistrement()
		{
			Exporter("quateviaButtonValider");

			// The name is FINESS.ANNEE.PERIODE.type; the period 02 record is left out, hence two
			// lines in the exported file.
			string sZip = Path.Combine(_Dossier, "310000001.2026.03.cnx-ngap.zip");
			Assert.True(new ePOPArchive().verifieArchive(sZip));
			ePOPArchive lu = new ePOPArchive();
			lu.recupereInfosArchive(sZip);
			Assert.Equal(new[] { "310000001", "2026", "03", "cnx-ngap", "Actes externes hors urgences NGAP" }, new[] { lu.Finess, lu.Annee, lu.Periode, lu.TypeArchive, lu.Commentaire });
			// data.zip contient data2.zip, qui contient le fichier exporté
			using (ZipArchive zip = ZipFile.OpenRead(sZip))
			using (ZipArchive data = new ZipArchive(zip.GetEntry("data.zip").Open()))
			using (ZipArchive data2 = new ZipArchive(data.GetEntry("data2.zip").Open()))
			using (StreamReader sr = new StreamReader(data2.GetEntry("310000001.2026.03.cnx-ngap").Open()))
				Assert.Equal(2, sr.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
			Assert.Single(Directory.GetFiles(BaseLivree.Dossier + "/sauvegarde", "310000001.2026.03.cnx-ngap_*.zip"));
			// The chosen folder is remembered under export/repfic in fichsup.ini of the current
			// directory.
			Assert.Equal(_Dossier, new ePOP.IniFile(@".\fichsup.ini").IniReadValue("export", "repfic"));
		}

		[Fact]
		public void AnneeHorsDeLaListeLaisseLesFichiersAChoisir()
		{
			// With year 2027 stored, the form falls back to STC with all 14 types listed.
			new DatabaseProcessor().CopieDataToBDD(BaseLivree.Dossier, "Annee", "2027");
			FrmListExportFichier f = new FrmListExportFichier();
			f.Show();

			Assert.True(Ecrans.Ctrl<RadioButton>(f, "radioButtonSTC").Checked);
			Assert.Equal(14, Ecrans.Ctrl<CheckedListBox>(f, "chklstFic").Items.Count);
			f.Close();
		}

		[Fact]
		public void ExportTexteAuxLargeursDuFormatEtCodeNonAutoriseSignale()
		{
			Exporter("quateviaButtonExportTxt");

			string[] tLignes = File.ReadAllLines(Path.Combine(_Dossier, "310000001.2026.03.cnx-ngap.txt"));
			// The first byte is 3, the start of the FINESS, so no byte-order mark precedes the
			// text.
			Assert.Equal((byte)'3', File.ReadAllBytes(Path.Combine(_Dossier, "310000001.2026.03.cnx-ngap.txt"))[0]);
			// Each line is FINESS + cnx + 2026 + 03, the code padded right to 9 and both counts
			// padded left to 10; lines are sorted because their order is not fixed.
			Assert.Equal(new[] { "310000001cnx202603" + "C".PadRight(9) + "12".PadLeft(10) + "345".PadLeft(10), "310000001cnx202603" + "K".PadRight(9) + "1".PadLeft(10) + "0".PadLeft(10) }, tLignes.OrderBy(s => s));
			string sRapport = File.ReadAllText(BaseLivree.Dossier + "/log/fichsup.log");
			// K is still exported but listed in the log as not authorised for period 03.
			Assert.Contains("Les codes suivants ne sont pas autorisés pour la période (03)", sRapport);
			Assert.Contains("310000001;cnx;2026;03;K;1;0", sRapport);
		}

		[Fact]
		public void PanierEPOPTransmisAuProgrammeEPOP()
		{
			// PathEpop is stored with a trailing backslash, and the program's old log is deleted
			// so only this run's line is read.
			string sEpop = Path.GetFullPath(BaseLivree.Dossier + "/../../../../../stubs/e-POP/bin/Debug/net48");
			File.Delete(sEpop + "/e-POP.log");
			new DatabaseProcessor().CopieDataToBDD(BaseLivree.Dossier, "PathEpop", sEpop + "\\");

			Exporter("quateviaButtonPOP");

			string sZip = _Dossier + "\\310000001.2026.03.cnx-ngap.zip";
			// The archive path is passed to the program through epop.ini under export/nomfic.
			Assert.Equal(sZip, new ePOP.IniFile(sEpop + @"\epop.ini").IniReadValue("export", "nomfic"));
			// le programme crée son journal avant d'y écrire : attendre une ligne
			for (int i = 0; i < 100 && !(File.Exists(sEpop + "/e-POP.log") && File.ReadAllText(sEpop + "/e-POP.log").EndsWith("\n")); i++)
				Thread.Sleep(100);
			// After at most 100 waits of 100 ms, the last log line must end with a space and the
			// archive path.
			Assert.EndsWith(" " + sZip, File.ReadAllText(sEpop + "/e-POP.log").Trim());
		}
	}
}
