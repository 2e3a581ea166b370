/*
 * Checks CFichierText's Exist and ExistFolder against files in a fixed test directory; SetUp
 * creates the instance the test methods use, so it must run before them, and TearDown drops it.
 */
using csUnit;
using FICHSUP.Fichiers;

namespace FICHSUP.Test
{
	[Ignore("pas testé")]
	[TestFixture]
	public class CFichierTextTest
	{

		private static string DossierTest ="E:\\Visual Studio Projects\\LEDDA2\\bin\\testU\\";
		private CFichierText oFicTxt;

		public void SetUp() 
		{
			oFicTxt = new CFichierText();
		}

		public void TearDown()
		{
			oFicTxt = null;
		}

		public void testExist()
		{
			string sFic = DossierTest +"000000001.2006.1.rss.txt";
			Assert.True(oFicTxt.Exist(sFic));
			sFic = null;
			// Exist must answer false for a null path and for a drive root, which is a folder
			// rather than a file.
			Assert.False(oFicTxt.Exist(sFic));
			sFic = "E:\\";
			Assert.False(oFicTxt.Exist(sFic));
		}


		public void testExistFolder()
		{
			string sFic = DossierTest;
			Assert.True(oFicTxt.ExistFolder(sFic));
			sFic = null;
			Assert.False(oFicTxt.ExistFolder(sFic));
			sFic = "E:\\blabla";
			Assert.False(oFicTxt.ExistFolder(sFic));
			sFic = DossierTest +"000000001.2006.1.rss.txt";
			Assert.False(oFicTxt.ExistFolder(sFic));
		}

		public void testOuvrir()
		{
			oFicTxt.Ouvrir();
		}
	}
}
