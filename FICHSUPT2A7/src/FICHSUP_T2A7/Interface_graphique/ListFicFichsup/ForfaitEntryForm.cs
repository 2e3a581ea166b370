/*
 * A modal WinForms dialog to create, edit or delete one record holding three flat-rate counts
 * (SE1, SE2, SE3) in the table named by the selected file row. The constructor loads the file's
 * XML field format and the FINESS, year and period settings, then fills the text boxes from the
 * database for update or delete mode. On OK, the entry is checked against the format, passed to
 * TestUnicite, and then inserted, updated or deleted according to the mode given to the
 * constructor. DialogResult becomes OK only when that processing completes, so the caller can tell
 * a saved change from a cancel or an error.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using static FICHSUP_T2A7.Interface_graphique.ISaisie;
using FICHSUP_T2A7.metier;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	public class ForfaitEntryForm : System.Windows.Forms.Form
	{
	
		
		#region formulaire
		 private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.TextBox txtSE1;
		private System.Windows.Forms.TextBox txtSE3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtSE2;
		private System.Windows.Forms.Label label3;
		#endregion

		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Label, table name and file type, taken from the list row passed to the constructor.
		/// </summary>
		string _LibelleFic;
		string _TypeFic;
		string _NomFic;
		/// <summary>
		/// Chosen by the caller and fixed for the form's life; it selects both the initial filling
		/// and the OK action.
		/// </summary>
		eRetourTrt _TypeTrt;
		string _NumEnr;
		int _LigCur;
		string _PathApp;
		FICHSUP.metier.CFonctions oFct = new FICHSUP.metier.CFonctions();
		FICHSUP.BDD.DatabaseProcessor oTrt;
		metier.CMetier oMet;
		FICHSUP.Format.FormatHandler oFmt ;

		/// <summary>
		/// Column positions in the caller's row: 0 is the label, 1 the table name and 3 the file
		/// type.
		/// </summary>
		int iFiltLib = 0;
		int iFiltExt = 1;
		int iFiltTyp = 3;
		/// <summary>
		/// Field layout read from the "champ" table of the file type's XML; btnOK_Click takes the
		/// field names from it.
		/// </summary>
		System.Data.DataTable _dtFormat;

		string _Finess;
		string _Periode;
		/// <summary>
		/// Key column used to locate the record on update and delete.
		/// </summary>
		string _NomKey;
		string _Annee;
		private System.Windows.Forms.Button btnHelpSe1;
		private System.Windows.Forms.Button btnHelpSe2;
		private System.Windows.Forms.Button btnHelpSe3;
		#region constructor/Dispose
		/// <summary>
		/// _NumEnr is the key of the current record and is only read from the database in update
		/// and delete modes; for a new record the boxes stay empty.
		/// </summary>
		public ForfaitEntryForm(string sPathApp, System.Data.DataRow dr, string sNumEnr, int iLigCur, eRetourTrt eTypeTrt)
		{
			InitializeComponent();
			oMet = new metier.CMetier();
			oTrt = new FICHSUP.BDD.DatabaseProcessor();
			oFmt = new FICHSUP.Format.FormatHandler();

			iFiltLib = 0;
			iFiltExt = 1;
			iFiltTyp = 3;
			this._LibelleFic = dr.ItemArray[iFiltLib].ToString();
			this._NomFic= dr.ItemArray[iFiltExt].ToString();
			this._TypeFic= dr.ItemArray[iFiltTyp].ToString();

			_TypeTrt = eTypeTrt;
			_NumEnr = sNumEnr;
			_LigCur = iLigCur;
			_PathApp = sPathApp;
			_NomKey = "NOBS";
			this.Text = "Saisie : " + this._LibelleFic;
			// The database path is the application path followed by the "bd" app setting, opened
			// through the Jet OLE DB provider.
			string sPathBD = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string sCnx= "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sPathBD;
			// The app setting keyed by the file type gives the relative path of that type's format
			// XML.
			string sPathXML = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];
			string sTableauXML = "champ";

			_dtFormat = oFmt.ReadXmlToDatatable(sPathXML,sTableauXML);

			// Without a format the form cannot validate or save, so construction fails instead of
			// opening a dialog that cannot work.
			if (_dtFormat == null)
			{
				throw new NullReferenceException("impossible de récupérer le format du fichier " + sTableauXML);
			}

			// These three values fill the record's first fields, the fixed-width prefix and the
			// WHERE clause.
			_Finess = oTrt.RechBDDParamByNom(_PathApp,"FINESS");
			_Periode = oTrt.RechBDDParamByNom(_PathApp,"Periode");
			_Annee = oTrt.RechBDDParamByNom(_PathApp,"Annee");

			//Traitements suivant le type de fonction éxécuté pour le form (parametre du constructeur)
			//si suppression => remplir les zone texte avec les value de l'enr courant + bouton OK = supprimer
			if (eTypeTrt == eRetourTrt.Suppression)
			{
				// In delete mode the boxes show the record about to be removed.
				btnOK.Text = "Supprimer";
				//rech de la ligne sélectionnée en BDD pour pouvoir récupérer les infos
				System.Data.DataRow r = oTrt.ChgtMAJ(sCnx,_NomFic, _NumEnr);

				//remplissage des zones textes
				RemplirTextBoxes(r);
			}
			//sinon creation ou MAJ => remplir textbox value par défaut ou valeur enr courant
			else
			{
				btnOK.Text = "Enregistrer";
				//remplissage des zoneTexte si on fait une MAJ (pour une création elles restent vides
				if (eTypeTrt == eRetourTrt.MiseAJour)
				{
					// Update mode loads the existing values so the user edits rather than retypes
					// them.
					System.Data.DataRow r = oTrt.ChgtMAJ(sCnx,_NomFic, _NumEnr);
					RemplirTextBoxes(r);
				}
			}
		}
		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
	
		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ForfaitEntryForm));
			this.txtSE1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.txtSE3 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtSE2 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnHelpSe1 = new System.Windows.Forms.Button();
			this.btnHelpSe2 = new System.Windows.Forms.Button();
			this.btnHelpSe3 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtSE1
			// 
			this.txtSE1.Location = new System.Drawing.Point(136, 32);
			this.txtSE1.MaxLength = 6;
			this.txtSE1.Name = "txtSE1";
			this.txtSE1.Size = new System.Drawing.Size(176, 20);
			this.txtSE1.TabIndex = 0;
			this.txtSE1.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 27);
			this.label2.TabIndex = 3;
			this.label2.Text = "Nombre de forfaits SE1";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(16, 168);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 29);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(272, 168);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
			this.btnAnnuler.TabIndex = 2;
			this.btnAnnuler.Text = "Annuler";
			// 
			// txtSE3
			// 
			this.txtSE3.Location = new System.Drawing.Point(136, 112);
			this.txtSE3.MaxLength = 6;
			this.txtSE3.Name = "txtSE3";
			this.txtSE3.Size = new System.Drawing.Size(176, 20);
			this.txtSE3.TabIndex = 4;
			this.txtSE3.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 112);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 27);
			this.label1.TabIndex = 5;
			this.label1.Text = "Nombre de forfaits SE3";
			// 
			// txtSE2
			// 
			this.txtSE2.Location = new System.Drawing.Point(136, 72);
			this.txtSE2.MaxLength = 6;
			this.txtSE2.Name = "txtSE2";
			this.txtSE2.Size = new System.Drawing.Size(176, 20);
			this.txtSE2.TabIndex = 6;
			this.txtSE2.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 27);
			this.label3.TabIndex = 7;
			this.label3.Text = "Nombre de forfaits SE2";
			// 
			// btnHelpSe1
			// 
			this.btnHelpSe1.Image = ((System.Drawing.Image)(resources.GetObject("btnHelpSe1.Image")));
			this.btnHelpSe1.Location = new System.Drawing.Point(320, 32);
			this.btnHelpSe1.Name = "btnHelpSe1";
			this.btnHelpSe1.Size = new System.Drawing.Size(32, 23);
			this.btnHelpSe1.TabIndex = 8;
			this.btnHelpSe1.Click += new System.EventHandler(this.btnHelpSe1_Click);
			// 
			// btnHelpSe2
			// 
			this.btnHelpSe2.Image = ((System.Drawing.Image)(resources.GetObject("btnHelpSe2.Image")));
			this.btnHelpSe2.Location = new System.Drawing.Point(320, 72);
			this.btnHelpSe2.Name = "btnHelpSe2";
			this.btnHelpSe2.Size = new System.Drawing.Size(32, 23);
			this.btnHelpSe2.TabIndex = 9;
			this.btnHelpSe2.Click += new System.EventHandler(this.btnHelpSe2_Click);
			// 
			// btnHelpSe3
			// 
			this.btnHelpSe3.BackColor = System.Drawing.Color.Lavender;
			this.btnHelpSe3.Image = ((System.Drawing.Image)(resources.GetObject("btnHelpSe3.Image")));
			this.btnHelpSe3.Location = new System.Drawing.Point(320, 112);
			this.btnHelpSe3.Name = "btnHelpSe3";
			this.btnHelpSe3.Size = new System.Drawing.Size(32, 23);
			this.btnHelpSe3.TabIndex = 10;
			this.btnHelpSe3.Click += new System.EventHandler(this.btnHelpSe3_Click);
			// 
			// ForfaitEntryForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(376, 208);
			this.Controls.Add(this.btnHelpSe3);
			this.Controls.Add(this.btnHelpSe2);
			this.Controls.Add(this.btnHelpSe1);
			this.Controls.Add(this.txtSE2);
			this.Controls.Add(this.txtSE3);
			this.Controls.Add(this.txtSE1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuler);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ForfaitEntryForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ForfaitEntryForm";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// fonction pour remplir les zone texte en fonction des infos en base
		/// </summary>
		public void RemplirTextBoxes(System.Data.DataRow r)
		{
			// A missing record only shows a message, and the boxes keep their current text.
			if (r == null)
			{
				MessageBox.Show("enregistrement invalide");
				return;
			}

			// Columns 5 to 7 of the stored record hold SE1, SE2 and SE3, in that order.
			this.txtSE1.Text = r.ItemArray[5].ToString();
			this.txtSE2.Text = r.ItemArray[6].ToString();
			this.txtSE3.Text = r.ItemArray[7].ToString();
		}

		/// <summary>
		/// Builds the fixed-width line that SaisieValide checks: FINESS padded right to 9, type to
		/// 3, year to 4, period to 2, then each count padded left to 6. For example, SE1 "12"
		/// becomes "    12", giving 36 characters when no value is longer than its width.
		/// </summary>
		private string Concat()
		{
			string sRetour = "";
			sRetour = sRetour + _Finess.PadRight(9) + _TypeFic.PadRight(3) + _Annee.PadRight(4) + _Periode.PadRight(2);
			sRetour = sRetour + this.txtSE1.Text.PadLeft(6);
			sRetour = sRetour + this.txtSE2.Text.PadLeft(6);
			sRetour = sRetour + this.txtSE3.Text.PadLeft(6);
			return sRetour;
		}

		/// <summary>
		/// Returns the seven values to insert or update, in the order FINESS, type, year, period,
		/// SE1, SE2, SE3. This order is the order the values are sent with TabNomChamp.
		/// </summary>
		private string[] RecupChamp()
		{
			int iColonnes =  7;
			string[] sRetour = new string[iColonnes];
			
			sRetour[0] = _Finess;
			sRetour[1] = _TypeFic;
			sRetour[2] = _Annee;
			sRetour[3] = _Periode;

			//on récupere les textbox
			sRetour[4] = this.txtSE1.Text;
			sRetour[5] = this.txtSE2.Text;
			sRetour[6] = this.txtSE3.Text;

			return sRetour;
		}
		#region events
		/// <summary>
		/// Uses the mode stored at construction, and leaves the form open on a cancelled delete or
		/// on any error.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			metier.CMetier oMet = new metier.CMetier();
			string _sTablePath = "Config";
			string sPathBD = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string sCnx= "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sPathBD;
			QUATEVIA.API.PP.UTILS.BD.AccesBD a = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sCnx);
			string sPathXML = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];
			string[] sVal = RecupChamp();
			string[] sIdTechnique = {"NoCode"}; 
			string[] sIdMetier = {"NoCode"}; 
			string sREQ;
			// Single quotes are doubled so the year and period can sit inside SQL string literals.
			string sAnneeSql = (_Annee ?? "").Replace("'", "''");
			string sPeriodeSql = (_Periode ?? "").Replace("'", "''");
			string sJOIN = " WHERE " + _NomFic + ".FINESS = Config.FINESS AND " + _NomFic + ".ANNEE = '" + sAnneeSql + "' AND " + _NomFic + ".PERIODE = '" + sPeriodeSql + "'";
			try
			{
				// With no record key and no selected row (-1), every row for this FINESS, year and
				// period is selected; otherwise the query is narrowed to NOBS.
				if (_NumEnr == "" && _LigCur == -1)
					sREQ = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config "+ sJOIN ;
				else
					sREQ = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + sJOIN + " AND " + _NomFic + ".NOBS = " + _NumEnr;
				
				System.Data.DataTable dt = a.doREQ_SEL_DT(sREQ, _NomFic);
				if (dt == null)
				{
					throw new NullReferenceException("Impossible de charger la table " + _NomFic);
				}
				
				//récupere les noms des champs csv dans une string[]
				string[] TabNomChamp = oTrt.RecupListNomChamps(_dtFormat, 6);

				switch (_TypeTrt)
				{
						#region nouveau
					case eRetourTrt.Nouveau:
						// New and update both validate the fixed-width line and call TestUnicite
						// before writing, so a failure in either step throws before the database
						// changes.
						oFmt.SaisieValide(_PathApp, sPathXML, Concat());
						oMet.TestUnicite(sCnx,sIdMetier,sIdTechnique,_NomFic,_sTablePath,sJOIN,_NumEnr);
						oTrt.InsertEnrInBDD(sCnx,_NomFic,TabNomChamp,sVal);
						break;
						#endregion

						#region modification
					case eRetourTrt.MiseAJour:
						oFmt.SaisieValide(_PathApp, sPathXML, Concat());
						oMet.TestUnicite(sCnx,sIdMetier,sIdTechnique,_NomFic,_sTablePath,sJOIN,_NumEnr);
						if (_NumEnr == "")
						{
							throw new InvalidCastException("Ligne selectionnée invalide.");
						}
						else
							oTrt.UpdateEnrInBDD(sCnx,_NomFic,TabNomChamp,sVal,_NomKey      ,_NumEnr        );
						//											table  tableau val NomKey  valeur Key 

						oTrt.UpdateEnrInBDD(sCnx,_NomFic,TabNomChamp,sVal,_NomKey,_NumEnr);

						break;
						#endregion
						#region suppression
					case eRetourTrt.Suppression:
						//demande de message
						if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",MessageBoxButtons.YesNo,MessageBoxIcon.Warning) == DialogResult.Yes)
						{
							// Deletion happens only after the user confirms with Yes.
							oTrt.DeleteEnrInBDD(sCnx,_NomFic,_NomKey,_NumEnr);
						}
						else
						{
							// Choosing No returns without setting DialogResult, so the dialog
							// stays open.
							return;
						}
						break;

						#endregion

					// Only Nouveau, MiseAJour and Suppression are handled; any other mode reaches
					// the catch and shows a message.
					default:
						throw new Exception("Erreur dans le choix des traitements");
				}
				// Setting DialogResult closes the modal form and tells the caller the change was
				// made.
				this.DialogResult = DialogResult.OK;
			}
			catch(Exception ex)
			{
				// The message shows the innermost exception's type and text, and DialogResult is
				// not set, so the user can correct the entry and retry.
				string sMsg = ex.GetBaseException().GetType() + " : Enregistrement annulé : " +Environment.NewLine+ex.GetBaseException().Message;
				MessageBox.Show(sMsg,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Each help button shows a fixed description of its flat rate, SE1, SE2 or SE3.
		/// </summary>
		private void btnHelpSe1_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("forfait SE1 dès lors qu'un acte d'endoscopie sans anesthésie générale ou locorégionale inscrit sur la liste 1 et nécessitant le recours à un secteur opératoire, est délivré au patient.");
		}

		private void btnHelpSe2_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("forfait SE2 facturé dès lors qu'un acte sans anesthésie générale ou locorégionale inscrit sur la liste 2 et nécessitant le recours à un secteur opératoire, est délivré au patient.");
		}

		private void btnHelpSe3_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("forfait SE3 facturé dès lors qu'un acte inscrit sur la liste 3 et nécessitant une mise en observation du patient dans un environnement hospitalier, est délivré au patient.");
		}
		#endregion
}
}
