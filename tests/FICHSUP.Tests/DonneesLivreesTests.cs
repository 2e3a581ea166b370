/*
 * Runs against a full copy of the delivered sys tree and fichsup.cfg. RefFichSup loads the
 * reference tables into the database, which are then queried back, and CMetier.InfoCfg lists the
 * configured files with their recorded signature, compared with ControlIntegrite.CalculVersion.
 */
using System.Data;
using System.IO;
using FICHSUP_T2A7.metier;
using QUATEVIA.API.FICHSUP;
using QUATEVIA.API.PP.UTILS.BD;
using UtilPOP;
using Xunit;

namespace FICHSUP.Tests
{
	/// <summary>
	/// Données livrées : tables de référence chargées par RefFichSup, contrôle d'intégrité de fichsup.cfg
	/// </summary>
	public class DonneesLivreesTests : System.IDisposable
	{
		private readonly DossierAppli _App = new DossierAppli();

		public void Dispose()
		{
			_App.Dispose();
		}

		[Fact]
		public void ReferencesChargeesLisiblesParLeControleDAutorisation()
		{
			RefFichSup oRef = new RefFichSup();
			oRef.ConnectionString = _App.ConnectionString;
			oRef.ReferencesDir = _App.Chemin + @"\sys\ref";
			Assert.True(oRef.LoadRefs());
			// A second load must also succeed with the tables already present.
			Assert.True(oRef.LoadRefs());

			AccesBD oBD = new AccesBD(_App.ConnectionString);
			DataTable dt = oBD.doREQ_SEL_DT("select code from ref_ngap r where r.M3=0", "Tmp");
			Assert.Equal(new object[] { "K" }, new object[] { dt.Rows[0][0] });
			Assert.Equal(1, dt.Rows.Count);
			// The underscore is escaped because it is a LIKE wildcard; 8 tables must start with
			// ref_.
			Assert.Equal(8, oBD.doREQ_SEL_DT("select name from sqlite_master where name like 'ref\\_%' escape '\\'", "t").Rows.Count);
			Assert.False(File.Exists(_App.Chemin + "/sys/ref/schema.ini"));
		}

		[Fact]
		public void ConfigurationLivreePasseLeControleDIntegrite()
		{
			string sVersion, sSignature;
			string[] tFichiers = new CMetier().InfoCfg(_App.Chemin, out sVersion, out sSignature, _App.Chemin + @"\fichsup.cfg");

			Assert.All(tFichiers, f => Assert.True(File.Exists(f), f));
			Assert.Equal(sSignature, ControlIntegrite.CalculVersion(tFichiers));

			// Appending one line to the fourth listed file must change the computed signature.
			File.AppendAllText(tFichiers[3], "13;Treizième mois;P\n");
			Assert.NotEqual(sSignature, ControlIntegrite.CalculVersion(tFichiers));
		}
	}
}
