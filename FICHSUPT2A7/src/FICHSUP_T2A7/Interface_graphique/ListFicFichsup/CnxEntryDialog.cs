/*
 * A Windows Forms dialog that creates, edits or deletes one record of an Access table whose name
 * comes from the chosen list row, holding a code picked from a combo box and two counts. The
 * constructor reads the table name, file type and label from that row, loads the field format and
 * the code list from paths in the application settings, and reads the FINESS, year and period
 * parameters. In edit and delete modes it then loads the stored record into the controls. The OK
 * button checks the input, then runs the insert, update or delete that fits the mode given at
 * construction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;

using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP_T2A7.metier;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	public class CnxEntryDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
        private Label label3;
        private Label lblLib;
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Column positions read from the list row passed to the constructor: 0 is the label, 1 the
        /// table name, 3 the file type.
        /// </summary>
        int iFiltLib = 0;
        int iFiltExt = 1;
        int iFiltTyp = 3;
		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
        private ISaisie.eRetourTrt _TypeTrt;
		/// <summary>
		/// Value of the NOBS key column for the record being edited or deleted; an empty value
		/// together with _LigCur of -1 means no row is selected.
		/// </summary>
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;


		private FICHSUP.BDD.DatabaseProcessor oTrt;
        private FICHSUP_T2A7.metier.CMetier oMet;
        private FICHSUP.Format.FormatHandler oFmt;
        private ComboBox cmbCodePrestation;
        private Button btnRech;
        private TextBox txtNbreActPH;
        private TextBox txtNbTot;
		private System.Data.DataTable _dtFormat;
        private string _Finess;
        private string _Periode;
        private string _Annee;
        private string _NomKey;

        /// <summary>
        /// Everything built here is kept in fields for btnOK_Click, so the mode passed in fixes
        /// which branch that handler takes. Config keys are built from the table name: "Ref"+name
        /// is the code file, and "T"+name is the list used for the combo box.
        /// </summary>
        public CnxEntryDialog(string sPathApp,DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt)
		{
			// Requis pour la prise en charge Windows Form Designer
			InitializeComponent();
            // Ajouter le traitement du constructeur après l'appel à InitializeComponent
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
            _NomKey = "NOBS";
            this.Text = "Saisie : " + _LibelleFic;
			
			string sBDD=_PathApp+System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string sCnxBDD="provider = Microsoft.Jet.OLEDB.4.0;Data Source="+sBDD;
			string sFichierRef=_PathApp+System.Configuration.ConfigurationSettings.AppSettings["Ref"+_NomFic];
			string sListeRef=System.Configuration.ConfigurationSettings.AppSettings["T"+_NomFic];

            bool bValeurCode = true;

            string sPathFmt = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];
            string sNomSection = "champ";
			_dtFormat = oFmt.ReadXmlToDatatable(sPathFmt,sNomSection);
			// Without the "champ" section the field names for SQL and the input check can't be
			// built, so construction fails instead of opening a dialog that can't save.
			if(_dtFormat == null)
			{
				throw new System.NullReferenceException("impossible de récupérer le format du fichier "+sNomSection);
			}
    
            cmbCodePrestation = (ComboBox)oMet.LoadRef(cmbCodePrestation, sFichierRef, sListeRef, bValeurCode);
            // Shows the text of the entry LoadRef selected before any record is loaded, so the
            // label is not left blank.
            this.lblLib.Text = this.cmbCodePrestation.Text;
            _Finess = oTrt.RechBDDParamByNom(_PathApp,"FINESS");
            _Periode = oTrt.RechBDDParamByNom(_PathApp,"Periode");	
            _Annee = oTrt.RechBDDParamByNom(_PathApp,"Annee");

			// Delete mode shows the stored record so the user can see what will be removed;
			// new-record mode leaves the controls empty.
			if(eTypeTrt == ISaisie.eRetourTrt.Suppression)
            {
                this.btnOK.Text = "Supprimer";
                this.RemplirTextBoxes(oTrt.ChgtMAJ(sCnxBDD,_NomFic,_NumEnr));
            }
			else
            {
                this.btnOK.Text = "Enregistrer";
				if(eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
                {
                    this.RemplirTextBoxes(oTrt.ChgtMAJ(sCnxBDD,_NomFic,_NumEnr));
                    // Setting SelectedValue in RemplirTextBoxes changes the combo text, so the
                    // label is copied again to match the loaded code.
                    this.lblLib.Text = this.cmbCodePrestation.Text;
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
		/// Méthode requise pour la prise en charge du concepteur - ne pas modifier
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CnxEntryDialog));
            this.btnAnnuler = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNbreActPH = new System.Windows.Forms.TextBox();
            this.txtNbTot = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblLib = new System.Windows.Forms.Label();
            this.cmbCodePrestation = new System.Windows.Forms.ComboBox();
            this.btnRech = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnAnnuler
            // 
            this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuler.Location = new System.Drawing.Point(496, 136);
            this.btnAnnuler.Name = "btnAnnuler";
            this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
            this.btnAnnuler.TabIndex = 5;
            this.btnAnnuler.Text = "Annuler";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(16, 136);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 29);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "Enregistrer";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "Code Prestation ";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 27);
            this.label2.TabIndex = 8;
            this.label2.Text = "Nombre réalisé en activité libérale";
            // 
            // txtNbreActPH
            // 
            this.txtNbreActPH.Location = new System.Drawing.Point(136, 88);
            this.txtNbreActPH.MaxLength = 10;
            this.txtNbreActPH.Name = "txtNbreActPH";
            this.txtNbreActPH.Size = new System.Drawing.Size(160, 20);
            this.txtNbreActPH.TabIndex = 2;
            this.txtNbreActPH.Text = "";
            // 
            // txtNbTot
            // 
            this.txtNbTot.Location = new System.Drawing.Point(424, 88);
            this.txtNbTot.MaxLength = 10;
            this.txtNbTot.Name = "txtNbTot";
            this.txtNbTot.Size = new System.Drawing.Size(160, 20);
            this.txtNbTot.TabIndex = 3;
            this.txtNbTot.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(320, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 27);
            this.label3.TabIndex = 9;
            this.label3.Text = "Nombre réalisé hors activité libérale";
            // 
            // lblLib
            // 
            this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblLib.Location = new System.Drawing.Point(104, 40);
            this.lblLib.Name = "lblLib";
            this.lblLib.Size = new System.Drawing.Size(400, 40);
            this.lblLib.TabIndex = 7;
            // 
            // cmbCodePrestation
            // 
            this.cmbCodePrestation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCodePrestation.Location = new System.Drawing.Point(104, 16);
            this.cmbCodePrestation.Name = "cmbCodePrestation";
            this.cmbCodePrestation.Size = new System.Drawing.Size(400, 21);
            this.cmbCodePrestation.TabIndex = 0;
            this.cmbCodePrestation.SelectedValueChanged += new System.EventHandler(this.cmbCodePrestation_Leave);
            // 
            // btnRech
            // 
            this.btnRech.Location = new System.Drawing.Point(512, 16);
            this.btnRech.Name = "btnRech";
            this.btnRech.Size = new System.Drawing.Size(72, 23);
            this.btnRech.TabIndex = 1;
            this.btnRech.Text = "Recherche";
            this.btnRech.Click += new System.EventHandler(this.btnRech_Click);
            // 
            // CnxEntryDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.CancelButton = this.btnAnnuler;
            this.ClientSize = new System.Drawing.Size(610, 184);
            this.Controls.Add(this.btnRech);
            this.Controls.Add(this.cmbCodePrestation);
            this.Controls.Add(this.lblLib);
            this.Controls.Add(this.txtNbTot);
            this.Controls.Add(this.txtNbreActPH);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CnxEntryDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Methode qui permet de remplir les controles du masques a partir des champs d'un enregistrement
		/// </summary>
		/// <param name="r">ligne d'un tableau de donnée</param>
		public void RemplirTextBoxes(System.Data.DataRow r)
		{
			if(r == null)
			{
				MessageBox.Show("enregistrement invalide","Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
            // Columns 5, 6 and 7 of the stored row hold the code and the two counts; a code
            // missing from the combo list leaves no item selected.
            this.cmbCodePrestation.SelectedValue = r[5].ToString();
            this.txtNbreActPH.Text = r[6].ToString();
            this.txtNbTot.Text = r[7].ToString();
		}

        /// <summary>
        /// Builds the fixed-width line passed to SaisieValide: FINESS 9, type 3, year 4, period 2
        /// and code 9, all left-aligned, then each count right-aligned in 10, for 47 characters.
        /// For example, a count of "42" becomes eight spaces then "42". PadRight and PadLeft never
        /// cut a string, so a longer value shifts every field after it.
        /// </summary>
        private string Concat()
        {
            String sLigne = "";
            sLigne += _Finess.PadRight(9) + 
                            _TypeFic.PadRight(3)+
                            _Annee.PadRight(4) +
                            _Periode.PadRight(2);
            sLigne += this.cmbCodePrestation.SelectedValue.ToString().PadRight(9);
            sLigne += this.txtNbreActPH.Text.PadLeft(10)+this.txtNbTot.Text.PadLeft(10);
            return sLigne;
        }

        /// <summary>
        /// Returns the same seven values as Concat, in the same order but without padding. They are
        /// given with T_NomChamps to the insert and update calls.
        /// </summary>
        private string[] RecupChamp()
        {
            int iNbrChamp = 7;
            string[] T = new string[iNbrChamp];

            T[0] = _Finess;
            T[1] = _TypeFic;
            T[2] = _Annee;
            T[3] = _Periode;
            T[4] = this.cmbCodePrestation.SelectedValue.ToString();
            T[5] = this.txtNbreActPH.Text;
            T[6] = this.txtNbTot.Text;

            return T;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string sTable = "Config";

            string sCnxAccess = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
            string sCnxBDD = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sCnxAccess;

            QUATEVIA.API.PP.UTILS.BD.AccesBD oBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sCnxBDD);


            //condition (combo base)
            string sPathFmt = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];

            string[] sChpCleRef = { "CODEPREST" };
            // Joins the table to Config on FINESS and limits it to the current year and period; it
            // is also passed to TestUnicite as the scope of the duplicate check.
            string sWHERE = " WHERE " + _NomFic + ".FINESS = Config.FINESS AND " +
                                         _NomFic + ".ANNEE = '" + _Annee + "' AND " +
                                         _NomFic + ".PERIODE = '" + _Periode + "'";
            try
            {
                string[] sValeurCle = { this.cmbCodePrestation.SelectedValue.ToString()};
                string sSQL;
                // With no record selected, every row of the period is read; otherwise the query is
                // limited to the row whose NOBS equals _NumEnr.
                if (_NumEnr == "" && _LigCur == -1)
                {
                    sSQL = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + sWHERE;

                }
                else
                {
                    sSQL = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + sWHERE +
                        " AND " + _NomFic + "." + _NomKey + " = " + _NumEnr;
                }
                System.Data.DataTable dtBDD = oBD.doREQ_SEL_DT(sSQL, _NomFic);
                // A failed load throws here so the catch below reports it and no change is made.
                if (dtBDD == null)
                {
                    throw new System.NullReferenceException("Impossible de charger la table " + _NomFic);
                }


                #region Recup info
                //Recup 1 fois le noms des champs (pour les requetes SQL)
                string[] T_NomChamps = oTrt.RecupListNomChamps(_dtFormat,6);
                #endregion

                switch (_TypeTrt)
                {
                    //Insertion d`un nouvel enregistrement
                    case ISaisie.eRetourTrt.Nouveau:
                        //mise en forme de chaine pour test                        
                        oFmt.SaisieValide(_PathApp, sPathFmt, Concat());
                        // The check on CODEPREST runs after the format check and before the
                        // insert, so a code already present in the period blocks the insert
                        // through an exception.
                        oMet.TestUnicite(sCnxBDD, sChpCleRef, sValeurCle, _NomFic, sTable, sWHERE, _NumEnr);
                        
                        oTrt.InsertEnrInBDD(sCnxBDD, _NomFic, T_NomChamps, RecupChamp());
                        break;
                    //Mise a jour
                    case ISaisie.eRetourTrt.MiseAJour:

                          oFmt.SaisieValide(_PathApp, sPathFmt, Concat());
                          oMet.TestUnicite(sCnxBDD, sChpCleRef, sValeurCle, _NomFic, sTable, sWHERE, _NumEnr);
                      
                        // An update needs a key, so an empty _NumEnr stops it after the checks and
                        // before any write.
                        if (_NumEnr == "")
                        {
                            throw new InvalidCastException("Ligne selectionnée invalide.");
                        }
                     
                        oTrt.UpdateEnrInBDD(sCnxBDD, _NomFic, T_NomChamps, RecupChamp(), _NomKey, _NumEnr);
                        break;
                    //Suppression
                    case ISaisie.eRetourTrt.Suppression:
                        if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?",
                            "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            oTrt.DeleteEnrInBDD(sCnxBDD, _NomFic, _NomKey, _NumEnr);
                        }
                        else
                        {
                            // Returning before DialogResult is set keeps the dialog open with
                            // nothing deleted.
                            return;
                        }
                        break;
                    default:
                        throw new System.Exception("Erreur dans le choix des traitements");
                }

                // Setting DialogResult closes the modal dialog and tells the caller that a change
                // was made.
                this.DialogResult = DialogResult.OK;

            }
            catch (System.Exception f)
            {
                // Shows the innermost exception type and message; DialogResult stays unset, so the
                // dialog stays open for a correction.
                MessageBox.Show(f.GetBaseException().GetType() + " : Enregistrement annulé : " + System.Environment.NewLine + f.GetBaseException().Message,
                    "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Despite its name, this handler is wired to SelectedValueChanged, so the label follows
        /// every change of selection, including ones made from code.
        /// </summary>
        private void cmbCodePrestation_Leave(object sender, EventArgs e)
        {
            this.lblLib.Text = this.cmbCodePrestation.Text;
        }

        /// <summary>
        /// Uses the "L"+name setting for the search list, not the "T"+name list that fills the
        /// combo box, with the same "Ref"+name code file.
        /// </summary>
        private void btnRech_Click(object sender, EventArgs e)
        {
            string sListeRef = System.Configuration.ConfigurationSettings.AppSettings["L" + _NomFic];
            string sFichierRef = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["Ref" + _NomFic];
            FICHSUP.RechListe.RechList frm =
                    new FICHSUP.RechListe.RechList (_PathApp, sListeRef,
                        "Code", "Libelle", sFichierRef);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // A search closed with OK but with no code is reported as a format file error, and
                // the selection is left unchanged.
                if (frm.Code == null)
                {
                    MessageBox.Show("Erreur dans le fichier de format.");
                    return;
                }
                // A code missing from the combo list leaves no item selected; the label is then
                // set from the combo text.
                this.cmbCodePrestation.SelectedValue = frm.Code;
                this.lblLib.Text = this.cmbCodePrestation.Text;
            }
 
        }
	}
}
