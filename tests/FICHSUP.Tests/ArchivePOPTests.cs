/*
 * Exercises the archive library end to end on files written into a per-test temporary folder.
 * ePOPArchive builds an archive from a filled basket, verifieArchive checks it,
 * recupereInfosArchive reads the description back, and genereFichierePMSI wraps an archive into
 * one or more .pop.zip parts. Each test makes its own inputs through Fichier and Panier, and the
 * folder is created by the constructor and deleted recursively by Dispose.
 * ControlIntegrite.CalculVersion and the CFichierZip zip and unzip calls are checked on their own.
 */
using System;
using System.IO;
using System.IO.Compression;
using FICHSUP.Fichiers;
using GestionArchivePop;
using UtilPOP;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Bibliothèque d'archives e-POP : construction, vérification, relecture, fichier e-PMSI, zip
	/// </summary>
	public class ArchivePOPTests : IDisposable
	{
		/// <summary>
		/// A new GUID per instance keeps folders apart, since xUnit builds one instance per test.
		/// </summary>
		private readonly string _Dossier = Path.Combine(Path.GetTempPath(), "pop_" + Guid.NewGuid().ToString("N"));

		public ArchivePOPTests()
		{
			Directory.CreateDirectory(_Dossier);
		}

		public void Dispose()
		{
			Directory.Delete(_Dossier, true);
		}

		private string Fichier(string sNom, string sContenu)
		{
			string sChemin = Path.Combine(_Dossier, sNom);
			File.WriteAllText(sChemin, sContenu);
			return sChemin;
		}

		/// <summary>
		/// Adds the files first, then sets the description fields and the target path; calling
		/// construitArchive is left to the caller.
		/// </summary>
		private ePOPArchive Panier(string sZip, params string[] tFichiers)
		{
			ePOPArchive panier = new ePOPArchive();
			foreach (string sFichier in tFichiers)
				panier.ajoutFichier(sFichier);
			panier.Finess = "310000001";
			panier.Annee = "2026";
			panier.Periode = "03";
			panier.TypeArchive = "atu";
			panier.Commentaire = "Activité urgences";
			panier.ArchiveFilePath = sZip;
			return panier;
		}

		[Fact]
		public void ArchiveConstruiteVerifieeEtRelue()
		{
			string sZip = Path.Combine(_Dossier, "panier.zip");
			Assert.True(Panier(sZip, Fichier("a.txt", "ligne A"), Fichier("b.txt", "ligne B")).construitArchive());

			ePOPArchive lu = new ePOPArchive();
			Assert.True(lu.verifieArchive(sZip));
			Assert.True(lu.recupereInfosArchive(sZip));
			Assert.Equal(new[] { "310000001", "2026", "03", "atu", "Activité urgences" }, new[] { lu.Finess, lu.Annee, lu.Periode, lu.TypeArchive, lu.Commentaire });

			// données modifiées : l'empreinte data.mnf ne correspond plus
			using (ZipArchive zip = ZipFile.Open(sZip, ZipArchiveMode.Update))
			{
				// The old entry is deleted before the new one is created, so the archive keeps a
				// single data.zip entry.
				zip.GetEntry("data.zip").Delete();
				zip.CreateEntryFromFile(Fichier("autre.zip", "données falsifiées"), "data.zip");
			}
			Assert.False(lu.verifieArchive(sZip));
			Assert.False(lu.verifieArchive(Path.Combine(_Dossier, "absent.zip")));
			// Construction with a missing source file is expected to fail.
			Assert.False(Panier(sZip, Path.Combine(_Dossier, "absent.txt")).construitArchive());
		}

		[Fact]
		public void FichierEPMSIEcritEnUneOuPlusieursParties()
		{
			string sPetit = Path.Combine(_Dossier, "petit.zip");
			Panier(sPetit, Fichier("a.txt", "ligne A")).construitArchive();
			// A small data file gives one part, named from the second argument plus .pop.zip, read
			// back as 1 part, number 0, data file Data.zip.
			Assert.True(new ePOPArchive().genereFichierePMSI(sPetit, Path.Combine(_Dossier, "petit"), "SIG", false, _Dossier + "/"));
			Assert.True(new ePOPArchive().verifieArchive(Path.Combine(_Dossier, "petit.pop.zip")));
			ePOPArchive petit = new ePOPArchive();
			petit.recupereInfosArchive(Path.Combine(_Dossier, "petit.pop.zip"));
			Assert.Equal(new[] { "1", "0", "SIG", "Data.zip" }, new[] { petit.NbPartiesArchive, petit.NumeroArchive, petit.SignaturePOP, petit.DatafileName });

			// au-delà de 5120000 octets le fichier de données est découpé en parties
			byte[] tAlea = new byte[6000000];
			// Seed 1 makes the bytes repeatable, and random bytes barely compress, so data stays
			// above 5120000 bytes and gives 2 parts, the first numbered 1 with data file
			// data.zip.001.
			new Random(1).NextBytes(tAlea);
			string sGros = Path.Combine(_Dossier, "gros.bin");
			File.WriteAllBytes(sGros, tAlea);
			string sGrosZip = Path.Combine(_Dossier, "gros.zip");
			Panier(sGrosZip, sGros).construitArchive();
			Assert.True(new ePOPArchive().genereFichierePMSI(sGrosZip, Path.Combine(_Dossier, "gros"), "SIG", false, _Dossier + "/"));
			ePOPArchive partie = new ePOPArchive();
			Assert.True(partie.recupereInfosArchive(Path.Combine(_Dossier, "gros.1.pop.zip")));
			Assert.Equal(new[] { "2", "1", "SIG", "data.zip.001" }, new[] { partie.NbPartiesArchive, partie.NumeroArchive, partie.SignaturePOP, partie.DatafileName });
			// The test expects no gros.2.pop.zip file in the folder.
			Assert.False(File.Exists(Path.Combine(_Dossier, "gros.2.pop.zip")));
		}

		[Fact]
		public void FichierEPMSIRefuseSansDescriptionValide()
		{
			// panier sans description
			string sSansDesc = Path.Combine(_Dossier, "sansdesc.zip");
			Assert.True(new CFichierZip().ZipFolder(new[] { Fichier("a.txt", "ligne A") }, sSansDesc));
			// A plain zip from CFichierZip carries no description, so it must be refused.
			Assert.False(new ePOPArchive().genereFichierePMSI(sSansDesc, Path.Combine(_Dossier, "sansdesc"), "SIG", false, _Dossier + "/"));

			// description impossible à écrire avec cette signature
			string sPetit = Path.Combine(_Dossier, "petit.zip");
			Panier(sPetit, Fichier("a.txt", "ligne A")).construitArchive();
			// The same valid basket is refused when the signature contains ]]>.
			Assert.False(new ePOPArchive().genereFichierePMSI(sPetit, Path.Combine(_Dossier, "petit"), "SIG]]>", false, _Dossier + "/"));
		}

		[Fact]
		public void SignatureSuitLeContenuDesFichiers()
		{
			string sA = Fichier("a.txt", "A"), sB = Fichier("b.txt", "B");
			string sSignature = ControlIntegrite.CalculVersion(new[] { sA, sB });
			// A path to a missing file is skipped, so inserting it between the two files leaves
			// the signature unchanged.
			Assert.Equal(sSignature, ControlIntegrite.CalculVersion(new[] { sA, Path.Combine(_Dossier, "absent.dll"), sB }));
			Fichier("b.txt", "B modifié");
			Assert.NotEqual(sSignature, ControlIntegrite.CalculVersion(new[] { sA, sB }));
		}

		[Fact]
		public void ZipPuisDezipRestitueLesFichiers()
		{
			CFichierZip oZip = new CFichierZip();
			string sZip = Path.Combine(_Dossier, "f.zip");
			Assert.True(oZip.ZipFolder(new[] { Fichier("a.txt", "A"), Fichier("b.txt", "B") }, sZip));
			Assert.False(oZip.ZipFolder(new[] { Path.Combine(_Dossier, "absent.txt") }, sZip));

			string sSortie = Path.Combine(_Dossier, "sortie");
			// Unzipping into a folder that does not exist fails; the same call succeeds once the
			// folder is created.
			Assert.False(oZip.UnZipToFolder(sZip, sSortie));
			Directory.CreateDirectory(sSortie);
			Assert.True(oZip.UnZipToFolder(sZip, sSortie));
			Assert.Equal("B", File.ReadAllText(Path.Combine(sSortie, "b.txt")));
		}
	}
}
