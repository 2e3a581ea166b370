/*
 * Lets the user create, edit or delete one record of a prestation file, made of a code chosen from
 * a reference list and a total count. The constructor reads the file label, name and type from a
 * DataRow and loads the export format from an XML file named in the app settings. It then fills
 * the code combo box, reads the FINESS, period and year parameters and, for update or delete,
 * copies the stored record into the controls. On OK, btnOK_Click checks the fixed-width line built
 * by Concat against the format and checks that the code is unique. It then inserts, updates or
 * deletes through DatabaseProcessor, and closes with OK only if no step threw.
 */
namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Configuration;

    /// <summary>
    /// Saisie d'une prestation : code prestation et nombre total réalisé.
    /// </summary>
    public class PrestationEntryForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnnuler;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblLib;
        private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.ComboBox cmbCodePrestation;
		private System.Windows.Forms.Button btnRech;

		private System.Windows.Forms.TextBox txtNbTot;
		
		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
		private ISaisie.eRetourTrt _TypeTrt;
		private string _NumEnr;
		private int _LigCur;

		/// <summary>
		/// Indexes into the row's ItemArray: 0 is the label, 1 the file name and 3 the file type.
		/// The file name is used both as the table name and as a suffix for settings keys. Index 2
		/// is not read.
		/// </summary>
		private const int iFiltLib=0;
		private const int iFiltExt=1;
		private const int iFiltTyp=3;
        private string _PathApp;
        private FICHSUP.BDD.DatabaseProcessor oTrt;
        private FICHSUP_T2A7.metier.CMetier oMet;
        private FICHSUP.Format.FormatHandler oFmt;
        private DataTable _dtFormat;
        private string _Finess;
        private string _Periode;
        private string _Annee;
        /// <summary>
        /// Key column of the record table, used to select, update and delete a single record by
        /// _NumEnr.
        /// </summary>
        private string _NomKey;
				
		public PrestationEntryForm( string sPathApp, DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			oMet = new FICHSUP_T2A7.metier.CMetier();
            oTrt = new FICHSUP.BDD.DatabaseProcessor();
            oFmt = new FICHSUP.Format.FormatHandler();
			
			this._LibelleFic = dr.ItemArray[iFiltLib].ToString();
			this._NomFic = dr.ItemArray[iFiltExt].ToString();
			this._TypeFic = dr.ItemArray[iFiltTyp].ToString();
			this._TypeTrt = eTypeTrt;
			this._NumEnr = sNumEnr;
			this._LigCur = iLigCur;

            this._PathApp = sPathApp;

            this._NomKey = "NOBS";
			this.Text="Saisie : "+_LibelleFic;

            // Jet connection string built from the application path plus the "bd" setting;
            // btnOK_Click builds the same string again.
            string strCnxBDFichSup = sPathApp + ConfigurationSettings.AppSettings["bd"];
            string strCnxProv = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + strCnxBDFichSup;


            //--------------------------------------------
            //- recup code prestation
            //--------------------------------------------
            string strFicRefPrest = sPathApp + ConfigurationSettings.AppSettings["Ref" + _NomFic];
            string strTableRefPrest = ConfigurationSettings.AppSettings["T" + _NomFic];

            bool enableRechFct = true;

            //- Format du fichier d'export
			string strDefaultformatPath = _PathApp + ConfigurationSettings.AppSettings[this._TypeFic];
			string strXMLtable = "champ";
			// Only the "champ" elements of the format file are read; without a format the
			// constructor throws and the form cannot be built.
			_dtFormat = oFmt.ReadXmlToDatatable(strDefaultformatPath, strXMLtable);
            if (_dtFormat == null)
			{
                throw new NullReferenceException("impossible de récupérer le format du fichier " + strXMLtable);
			}

            // LoadRef returns the combo box that replaces the field, and lblLib mirrors its
            // displayed text.
            cmbCodePrestation = (System.Windows.Forms.ComboBox)oMet.LoadRef(cmbCodePrestation, strFicRefPrest, strTableRefPrest, enableRechFct);

            lblLib.Text = cmbCodePrestation.Text;


            //--------------------------------------------
            //- recup paramétre
            //- finess + Periode + annee
            //--------------------------------------------
            _Finess = oTrt.RechBDDParamByNom( _PathApp, "FINESS");
            _Periode = oTrt.RechBDDParamByNom( _PathApp, "Periode");
            _Annee = oTrt.RechBDDParamByNom( _PathApp, "Annee");
            
            // Delete and update both load the existing record by _NumEnr so the user sees what is
            // affected; a new entry leaves the controls empty.
            if (eTypeTrt == ISaisie.eRetourTrt.Suppression)
            {
                this.btnOK.Text = "Supprimer";
                RemplirTextBoxes(oTrt.ChgtMAJ(strCnxProv, this._NomFic, this._NumEnr));
            }
            else 
            {
                this.btnOK.Text = "Enregistrer";
                if (eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
                {
                    RemplirTextBoxes(oTrt.ChgtMAJ(strCnxProv, this._NomFic, this._NumEnr));
                    this.lblLib.Text = this.cmbCodePrestation.Text;
                }
            }

		}

		/// <summary>
		/// Clean up any resources being used.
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
			    
		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CnxEntryDialog));
            this.btnAnnuler = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNbTot = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblLib = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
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
            // txtNbTot
            // 
            this.txtNbTot.Location = new System.Drawing.Point(120, 96);
            this.txtNbTot.MaxLength = 10;
            this.txtNbTot.Name = "txtNbTot";
            this.txtNbTot.Size = new System.Drawing.Size(384, 20);
            this.txtNbTot.TabIndex = 3;
            this.txtNbTot.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 27);
            this.label3.TabIndex = 9;
            this.label3.Text = "Nombre total réalisé";
            // 
            // lblLib
            // 
            this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblLib.Location = new System.Drawing.Point(104, 40);
            this.lblLib.Name = "lblLib";
            this.lblLib.Size = new System.Drawing.Size(400, 40);
            this.lblLib.TabIndex = 7;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.ReshowDelay = 100;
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
            // cnx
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
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "cnx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
		#endregion

		#region RemplirTextBoxes
		public void RemplirTextBoxes(DataRow r)
		{
			// A missing row only shows a warning, and the controls keep whatever they held.
			if (r == null)
			{
				MessageBox.Show("enregistrement invalide", "Avertissement" ,MessageBoxButtons.OK ,MessageBoxIcon.Warning);
				return;
			}
			// Columns 5 and 6 of the record hold the code and the total; setting SelectedValue
			// selects the list item whose value matches the code.
			cmbCodePrestation.SelectedValue = r.ItemArray[5].ToString();
			txtNbTot.Text = r.ItemArray[6].ToString();

            

		}
		#endregion 

		//*** Concatenation***
        private string Concat()
        {
            // Builds a fixed-width line of FINESS (9), type (3), year (4), period (2) and code
            // (9), all left-aligned, then the total right-aligned in 10. For example, a total of
            // "42" becomes eight spaces followed by "42". PadRight and PadLeft never truncate, so
            // an over-long value shifts every following field.
            string Strtemp = "";

            //* on crée la chaine qui contient le fichier
            Strtemp = Strtemp + _Finess.PadRight(9);
            Strtemp = Strtemp + _TypeFic.PadRight(3);
            Strtemp = Strtemp + _Annee.PadRight(4);
            Strtemp = Strtemp + _Periode.PadRight(2);
            Strtemp = Strtemp + cmbCodePrestation.SelectedValue.ToString().PadRight(9);
            Strtemp = Strtemp + txtNbTot.Text.PadLeft(10);

            return Strtemp;
        }

        private string[] RecupChamp()
        {
            // Same six values as Concat, without padding, in the order expected by the field names
            // from RecupListNomChamps(_dtFormat, 6).
            int size = 6;
            string[] tabTemp = new string[size];

            tabTemp[0] = _Finess;
            tabTemp[1] = _TypeFic;
            tabTemp[2] = _Annee;
            tabTemp[3] = _Periode;
            tabTemp[4] = cmbCodePrestation.SelectedValue.ToString();
            tabTemp[5] = txtNbTot.Text;

            return tabTemp;

        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Name of the parameter table, passed to TestUnicite so its check can use the same
            // join as strWhere.
            string strConfigFichier = "Config";

             string strCnxBDFichSup = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
             string strCnxProv = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + strCnxBDFichSup;

             QUATEVIA.API.PP.UTILS.BD.AccesBD answer = new QUATEVIA.API.PP.UTILS.BD.AccesBD(strCnxProv);
	        
	    
            string strDefaultformatPath = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[this._TypeFic];

            string[] tabNomchamps;
            //* definition des noms de champs pour le test d'unicité
            tabNomchamps = new string[] { "CODEPREST" };

            // Joins the record table to Config on FINESS and keeps only the current year and
            // period.
            string strWhere = " WHERE " + _NomFic + ".FINESS = Config.FINESS AND " + _NomFic + ".ANNEE = '" + _Annee + "' AND " +
                                  _NomFic + ".PERIODE = '" + _Periode + "'";
            
            try
            {
                string[] tabValueChamp = RecupChamp();
                //* valeurs pour le test d'unicité
                string[] tabValueCodePrestaRef = new string[] { cmbCodePrestation.SelectedValue.ToString() };
                string strCmd;
                // An empty _NumEnr with _LigCur at -1 means no row was selected, so every record
                // of the period is read; otherwise the query is narrowed to the key.
                if ((this._NumEnr == "") && (this._LigCur == -1))
                {
                    strCmd = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + strWhere;
                                    
                }
                else 
                {
                    strCmd = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + strWhere + " AND " + _NomFic + "." +
                        _NomKey + " = " + this._NumEnr;
                }

                DataTable dtFile = answer.doREQ_SEL_DT(strCmd, this._NomFic);
                if (dtFile == null)
                {
                    throw new NullReferenceException("Impossible de charger la table " + _NomFic);
                }

                string[] tabFormat = oTrt.RecupListNomChamps( _dtFormat, 6);

                // In the Nouveau and MiseAJour cases, SaisieValide and TestUnicite run before any
                // write. An exception from either skips the write and is reported by the catch
                // below.
                switch( this._TypeTrt )
                {
                   case  ISaisie.eRetourTrt.Nouveau:
                   
                       //*****saisie sur fentre******
                       oFmt.SaisieValide(_PathApp, strDefaultformatPath, Concat());

                       oMet.TestUnicite(strCnxProv, tabNomchamps, tabValueCodePrestaRef,
                           _NomFic, strConfigFichier, strWhere, _NumEnr);
                       oTrt.InsertEnrInBDD(strCnxProv, this._NomFic, tabFormat, tabValueChamp);
                       break;
               
                   case  ISaisie.eRetourTrt.MiseAJour:

                       oFmt.SaisieValide(_PathApp, strDefaultformatPath, Concat());

                       oMet.TestUnicite(strCnxProv, tabNomchamps, tabValueCodePrestaRef,
                                   _NomFic, strConfigFichier, strWhere, _NumEnr);
                       // An update needs the key of an existing record, and this check runs only
                       // after validation and the uniqueness test.
                       if (this._NumEnr == "")
                       {
                           throw new InvalidCastException("Ligne selectionnée invalide.");
                       }
                       oTrt.UpdateEnrInBDD(strCnxProv, this._NomFic, tabFormat, tabValueChamp, this._NomKey, this._NumEnr);
                       break;
                   case  ISaisie.eRetourTrt.Suppression:
                       // Answering No returns without setting DialogResult, so the dialog stays
                       // open.
                       if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                       {
                           oTrt.DeleteEnrInBDD(strCnxProv, this._NomFic, this._NomKey, this._NumEnr);
                       }
                       else
                       {
                           return;
                       }
                       break;
                   default:
                       throw new Exception("Erreur dans le choix des traitements");
                }

                // Reached only when every step succeeded; setting DialogResult closes the modal
                // dialog with OK.
                base.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Shows the innermost exception's type and message and leaves the form open for
                // correction.
                MessageBox.Show(ex.GetBaseException().GetType() + " : Enregistrement annulé : " + Environment.NewLine + ex.GetBaseException().Message,
                    "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
       


      private void cmbCodePrestation_Leave(object sender, System.EventArgs e)
        {
            // Keeps the label text in step with the selected code.
            this.lblLib.Text = this.cmbCodePrestation.Text;
        }

		private void btnRech_Click(object sender, System.EventArgs e)
		{

            // The search list reads the table named by the "L" key and the file named by the "Ref"
            // key, showing its Code and Libelle columns.
            string tableName = System.Configuration.ConfigurationSettings.AppSettings["L" + _NomFic];
            string strFicRef = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["Ref" + _NomFic];
            FICHSUP.RechListe.RechList oRechList = new FICHSUP.RechListe.RechList( _PathApp, tableName, "Code", "Libelle", strFicRef);

            
			if (oRechList.ShowDialog()==DialogResult.OK)
			{
                // If the list returns OK but no code, a message is shown and the current selection
                // is kept.
                if (oRechList.Code == null)
                {
                    MessageBox.Show("Erreur dans le fichier de format.");
                    return;
                }
                this.cmbCodePrestation.SelectedValue = oRechList.Code;
                this.lblLib.Text = this.cmbCodePrestation.Text;
			}

		}
	}
}
