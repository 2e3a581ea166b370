/*
 * A dialog for entering, editing or deleting one CCAM act record (an 8-character code, a
 * one-character activity and two counts) in a Jet database table. The constructor reads the file's
 * label, table name and type from the given row, loads the XML field format and the FINESS, period
 * and year parameters, and in update or delete mode fills the boxes from the stored record.
 * Leaving the code box, or picking a code in the search dialog, looks up its label in the
 * reference DataTable passed in. The OK button builds a fixed-width line from the fields,
 * validates it and checks uniqueness of code plus activity, then inserts, updates or deletes
 * through DatabaseProcessor and closes with DialogResult.OK; any exception there shows a warning
 * and keeps the dialog open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using FICHSUP.metier;
using FICHSUP.BDD;
using FICHSUP.Format;
using System.Configuration;
using QUATEVIA.API.PP.UTILS.BD;
using FICHSUP_T2A7.metier;
using System.Resources;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	/// <summary>
	/// Description résumée de CodeActeForm.
	/// </summary>
	public class CodeActeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnRech;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TextBox txtNbreActPH;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblLib;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtNbTot;
		private System.Windows.Forms.TextBox txtCodeActe;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtActivite;
		private System.ComponentModel.IContainer components;
		private string _LibelleFic;
		private string _TypeFic;
		/// <summary>
		/// Taken from column 1 of the row, used as the table name in SQL and as the suffix of the
		/// "Ref", "T" and "L" configuration keys.
		/// </summary>
		private string _NomFic;
		private ISaisie.eRetourTrt _TypeTrt;
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;
		private FICHSUP.BDD.DatabaseProcessor oTrt;
		private FICHSUP_T2A7.metier.CMetier oMet;
		private FICHSUP.Format.FormatHandler oFmt;
		private System.Data.DataTable _dtFormat;
		private System.Data.DataTable _TableRefCCAM;
		private string _Finess;
		private string _Periode;
		private string _Annee;
		/// <summary>
		/// Key column of the table, set to "NOBS" in the constructor; queries compare it unquoted
		/// with _NumEnr.
		/// </summary>
		private string _NomKey;
		private FICHSUP.metier.CFonctions oFct=new FICHSUP.metier.CFonctions();
        //Positons des string Libelle, Extension et type dans le string de sortie du filtrage effectué par la procédure RecupFichierInRepertoire
        private int iFiltLib = 0;
        /// <summary>
        /// Indexes into the row's ItemArray; column 2 is not read.
        /// </summary>
        private int iFiltExt = 1;
        private int iFiltTyp = 3;

        public CodeActeForm(string sPathApp, System.Data.DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt, DataTable dstab)
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
            oMet = new FICHSUP_T2A7.metier.CMetier();
            oTrt = new FICHSUP.BDD.DatabaseProcessor();
            oFmt = new FICHSUP.Format.FormatHandler();
            iFiltLib = 0;
            iFiltExt = 1;
            iFiltTyp = 3;

            _LibelleFic = dr.ItemArray[iFiltLib].ToString();
            _NomFic = dr.ItemArray[iFiltExt].ToString();
			_TypeFic = dr.ItemArray[iFiltTyp].ToString();
			_TypeTrt = eTypeTrt;
			_NumEnr = sNumEnr;
			_LigCur = iLigCur;
			_PathApp = sPathApp;
			_TableRefCCAM = dstab;
			_NomKey = "NOBS";

			//Donne le titre de l'ecran de saisie selon le fichier rapatrié
			this.Text = "Saisie : "+_LibelleFic;

			//recupere les valeurs initiales
			string sBDD = sPathApp+ConfigurationSettings.AppSettings["bd"];
			// Jet OLE DB connection string to the database file under the application path;
			// btnOK_Click rebuilds the same string.
			string sChaineConnexion = @"provider = Microsoft.Jet.OLEDB.4.0;"+"Data Source="+sBDD;
			string sRefCCAM = sPathApp+ConfigurationSettings.AppSettings["Ref"+_NomFic];
			string sFicCCAM = ConfigurationSettings.AppSettings["T"+_NomFic];
			string sChemFmt = _PathApp+ConfigurationSettings.AppSettings[_TypeFic];
			string sType = "champ";
			// Only format entries of type "champ" are kept; btnOK_Click later takes the table's
			// column names from this format.
			_dtFormat = oFmt.ReadXmlToDatatable(sChemFmt,sType);
			if(_dtFormat == null) {
				throw new System.NullReferenceException("impossible de récupérer le format du fichier "+sType);				
			}
			// These three parameters prefix every saved record and restrict the queries to the
			// current year and period.
			_Finess = oTrt.RechBDDParamByNom(_PathApp,"FINESS");
			_Periode = oTrt.RechBDDParamByNom(_PathApp,"Periode");
			_Annee = oTrt.RechBDDParamByNom(_PathApp,"Annee");

			// In delete mode the boxes are filled so the user sees the record before confirming;
			// new entries start empty, and updates also show the code's label.
			if(eTypeTrt == ISaisie.eRetourTrt.Suppression)
			{
				btnOK.Text = "Supprimer";
				RemplirTextBoxes(oTrt.ChgtMAJ(sChaineConnexion, _NomFic, _NumEnr));
			}
			else
			{
				btnOK.Text = "Enregistrer";
				if(eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
				{
					RemplirTextBoxes(oTrt.ChgtMAJ(sChaineConnexion, _NomFic, _NumEnr));
					RechLib();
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
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CodeActeForm));
			this.btnRech = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtNbreActPH = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtActivite = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtCodeActe = new System.Windows.Forms.TextBox();
			this.lblLib = new System.Windows.Forms.Label();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.txtNbTot = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRech
			// 
			this.btnRech.Location = new System.Drawing.Point(344, 24);
			this.btnRech.Name = "btnRech";
			this.btnRech.Size = new System.Drawing.Size(72, 23);
			this.btnRech.TabIndex = 1;
			this.btnRech.Text = "Recherche";
			this.btnRech.Click += new System.EventHandler(this.btnRech_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "code/phase";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(8, 192);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 29);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// txtNbreActPH
			// 
			this.txtNbreActPH.Location = new System.Drawing.Point(128, 152);
			this.txtNbreActPH.MaxLength = 10;
			this.txtNbreActPH.Name = "txtNbreActPH";
			this.txtNbreActPH.Size = new System.Drawing.Size(88, 20);
			this.txtNbreActPH.TabIndex = 2;
			this.txtNbreActPH.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 152);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 27);
			this.label2.TabIndex = 6;
			this.label2.Text = "Nombre réalisé en activité libérale";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtActivite);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.txtCodeActe);
			this.groupBox1.Controls.Add(this.lblLib);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(328, 128);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Code acte CCAM";
			// 
			// txtActivite
			// 
			this.txtActivite.Location = new System.Drawing.Point(272, 30);
			this.txtActivite.MaxLength = 1;
			this.txtActivite.Name = "txtActivite";
			this.txtActivite.Size = new System.Drawing.Size(48, 20);
			this.txtActivite.TabIndex = 7;
			this.txtActivite.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(224, 32);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 16);
			this.label3.TabIndex = 6;
			this.label3.Text = "activité";
			// 
			// txtCodeActe
			// 
			this.txtCodeActe.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtCodeActe.Location = new System.Drawing.Point(80, 30);
			this.txtCodeActe.MaxLength = 8;
			this.txtCodeActe.Name = "txtCodeActe";
			this.txtCodeActe.Size = new System.Drawing.Size(136, 20);
			this.txtCodeActe.TabIndex = 5;
			this.txtCodeActe.Text = "";
			this.txtCodeActe.Leave += new System.EventHandler(this.txtCodeActe_Leave);
			// 
			// lblLib
			// 
			this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblLib.Location = new System.Drawing.Point(16, 64);
			this.lblLib.Name = "lblLib";
			this.lblLib.Size = new System.Drawing.Size(304, 56);
			this.lblLib.TabIndex = 4;
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(328, 192);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
			this.btnAnnuler.TabIndex = 5;
			this.btnAnnuler.Text = "Annuler";
			// 
			// txtNbTot
			// 
			this.txtNbTot.Location = new System.Drawing.Point(328, 152);
			this.txtNbTot.MaxLength = 10;
			this.txtNbTot.Name = "txtNbTot";
			this.txtNbTot.Size = new System.Drawing.Size(88, 20);
			this.txtNbTot.TabIndex = 3;
			this.txtNbTot.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(224, 152);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(112, 27);
			this.label4.TabIndex = 7;
			this.label4.Text = "Nombre réalisé hors activité libérale";
			// 
			// CodeActeForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(432, 230);
			this.Controls.Add(this.txtNbTot);
			this.Controls.Add(this.txtNbreActPH);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnRech);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuler);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "CodeActeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CodeActeForm";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills the boxes from a stored row: column 5 holds the code in its first 8 characters,
		/// optionally followed by the activity, e.g. "AAAA00012" gives code "AAAA0001" and activity
		/// "2"; Substring(0,8) needs at least 8 characters.
		/// </summary>
		public void RemplirTextBoxes(System.Data.DataRow r)
		{
			if(r == null)
			{
				MessageBox.Show("enregistrement invalide");
				return;
			}
			txtCodeActe.Text = r[5].ToString().Substring(0,8);
			if(r[5].ToString().Length > 8)
				txtActivite.Text = r[5].ToString().Substring(8,1);
			else
				txtActivite.Text = "";
			txtNbreActPH.Text = r[6].ToString();
			txtNbTot.Text = r[7].ToString();
		}
		/// <summary>
		/// Builds the fixed-width line checked by SaisieValide: FINESS 9, type 3, year 4 and period
		/// 2 left-aligned, then code 8, activity 1 and both counts 10 right-aligned, 47 characters
		/// when no value is longer than its width; padding never truncates, so longer values
		/// lengthen the line, and a count "12" becomes eight spaces then "12".
		/// </summary>
		private string Concat()
		{
			string sRes="";
			sRes = sRes+
				_Finess.PadRight(9)+
				_TypeFic.PadRight(3)+
				_Annee.PadRight(4)+_Periode.PadRight(2);
			sRes = sRes + txtCodeActe.Text.PadLeft(8) + txtActivite.Text.PadLeft(1);
			sRes = sRes +	txtNbreActPH.Text.PadLeft(10);
			sRes = sRes +	txtNbTot.Text.PadLeft(10);

			return sRes;
		}

		//recupere les chmap depuis l'interface graphique
		private string[] RecupChamp()
		{
			// Seven values in the order of the column names from the format; value 4 joins code
			// and activity, which is why RemplirTextBoxes finds the activity as the ninth
			// character.
			int iNbreChamp = 7;
			string[] sRes = new string[iNbreChamp];

			sRes[0] = _Finess;//valeurs communes
			sRes[1] = _TypeFic;
			sRes[2] = _Annee;
			sRes[3] = _Periode;
			sRes[4] = txtCodeActe.Text.PadLeft(8) + txtActivite.Text.PadLeft(1);
			sRes[5] = txtNbreActPH.Text;
			sRes[6] = txtNbTot.Text;

			return sRes;
		}

		//double les apostrophes d'une valeur placée entre quotes
		private static string EchapperQuotes(string sVal)
		{
			// Doubling apostrophes lets the value sit inside a single-quoted literal in a
			// DataTable filter or SQL text.
			return sVal == null ? null : sVal.Replace("'", "''");
		}

		//remplit la zone explicative a partir du code fourni
		private void RechLib()
		{
			//recup de la requete et buil de la chaine
			string sCmd = _TableRefCCAM.Columns[0].ToString()+"='"+EchapperQuotes(txtCodeActe.Text)+"'";

			//recup de la ligne dans la table du dataset
			System.Data.DataRow[] r = _TableRefCCAM.Select(sCmd);
			// The filter matches the first column of the reference table; one match shows its
			// second column, none shows a hint unless the box is empty, several show an ambiguity
			// message.
			if (r.Length == 1)
			{//alimente la zone de texte
				lblLib.Text = r[0][1].ToString();
				return;
			}//alimente la zone de texte
			else if (r.Length <1)
			{
				if (txtCodeActe.Text != "") lblLib.Text = "Code inexistant. Veuillez utiliser le bouton de recherche pour avoir la liste des codes acceptés.";
				else lblLib.Text ="";
			}
			else //r.lenght > 1
				lblLib.Text = "Il existe plusieurs libellés possibles pour ce code.";
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			FICHSUP_T2A7.metier.CMetier oMet = new FICHSUP_T2A7.metier.CMetier();
			string sRepMaj = "Config";//repertoire de MAJ
			string sBDD = _PathApp+ConfigurationSettings.AppSettings["bd"];
			string sChaineConnexion = @"provider = Microsoft.Jet.OLEDB.4.0;"+
				"Data Source="+sBDD;
			AccesBD oAccesBD = new AccesBD(sChaineConnexion);
			string sChemFmt = _PathApp+ConfigurationSettings.AppSettings[_TypeFic];
			string[] sValChamps;
			string sValCle = txtCodeActe.Text + txtActivite.Text;
			// Key is code plus activity padded to 9 characters; it is recomputed after the
			// activity default is applied.
			string[] sNomChampCleUnic = new string[]{sValCle.PadRight(9)};//si champ multiple le remplir avec d'autre noms
			string[] sNomFicCleUnic = new string[]{"CODECCAM"};
			// Joins on Config to keep only rows of the configured FINESS and the current year and
			// period.
			string sJointureConfig = " WHERE "+_NomFic+".FINESS = Config.FINESS AND "+
									 _NomFic+".ANNEE = '"+EchapperQuotes(_Annee)+"' AND "+_NomFic+".PERIODE = '"+EchapperQuotes(_Periode)+"'";

			try
			{
				//teste que le code est renseigné
				if(txtCodeActe.Text.Trim().Length != 8) 
				{
					// A trimmed code not exactly 8 characters long saves nothing and leaves the
					// dialog open.
					MessageBox.Show("Code inexistant ou incomplet. Veuillez utiliser le bouton de recherche pour avoir la liste des codes acceptés.");
					lblLib.Text = "Code inexistant. Veuillez utiliser le bouton de recherche pour avoir la liste des codes acceptés.";
					return;
				}
				//rajoute un 1 par défaut
				if(txtActivite.Text.Trim() == "")
					txtActivite.Text = "1";
				// With the default activity, code "AAAA0001" gives key "AAAA00011".
				sNomChampCleUnic[0] = (txtCodeActe.Text + txtActivite.Text).PadRight(9);

				//*****************************************
				sValChamps = RecupChamp();
				//*****************************************
				//recuper un datatable du fichier source (lecture à priori seul)
				string sCommande;
				// An empty record number with line -1 means a new entry, so the whole period is
				// selected; otherwise the record is narrowed by its key.
				if(_NumEnr == "" && _LigCur == -1)
					sCommande = "SELECT "+_NomFic+".* FROM "+_NomFic+" ,Config "+sJointureConfig;
				else
					sCommande = "SELECT "+_NomFic+".* FROM "+_NomFic+" ,Config "+sJointureConfig+
						" AND "+_NomFic+"."+_NomKey+" = "+_NumEnr;

				System.Data.DataTable dt = oAccesBD.doREQ_SEL_DT(sCommande, _NomFic);
				if (dt == null) 
				{
					throw new System.NullReferenceException("Impossible de charger la table "+_NomFic);
				}
				// Column names come from the format table and must follow the order used by
				// RecupChamp.
				string[] sNomChamps = oTrt.RecupListNomChamps(_dtFormat,6);
				switch(_TypeTrt)
				{
					// The results of SaisieValide and TestUnicite are not used, so only an
					// exception from them stops the insert, and the catch turns it into a warning.
					case ISaisie.eRetourTrt.Nouveau :
						//test que les saisies sont valides
						oFmt.SaisieValide(_PathApp,sChemFmt,Concat());
						//test sur unicité de la valeur
						oMet.TestUnicite(sChaineConnexion,sNomFicCleUnic,sNomChampCleUnic,_NomFic,sRepMaj,sJointureConfig,_NumEnr);
						//insere un enregistrement dans la base
						oTrt.InsertEnrInBDD(
							sChaineConnexion, _NomFic, sNomChamps, sValChamps);
						break;

					// Same checks as a new entry, plus a record number is required before the
					// update by key.
					case ISaisie.eRetourTrt.MiseAJour :
						//test que les saisies sont valides
						oFmt.SaisieValide(_PathApp,sChemFmt,Concat());
						//test sur unicité de la valeur
						oMet.TestUnicite(sChaineConnexion,sNomFicCleUnic,sNomChampCleUnic,_NomFic,sRepMaj,sJointureConfig,_NumEnr);
						//Maj d'un enregistrement
						if(_NumEnr == "")
							throw new System.InvalidCastException("Ligne selectionnée invalide.");
						oTrt.UpdateEnrInBDD(
							sChaineConnexion,_NomFic, sNomChamps, sValChamps,_NomKey, _NumEnr);
						break;

					// Deletion runs only after Yes; No returns with the dialog still open and
					// DialogResult unchanged.
					case ISaisie.eRetourTrt.Suppression :
						//efface la ligne
						if(MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?",
							"",
							MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes )
						{
							oTrt.DeleteEnrInBDD(sChaineConnexion, _NomFic, _NomKey, _NumEnr);
						}
						else
							return;
						break;
					default:
						throw new System.Exception("Erreur dans le choix des traitements");
				}
				// Reached only when the chosen operation completed; setting DialogResult closes
				// the modal dialog with OK.
				this.DialogResult = DialogResult.OK;
			}
			catch(System.Exception ex)
			{
				// GetBaseException shows the innermost exception's type and message; returning
				// leaves the entered values in place for correction.
				MessageBox.Show(ex.GetBaseException().GetType()+" : Enregistrement annulé : "+System.Environment.NewLine+ex.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			
		}

		/// <summary>
		/// Opens the search list using the "L" and "Ref" configuration keys for this table and the
		/// same reference table, then copies the chosen code and refreshes its label.
		/// </summary>
		private void btnRech_Click(object sender, System.EventArgs e)
		{
			string sListFic = ConfigurationSettings.AppSettings["L"+_NomFic];
			string sRefCCAM = 
				_PathApp+ConfigurationSettings.AppSettings["Ref"+_NomFic];
			FICHSUP.RechListe.RechList rech = new FICHSUP.RechListe.RechList(
				_PathApp, 
				sListFic, 
				"Code",
				"Libelle",
				sRefCCAM,_TableRefCCAM);
			if (rech.ShowDialog() == DialogResult.OK)
			{
				// A confirmed dialog with a null code is reported as a format file error and
				// changes nothing.
				if (rech.Code == null) 
				{
					MessageBox.Show("Erreur dans le fichier de format.");
					return;
				}
				//rempli la zone de saisie
				txtCodeActe.Text = rech.Code;
				RechLib();
			}

		}

		/// <summary>
		/// Refreshes the label whenever focus leaves the code box; errors are shown instead of
		/// propagating out of the event.
		/// </summary>
		private void txtCodeActe_Leave(object sender, System.EventArgs e)
		{
			try
			{
				RechLib();
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType()+" : "+System.Environment.NewLine+ex.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
		}
	}
}
