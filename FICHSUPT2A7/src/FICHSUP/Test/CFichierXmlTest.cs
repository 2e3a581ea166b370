/*
 * Tests how CFichierXml reads an XML file, given as a name relative to a directory, and how it
 * tells whether a reader holds XML. SetUpMethod gives each test a fresh CFichierXml, but the Lire
 * tests build their own local instances from FichierTest and DossierTest. Each exception test
 * expects one exception type, so the first Lire call that throws ends the method and the
 * statements after it do not run.
 */
using System;
using csUnit;

using System.IO;
using System.Xml;
using FICHSUP.Fichiers;

namespace FICHSUP.Test
{
	[TestFixture]
	public class CFichierXmlTest
	{
		private static string DossierTest ="E:\\Visual Studio Projects\\LEDDA2\\bin\\testU\\";
		/// <summary>
		/// Relative to DossierTest; CFichierXml keeps the name and the directory apart, as Nom and
		/// Rep show in testLire.
		/// </summary>
		private static string FichierTest = "fic_origin\\fe.xml";

		private CFichierXml oFicXml;

		[SetUp]
		public void SetUpMethod()
		{
			oFicXml = new CFichierXml();
		}

		[TearDown]
		public void CleanupMethod() 
		{
			oFicXml = null;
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
		public void testLire()
		{
			string sFic = FichierTest;

			string sRep = DossierTest;

			CFichierXml oFicXml = new CFichierXml( sFic, sRep );

			Assert.Equals( "fic_origin\\fe.xml", oFicXml.Nom );
			Assert.Equals( "E:\\Visual Studio Projects\\LEDDA2\\bin\\testU\\", oFicXml.Rep);

			object Result = oFicXml.Lire( );
			Assert.NotNull(Result);

		}

		[Test]
		[ExpectedException(typeof(System.IO.DirectoryNotFoundException))]
		public void testLireIODirExc()
		{
			string sFic = FichierTest;

			string sRep = DossierTest;
			CFichierXml oFicXml = new CFichierXml( sFic, sRep );
			
			// The test passes only if a Lire call throws DirectoryNotFoundException; the
			// Assert.Null lines are reached only when Lire returns without throwing.
			sRep = null;
			oFicXml = new CFichierXml( sFic, sRep );
			object Result = oFicXml.Lire();
			Assert.Null(Result);
			
			sRep = "chemin incorrect\\";
			oFicXml = new CFichierXml( sFic, sRep );
			Result = oFicXml.Lire();
			Assert.Null( Result );
		}


		[Test]
		[ExpectedException(typeof(System.IO.FileNotFoundException))]

		public void testLireIOFileExc()
		{
			string sFic = FichierTest;

			string sRep = DossierTest;
			CFichierXml oFicXml = new CFichierXml( sFic, sRep );
			
			// As above, but here a null or unknown file name must make Lire throw
			// FileNotFoundException.
			sFic = null;
			oFicXml = new CFichierXml( sFic, sRep );
			object Result = oFicXml.Lire();
			Assert.Null(Result);
			
			sFic = "fichier inexistant";
			oFicXml = new CFichierXml( sFic, sRep );
			Result = oFicXml.Lire();
			Assert.Null( Result );
		}

		[Test]
		[ExpectedException( typeof(System.Xml.XmlException) )]
		public void testLireXmlExc()
		{
			string sFic = FichierTest;

			string sRep = DossierTest;
			CFichierXml oFicXml = new CFichierXml( sFic, sRep );
			
			// A text file should make Lire throw XmlException, which ends the test before the
			// Assert runs.
			sFic = "fic_Origin\\000000001.2006.1.rss.txt";
			oFicXml = new CFichierXml( sFic, sRep );
			object Result = oFicXml.Lire();
			Assert.Null(Result);
			//-- On reprend le correct pour positionner correctement le fichier courant car le test a throw une exception
			sFic = FichierTest;
		}

		[Test]
		public void testFicIsXml()
		{
			string Fic;
			Fic = DossierTest + "fic_Origin\\fe.xml";
			XmlTextReader oXmlText = new XmlTextReader( Fic );


			Assert.True( oFicXml.FicIsXml( oXmlText ) );
			oXmlText = null;
			Assert.False (oFicXml.FicIsXml( oXmlText ) );
			Fic = DossierTest + "fic_Origin\\000000001.2006.1.rss.txt";
			// FicIsXml also takes a StreamReader; for the text file it must answer false.
			StreamReader om = new StreamReader( Fic );
			Assert.False (oFicXml.FicIsXml( om ) );
			om.Close();
			}

		[Test]
		public void test()
		{

		}

	}
}
