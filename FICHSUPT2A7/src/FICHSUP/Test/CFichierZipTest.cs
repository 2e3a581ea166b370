using System;

using FICHSUP.Fichiers;
using csUnit;

namespace FICHSUP.Test
{
	[TestFixture]
	public class CFichierZipTest
	{
	
		private CFichierZip oFicZip;

		private static string DossierTest ="E:\\Visual Studio Projects\\LEDDA2\\bin\\testU\\";
		private const string cFicZip = "ficzip.zip";

		public CFichierZipTest()
		{
		
		}
		[SetUp]
		public void SetUpMethod()
		{
			oFicZip = new CFichierZip();
		}

		[TearDown]
		public void  CleanupMethod() 
		{
			oFicZip = null;
		}

		/// <summary>
		/// Deleting with EffaceSsDossier false throws if the folder is not empty, so tests pass
		/// true to clear leftovers.
		/// </summary>
		public void MockInitDossierTest( string sDossierTest , bool EffaceSsDossier )
		{
			//-- on supprime le dossier et son contenu
			if ( System.IO.Directory.Exists( sDossierTest ) )
			{
				System.IO.Directory.Delete( sDossierTest , EffaceSsDossier);
			}
			//-- on recrée un dossier vierge avec le nom du dossier à créer
			System.IO.Directory.CreateDirectory( sDossierTest ) ;
		}
		/// <summary>
		/// Removes the previous archive so ZipFolder always writes a fresh file.
		/// </summary>
		public void MockInitDossierTestZip( string sDossierTest)
		{
			//-- on supprime le fichier zippé
			if ( System.IO.File.Exists(sDossierTest + cFicZip ) )
			{
				System.IO.File.Delete( sDossierTest + cFicZip );
			}

		}
	
		public string[] MockRecupListFic( string sDossier)
		{
		
			string[] lst =	System.IO.Directory.GetFiles(sDossier);
		
			return lst;
		}
		

		[Test]
		public void testOuvrir()
		{
		}

		[Test]
		public void testFermer()
		{
		}

		[Test]
		public void testUnzipFolder()
		{
			string sFicZip ;
			string sDossier ;
			string sDossierOrigZip = DossierTest;
			string sMesFic			=  sDossierOrigZip + "fic_origin\\datim_t42006.zip";
			sDossier = sDossierOrigZip + "test\\";
		
			//-- cas normal avec un dézip dans un dossier en écriture
			sFicZip = sMesFic;
			// Unzipping into a fresh empty folder keeps files from an earlier run from affecting
			// the result.
			MockInitDossierTest( sDossier, true );
			Assert.True( oFicZip.UnZipToFolder(sFicZip, sDossier ) ) ;
		
			//-- cas avec un fichier zip non renseigné
			sDossier = sDossierOrigZip;
			sFicZip = null;
			Assert.False( oFicZip.UnZipToFolder( sFicZip, sDossier ) ) ;
		
			//-- Cas avec le fichier à dézipper de mauvais nom
			sFicZip = "chemin incorrect";
			Assert.False( oFicZip.UnZipToFolder( sFicZip, sDossier ) ) ;
			sFicZip = "chemin incorrect";
			Assert.False( oFicZip.UnZipToFolder( sFicZip, sDossier ) ) ;
		
			//-- Cas avec dossier mis à NULL
			sFicZip = sMesFic;
			sDossier = null;
			// Recreating the folder here does not feed the call, which receives a null
			// destination.
			MockInitDossierTest( sDossierOrigZip+"test\\" , true );
			Assert.False( oFicZip.UnZipToFolder(sFicZip, sDossier ) ) ;
			// A relative name that does not exist must also be refused.
			sDossier = "inex";
			Assert.False( oFicZip.UnZipToFolder(sFicZip, sDossier ) ) ;

			// This folder must be set read-only beforehand for the false result to hold.
			sDossier =  DossierTest + "WriteProtect\\";
			Assert.False( oFicZip.UnZipToFolder(sFicZip, sDossier ) ) ;

		}


		[Test]
		public void testZipFolder()
		
		{
			string sDossierOrigZip = DossierTest + "testZip\\";
			string sFicZip;
			string[] sLstFicOrigine;
			string sFicZipNew = DossierTest  + cFicZip;
		
			//-- cas normal 
			sFicZip = sFicZipNew;
			// Takes only top-level files; subfolders of testZip are not included in the archive.
			sLstFicOrigine =  MockRecupListFic( sDossierOrigZip );
			MockInitDossierTestZip(  DossierTest );
			Assert.True( oFicZip.ZipFolder( sLstFicOrigine, sFicZip ) ) ;

		
		
			//	'-- cas avec liste origine à NULL
			sFicZip = sFicZipNew;
			MockInitDossierTestZip(  DossierTest );
			sLstFicOrigine = null;
			Assert.False( oFicZip.ZipFolder( sLstFicOrigine, sFicZip ) ) ;

			//	'-- cas avec liste origine de chaines à null
			sLstFicOrigine = new String[2];
			sLstFicOrigine[0] = "chemin incorrect" ;
			sLstFicOrigine[1] = "";
			Assert.False( oFicZip.ZipFolder( sLstFicOrigine, sFicZip ) );
		
		
			//	'-- cas avec fic destination à NULL
			sFicZip = null;
			sLstFicOrigine = MockRecupListFic( sDossierOrigZip );
			Assert.False( oFicZip.ZipFolder( sLstFicOrigine, sFicZip ) );


			//	'-- cas avec fic destination à mauvais nom
			sFicZip = "W:\\inex";
			Assert.False(oFicZip.ZipFolder( sLstFicOrigine, sFicZip ) ) ;
		
			// Any extension is accepted for the archive name as long as the folder is writable.
			sFicZip = DossierTest  +"res.ext";
			Assert.True(oFicZip.ZipFolder (sLstFicOrigine, sFicZip)) ;

		}
	}
}
