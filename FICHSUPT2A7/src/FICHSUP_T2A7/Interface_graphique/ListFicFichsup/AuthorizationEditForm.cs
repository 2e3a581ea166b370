/*
 * A modal dialog for adding, editing or deleting one record of a fixed-layout data table in an
 * Access (Jet OLE DB) database. The constructor takes the table label, name and type from a
 * caller's DataRow, loads the XML field format and the FINESS, Annee and Periode parameters, and
 * fills the authorization-type combo from a reference table. In update and delete modes it also
 * loads the existing record into the controls. Those fields are shared state that btnOK_Click
 * reuses to build its queries, check the input and then insert, update or delete. DialogResult
 * becomes OK only when that sequence finishes without an exception.
 */
using System;
using System.Drawing;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using QUATEVIA.API.PP.UTILS.BD;
using FICHSUP.BDD;
using FICHSUP_T2A7.metier;
using FICHSUP.Format;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	/// <summary>
	/// Description résumée de AuthorizationEditForm.
	/// </summary>
    public class AuthorizationEditForm : System.Windows.Forms.Form
    {
        #region Les variables de la classe
        private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbxNbPassagesTot;
		private System.Windows.Forms.TextBox tbxNbHospit;
		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
		/// <summary>
		/// Selects which of the Nouveau, MiseAJour or Suppression branches the constructor and
		/// btnOK_Click take.
		/// </summary>
		private ISaisie.eRetourTrt _TypeTrt;
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;
        private System.Windows.Forms.Label lblLib;
        private FICHSUP.BDD.DatabaseProcessor oTrt;
        private FICHSUP_T2A7.metier.CMetier oMet;
		private System.Windows.Forms.ComboBox cmbTypeAutorisation;
        private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtFinGeo;
        private FICHSUP.Format.FormatHandler oFmt;
		private System.Data.DataTable _dtFormat;
		private string _Finess;
		private string _Periode;
		private string _Annee;
		private string _NomKey;
        #endregion
        #region Variables privées de la classe
        private int iFiltLib = 0;
        private int iFiltExt = 1;
        private int iFiltTyp = 3;
        #endregion
        #region Constructeur de la classe
        /// <summary>
        /// Columns 0, 1 and 3 of dr give the label, table name and type, and these drive every
        /// configuration lookup. For a table named X, the keys "RefX" and "TX" give the reference
        /// database path and the reference table name, and the type value is itself the key of the
        /// format XML path.
        /// </summary>
        public AuthorizationEditForm(string sPathApp,DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt)
		{
			// Requis pour la prise en charge du Concepteur Windows Forms
            InitializeComponent();
            oMet = new metier.CMetier();
            oTrt = new DatabaseProcessor();
            oFmt = new FormatHandler();
			// Indices des colonnes du dataRow dr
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
			// NOBS is the key column that the record-specific select, update and delete use to
			// target one row.
			_NomKey = "NOBS";
            this.Text = "Saisie : " + _LibelleFic;
			string sPathBD = sPathApp + ConfigurationSettings.AppSettings["bd"];
            string sPathBDConnectStr = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sPathBD;
            string sPathBDFormat = sPathApp + ConfigurationSettings.AppSettings["Ref"+_NomFic];
            string sNomT_Ref_TypeAutorisationn = ConfigurationSettings.AppSettings["T"+_NomFic];
			bool bMsgTraceOfTableLoad = true;

			string fichierformat = _PathApp+ConfigurationSettings.AppSettings[_TypeFic];
			string nomxmltopre="champ";
			_dtFormat = oFmt.ReadXmlToDatatable(fichierformat,nomxmltopre);
			// A missing format table makes the constructor throw, so the caller gets no form
			// instance.
			if(_dtFormat == null)
				throw new NullReferenceException("impossible de récupérer le format du fichier "+nomxmltopre);
			
			_Finess=oTrt.RechBDDParamByNom(_PathApp,"FINESS");
			_Periode=oTrt.RechBDDParamByNom(_PathApp,"Periode");
			_Annee=oTrt.RechBDDParamByNom(_PathApp,"Annee");
			
			// The combo returned by LoadRef is assigned back to the field, so the control on the
			// form must be that same instance.
			cmbTypeAutorisation = (System.Windows.Forms.ComboBox)oMet.LoadRef((System.Windows.Forms.ComboBox)cmbTypeAutorisation, sPathBDFormat, sNomT_Ref_TypeAutorisationn, bMsgTraceOfTableLoad);
			this.lblLib.Text= cmbTypeAutorisation.Text;
            // Only Suppression and MiseAJour load the stored row through _NumEnr. Nouveau leaves
            // the controls empty, with only the button caption set.
            if (eTypeTrt == ISaisie.eRetourTrt.Suppression)
            {
                btnOK.Text = "Supprimer";
                DataRow r;
				r = oTrt.ChgtMAJ(sPathBDConnectStr, _NomFic, _NumEnr);
                RemplirTextBoxes(r);
            }
            else
                btnOK.Text = "Enregistrer";

            if (eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
            {
				RemplirTextBoxes(oTrt.ChgtMAJ(sPathBDConnectStr, _NomFic, _NumEnr));
				// The label is refreshed after RemplirTextBoxes so it shows the type just loaded
				// from the row.
				this.lblLib.Text= cmbTypeAutorisation.Text;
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
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Because AcceptButton is btnOK and CancelButton is btnAnnuler, Enter triggers the save
        /// path and Escape closes the dialog with DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AuthorizationEditForm));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnnuler = new System.Windows.Forms.Button();
            this.tbxNbPassagesTot = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxNbHospit = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblLib = new System.Windows.Forms.Label();
            this.cmbTypeAutorisation = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.txtFinGeo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(16, 168);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 29);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "Enregistrer";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnnuler
            // 
            this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuler.Location = new System.Drawing.Point(424, 168);
            this.btnAnnuler.Name = "btnAnnuler";
            this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
            this.btnAnnuler.TabIndex = 5;
            this.btnAnnuler.Text = "Annuler";
            // 
            // tbxNbPassagesTot
            // 
            this.tbxNbPassagesTot.Location = new System.Drawing.Point(152, 128);
            this.tbxNbPassagesTot.MaxLength = 6;
            this.tbxNbPassagesTot.Name = "tbxNbPassagesTot";
            this.tbxNbPassagesTot.Size = new System.Drawing.Size(96, 20);
            this.tbxNbPassagesTot.TabIndex = 2;
            this.tbxNbPassagesTot.Text = "";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 128);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(144, 27);
            this.label1.TabIndex = 9;
            this.label1.Text = "Nombre de passages total";
            // 
            // tbxNbHospit
            // 
            this.tbxNbHospit.Location = new System.Drawing.Point(384, 128);
            this.tbxNbHospit.MaxLength = 6;
            this.tbxNbHospit.Name = "tbxNbHospit";
            this.tbxNbHospit.Size = new System.Drawing.Size(120, 20);
            this.tbxNbHospit.TabIndex = 3;
            this.tbxNbHospit.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(256, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(144, 27);
            this.label3.TabIndex = 10;
            this.label3.Text = "Nombre d\'hospitalisations";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 27);
            this.label2.TabIndex = 6;
            this.label2.Text = "Type d\'autorisation";
            // 
            // lblLib
            // 
            this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblLib.Location = new System.Drawing.Point(152, 48);
            this.lblLib.Name = "lblLib";
            this.lblLib.Size = new System.Drawing.Size(328, 24);
            this.lblLib.TabIndex = 7;
            // 
            // cmbTypeAutorisation
            // 
            this.cmbTypeAutorisation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTypeAutorisation.Items.AddRange(new object[] {
                    "POSU",
                    "SAU",
                    "UPATOU"});
            this.cmbTypeAutorisation.Location = new System.Drawing.Point(152, 16);
            this.cmbTypeAutorisation.Name = "cmbTypeAutorisation";
            this.cmbTypeAutorisation.Size = new System.Drawing.Size(352, 21);
            this.cmbTypeAutorisation.TabIndex = 0;
            this.cmbTypeAutorisation.SelectedValueChanged += new System.EventHandler(this.tbxTypeAutorisation_Leave);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.ReshowDelay = 100;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 80);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(144, 32);
            this.label4.TabIndex = 8;
            this.label4.Text = "FINESS de l\'établissement (code géographique)";
            // 
            // txtFinGeo
            // 
            this.txtFinGeo.Location = new System.Drawing.Point(152, 80);
            this.txtFinGeo.MaxLength = 9;
            this.txtFinGeo.Name = "txtFinGeo";
            this.txtFinGeo.Size = new System.Drawing.Size(352, 20);
            this.txtFinGeo.TabIndex = 1;
            this.txtFinGeo.Text = "";
            // 
            // AuthorizationEditForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.CancelButton = this.btnAnnuler;
            this.ClientSize = new System.Drawing.Size(522, 208);
            this.Controls.Add(this.tbxNbHospit);
            this.Controls.Add(this.txtFinGeo);
            this.Controls.Add(this.tbxNbPassagesTot);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbTypeAutorisation);
            this.Controls.Add(this.lblLib);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "AuthorizationEditForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AuthorizationEditForm";
            this.ResumeLayout(false);

        }
		#endregion

        #region la methode permettant de charger les enregistement dans les textbox pour affichage
        public void RemplirTextBoxes(DataRow r)
        {
            // A null row only shows a warning and leaves every control unchanged.
            if (r == null)
            {
                MessageBox.Show("enregistrement invalide", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
			
			// Row columns 5 to 8 hold the same four user fields that RecupChamp places at indices
			// 4 to 7.
			txtFinGeo.Text=r[5].ToString();
			cmbTypeAutorisation.SelectedValue=r[6].ToString();
            tbxNbPassagesTot.Text=r[7].ToString();
            tbxNbHospit.Text=r[8].ToString();
        }
        #endregion
		#region Methode de formatage du texte de l'enregistrement
        /// <summary>
        /// Builds one fixed-width line for format validation. The 9+3+4+2 header fields are
        /// left-aligned, FINESS geo is right-aligned to 9, the type is left-aligned to 6, and each
        /// count is right-aligned to 6, for 39 characters in total. For example, a count of "42"
        /// becomes "    42". PadLeft and PadRight never truncate, so only the MaxLength of 9 and 6
        /// on the text boxes keeps the user fields within their widths.
        /// </summary>
        private string Concat()
        {
            string sRetour = "";
			sRetour=sRetour+_Finess.PadRight(9)+_TypeFic.PadRight(3)+_Annee.PadRight(4)+_Periode.PadRight(2);
			sRetour=sRetour+this.txtFinGeo.Text.PadLeft(9);
			// With no type selected, SelectedValue is null and this throws. In btnOK_Click the
			// catch block turns that exception into a warning.
			sRetour=sRetour+this.cmbTypeAutorisation.SelectedValue.ToString().PadRight(6);
            sRetour=sRetour+this.tbxNbPassagesTot.Text.PadLeft(6);
            sRetour=sRetour+this.tbxNbHospit.Text.PadLeft(6);
	        
			return sRetour;
         }
		#endregion
		#region methodes servants las traitements (ajout, mise à jour, suppression)
		
		#region methode servant les insert, update
		/// <summary>
		/// The eight values are matched by position with the field names from RecupListNomChamps
		/// for insert and update, so their order must follow the format table.
		/// </summary>
		private string[] RecupChamp()
		{
			int ivaleur=8;
			string[] stab = new string[ivaleur];
	
			stab[0]=_Finess;
			stab[1]=_TypeFic;
			stab[2]=_Annee;
			stab[3]=_Periode;
			stab[4]=this.txtFinGeo.Text;
			stab[5]=this.cmbTypeAutorisation.SelectedValue.ToString();
			stab[6]=this.tbxNbPassagesTot.Text;
	        stab[7]=this.tbxNbHospit.Text;
			return stab;
		}
		#endregion
		
		private void btnOK_Click(object sender, System.EventArgs e)
		{
            string sNomTConfig = "Config";
			string sPathBD = _PathApp + ConfigurationSettings.AppSettings["bd"];
            string sPathBDConnectStr = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sPathBD;
			AccesBD obdfmt=new AccesBD(sPathBDConnectStr);
			string fichierformat=_PathApp+ConfigurationSettings.AppSettings[_TypeFic];
            string[] lstNomchamp = { "TYPAUTO", "FINESSGEO" };
            // Doubling single quotes keeps the year and period inside their SQL string literals,
            // and a null value becomes an empty string.
            string sAnneeSql = (_Annee ?? "").Replace("'", "''");
            string sPeriodeSql = (_Periode ?? "").Replace("'", "''");
            // Joins the data table to Config on FINESS and limits it to the current year and
            // period. The uniqueness check reuses this same clause.
            string wherecommun = " WHERE " + _NomFic + ".FINESS = " + sNomTConfig + ".FINESS AND " + _NomFic + ".ANNEE = '" + sAnneeSql + "' AND " + _NomFic + ".PERIODE = '" + sPeriodeSql + "'";
			
			try
			{
				string[] sValChamp=RecupChamp();
				string[] lstvaleur = {this.cmbTypeAutorisation.SelectedValue.ToString(), this.txtFinGeo.Text};
				string querystring;
				// An empty key together with row -1 means a new record, so the query selects the
				// whole period. Any other case needs a numeric key, and a non-numeric key throws,
				// which the catch below reports.
				if(_NumEnr=="" && _LigCur==-1)
				{
                    querystring = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ," + sNomTConfig + " " + wherecommun;
				}
				else
				{
					long lNumEnr;
					if(!long.TryParse(_NumEnr, out lNumEnr))
						throw new InvalidCastException("Ligne selectionnée invalide.");
                    querystring = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ," + sNomTConfig + " " + wherecommun + " AND " + _NomFic + "." + _NomKey + " = " + lNumEnr;
				}
				
				DataTable dt = obdfmt.doREQ_SEL_DT(querystring, _NomFic);
				// A null result stops the save before any validation or write.
				if (dt == null)
					throw new NullReferenceException("Impossible de charger la table " + _NomFic);
				
				//on recupere les libellés des champs de la bd du _dtFormat
				string[] libchamp= oTrt.RecupListNomChamps(_dtFormat,6);
                // In Nouveau and MiseAJour, format validation and the uniqueness check run before
                // the write. If either throws, the write and the OK result are both skipped.
                switch (_TypeTrt)
                {
                    case ISaisie.eRetourTrt.Nouveau:
                        //verification de la saisie par rapport au format du fichier
                        oFmt.SaisieValide(_PathApp, fichierformat, Concat());
                        //respect du unique key
						oMet.TestUnicite(sPathBDConnectStr, lstNomchamp, lstvaleur, _NomFic, sNomTConfig, wherecommun, _NumEnr);
                        //insert si OK
                        oTrt.InsertEnrInBDD(sPathBDConnectStr, _NomFic, libchamp, sValChamp);
                        break;
                    case ISaisie.eRetourTrt.MiseAJour:
                        //verification de la saisie par rapport au format du fichier
                        oFmt.SaisieValide(_PathApp, fichierformat, Concat());
                        //respect du unique key
						oMet.TestUnicite(sPathBDConnectStr, lstNomchamp, lstvaleur, _NomFic, sNomTConfig, wherecommun, _NumEnr);
						// An update without a key is rejected even after validation succeeds.
						if(_NumEnr=="")
							throw new InvalidCastException("Ligne selectionnée invalide.");
						//update si OK
                        oTrt.UpdateEnrInBDD(sPathBDConnectStr, _NomFic, libchamp, sValChamp, _NomKey, _NumEnr);
                        break;
                    case ISaisie.eRetourTrt.Suppression:
                        // Answering No returns at once, so the dialog stays open with no
                        // DialogResult set.
                        if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            oTrt.DeleteEnrInBDD(sPathBDConnectStr, _NomFic, _NomKey, _NumEnr);
                        else
                            return;
                        break;
                    default:
                        throw (new Exception("Erreur dans le choix des traitements"));
                }
                // Setting DialogResult closes the modal dialog and tells the caller that the
                // change was applied.
                this.DialogResult = DialogResult.OK;
			}
			catch(Exception ex)
			{
                // Reports the innermost exception, for example "System.InvalidCastException :
                // Enregistrement annulé :" followed by a line break and "Ligne selectionnée
                // invalide.".
                object[] objArr = new object[4] {ex.GetBaseException().GetType(), " : Enregistrement annulé : ", Environment.NewLine, ex.GetBaseException().Message};
                MessageBox.Show(string.Concat(objArr), "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
        }
		#endregion

        /// <summary>
        /// Wired to SelectedValueChanged rather than Leave, so lblLib follows the combo's text on
        /// every selection change.
        /// </summary>
        private void tbxTypeAutorisation_Leave(object sender, EventArgs e)
        {
			this.lblLib.Text = this.cmbTypeAutorisation.Text;
		}
	}
}
