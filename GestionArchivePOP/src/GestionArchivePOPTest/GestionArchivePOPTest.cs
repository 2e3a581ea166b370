/*
 * Exercises ePOPArchive through csUnit assertions, using one shared instance to build, check, read
 * back and re-export zip archives under a fixed test folder. The tests depend on each other:
 * testRecupereInfosArchive and testgenereFichierExportPOP read TestConstruction.zip, which only
 * testConstruitArchive writes, so that test must run first.
 */
using System;
using GestionArchivePop;
using csUnit;

namespace GestionArchivePOPTest
{
	public class GestionArchivePOPTest
	{
		/// <summary>
		/// Created once in the constructor; its file list and fields carry over between calls
		/// unless razArchive resets them.
		/// </summary>
		public ePOPArchive O;
		private string sCheminFichiersTests = "C:\\Devel\\GestionArchivePOP\\Tests\\";
		
		public GestionArchivePOPTest()
		{
			//*** Init de la classe ePOPArchive
			O = new ePOPArchive();
		}
		
		public void testConstruitArchive()
		{
			//*** Rum
			O.ajoutFichier(sCheminFichiersTests + "10000000.rsa");
			O.ajoutFichier(sCheminFichiersTests + "10000000.ium");
			O.ajoutFichier(sCheminFichiersTests + "10000000.ano");
			
			O.Annee = "2006";
			O.ApplicationCible = "mat2a";
			O.ApplicationGeneratrice = "GENRSA 1.2.1";
			O.ArchiveFilePath = sCheminFichiersTests + "TestConstruction.zip";
			O.ChampPMSI = "mco";
			O.Statut = "dgf";
			O.SignaturePOP = "12123123123123123123";
			O.Finess = "000000001";
			O.NbPartiesArchive = "1";
			O.NumeroArchive = "0";
			O.Periode = "4";
			O.SignatureApplicationGeneratrice = "545644564654654564";
			O.TypeArchive = "ano-rsa-udm";
      O.ArchiveID = "123456789";
      O.DatafileName = "Data.zip";
			O.Commentaire = "Molécules onéreuses";
			
			Assert.Equals(true, O.construitArchive());
			Assert.Equals(true, O.verifieArchive(sCheminFichiersTests + "TestConstruction.zip"));
			
			//*** PSY
			O.razArchive();
			O.ajoutFichier(sCheminFichiersTests + "psy\\100000020.2006.4.ano");
			O.ajoutFichier(sCheminFichiersTests + "psy\\100000020.2006.4.ctls");
			O.ajoutFichier(sCheminFichiersTests + "psy\\100000020.2006.4.rpsa");
			O.ajoutFichier(sCheminFichiersTests + "psy\\ctlversion.sig");
			
			O.Annee = "2007";
			O.ApplicationCible = "mat2a";
			O.ApplicationGeneratrice = "Pivoine 1.0.0";
			O.ArchiveFilePath = sCheminFichiersTests + "psy\\Rimp.zip";
			O.ChampPMSI = "psy";
			O.Statut = "dgf";
			O.SignaturePOP = "12123123123123123123";
			O.Finess = "000000001";
			O.NbPartiesArchive = "1";
			O.NumeroArchive = "0";
			O.Periode = "12";
			O.SignatureApplicationGeneratrice = "545644564654654564";
			O.TypeArchive = "rimp";
      O.ArchiveID = "123456789";
      O.DatafileName = "Data.zip";
			O.Commentaire = "Molécules onéreuses";
			
			Assert.Equals(true, O.construitArchive());
			Assert.Equals(true, O.verifieArchive(sCheminFichiersTests + "psy\\Rimp.zip"));
			
			//*** Cas en erreur
			O.ajoutFichier(sCheminFichiersTests + "XXXXX.ano");
			Assert.Equals(false, O.construitArchive());
		}
		
		public void  testverifieArchive()
		{
			// Every archive except Archive_OK.zip must fail one of verifieArchive's checks: the
			// file exists, it has four entries, and both hashes match.
			Assert.Equals(false, O.verifieArchive(sCheminFichiersTests + "sdfsdffsd.zip"));
			Assert.Equals(false, O.verifieArchive(sCheminFichiersTests + "rum2.txt.zip"));
			Assert.Equals(false, O.verifieArchive(sCheminFichiersTests + "Archive_KO_DESC.zip"));
			Assert.Equals(false, O.verifieArchive(sCheminFichiersTests + "Archive_KO_DATA.zip"));
			Assert.Equals(true, O.verifieArchive(sCheminFichiersTests + "Archive_OK.zip"));
		}
		
		public void  testRecupereInfosArchive()
		{
			// Reading back the first archive must restore each field exactly as
			// testConstruitArchive set it, including the accented comment.
			Assert.Equals(true, O.recupereInfosArchive(sCheminFichiersTests + "TestConstruction.zip"), "ICI : " + O.ApplicationGeneratrice);
			Assert.Equals("2006", O.Annee);
			Assert.Equals("mat2a", O.ApplicationCible);
			Assert.Equals("GENRSA 1.2.1", O.ApplicationGeneratrice);
			Assert.Equals("mco", O.ChampPMSI);
			Assert.Equals("dgf", O.Statut);
			Assert.Equals("12123123123123123123", O.SignaturePOP);
			Assert.Equals("000000001", O.Finess);
			Assert.Equals("1", O.NbPartiesArchive);
			Assert.Equals("0", O.NumeroArchive);
			Assert.Equals("4", O.Periode);
			Assert.Equals("545644564654654564", O.SignatureApplicationGeneratrice);
			Assert.Equals("ano-rsa-udm", O.TypeArchive);
      Assert.Equals("123456789", O.ArchiveID);
      Assert.Equals("Data.zip", O.DatafileName);
			Assert.Equals("Molécules onéreuses", O.Commentaire);
		}
		
		public void testgenereFichierExportPOP()
		{
			// The method appends .pop.zip itself, so the output here is
			// TestConstruction.zip.pop.zip.pop.zip. The first call forces a single output; the
			// second lets the basket size decide.
			O.genereFichierePMSI(sCheminFichiersTests + "TestConstruction.zip", sCheminFichiersTests + "TestConstruction.zip.pop.zip", "123456799", true, "");
			O.genereFichierePMSI(sCheminFichiersTests + "TestConstruction.zip", sCheminFichiersTests + "TestConstruction.zip.pop.zip", "987654321", false, "");
		}
	}
}
