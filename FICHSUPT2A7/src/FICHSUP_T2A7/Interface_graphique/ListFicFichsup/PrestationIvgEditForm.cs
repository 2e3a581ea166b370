/*
 * A modal Windows Forms dialog to create, edit or delete one record holding a prestation code,
 * picked from a reference list, and a total count. The constructor reads the file label, name and
 * type from a DataRow, loads the field format from an XML path found in app settings, and fills
 * the code combo from a reference table. For delete or update it also loads the existing record
 * into the controls. On OK, the handler validates a fixed-width line against the format, checks
 * the code is unique for the current FINESS, year and period, then inserts, updates or deletes the
 * record; only success sets DialogResult to OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using System.Data.OleDb;
using System.Configuration;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	/// <summary>
	/// Description résumée de IVG.
	/// </summary>
	public class PrestationIvgEditForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbxNbrePrestationIVG;
		private System.Windows.Forms.Label lblLib;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private FICHSUP.metier.CFonctions oFct = new FICHSUP.metier.CFonctions();
		
		private System.Windows.Forms.ComboBox cmbCodePrestationIVG;

		/// <summary>
		/// _NomFic serves as the SQL table name and as the suffix of settings keys ("Ref" + name,
		/// "T" + name); _TypeFic is itself a settings key for the format file.
		/// </summary>
		private string _LibelleFic, _TypeFic, _NomFic;
		private ISaisie.eRetourTrt _TypeTrt;
		/// <summary>
		/// Record number as text; an empty string together with _LigCur of -1 means no record is
		/// selected. It is put unquoted into SQL as the NOBS value.
		/// </summary>
		private string _NumEnr;
		/// <summary>
		/// Positions in the source row's ItemArray: 0 gives the label, 1 the file name and 3 the
		/// type.
		/// </summary>
		private int _LigCur, iFiltLib=0, iFiltExt=1, iFiltTyp=3;
		private string _PathApp;
		private FICHSUP.BDD.DatabaseProcessor oTrt;
		private FICHSUP_T2A7.metier.CMetier oMet;
		private FICHSUP.Format.FormatHandler oFmt;
		private System.Data.DataTable _dtFormat;
		private string _NomKey;

		public PrestationIvgEditForm(string sPathApp, DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt)
		{
		
			InitializeComponent();

			oMet = new FICHSUP_T2A7.metier.CMetier();
			oTrt = new FICHSUP.BDD.DatabaseProcessor();
			oFmt = new FICHSUP.Format.FormatHandler();

			//recuperation des index des filtres preselectionnés
			iFiltLib=0;
			iFiltExt=1;
			iFiltTyp=3;

			//recuperation du libelle du fichier en cours
			_LibelleFic = dr.ItemArray[iFiltLib].ToString();

			//recuperation du nom du fichier en cours
			_NomFic = dr.ItemArray[iFiltExt].ToString();

			//recuperation du mot entête du fichier en cours
			_TypeFic = dr.ItemArray[iFiltTyp].ToString();

			//recuperation du type de traitement
			_TypeTrt = eTypeTrt;

			//recuperation du numEnr
			_NumEnr = sNumEnr;

			//recuperation du numLigne
			_LigCur = iLigCur;

			//Chargement du PathApp
			_PathApp = sPathApp;

			// Key column used to target the selected record in the lookup query and in update and
			// delete.
			_NomKey = "NOBS";

			//afficher le nom du fichier
			this.Text = "Saisie : " + _LibelleFic;
			
			//chargement des chaines de connection
			string sFichier = sPathApp + ConfigurationSettings.AppSettings["bd"];
			string sConn = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sFichier;
			// For a file named X the reference file comes from key "RefX" and the table from "TX",
			// both read from app settings.
			string sFichRef = sPathApp + ConfigurationSettings.AppSettings["Ref"+_NomFic];
			string sTabEnCours = ConfigurationSettings.AppSettings["T"+_NomFic];

			bool bConvNom = true;

            string sPath = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];
            string Format = "champ";
            // The format table is read from the XML at that path under "champ"; a null result
            // stops construction with an exception.
            _dtFormat = oFmt.ReadXmlToDatatable(sPath, Format);
            if (_dtFormat == null)
                throw new NullReferenceException("impossible de récupérer le format du fichier " + Format);

			// The combo returned by LoadRef is assigned back, and the label then mirrors the
			// displayed code.
			cmbCodePrestationIVG=(ComboBox)this.oMet.LoadRef(cmbCodePrestationIVG, sFichRef, sTabEnCours, bConvNom);
            lblLib.Text = cmbCodePrestationIVG.Text;
			
		
			//initialiser les champs en fonction du traitement à effectuer
			if (eTypeTrt==ISaisie.eRetourTrt.Suppression)
			{
				btnOK.Text = "Supprimer";
				// Deletion still loads the record so the user sees what will be removed before
				// confirming.
				RemplirTextBoxes(this.oTrt.ChgtMAJ (sConn, _NomFic, _NumEnr));
			}
			else
			{
                btnOK.Text = "Enregistrer";
				if (eTypeTrt==ISaisie.eRetourTrt.MiseAJour)
				{
                    RemplirTextBoxes(this.oTrt.ChgtMAJ(sConn, _NomFic, _NumEnr));
                    lblLib.Text = cmbCodePrestationIVG.Text;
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

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrestationIvgEditForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.tbxNbrePrestationIVG = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblLib = new System.Windows.Forms.Label();
			this.cmbCodePrestationIVG = new System.Windows.Forms.ComboBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 136);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 29);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(424, 136);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
			this.btnAnnuler.TabIndex = 3;
			this.btnAnnuler.Text = "Annuler";
			// 
			// tbxNbrePrestationIVG
			// 
			this.tbxNbrePrestationIVG.Location = new System.Drawing.Point(128, 96);
			this.tbxNbrePrestationIVG.MaxLength = 5;
			this.tbxNbrePrestationIVG.Name = "tbxNbrePrestationIVG";
			this.tbxNbrePrestationIVG.Size = new System.Drawing.Size(384, 20);
			this.tbxNbrePrestationIVG.TabIndex = 1;
			this.tbxNbrePrestationIVG.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 27);
			this.label2.TabIndex = 6;
			this.label2.Text = "Nombre total réalisé";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 27);
			this.label1.TabIndex = 4;
			this.label1.Text = "Code Prestation IVG";
			// 
			// lblLib
			// 
			this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblLib.Location = new System.Drawing.Point(128, 40);
			this.lblLib.Name = "lblLib";
			this.lblLib.Size = new System.Drawing.Size(384, 48);
			this.lblLib.TabIndex = 5;
			// 
			// cmbCodePrestationIVG
			// 
			this.cmbCodePrestationIVG.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCodePrestationIVG.Items.AddRange(new object[] {
																	  "IMD",
																	  "AMD",
																	  "IPD",
																	  "APD",
																	  "FJS",
																	  "AMF"});
			this.cmbCodePrestationIVG.Location = new System.Drawing.Point(128, 16);
			this.cmbCodePrestationIVG.Name = "cmbCodePrestationIVG";
			this.cmbCodePrestationIVG.Size = new System.Drawing.Size(384, 21);
			this.cmbCodePrestationIVG.TabIndex = 0;
			this.cmbCodePrestationIVG.SelectedValueChanged += new System.EventHandler(this.tbxCodePrestationIVG_Leave);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 200;
			this.toolTip1.ReshowDelay = 100;
			// 
			// PrestationIvgEditForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(538, 176);
			this.Controls.Add(this.cmbCodePrestationIVG);
			this.Controls.Add(this.lblLib);
			this.Controls.Add(this.tbxNbrePrestationIVG);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuler);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ivg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ivg";
			this.ResumeLayout(false);

		}
		#endregion
	
		//remplir les champs selon l'enregistrement
		public void RemplirTextBoxes(DataRow r)
		{
			// A null row (record not found) shows a message and leaves the controls unchanged.
			if (r == null)
			{
				MessageBox.Show("enregistrement invalide");
				return;
			}
			
			// Column 5 of the record holds the code and column 6 the count.
			this.cmbCodePrestationIVG.SelectedValue = r[5].ToString();
            this.tbxNbrePrestationIVG.Text = r[6].ToString();
        }


		//concaténation ligne
		private string Concat()
		{
			// Builds FINESS (9) + type (3) + year (4) + period (2) + code (5, left-aligned) +
			// count (5, right-aligned), 28 characters when nothing exceeds its width; a count "12"
			// becomes "   12". PadRight and PadLeft never truncate, so a longer value lengthens
			// the line.
			string sConcat = "";
		
			//récupération du finess
			
			string sFin = this.oTrt.RechBDDParamByNom(_PathApp, "FINESS");
            string sPe = this.oTrt.RechBDDParamByNom(_PathApp, "Periode");
            string sAnnee = this.oTrt.RechBDDParamByNom(_PathApp, "Annee");



			//concaténation des champs
			sConcat += (sFin.PadRight(9) + _TypeFic.PadRight(3) + sAnnee.PadRight(4) + sPe.PadRight(2));	
		
			sConcat += this.cmbCodePrestationIVG.SelectedValue.ToString().PadRight(5);
			sConcat += this.tbxNbrePrestationIVG.Text.PadLeft(5);
		
			return sConcat;
		}


		//récupération des champs
		private string[] RecupChamp()
		{
			//variable contenant les differentes valeurs du tableau à saisi
			int iNbChampTab = 6;
			// Six values in field order; they are matched by position with the column names passed
			// to insert and update.
			string[] sRes = new string[iNbChampTab];

			//récupération du finess
			string sFin = this.oTrt.RechBDDParamByNom(_PathApp, "FINESS");
            string sPe = this.oTrt.RechBDDParamByNom(_PathApp, "Periode");
			
			string sAnnee = this.oTrt.RechBDDParamByNom(_PathApp, "Annee");
		
			sRes[0] = sFin;
			sRes[1] = _TypeFic;
			sRes[2] = sAnnee;
			sRes[3] = sPe;

			sRes[4] = this.cmbCodePrestationIVG.SelectedValue.ToString();
			sRes[5] = this.tbxNbrePrestationIVG.Text;

			return sRes;
		}

		//doublement des apostrophes pour les valeurs placées dans une requête
		private static string EchapperQuote(string sValeur)
		{
			// Null stays null; "l'an" becomes "l''an".
			return sValeur == null ? null : sValeur.Replace("'", "''");
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//creation bdd dans CMetier pour les tests
			FICHSUP_T2A7.metier.CMetier oMetier = new FICHSUP_T2A7.metier.CMetier();
		
			//chargement des chaines de connection
			string key="Config";
			string sFichier = _PathApp + ConfigurationSettings.AppSettings["bd"];
			string sConn = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sFichier;
			QUATEVIA.API.PP.UTILS.BD.AccesBD oBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sConn);
			string sPath = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];

		   
			//valeurs et clés pour le test d'unicité
			string[] ValCle;
			string[] KC = new string[1] {"CODEIVG"};

            string sPeriode = this.oTrt.RechBDDParamByNom(_PathApp, "Periode");
			string sAnnee = this.oTrt.RechBDDParamByNom(_PathApp, "Annee");

			//cas particulier où il faut créer une condition de recherche
			//suiavnt le critère UT
			string sC = " WHERE " + _NomFic + ".FINESS = Config.FINESS AND "+ _NomFic + ".ANNEE = '" + EchapperQuote(sAnnee) + "' AND " + _NomFic + ".PERIODE = '" + EchapperQuote(sPeriode) + "'";

			string req;			
			try
			{
				string[] t = this.RecupChamp();
				ValCle = new string[1] {this.cmbCodePrestationIVG.SelectedValue.ToString()};

				// No selected record gives every row of the period; otherwise the query is
				// narrowed to the record whose NOBS equals _NumEnr.
				if (_NumEnr=="" && _LigCur==-1)
				{
					req = "SELECT " + _NomFic + ".* FROM " + _NomFic +" ,Config " + sC;
				}
				else
				{
                    req = "SELECT " + _NomFic + ".* FROM " + _NomFic +" ,Config " + sC + " AND " + _NomFic + "." + _NomKey + " = " + _NumEnr;
				}
				
				
				DataTable dt = oBD.doREQ_SEL_DT(req, _NomFic);
				if (dt == null)
					throw new NullReferenceException("Impossible de charger la table "+ _NomFic );

				//récupération des champs des formats du TypeFichier en cours de saisie
				string[] lstChamp = oTrt.RecupListNomChamps(_dtFormat, 6);

				switch(this._TypeTrt)
				{
						//nouveau
					case ISaisie.eRetourTrt.Nouveau :
                                    	// Validation, uniqueness check and insert run in that
                                    	// order; a throw from any step skips the rest and is
                                    	// reported by the catch below.
                                    	oFmt.SaisieValide(_PathApp, sPath, Concat());
										oMetier.TestUnicite(sConn,KC,ValCle,_NomFic,key,sC,_NumEnr);
										oTrt.InsertEnrInBDD(sConn,_NomFic, lstChamp, t);
										break;
						//modif
					case ISaisie.eRetourTrt.MiseAJour :		
											oFmt.SaisieValide(_PathApp, sPath, Concat());
										    oMetier.TestUnicite(sConn,KC,ValCle,_NomFic,key,sC,_NumEnr);
											// An update needs a record number; this is checked
											// only after validation and the uniqueness test have
											// passed.
											if (_NumEnr=="")
												throw new InvalidCastException("Ligne selectionnée invalide.");
											oTrt.UpdateEnrInBDD(sConn,_NomFic,lstChamp, t, _NomKey, _NumEnr);
										break;
						//suppresion		
					case ISaisie.eRetourTrt.Suppression :
											// Answering No returns without setting DialogResult,
											// so the dialog stays open.
											if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Warning)==System.Windows.Forms.DialogResult.Yes)
											{
												oTrt.DeleteEnrInBDD(sConn, _NomFic,_NomKey, _NumEnr); 
											}
											else
											{
												return;
											}
											break;

						default : throw new Exception("Erreur dans le choix des traitements");

				}
				
				//fermeture du formulaire
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
			catch(Exception ex)
			{
				// Shows the innermost exception's type and message; DialogResult is not set, so
				// the user can correct the entry and retry.
				System.Windows.Forms.MessageBox.Show( ex.GetBaseException().GetType() +" : Enregistrement annulé : " + System.Environment.NewLine + ex.GetBaseException().Message ,"Avertissement",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}
        /// <summary>
        /// Despite its name this is wired to the combo's SelectedValueChanged event and keeps the
        /// label in step with the chosen code.
        /// </summary>
        private void tbxCodePrestationIVG_Leave(object sender, EventArgs e)
		{
            lblLib.Text = cmbCodePrestationIVG.Text;
        }
    }
}
