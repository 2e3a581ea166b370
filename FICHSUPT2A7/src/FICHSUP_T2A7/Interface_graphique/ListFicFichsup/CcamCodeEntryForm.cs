/*
 * A modal Windows Forms dialog for creating, editing or deleting one record that holds a CCAM act
 * code, a one-character activity and a total count. The constructor loads the field format from an
 * XML file chosen by the file type, reads the FINESS, period and year parameters and, in update or
 * delete mode, fills the boxes from the stored row. Leaving the code box, or picking a code in the
 * search dialog, looks the code up in the reference table and shows its label. The OK button
 * validates the input, checks uniqueness and then inserts, updates or deletes through
 * DatabaseProcessor, closing only if no exception was raised.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Configuration;

using FICHSUP_T2A7.Interface_graphique.ListFicFichsup;
using FICHSUP_T2A7.metier;
using FICHSUP;
using FICHSUP.metier;
using static FICHSUP_T2A7.Interface_graphique.ISaisie;
using QUATEVIA.API.PP.UTILS.BD;
using FICHSUP.Format;
using FICHSUP.BDD;
using FICHSUP.RechListe;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	/// <summary>
	/// Description résumée de CcamCodeEntryForm.
	/// </summary>
	public class CcamCodeEntryForm : System.Windows.Forms.Form
	{
        #region variables
        /// <summary>
		/// Variable nécessaire à la conception.
		/// </summary>
		private System.Windows.Forms.Button btnRech;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblLib;
		private System.Windows.Forms.Button btnAnnuler;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtNbTot;
		private System.Windows.Forms.TextBox txtCodeActe;
		
		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
		private eRetourTrt _TypeTrt;
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;
		private DatabaseProcessor oTrt;
		private CMetier oMet;
		private CFonctions oFct = new CFonctions();
		private FormatHandler oFmt;
		private System.Data.DataTable _dtFormat;
		/// <summary>
		/// Reference table searched by RechLib: column 0 holds the code and column 1 its label.
		/// </summary>
		private System.Data.DataTable _TableRefCCAM;
		private string _Finess;
		private string _Periode;
		private string _Annee;
		/// <summary>
		/// Key column name used by the update and delete calls; set to "NOBS" in the constructor.
		/// </summary>
		private string _NomKey;
		// No de la colonne où se trouve le nom du fichier dans le combo des fichiers recupérés
		private int iFiltLib = 0; //Libellé
		private int iFiltExt = 1; //Extension		
		private int iFiltTyp = 3; //Type du fichier
		#endregion
		private System.Windows.Forms.TextBox txtActivite;
		private System.Windows.Forms.Label label3;

		#region Méthode(s)
		/// <summary>
		/// Traitements liés à la combo Fichiers
		/// </summary>
        public CcamCodeEntryForm(string sPathApp, System.Data.DataRow dr, string sNumEnr, int iLigCur, eRetourTrt eTypeTrt, System.Data.DataTable dstab)
		{
			InitializeComponent();
			this.oMet = new CMetier();
			this.oTrt = new DatabaseProcessor();
			this.oFmt = new FormatHandler();

			iFiltLib=0; //Libellé
			iFiltExt=1; //Extension
			iFiltTyp=3; //Type du fichier

			// The source row gives the label at column 0, the table name at column 1 and the file
			// type at column 3; column 2 is not read.
			_LibelleFic= dr.ItemArray[iFiltLib].ToString();
			
			_NomFic=dr.ItemArray[iFiltExt].ToString();
			_TypeFic=dr.ItemArray[iFiltTyp].ToString();
			
			_TypeTrt=eTypeTrt;
			_NumEnr=sNumEnr;
			_LigCur=iLigCur;
			_PathApp=sPathApp;
            _TableRefCCAM = dstab;
			_NomKey="NOBS";

			//Traitements courants
			//On recupère les chemins et racourcis à utiliser
            this.Text = "Saisie : " + this._LibelleFic;

            // The Jet connection string is the application path plus the "bd" setting; btnOK_Click
            // builds it the same way.
            string sTmp = sPathApp + ConfigurationSettings.AppSettings["bd"];
            string sConn = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sTmp;
            // The file type is also the app-settings key of the XML format file; the same path is
            // later passed to SaisieValide.
            string sPath = (_PathApp + ConfigurationSettings.AppSettings[_TypeFic]);
            string sNoeud = "champ";
            _dtFormat = oFmt.ReadXmlToDatatable(sPath, sNoeud);

            // Without a format there are no field names for the insert or update, so construction
            // fails here.
            if (_dtFormat == null)
            {
                throw new NullReferenceException("impossible de récupérer le format du fichier " + sNoeud);
            }

            // These three parameters become the leading key fields in Concat, RecupChamp and the
            // WHERE clause of btnOK_Click.
            _Finess = oTrt.RechBDDParamByNom(_PathApp, "FINESS");
            _Periode = oTrt.RechBDDParamByNom(_PathApp, "Periode");
            _Annee = oTrt.RechBDDParamByNom(_PathApp, "Annee");

            

			// In delete mode the boxes are filled but RechLib is not called, so the label stays
			// blank; in new mode the boxes start empty.
			if (eTypeTrt==eRetourTrt.Suppression)
			{//En mode supression
				//Afficher uniquement
				this.btnOK.Text = "Supprimer";
				this.RemplirTextBoxes(oTrt.ChgtMAJ(sConn, _NomFic, _NumEnr));
			}
			else
			{
				this.btnOK.Text = "Enregistrer";
				if (eTypeTrt==eRetourTrt.MiseAJour)
				{//En mode mise à jour
                    System.Data.DataRow rows = oTrt.ChgtMAJ(sConn, _NomFic, _NumEnr);
					this.RemplirTextBoxes(rows);
					// Called after filling so the label matches the loaded code.
					this.RechLib();
				}
			
			}
		}
        #endregion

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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CcamCodeEntryForm));
            this.btnRech = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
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
            this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            this.txtNbTot.Location = new System.Drawing.Point(112, 152);
            this.txtNbTot.MaxLength = 10;
            this.txtNbTot.Name = "txtNbTot";
            this.txtNbTot.Size = new System.Drawing.Size(88, 20);
            this.txtNbTot.TabIndex = 3;
            this.txtNbTot.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 152);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 27);
            this.label4.TabIndex = 7;
            this.label4.Text = "Nombre total réalisé";
            // 
            // CcamCodeEntryForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.CancelButton = this.btnAnnuler;
            this.ClientSize = new System.Drawing.Size(432, 230);
            this.Controls.Add(this.txtNbTot);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnRech);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CcamCodeEntryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CodeActeForm";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Méthodes locales
        /// <summary>
        /// Column 5 must hold at least 8 characters: the first 8 are the act code and the optional
        /// 9th is the activity, so "ABCD1234" plus "1" splits into "ABCD1234" and "1". Column 6
        /// holds the total.
        /// </summary>
        public void RemplirTextBoxes(System.Data.DataRow r)
		{
			//Le numero d'enregistrement est la clef primaire que le programme utilise
			//(Il est contenu dans la troisième colonne renvoyé par la fonction ChgtMAJ)
			
			// Remplissage des txtbox du form à partir du contenu d'un datarow
			// row doit être créé par ChgtMAJ (attention shift des colonnes )

			if (r==null)
			{
				MessageBox.Show("enregistrement invalide");
				return;
			}
	
			//correspondance avec les nombres au format correct.
			this.txtCodeActe.Text = r[5].ToString().Substring(0,8);
			
			if(r[5].ToString().Length > 8)
			{
				this.txtActivite.Text = r[5].ToString().Substring(8,1);
			}
			else
			{
				this.txtActivite.Text = "";
			}
			
			this.txtNbTot.Text = r[6].ToString();
			
			
		}
		
		/// <summary>
		/// Builds the fixed-width line checked by SaisieValide: 9+3+4+2+8+1+10 = 37 characters. Key
		/// fields are left-justified and the entered values right-justified, so a total of "12"
		/// becomes eight spaces followed by "12".
		/// </summary>
		private string Concat()
		{
			string s="";
			s+=this._Finess.PadRight(9);
			s+=this._TypeFic.PadRight(3);
			s+=this._Annee.PadRight(4);
			s+=this._Periode.PadRight(2);
			s+=txtCodeActe.Text.PadLeft(8);
			s+=txtActivite.Text.PadLeft(1);
			s+=txtNbTot.Text.PadLeft(10);
			
			return s;
		}
		
		/// <summary>
		/// Its six values must keep the order of the six field names returned by
		/// RecupListNomChamps(_dtFormat, 6). Slot 4 joins the code and activity into one value, as
		/// in the CODECCAM uniqueness check.
		/// </summary>
		private string[] RecupChamp()
		{
			int nb = 6;
			string[] s = new string[nb];

			
			s[0]=this._Finess;
			s[1]=this._TypeFic;
			s[2]=this._Annee;
			s[3]=this._Periode;
			s[4]=txtCodeActe.Text.PadLeft(8) + txtActivite.Text.PadLeft(1);
			s[5]=txtNbTot.Text;
			return s;
		}

		/// <summary>
		/// Procedure de recherche d'un libellé à partir d'un code
		/// </summary>
		private void RechLib()
		{
            // Single quotes are doubled so the code can sit inside a DataTable.Select string
            // literal.
            string ExprRech = this._TableRefCCAM.Columns[0].ToString() + "='" + txtCodeActe.Text.Replace("'", "''") + "'";

			//rechercher dans la table la ligne qui correspond à l?expresion de recherche
            System.Data.DataRow[] found = this._TableRefCCAM.Select(ExprRech);

			//if une seule occurence touvée, 'on affiche libellé dans la zone détiée
			if(found.Length == 1)
			{
				this.lblLib.Text = found[0][1].ToString();
			}
				//if aucune occurence on demande a l?utilisateur d'utiliser le bouton recherche
			else if(found.Length<1)
			{
				if(this.txtCodeActe.Text!="")
				{
					this.lblLib.Text = "Code inexistant. Veuillez utiliser le bouton de recherche pour avoir la liste des codes acceptés.";
				}
				else
				{
					this.lblLib.Text = "";
				}
			}
			else
			{//if plusieurs occurences trouvées, On indique à l?utilisateur qu?a ce code, correspond plusieurs libellés possibles
				this.lblLib.Text = "Il existe plusieurs libellés possibles pour ce code.";
			}
		}
		#endregion

		#region Evenements graphiques
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//Traitements liés aux boutons du formulaire
			CMetier oMet = new CMetier();
			string sClef = "Config";

            string sTmp = _PathApp + ConfigurationSettings.AppSettings["bd"];
            string sConn = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sTmp;
			AccesBD oAcc = new AccesBD(sConn);
            string sPath = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];

			string[] strNewCle;
            string s = this.txtCodeActe.Text + this.txtActivite.Text;
			string[]strNewVal = {s.PadRight(9)};
			string[] strNewId = {"CODECCAM"};
			// Restricts rows to the Config table's FINESS and to the current year and period;
			// TestUnicite receives the same clause.
			string reqPart2 = " WHERE " + _NomFic + ".FINESS = Config.FINESS"
				+" AND "+_NomFic+".ANNEE = '" + (_Annee ?? "").Replace("'", "''")
				+ "' AND "+_NomFic+".PERIODE = '" + (_Periode ?? "").Replace("'", "''")+"'";

			try
			{
				//Controle de la saisie du code acte
				if (this.txtCodeActe.Text.Trim().Length != 8 )
				{
					MessageBox.Show("Code inexistant ou incomplet. Veuillez utiliser le bouton de recherche pour avoir la liste des codes acceptés.");
					this.lblLib.Text = "Code inexistant. Veuillez utiliser le bouton de recherche pour avoir la liste des codes acceptés.";
					return;
				}
				//Par défaut activité à 1
				if (txtActivite.Text.Trim()=="") txtActivite.Text="1";
				strNewVal[0] = (this.txtCodeActe.Text + this.txtActivite.Text).PadRight(9);
							
				strNewCle=RecupChamp();
				
				//je recupere en base la ligne que je vais modifier
				string reqSel;
				// With no record number and no current line, the query takes every row for the
				// key; otherwise it narrows to the NOBS value.
				if(_NumEnr=="" && _LigCur==-1)
				{
					reqSel = "SELECT " + this._NomFic + ".* FROM " + this._NomFic
						+ " ," + sClef 
						+ reqPart2;
				}
				else
				{
					reqSel = "SELECT " + this._NomFic + ".* FROM " 
						+ this._NomFic 
						+ " ," + sClef 
						+ reqPart2
						+ " AND " + this._NomFic + ".NOBS = " + this._NumEnr ;
				}

				System.Data.DataTable tmpdt = oAcc.doREQ_SEL_DT(reqSel, _NomFic);

				// A null result goes to the catch below, which cancels the save.
				if (tmpdt==null)
				{
					throw new System.NullReferenceException("Impossible de charger la table " + _NomFic);
				}

				string[] strListChamp = oTrt.RecupListNomChamps(_dtFormat, 6);

				
				// Validation and the uniqueness test come before any write, so an exception from
				// either one stops the insert or update.
				switch(_TypeTrt)
				{
					case eRetourTrt.Nouveau:
						oFmt.SaisieValide(_PathApp, sPath, Concat());

						oMet.TestUnicite(sConn,strNewId,strNewVal,_NomFic,sClef,reqPart2,_NumEnr);

                        oTrt.InsertEnrInBDD(sConn, _NomFic, strListChamp, strNewCle);
			            break;

					case eRetourTrt.MiseAJour:

						oFmt.SaisieValide(_PathApp, sPath, Concat());

						oMet.TestUnicite(sConn,strNewId,strNewVal,_NomFic,sClef,reqPart2,_NumEnr);
					
						// An update needs the record number that serves as the NOBS key.
						if (_NumEnr=="") throw new InvalidCastException("Ligne selectionnée invalide.");
						
						//mise a jour de la bdd
						oTrt.UpdateEnrInBDD(sConn, _NomFic, strListChamp, strNewCle, _NomKey, _NumEnr);

                        oTrt.UpdateEnrInBDD(sConn, _NomFic, strListChamp, strNewCle, _NomKey, _NumEnr);

						break;

					case eRetourTrt.Suppression:
						//On supprime l'enregistrement en base
						if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)==DialogResult.Yes)
						{
							oTrt.DeleteEnrInBDD(sConn, _NomFic, _NomKey, _NumEnr);
						}else{return;}

						break;
					default:
						throw new Exception("Erreur dans le choix des traitements");
				}
				
				// Reached only when no exception occurred; setting it closes the modal dialog.
				this.DialogResult = DialogResult.OK;

			}
			catch (Exception ex)
			{
				// The innermost exception's type and message are shown, and DialogResult stays
				// unset so the entry can be corrected.
				MessageBox.Show (ex.GetBaseException().GetType() + " : Enregistrement annulé : "+ Environment.NewLine +  ex.GetBaseException().Message.ToString(), 
					"Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
				
		}

		private void btnRech_Click(object sender, System.EventArgs e)
		{

			//traitements lié au bouton recherche de la recherche de libellés

			//Lit les fichiers de configuration
			string sTable = ConfigurationSettings.AppSettings["L" + _NomFic];
			// The search dialog's table name and reference base come from the app-settings keys
			// "L" and "Ref" followed by the table name.
			string sBaseREf = _PathApp + ConfigurationSettings.AppSettings["Ref" + _NomFic];
						
			RechList frmRecListe = new RechList(_PathApp, sTable, "Code", "Libelle",sBaseREf,this._TableRefCCAM);
			if (frmRecListe.ShowDialog() == DialogResult.OK)
			{
				// An OK result with a null code is reported as a format error and leaves the
				// current code unchanged.
				if (frmRecListe.Code == null)
				{
                    MessageBox.Show("Erreur dans le fichier de format.");
					return;
				}
				txtCodeActe.Text = frmRecListe.Code;
				// Refreshes the label for the chosen code.
				RechLib();
			}
		}

		private void txtCodeActe_Leave(object sender, System.EventArgs e)
		{
			try
			{
				// Errors from Select on the filter expression are shown as a warning so focus
				// changes are not interrupted by an unhandled exception.
				this.RechLib();
			}
			catch (Exception ex)
			{
				MessageBox.Show (ex.GetBaseException().GetType() + " : "+ Environment.NewLine +  ex.GetBaseException().Message.ToString(),
					"Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		#endregion

    }
}
