namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	using System;
	using System.ComponentModel;
	using System.Data;
    using System.Drawing;
	using System.Windows.Forms;
	using FICHSUP.BDD;	
	using FICHSUP.Format;
    using FICHSUP_T2A7.metier;
    using FICHSUP.metier;
	using QUATEVIA.API.PP.UTILS.BD;

	/// <summary>
	/// Formulaire de saisie des montants.
	/// </summary>
	public class AmountEntryForm2 : System.Windows.Forms.Form
	{
		//******************************* VARIABLES LOCALES ****************************
        /// <summary>Variable de type Label</summary>
		private System.Windows.Forms.Label label3;
        /// <summary>Variable de type Button</summary>
		private System.Windows.Forms.Button btnOK;
        /// <summary>Variable de type Button</summary>
		private System.Windows.Forms.Button btnAnnuler;
        /// <summary>Variable de type Label</summary>
		private System.Windows.Forms.Label label1;
        /// <summary>Variable de type TextBox</summary>
		private System.Windows.Forms.TextBox txtUrgCent;
        /// <summary>Variable de type TextBox</summary>
		private System.Windows.Forms.TextBox txtUrg;

        /// <summary>Variable de type Button</summary>
        private System.Windows.Forms.Button btnHelp;

		/// <summary>Variable de type System.ComponentModel.Container</summary>
        private System.ComponentModel.IContainer components;

		//******************************* VARIABLES PRIVATES ****************************
        private string _LibelleFic;
        private string _TypeFic;
        private string _NomFic;
        private ISaisie.eRetourTrt _TypeTrt;
        private string _NumEnr;
        private int _LigCur;
        private string _PathApp;

        /// <summary>variable privee de type oTrt</summary>
        private DatabaseProcessor oTrt;				// Traitement BDD
        /// <summary>variable privee de type oMet</summary>
        private CMetier oMet;				// Métier
        /// <summary>variable privee de type oFmt</summary>
        private FormatHandler oFmt;					// Format
        /// <summary>variable privee de type oFct</summary>
        private CFonctions oFct = new CFonctions();	// Fonctions

        /// <summary>variable privee de type _dtFormat</summary>
        private DataTable _dtFormat;

        /// <summary>variable privee de type _nbChiffresApVirg</summary>
        private int _nbChiffresApVirg;
        /// <summary>variable privee de type _ValDftApVirg</summary>
        private char _ValDftApVirg;

        /// <summary>variable privee de type _Finess</summary>
        private string _Finess;
        /// <summary>variable privee de type _Periode</summary>
        private string _Periode;
        /// <summary>variable privee de type _Annee</summary>
        private string _Annee;

        /// <summary>variable privee de type _NomKey</summary>
        private string _NomKey;

        //Initialisation des filtres dataview
        /// <summary>variable privee de type iFiltLib</summary>
        private int iFiltLib = 0;
        /// <summary>variable privee de type iFiltExt</summary>
        private int iFiltExt = 1;
        /// <summary>variable privee de type iFiltTyp</summary>
        private int iFiltTyp = 3;

		//******************************* CONSTRUCTEUR ****************************
        /// <summary>Constructeur de l'objet Frm</summary>
        /// <remarks>Description de la Methode</remarks>
        public AmountEntryForm2(string sPathApp, DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt)
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
            
            oMet = new CMetier();	//Métier
            oTrt = new DatabaseProcessor();   //Traitement BDD
            oFmt = new FormatHandler();		//Format

            #region Initialisation des filtres dataview
            iFiltLib = 0;
            iFiltExt = 1;
            iFiltTyp = 3;
            #endregion

            // Amounts have exactly two decimal places, and a missing cent digit is filled with
            // '0'.
            _nbChiffresApVirg = 2;
            _ValDftApVirg = '0';

            // Columns 0, 1 and 3 of the row give the label, the file name and the file type. The
            // file name selects the table and the configuration keys, and the type selects the
            // format file.
            _LibelleFic = dr.ItemArray[iFiltLib].ToString();
            _NomFic = dr.ItemArray[iFiltExt].ToString();
            _TypeFic = dr.ItemArray[iFiltTyp].ToString();

            _TypeTrt = eTypeTrt;
            _NumEnr = sNumEnr;
            _LigCur = iLigCur;
            _PathApp = sPathApp;
            // NOBS is the key column used to find, update and delete one record.
            _NomKey = "NOBS";

            this.Text = "Saisie : " + _LibelleFic;

            string sSourcebd = (sPathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"]);
            string StrCnx = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sSourcebd;
            string cheminXmlRef = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["Ref" + _NomFic];
            string sNomTable = System.Configuration.ConfigurationSettings.AppSettings["T" + _NomFic];
            string sPathOutFichier = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];

            string sNomFichier = "champ";   //Récupérer le format des champs du type de fichier par le fichier de correspondance
            _dtFormat = oFmt.ReadXmlToDatatable(sPathOutFichier, sNomFichier);

            // Without a field format table the form cannot build column names for saving, so
            // construction stops here.
            if (_dtFormat == null)
                throw new NullReferenceException("impossible de récupérer le format du fichier " + sNomFichier);


            _Finess = oTrt.RechBDDParamByNom(_PathApp, "FINESS");
            _Periode = oTrt.RechBDDParamByNom(_PathApp, "Periode");
            _Annee = oTrt.RechBDDParamByNom(_PathApp, "Annee");

                // In delete mode the current values are also loaded, so the user can see what is
                // about to be removed. A new record starts with empty boxes.
                if (eTypeTrt == ISaisie.eRetourTrt.Suppression)
                {
                    btnOK.Text = "Supprimer";
                    RemplirTextBoxes(oTrt.ChgtMAJ(StrCnx, _NomFic, _NumEnr));

                }
                else
                {
                    btnOK.Text = "Enregistrer";
                    if (eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
                    {
                        RemplirTextBoxes(oTrt.ChgtMAJ(StrCnx, _NomFic, _NumEnr));
                    }
                }

        }

		/// <summary>Nettoyage des ressources utilisées</summary>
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
		///Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		///le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
        /// <remarks>Description de la Methode</remarks>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AmountEntryForm2));
            this.label3 = new System.Windows.Forms.Label();
            this.txtUrgCent = new System.Windows.Forms.TextBox();
            this.txtUrg = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnnuler = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(272, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(16, 40);
            this.label3.TabIndex = 13;
            this.label3.Text = ",";
            // 
            // txtUrgCent
            // 
            this.txtUrgCent.Location = new System.Drawing.Point(288, 21);
            this.txtUrgCent.MaxLength = 2;
            this.txtUrgCent.Name = "txtUrgCent";
            this.txtUrgCent.Size = new System.Drawing.Size(40, 20);
            this.txtUrgCent.TabIndex = 9;
            this.txtUrgCent.Text = "";
            this.txtUrgCent.Leave += new System.EventHandler(this.txtUrgCent_Leave);
            // 
            // txtUrg
            // 
            this.txtUrg.Location = new System.Drawing.Point(136, 21);
            this.txtUrg.MaxLength = 10;
            this.txtUrg.Name = "txtUrg";
            this.txtUrg.Size = new System.Drawing.Size(136, 20);
            this.txtUrg.TabIndex = 8;
            this.txtUrg.Text = "";
            this.txtUrg.Leave += new System.EventHandler(this.txtUrg_Leave);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(19, 61);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 29);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "Enregistrer";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnnuler
            // 
            this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuler.Location = new System.Drawing.Point(291, 61);
            this.btnAnnuler.Name = "btnAnnuler";
            this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
            this.btnAnnuler.TabIndex = 11;
            this.btnAnnuler.Text = "Annuler";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 32);
            this.label1.TabIndex = 12;
            this.label1.Text = "Montants (en euros)";
            // 
            // btnHelp
            // 
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.Location = new System.Drawing.Point(336, 18);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(24, 23);
            this.btnHelp.TabIndex = 14;
            this.btnHelp.Text = "?";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // AmountEntryForm2
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.CancelButton = this.btnAnnuler;
            this.ClientSize = new System.Drawing.Size(390, 102);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtUrgCent);
            this.Controls.Add(this.txtUrg);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "AmountEntryForm2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// RemplirTextBoxes :
        /// permet de remplir les champs de l'IHM
        /// </summary>
        /// <remarks>
        /// Description de la Methode
        /// a) GestionChiffresApresVirgule
        /// </remarks>
        public void RemplirTextBoxes(DataRow r)
        {
            string sValAvVirgule = "";
            string sValApVirgule = "";

            // If no record is found, a message is shown and the boxes stay empty. The dialog still
            // opens.
            if (r == null)
            {
                MessageBox.Show("enregistrement invalide");
                return;
            }

            // totalruhmco
            string ruhmcototal = r[5].ToString();
            oMet.GestionChiffresApresVirgule(ruhmcototal, out sValAvVirgule, out sValApVirgule, _nbChiffresApVirg, _ValDftApVirg);
            txtUrg.Text = sValAvVirgule;
            txtUrgCent.Text = sValApVirgule;
        }

        /// <summary>
        /// concat :
        /// permet de concaténer sous forme d'une chaine de caractère, la saisie de l'IHM
        /// </summary>
        private string Concat()
        {
            string sConcat = "";

            // Each field is padded to a fixed width, so every value keeps its offset in the string
            // even when FINESS, type, year or period is short. A null parameter would throw here.
            sConcat += _Finess.PadRight(9);
            sConcat += _TypeFic.PadRight(3);
            sConcat += _Annee.PadRight(4);
            sConcat += _Periode.PadRight(2);
            // The integer part is right-aligned in 10 characters, matching txtUrg.MaxLength. A
            // value this wide makes the string 9+3+4+2+10+2 = 30 characters, the fixed layout
            // passed to SaisieValide.
            sConcat += txtUrg.Text.PadLeft(10);
            // The cents are right-padded with _ValDftApVirg to _nbChiffresApVirg characters, so
            // "5" becomes "50". This matches the padding done in RecupChamp, so the validated
            // string and the stored value agree.
            sConcat += txtUrgCent.Text.PadRight(_nbChiffresApVirg, _ValDftApVirg);

            return sConcat;
        }

        /// <summary>
        /// RecupChamp
        /// Permet de récupérer dans un tableau tous les champs saisis
        /// </summary>
        /// <returns>Un tableau des champs saisis</returns>
        private string[] RecupChamp()
        {
            int iTailleTabChmpsSaisie = 5;
            string[] sTabChmpsSaisie = new string[iTailleTabChmpsSaisie];

            sTabChmpsSaisie[0] = _Finess;
            sTabChmpsSaisie[1] = _TypeFic;
            sTabChmpsSaisie[2] = _Annee;
            sTabChmpsSaisie[3] = _Periode;
            // Concatenating the integer and cent text before parsing stores the amount as a whole
            // number of cents. A blank cent box is padded to "00", so 12 euros and 5 in the cent
            // box give "12" + "50" = 1250, meaning 12,50 rather than 12,05. A non-numeric or empty
            // integer part makes Convert.ToInt64 throw, and btnOK_Click reports that as a
            // cancelled save.
            sTabChmpsSaisie[4] = Convert.ToInt64(txtUrg.Text + txtUrgCent.Text.PadRight(2, '0')).ToString();

            return sTabChmpsSaisie;
        }

        /// <summary>
        /// btnOK_Click :
        /// Procédure liée à l'événement Click du bouton OK
        /// </summary>
        /// <remarks>
        /// Description de la Methode        
        /// a) RemplApVirg
        /// b) TestUnicite
        /// c) InsertEnrInBDD
        /// d) UpdateEnrInBDD
        /// e) DeleteEnrInBDD
        /// </remarks>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            CMetier oMet = new CMetier();
            string sNomCfg = "Config";
            string sSourcebd = (_PathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"]);
            string StrCnx = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sSourcebd;
            AccesBD oAccesBD = new AccesBD(StrCnx);
            string cheminXmlRef = _PathApp + System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];
            string[] NomChampsAffecte = { "NoCode" };
            string[] NomChampsAjout = { "NoCode" };
            string StrRequeteBD;
            // The record is tied to the FINESS in the Config table and to the current year and
            // period. Quotes in the year and period are doubled so they can sit inside the SQL
            // string literals.
            string StrRequeteBDWhere = " WHERE " + _NomFic + ".FINESS = Config.FINESS AND " +
                                      _NomFic + ".ANNEE = '" + (_Annee ?? "").Replace("'", "''") + "' AND " +
                                      _NomFic + ".PERIODE = '" + (_Periode ?? "").Replace("'", "''") + "'";
            string[] TabValeurTxtBox;
            string[] NomChamps;
            System.Data.DataTable EnrSel;

            try
            {
                //Remplacer la valeur des décimales si elles ne sont pas remplies 
                oMet.RemplApVirg(txtUrg, txtUrgCent);

                //Récupérer le(s) champ(s) de(s) saisie(s)
                TabValeurTxtBox = RecupChamp();

                //Générer les requetes pour l'utilisation des méthodes SQL
                if (_NumEnr == "" && _LigCur == -1)
                {
                    StrRequeteBD = "SELECT " +
                        _NomFic + ".* FROM " +
                        _NomFic + " ," + "Config " +
                        StrRequeteBDWhere;
                }
                else
                {
                    // The key value _NumEnr is appended without quotes, so it has to be numeric
                    // text for this filter to parse.
                    StrRequeteBD = "SELECT " +
                        _NomFic + ".* FROM " +
                        _NomFic + " ," + "Config " +
                        StrRequeteBDWhere + " AND " +
                        _NomFic + "." + _NomKey + " = " + _NumEnr;
                }

                //Récupérer la table et la colonne des champs saisis
                EnrSel = oAccesBD.doREQ_SEL_DT(StrRequeteBD, _NomFic);
                if (EnrSel == null)
                {
                    throw new NullReferenceException("Impossible de charger la table " + _NomFic);
                }

                // Column names are read from the field format table. Their order must match the
                // five values built by RecupChamp, because the insert and update pair them by
                // position.
                NomChamps = oTrt.RecupListNomChamps(_dtFormat, 6);

                switch (_TypeTrt)
                {
                    case ISaisie.eRetourTrt.Nouveau:      //Insertion

                        //Voir si FINESS est unique
                        oFmt.SaisieValide(_PathApp, cheminXmlRef, Concat());
                        oMet.TestUnicite(StrCnx, NomChampsAjout, NomChampsAffecte, _NomFic, sNomCfg, StrRequeteBDWhere, _NumEnr);
                        oTrt.InsertEnrInBDD(StrCnx, _NomFic, NomChamps, TabValeurTxtBox);
                        break;

                    case ISaisie.eRetourTrt.MiseAJour:      //Mise à jour

                        oFmt.SaisieValide(_PathApp, cheminXmlRef, Concat());
                        oMet.TestUnicite(StrCnx, NomChampsAjout, NomChampsAffecte, _NomFic, sNomCfg, StrRequeteBDWhere, _NumEnr);

                        // This check comes after validation and the uniqueness test, so an update
                        // with no record number is rejected only at this point, still before
                        // anything is written.
                        if (_NumEnr == "")
                            throw new InvalidCastException("Ligne selectionnée invalide.");
                        oTrt.UpdateEnrInBDD(StrCnx, _NomFic, NomChamps, TabValeurTxtBox, _NomKey, _NumEnr);
                        break;

                    case ISaisie.eRetourTrt.Suppression:      //Suppression

                        if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            oTrt.DeleteEnrInBDD(StrCnx, _NomFic, _NomKey, _NumEnr);
                        else
                            return;
                        break;

                    default:
                        throw new Exception("Erreur dans le choix des traitements");

                }

                // Setting DialogResult closes the modal dialog and tells the caller the database
                // was changed. Any exception skips this line, so the dialog stays open.
                this.DialogResult = DialogResult.OK;

            }
            catch (Exception except)
            {
                // GetBaseException shows the innermost cause, so an error wrapped by the data
                // layer is reported with its own type and message.
                MessageBox.Show(except.GetBaseException().GetType() + " : Enregistrement annulé : " + Environment.NewLine + except.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// txtUrgCent_Leave :
        /// Procédure liée à l'événement Leave de la TextBox txtUrgCent
        /// </summary>
        /// <remarks>
        /// Description de la Methode        
        /// a) VerifDecimale
        /// </remarks>
        private void txtUrgCent_Leave(object sender, System.EventArgs e)
        {
            try
            {
                oMet.VerifDecimale(txtUrg, ((TextBox)sender));
            }
            catch (Exception except)
            {
                MessageBox.Show(except.GetBaseException().GetType() + " : " + Environment.NewLine + except.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// txtUrg_Leave :
        /// Procédure liée à l'événement Leave de la TextBox txtUrg
        /// </summary>
        /// <remarks>
        /// Description de la Methode        
        /// a) VerifDecimale
        /// </remarks>
        private void txtUrg_Leave(object sender, System.EventArgs e)
        {
            try
            {
                // No integer box is passed here, because only the integer part is being checked
                // when it is left.
                oMet.VerifDecimale(null, ((TextBox)sender));
            }
            catch (Exception except)
            {
                MessageBox.Show(except.GetBaseException().GetType() + " : " + Environment.NewLine + except.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// btnHelp_Click :
        /// Procédure liée à l'événement Click du bouton btnHelp
        /// </summary>
        /// <remarks>
        /// Description de la Methode
        /// </remarks>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("Il faut indiquer ici la somme des montants base de remboursement des actes CCAM réalisés.", "Aide sur les montants actes externes urgences CCAM", MessageBoxButtons.OK, MessageBoxIcon.Question);

        }
	}
}
