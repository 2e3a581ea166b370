/*
 * Windows Forms dialog that exports establishment data for a chosen FINESS number, year and
 * period, one output file per ticked file type, either as plain text or as a signed zip archive
 * that can be handed to an external sending application. On opening it reads stored parameters and
 * reference lists to prefill the fields, and change handlers keep _Finess, _Annee and _Periode in
 * step with the controls. Each export queries the database into a fixed-width temporary file,
 * validates it against an XML format description and logs counts and errors to a shared report
 * file. It then copies the result as .txt, or builds a zip plus a timestamped backup copy.
 * ExportTmp stores its period mode in _TypPeriode, which the later authorisation check reads, and
 * the zip paths gathered in _ListFicZip are written to an ini file before the sending application
 * is started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using QUATEVIA.API.PP.UTILS.DESIGN;
using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP_T2A7.Classe;
using ePOP;
using UtilPOP;
using GestionArchivePop; 

namespace FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP
{
    /// <summary>
    /// Description résumée de FrmListExportFichier.
    /// </summary>
    public class FrmListExportFichier : FileSupportFormBase
    {
              
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;        
        private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbAnnee;
        private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbPeriode;
        private System.Windows.Forms.RadioButton radioButtonSTC;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonNonSTC;
        
        /// <summary>
        /// Direct database access, used for the scalar fallback-period query and for the check
        /// queries that return DataTables.
        /// </summary>
        private QUATEVIA.API.PP.UTILS.BD.AccesBD _oBD;
        private Util _U;
        private String _PathApplication;

        /// <summary>
        /// Reads and stores named parameters (FINESS, STC flag, Periode, Annee, PathEpop) and
        /// computes field widths from a format table.
        /// </summary>
        private DatabaseProcessor _oTrtBD;
        private FormatHandler _oFmt;
        /// <summary>
        /// Writes the report file (header block and appended lines) and reads the configuration
        /// file that yields the version and the list of files to sign.
        /// </summary>
        private FICHSUP_T2A7.metier.CMetier _oMet;
        private FICHSUP.metier.CFonctions _oFct;
        /// <summary>
        /// Writes rows in fixed-width layout; its nblig holds the row count of the latest fill,
        /// which ExportTmp reads right after each call.
        /// </summary>
        private FICHSUP.Fichiers.CFichierText _oTxt;

        /// <summary>
        /// Set as a side effect of NomFichierExport; it is always the last dot segment of the
        /// export file name.
        /// </summary>
        private String _ExtensionPmsi;
        /// <summary>
        /// _Finess, _Periode and _Annee mirror the controls, filled in InitVar and then updated by
        /// change handlers, and are the values put into queries, file names and archive metadata.
        /// </summary>
        private String _Finess;
        private String _Periode;
        private String _Annee;
        /// <summary>
        /// Full path of the report file; the format check writes its own report beside it with
        /// ".val" appended, and the folder part is passed to ReinitDir at each export.
        /// </summary>
        private String _NomLog;
        public QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAButton quateviaButtonPOP;
        private String _NomProduit;
        private System.Windows.Forms.Label labSelect;
        private System.Windows.Forms.CheckedListBox chklstFic;
        private System.Windows.Forms.Label labDeselect;
        /// <summary>
        /// Zip path of the file being exported; Exporter sets it for each file type before using
        /// it, so the value set by the folder textbox handler is replaced before any use.
        /// </summary>
        private String _PathFichierZip;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnDossier;
        private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox quateviaTextboxDossier;
        private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox txtFINESS;
        public QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAButton quateviaButtonExportTxt;

        /// <summary>
        /// "Mois" exports a single month, "Periode" every period up to the chosen one. ExportTmp
        /// sets it per file type and VerifAutorisationPeriode reads it afterwards, so the two must
        /// run in that order for the same type.
        /// </summary>
        private String _TypPeriode = "Mois";
        /// <summary>
        /// Semicolon-separated zip paths produced by the last archive export; emptied at the start
        /// of each Exporter call and handed to ExpEnvoiEpop.
        /// </summary>
        private String _ListFicZip;

        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first because InitVar writes into the controls; infobulle
        /// comes last so the tooltips show the values InitVar loaded. Exceptions are rethrown to
        /// whoever creates the form.
        /// </summary>
        public FrmListExportFichier()
        {
            try
            {

                //
                // Requis pour la prise en charge du Concepteur Windows Forms
                //
                InitializeComponent();
                //
                FileInfo fi = new FileInfo(Application.ExecutablePath);
                _PathApplication = fi.DirectoryName;
                _U = new Util();
                //
                // Initialisation des variables globales
                InitVar();               
                
                infobulle();


            }
            catch { throw; }
        }

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the base class then disposes the form
            // and its controls. The cancel button calls Dispose directly to close the form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form
        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmListExportFichier));
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbAnnee = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
            this.cmbPeriode = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
            this.radioButtonSTC = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonNonSTC = new System.Windows.Forms.RadioButton();
            this.quateviaButtonPOP = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAButton();
            this.labSelect = new System.Windows.Forms.Label();
            this.chklstFic = new System.Windows.Forms.CheckedListBox();
            this.labDeselect = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.quateviaTextboxDossier = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnDossier = new System.Windows.Forms.Button();
            this.txtFINESS = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox();
            this.quateviaButtonExportTxt = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // quateviaButtonValider
            // 
            this.quateviaButtonValider.Location = new System.Drawing.Point(128, 400);
            this.quateviaButtonValider.Name = "quateviaButtonValider";
            this.quateviaButtonValider.Size = new System.Drawing.Size(88, 32);
            this.quateviaButtonValider.TabIndex = 5;
            this.quateviaButtonValider.Text = "Exporter";
            this.quateviaButtonValider.Click += new System.EventHandler(this.quateviaButtonValider_Click);
            // 
            // quateviaButtonAnnuler
            // 
            this.quateviaButtonAnnuler.Location = new System.Drawing.Point(336, 400);
            this.quateviaButtonAnnuler.Name = "quateviaButtonAnnuler";
            this.quateviaButtonAnnuler.Size = new System.Drawing.Size(88, 32);
            this.quateviaButtonAnnuler.TabIndex = 6;
            this.quateviaButtonAnnuler.Click += new System.EventHandler(this.quateviaButtonAnnuler_Click);
            // 
            // quateviaLabelTitre
            // 
            this.quateviaLabelTitre.Name = "quateviaLabelTitre";
            this.quateviaLabelTitre.Size = new System.Drawing.Size(480, 24);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(8, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 32);
            this.label3.TabIndex = 80;
            this.label3.Text = "N° Finess";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(201, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 32);
            this.label1.TabIndex = 82;
            this.label1.Text = "Période";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(8, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 32);
            this.label4.TabIndex = 84;
            this.label4.Text = "Année";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbAnnee
            // 
            this.cmbAnnee.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmbAnnee.Location = new System.Drawing.Point(80, 58);
            this.cmbAnnee.Name = "cmbAnnee";
            this.cmbAnnee.Size = new System.Drawing.Size(96, 24);
            this.cmbAnnee.TabIndex = 2;
            this.cmbAnnee.Text = "cmbAnnee";
            // 
            // cmbPeriode
            // 
            this.cmbPeriode.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmbPeriode.Location = new System.Drawing.Point(256, 32);
            this.cmbPeriode.Name = "cmbPeriode";
            this.cmbPeriode.Size = new System.Drawing.Size(208, 24);
            this.cmbPeriode.TabIndex = 1;
            this.cmbPeriode.Text = "cmbPeriode";
            // 
            // radioButtonSTC
            // 
            this.radioButtonSTC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioButtonSTC.Location = new System.Drawing.Point(8, 16);
            this.radioButtonSTC.Name = "radioButtonSTC";
            this.radioButtonSTC.Size = new System.Drawing.Size(104, 16);
            this.radioButtonSTC.TabIndex = 3;
            this.radioButtonSTC.Text = "Fichier STC";
            this.radioButtonSTC.CheckedChanged += new System.EventHandler(this.radioButtonSTC_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButtonSTC);
            this.groupBox1.Controls.Add(this.radioButtonNonSTC);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(16, 96);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(272, 38);
            this.groupBox1.TabIndex = 88;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Type de Fichier";
            // 
            // radioButtonNonSTC
            // 
            this.radioButtonNonSTC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.radioButtonNonSTC.Location = new System.Drawing.Point(144, 16);
            this.radioButtonNonSTC.Name = "radioButtonNonSTC";
            this.radioButtonNonSTC.Size = new System.Drawing.Size(112, 16);
            this.radioButtonNonSTC.TabIndex = 4;
            this.radioButtonNonSTC.Text = "Fichier Non STC";
            this.radioButtonNonSTC.CheckedChanged += new System.EventHandler(this.radioButtonNonSTC_CheckedChanged);
            // 
            // quateviaButtonPOP
            // 
            this.quateviaButtonPOP.BackColor = System.Drawing.Color.Beige;
            this.quateviaButtonPOP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.quateviaButtonPOP.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.quateviaButtonPOP.ForeColor = System.Drawing.Color.Navy;
            this.quateviaButtonPOP.Location = new System.Drawing.Point(32, 400);
            this.quateviaButtonPOP.Name = "quateviaButtonPOP";
            this.quateviaButtonPOP.Size = new System.Drawing.Size(88, 32);
            this.quateviaButtonPOP.TabIndex = 93;
            this.quateviaButtonPOP.Text = "Ajouter au panier e-POP";
            this.quateviaButtonPOP.Click += new System.EventHandler(this.quateviaButtonPOP_Click);
            // 
            // labSelect
            // 
            this.labSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labSelect.ForeColor = System.Drawing.Color.Blue;
            this.labSelect.Location = new System.Drawing.Point(136, 376);
            this.labSelect.Name = "labSelect";
            this.labSelect.Size = new System.Drawing.Size(100, 16);
            this.labSelect.TabIndex = 96;
            this.labSelect.Text = "Sélectioner tout";
            this.labSelect.Click += new System.EventHandler(this.labSelect_Click);
            // 
            // chklstFic
            // 
            this.chklstFic.CheckOnClick = true;
            this.chklstFic.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.chklstFic.Location = new System.Drawing.Point(16, 144);
            this.chklstFic.Name = "chklstFic";
            this.chklstFic.Size = new System.Drawing.Size(448, 229);
            this.chklstFic.TabIndex = 94;
            // 
            // labDeselect
            // 
            this.labDeselect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labDeselect.ForeColor = System.Drawing.Color.Blue;
            this.labDeselect.Location = new System.Drawing.Point(248, 376);
            this.labDeselect.Name = "labDeselect";
            this.labDeselect.Size = new System.Drawing.Size(100, 16);
            this.labDeselect.TabIndex = 95;
            this.labDeselect.Text = "désélectioner tous";
            this.labDeselect.Click += new System.EventHandler(this.labDeselect_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 32);
            this.label2.TabIndex = 84;
            this.label2.Text = "Année";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // quateviaTextboxDossier
            // 
            this.quateviaTextboxDossier.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.quateviaTextboxDossier.Location = new System.Drawing.Point(256, 64);
            this.quateviaTextboxDossier.Name = "quateviaTextboxDossier";
            this.quateviaTextboxDossier.Size = new System.Drawing.Size(184, 22);
            this.quateviaTextboxDossier.TabIndex = 97;
            this.quateviaTextboxDossier.Text = "";
            this.quateviaTextboxDossier.TextChanged += new System.EventHandler(this.quateviaTextboxDossier_TextChanged);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label5.Location = new System.Drawing.Point(203, 67);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 16);
            this.label5.TabIndex = 82;
            this.label5.Text = "Dossier";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDossier
            // 
            this.btnDossier.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnDossier.Location = new System.Drawing.Point(448, 64);
            this.btnDossier.Name = "btnDossier";
            this.btnDossier.Size = new System.Drawing.Size(24, 22);
            this.btnDossier.TabIndex = 98;
            this.btnDossier.Text = "...";
            this.btnDossier.Click += new System.EventHandler(this.btnfichier_Click);
            // 
            // txtFINESS
            // 
            this.txtFINESS.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtFINESS.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtFINESS.Location = new System.Drawing.Point(80, 32);
            this.txtFINESS.MaxLength = 9;
            this.txtFINESS.Name = "txtFINESS";
            this.txtFINESS.Size = new System.Drawing.Size(96, 22);
            this.txtFINESS.TabIndex = 0;
            this.txtFINESS.Text = "TXTFINESS";
            this.txtFINESS.Validating += new System.ComponentModel.CancelEventHandler(this.txtFINESS_Validating);
            // 
            // quateviaButtonExportTxt
            // 
            this.quateviaButtonExportTxt.BackColor = System.Drawing.Color.Beige;
            this.quateviaButtonExportTxt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.quateviaButtonExportTxt.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.quateviaButtonExportTxt.ForeColor = System.Drawing.Color.Navy;
            this.quateviaButtonExportTxt.Location = new System.Drawing.Point(232, 400);
            this.quateviaButtonExportTxt.Name = "quateviaButtonExportTxt";
            this.quateviaButtonExportTxt.Size = new System.Drawing.Size(88, 32);
            this.quateviaButtonExportTxt.TabIndex = 93;
            this.quateviaButtonExportTxt.Text = "Exporter au format TXT";
            this.quateviaButtonExportTxt.Click += new System.EventHandler(this.quateviaButtonExportTxt_Click);
            // 
            // FrmListExportFichier
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ClientSize = new System.Drawing.Size(480, 469);
            this.Controls.Add(this.txtFINESS);
            this.Controls.Add(this.btnDossier);
            this.Controls.Add(this.labSelect);
            this.Controls.Add(this.chklstFic);
            this.Controls.Add(this.labDeselect);
            this.Controls.Add(this.quateviaButtonPOP);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cmbAnnee);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbPeriode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.quateviaTextboxDossier);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.quateviaButtonExportTxt);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(520, 264);
            this.MaximumSize = new System.Drawing.Size(488, 496);
            this.MinimumSize = new System.Drawing.Size(488, 496);
            this.Name = "FrmListExportFichier";
            this.Controls.SetChildIndex(this.quateviaButtonExportTxt, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.quateviaTextboxDossier, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cmbPeriode, 0);
            this.Controls.SetChildIndex(this.quateviaLabelTitre, 0);
            this.Controls.SetChildIndex(this.quateviaButtonValider, 0);
            this.Controls.SetChildIndex(this.quateviaButtonAnnuler, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.cmbAnnee, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.quateviaButtonPOP, 0);
            this.Controls.SetChildIndex(this.labDeselect, 0);
            this.Controls.SetChildIndex(this.chklstFic, 0);
            this.Controls.SetChildIndex(this.labSelect, 0);
            this.Controls.SetChildIndex(this.btnDossier, 0);
            this.Controls.SetChildIndex(this.txtFINESS, 0);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Export
        /// <summary>
        /// Builds zip archives and backup copies but, unlike the package button, does not start the
        /// sending application.
        /// </summary>
        private void quateviaButtonValider_Click(object sender, System.EventArgs e)
        {
            Exporter("Epop");
        }

        //-----------Fonctions -------------
        //----------------------------
        // FONCTIONS
        //----------------------------

        //initialisation des variables        
        private void InitVar()
        {
            // Builds the helper objects, then prefills the form from stored parameters and
            // reference lists. Any failure is only written to the console, so the form still opens
            // with whatever was loaded up to that point.
            try
            {
                _oTrtBD = new DatabaseProcessor();
                _oFmt = new FormatHandler();
                _oMet = new FICHSUP_T2A7.metier.CMetier();
                _oFct = new FICHSUP.metier.CFonctions();
                _oTxt = new FICHSUP.Fichiers.CFichierText();
                
                FileInfo fi = new FileInfo(Application.ExecutablePath);
                _PathApplication = fi.DirectoryName;

                _oBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD();                
                _U = new Util();

                // The report path is the application folder with the "login" setting appended
                // directly, with no separator added.
                _NomLog = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["login"] ;

                string sVersion, sSignature;
                // Only the version is used here, to build the product label written in report
                // headers; the returned file list is ignored.
                _oMet.InfoCfg(_PathApplication, out sVersion, out sSignature, _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["cfg"]);
                _NomProduit = Application.ProductName + " " + sVersion;

                // The FINESS box is filled before its TextChanged handler is attached, so _Finess
                // is copied by hand a few lines below.
                txtFINESS.Text = _oTrtBD.RechBDDParamByNom("FINESS");

                // The export folder saved by the previous export (same ini section and key that
                // Exporter writes) is reused; with no ini file the user's temp folder is proposed.
                // The relative path resolves against the current working directory, not the
                // application folder.
                FileInfo file = new FileInfo(".\\fichsup.ini");
                if (file.Exists)
                {
                    ePOP.IniFile iniIhm = new IniFile(".\\fichsup.ini");
                    quateviaTextboxDossier.Text = iniIhm.IniReadValue("export", "repfic");
                }
                else
                    quateviaTextboxDossier.Text =  (System.IO.Path.GetTempPath());               

                // "E" selects the period rows of the ref table; each loader also selects the value
                // saved in the parameters.
                ChargerPeriode("E");
                ChargerAnnee();

                // These reads must follow ChargerPeriode and ChargerAnnee. A combo with no
                // matching selection gives an empty value, to be chosen in the list.
                _Finess = txtFINESS.Text;
                _Periode = Convert.ToString(cmbPeriode.SelectedValue);
                _Annee = Convert.ToString(cmbAnnee.SelectedValue);

                // Handlers are attached only after the lists are loaded and the fields read, so
                // the loading itself does not run them.
                txtFINESS.TextChanged += new EventHandler(this.txtFINESS_TextChanged);    
                cmbPeriode.SelectedIndexChanged += new EventHandler(this.cmbPeriode_SelectedIndexChanged);
                cmbAnnee.SelectedIndexChanged += new EventHandler(this.cmbAnnee_SelectedIndexChanged);

                // A stored STC flag of "1" selects the STC list; any other value, including empty,
                // selects the non-STC list. Checking either radio button fires its CheckedChanged
                // handler, which fills the file checklist.
                string sSTC = _oTrtBD.RechBDDParamByNom("STC");

                if (sSTC == "1")
                {
                    radioButtonSTC.Checked = true;
                }
                else
                {
                    radioButtonNonSTC.Checked = true;
                }
                
            }
            catch (Exception se)
            {
                Console.Write(se.Message);
            }      
        
        }

        //Retourne le nom du fichier a exporté
        private string NomFichierExport( string codeTypeFichier)
        {
             
             
            //Extension POP
            switch (codeTypeFichier)
            {
                // Six codes map to a longer suffix; any other code is used as its own suffix, so
                // "ald" stays "ald".
                case "cnx":
                    _ExtensionPmsi = "cnx-ngap";
                    break;
                case "urg":
                    _ExtensionPmsi = "urg-ngap";
                    break;
                case "exc":
                    _ExtensionPmsi = "cnx-ccam";
                    break;
                case "urc":
                    _ExtensionPmsi = "urg-ccam";
                    break;
                case "mae":
                    _ExtensionPmsi = "ccam-mnt-cnx";
                    break;
                case "mau":
                    _ExtensionPmsi = "ccam-mnt-urg";
                    break;
                default:
                    _ExtensionPmsi = codeTypeFichier;
                    break;
            }


            string s;

            // The Test period writes 00 in place of the period code: for FINESS F, year A, period
            // 03 and code cnx the name is F.A.03.cnx-ngap, in Test F.A.00.cnx-ngap.
            // CreationArchive reads this third dot segment back to detect Test.
            if (cmbPeriode.Text == "Test")
                s = _Finess + "." + _Annee + ".00." + _ExtensionPmsi;

            else
                s = _Finess + "." + _Annee + "." + _Periode + "." + _ExtensionPmsi;

            return s;
             
        }

        private String InitDossierTmp()
        {
            // Passes to ReinitDir the working folder from the "wks" setting and the folder part of
            // the report path (text before its last backslash), then returns the working folder
            // where temporary export files go. Runs once per export, before the report header is
            // written.
            try
            {               
                String sFicLocalEntree = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["wks"];

                _oFct.ReinitDir(sFicLocalEntree);// ajout d'un dossier temporalire
                _oFct.ReinitDir(_NomLog.Substring(0, _NomLog.LastIndexOf("\\")));
                return sFicLocalEntree;
            }
            catch { throw; }
        }

        /// <summary>
        /// Looks up a file type's row in the STC or non-STC reference file, whichever radio button
        /// is checked, so the list shown and the reference used come from the same file. Exporter
        /// reads column 0 as the archive comment, 2 as the archive type and 3 as the settings key
        /// of the format file.
        /// </summary>
        private DataRow InfoFichier(String TypFichier)
        {
            try
            {                
                String sNomFicRef;
                if (radioButtonNonSTC.Checked)
                {
                    sNomFicRef = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicNonSTC"];                    
                }
                else
                {
                    sNomFicRef = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicSTC"];           
                }
                DataRow dr = _oMet.RechInfosFormat(TypFichier, sNomFicRef, "fichier", "extension");          
                return dr;
            }
            catch { throw; }
        }        

        /// <summary>
        /// Builds a 14-digit stamp day, month, year, hour, minute, second from the short date
        /// string split on '/' or ':'; the part order follows the current culture's short date
        /// pattern. For day 5, month 3 at 09:07:02 with a day/month/year culture it gives 0503, the
        /// four-digit year, then 090702.
        /// </summary>
        private String CalcDateHeurTt()
        {
            char[] charSeparator = new char[] { '/',':' };
            DateTime dtMaintenant = DateTime.Now;
            string[] result = dtMaintenant.Date.ToString("d").Split(charSeparator);
            return result[0].PadLeft(2, '0') + result[1].PadLeft(2, '0') + result[2].PadLeft(4, '0') + dtMaintenant.Hour.ToString().PadLeft(2, '0') +
                dtMaintenant.Minute.ToString().PadLeft(2, '0') + dtMaintenant.Second.ToString().PadLeft(2, '0');
            
        }

        /// <summary>
        /// Runs one export for each ticked file type; "Text" writes .txt copies, any other value
        /// builds zip archives. Returns false when the FINESS check fails or an exception stops the
        /// run, true otherwise even if some files had errors, which the final message reports
        /// instead. The package button starts the sending application only on true.
        /// </summary>
        private Boolean Exporter(String TypeExport)
        {
            try
            {
                
                // A missing or empty folder falls back to the temp folder before being saved to
                // the ini file, so the next opening proposes a folder that exists.
                if (!Directory.Exists(quateviaTextboxDossier.Text))
                {
                    quateviaTextboxDossier.Text = System.IO.Path.GetTempPath();
                }
                ePOP.IniFile iniIhm = new IniFile(".\\fichsup.ini");
                iniIhm.IniWriteValue("export", "repfic", quateviaTextboxDossier.Text);


                // Column positions in the reference row returned by InfoFichier: 0 holds the name
                // used as archive comment, 2 the archive type.
                int TypeArchiveInFileInfo, FileNameInFileInfo;
                FileNameInFileInfo = 0; TypeArchiveInFileInfo = 2;
                
                _ListFicZip = "";
                this.Cursor = Cursors.WaitCursor;

                try
                {
                    // A FormatException from the format check stops the whole export before any
                    // folder is reset or report written.
                    _oFmt.VerifFmtFiness(_Finess);
                }
                catch (FormatException fe)
                {
                    MessageBox.Show("Veuillez saisir un N° FINESS Valide." + System.Environment.NewLine + fe.Message, "N° FINESS invalide", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                                
                // création du repertoire de travail temporaire
                string sPathTmpExport = InitDossierTmp();
                string sNomTypFic = "";
                string sCodeTypeFic = "";

                // Starts the report with a header carrying product, FINESS, period and year; every
                // later step appends to it.
                _oMet.Cartouche(_NomLog, _NomProduit, _Finess, _Periode, _Annee);

                // Collects ExportTmp results and ";ErreurFormat" markers; it stays empty only when
                // every file had rows for the asked period and no format error, and that decides
                // the final message.
                string sRetourExport = "";
                 
                for( int i = 0 ; i < chklstFic.CheckedItems.Count ; i++)
                {
                    // Checklist entries read "code - label"; the text before " -" is the type
                    // code. The full entry goes to ExportTmp, which cuts it the same way and also
                    // prints it in the report header.
                    sNomTypFic = chklstFic.CheckedItems[i].ToString();
                    sNomTypFic = sNomTypFic.Substring(0,sNomTypFic.IndexOf (" -"));

                    sCodeTypeFic = chklstFic.CheckedItems[i].ToString();
                    
                    //Récupération des infos du fichiers à exporter
                    DataRow dr = InfoFichier(sNomTypFic);
                    // Column 3 is a settings key naming the format description, resolved against
                    // the application folder.
                    string sfichierSTC = dr.ItemArray[3].ToString();
                    string sCheminFichier = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings[sfichierSTC];

                    

                    if (quateviaTextboxDossier.Text == "")
                    {
                        _PathFichierZip = _PathApplication + "\\" + NomFichierExport(sNomTypFic) + ".zip";

                    }
                    else
                        _PathFichierZip = quateviaTextboxDossier.Text + "\\" + NomFichierExport(sNomTypFic) + ".zip";

                    //
                    string sPathFichierTmp = sPathTmpExport + "\\" + NomFichierExport(sNomTypFic);
                    // The raw query output goes to the name plus ".tmp"; ControlValidFic writes
                    // the checked file under the name without it, then the .tmp is deleted.
                    string spathFichierTmpTmp = sPathFichierTmp  + ".tmp";

                    //Exportation du fichier coté TMP                    
                    string sRetour = ExportTmp(dr, spathFichierTmpTmp, sCodeTypeFic);
                    sRetourExport += sRetour;
                    // A type with no rows, and no earlier period to fall back on, produces no
                    // file; its marker still turns the final message into a warning.
                    if (sRetour != "ErreurFichier")
                    {
                        int iNbLu;
                        int iNbOK;
                        int iNbKO;

                        // contrôle du fichier TMP par rapport au format
                        _oFmt.ControlValidFic(_PathApplication, spathFichierTmpTmp, _NomLog + ".val", sPathFichierTmp, sCheminFichier,
                                     out iNbLu, out iNbOK, out iNbKO);

                        // supprime le fichier temporaire
                        System.IO.File.Delete(spathFichierTmpTmp);

                        // With rejected lines the .val report is appended to the main report, a
                        // blank line added, and the .val deleted so the next file starts fresh.
                        // The file is still delivered.
                        if (iNbKO > 0)
                        {
                            sRetourExport +=";ErreurFormat";
                            // rajoute le contenu du fichier fval au fichier log : log
                            _oFct.CopieFicInFic(_NomLog + ".val", _NomLog, true);
                            // écrit dans le fichier log
                            _oMet.EcritFichierLog(_PathApplication, _NomProduit, _NomLog, false, false, true, "" + System.Environment.NewLine);
                            _oFct.DeleteFile(_NomLog + ".val");
                        }


                        // Any older .txt of the same name is removed first, because File.Copy
                        // without overwrite throws when the target exists.
                        if (TypeExport == "Text")
                        {
                            // Delete text file if exist
                            if (File.Exists(quateviaTextboxDossier.Text + "\\" + NomFichierExport(sNomTypFic) + ".txt"))
                            {
                                File.Delete(quateviaTextboxDossier.Text + "\\" + NomFichierExport(sNomTypFic) + ".txt");
                            }

                            File.Copy(sPathFichierTmp, quateviaTextboxDossier.Text + "\\" + NomFichierExport(sNomTypFic) + ".txt");
                            File.Delete(sPathFichierTmp);
                        }
                        else
                        {                      
                            // The zip goes to the chosen folder, then is copied to the
                            // "sauvegarde" folder under the same name plus "_" and a time stamp,
                            // e.g. F.A.03.cnx-ngap_ followed by the 14 digits and .zip; a copy
                            // made in the same second is overwritten.
                            CreationArchive(dr.ItemArray[TypeArchiveInFileInfo].ToString(), sPathFichierTmp, _PathFichierZip, dr.ItemArray[FileNameInFileInfo].ToString());
                            // s'il le dossier sauvegarde n'existe pas dans le répertoire de FICHSUP, il est crée
                            if (!Directory.Exists(_PathApplication + System.Configuration.ConfigurationSettings.AppSettings["sauvegarde"]))
                                Directory.CreateDirectory(_PathApplication + System.Configuration.ConfigurationSettings.AppSettings["sauvegarde"]);
                            // copie le fichier au nom de l'établissement au répertoire de sauvegarde
                            string s1 = _PathFichierZip;
                            string s2 = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["sauvegarde"] + "\\" + NomFichierExport(sNomTypFic) + "_" + CalcDateHeurTt() + ".zip";
                            System.IO.File.Copy(s1, s2, true);


                            FileInfo fi = new FileInfo(sPathFichierTmp);
                            if (fi.Exists) fi.Delete();

                            // Builds the list read by ExpEnvoiEpop: two files give path1;path2.
                            if (_ListFicZip != "")
                            {
                                _ListFicZip += ";";
                            }
                            _ListFicZip += _PathFichierZip;

                        }
                    }
                }

                // Every file exported cleanly: offer to open the report and wait until its viewer
                // closes.
                if (sRetourExport == "")
                {
                    if (MessageBox.Show("Exportation terminée avec succès,\nvoulez-vous visualiser le rapport des fichiers exportés?", "Exportation terminée avec succès", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        Process.Start(_NomLog).WaitForExit();
                    }
                }
                else
                {
                    string sMessage = "";

                    // A MaxPeriode marker from any file selects the fallback-period warning, even
                    // if other files also had errors.
                    if (sRetourExport.IndexOf("MaxPeriode") != -1)
                    {
                        sMessage = "ATTENTION REQUISE :\nVous avez demandé l'exportation des données pour M" + _Periode + ".";
                        sMessage += "\nPour certains fichiers, aucune donnée n'a été trouvée.";
                        sMessage +="\nFICHSUP a exporté à la place les données d'une période antérieure.\nVoulez-vous visualiser le détail du rapport des fichiers exportés?";
                    }
                    else
                    {
                        sMessage = "Des erreurs ont été détectées sur les fichiers d'exports.\nVoulez-vous visualiser le détail du rapport des fichiers exportés?";
                    }

                    if (MessageBox.Show(sMessage, "Exportation terminée", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        Process.Start(_NomLog).WaitForExit();
                    }
                }

                return true;
            }

           
            catch (Exception e)
            {               
                // Any exception stops the remaining files; the innermost exception's type and
                // message are shown.
                MessageBox.Show(e.GetBaseException().GetType() + " : " + e.GetBaseException().Message+"", "Exportation annulée");
                 
                return false;
            }
            finally
            {
                // Runs on every path, including the early return after a bad FINESS.
                this.Cursor = Cursors.Default;
            }
         }

        // Double les apostrophes d'une valeur insérée dans une requête
        private static String EchapperSql(String valeur)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal: l'x
            // becomes l''x. Null passes through as null.
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Writes one file type's rows to spathFichierTmp in fixed-width layout and logs the
        /// counts. Returns "" when rows were found, "MaxPeriode" when a monthly query was empty but
        /// an earlier period of the year had data and was written instead, and "ErreurFichier" when
        /// nothing was written. The table name is the type code cut from the entry text.
        /// </summary>
        private String ExportTmp(DataRow dr, String spathFichierTmp, String CodeTypFichier)
        {
            String sRetour ="";
            String fieldSort = "champ";
            try
            {
                string sRequeteExport;
                string sCodeTypeFichier = CodeTypFichier;
                // Extrait le type de fichier
                string sTypeFic;
                // mon and dmi are always cumulative; other types are cumulative only for the Test
                // period and otherwise take the chosen month alone.
                switch (CodeTypFichier.Substring(0, CodeTypFichier.IndexOf(" -")))
                {
                    case "mon":
                    case "dmi":
                        _TypPeriode = "Periode";
                        break;
                    default:
                        if (cmbPeriode.Text == "Test")
                            _TypPeriode = "Periode";
                        else
                            _TypPeriode = "Mois";
                        break;
                }

                sTypeFic = CodeTypFichier.Substring(0, CodeTypFichier.IndexOf(" -"));

                // récupère le nom du fichier STC
                String sNomRef = dr.ItemArray[3].ToString();
                // Concatène chemin d'accés + nom de fichier STC
                String sNomFicListSTC = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings[sNomRef];

                // For period 03 the cumulative filter keeps PERIODE <= '03' and the monthly one
                // PERIODE = '03'; periods compare as text, so two-digit codes keep the order
                // right.
                if (_TypPeriode == "Periode")
                {
                    sRequeteExport = " WHERE " + sTypeFic + ".FINESS = '" + EchapperSql(_Finess) + "' AND " + sTypeFic + ".ANNEE ='" + EchapperSql(_Annee) + "' AND " +
                          sTypeFic + ".PERIODE <= '" + EchapperSql(_Periode) + "' ";
                }
                else
                {
                    sRequeteExport = " WHERE " + sTypeFic + ".FINESS = '" + EchapperSql(_Finess) + "' AND " + sTypeFic + ".ANNEE ='" + EchapperSql(_Annee) + "' AND " +
                        sTypeFic + ".PERIODE='" + EchapperSql(_Periode) + "' ";
                }

                string sRq = "SELECT " + sTypeFic + ".* FROM " + sTypeFic + sRequeteExport;


                // The format description is read sorted on its "champ" column; a null table raises
                // an exception that Exporter reports.
                DataTable DTs = _oFmt.ReadXmlToDatatable(sNomFicListSTC, fieldSort);


                if (DTs == null)
                {
                    throw new NullReferenceException("Impossible d'interpréter le fichier " + sNomFicListSTC);
                }


                // Yields each field's width in format order, used to pad every output column.
                int iNombreCol = 0;
                //// règle la court de chaque colonne
                int[] TableauTailleChamps = _oTrtBD.RecupListTailleChamps(DTs, iNombreCol);

                // Overwrites any existing temp file; the same writer serves the first query and
                // the fallback query.
                StreamWriter writer = new StreamWriter(spathFichierTmp, false);


                string sEntete = "";

                sEntete = sEntete + "******************************************************************" + System.Environment.NewLine;
                sEntete = sEntete + "Traitement du fichier " + sCodeTypeFichier + " : " + System.Environment.NewLine;
                sEntete = sEntete + "******************************************************************" + System.Environment.NewLine;

                _oMet.EcritFichierLog(_PathApplication, _NomProduit, _NomLog, false, false, true, sEntete);

                _oTxt.RemplirFichierFixe(_PathApplication, writer, sTypeFic, sRq, TableauTailleChamps, 1);

                string sPeriodeTopWin = "0";
                // No row for the chosen period: the attempt is logged and, for a monthly export,
                // the latest period at or before the chosen one is looked up; chosen 05 with data
                // only in 01 and 03 gives 03, whose rows are then written instead.
                if (_oTxt.nblig == 0)
                {

                    sRetour = "ErreurFichier";
                    _oMet.EcritFichierLog(_PathApplication, _NomProduit, _NomLog, false, false, true, "Pour la période M" + _Periode + " aucun enregistrement (" + sTypeFic + ") n'a été trouvé" + System.Environment.NewLine);

                    if (_TypPeriode != "Periode")
                    {
                        // on recherche si la périodeMax est inférieur à la période saisie
                        sPeriodeTopWin = _oBD.doREQ_SEL("Select MAX(periode) FROM " + sTypeFic + 
                                        " WHERE " + sTypeFic + ".FINESS = '" + EchapperSql(_Finess) + "' AND " + sTypeFic + ".ANNEE ='" + EchapperSql(_Annee) + "' AND " +
                                        sTypeFic + ".PERIODE <= '" + EchapperSql(_Periode) + "'").ToString();

                        // An empty result means no earlier period has data, so the file stays an
                        // error and the extra checks are skipped.
                        if (sPeriodeTopWin != "")
                        {
                            sRequeteExport = " WHERE " + sTypeFic + ".FINESS = '" + EchapperSql(_Finess) + "' AND " + sTypeFic + ".ANNEE ='" + EchapperSql(_Annee) + "' AND " +
                            sTypeFic + ".PERIODE='" + EchapperSql(sPeriodeTopWin) + "' ";


                            sRq = "SELECT " + sTypeFic + ".* FROM " + sTypeFic + sRequeteExport;
                            _oTxt.RemplirFichierFixe(_PathApplication, writer, sTypeFic, sRq, TableauTailleChamps, 1);
                            _oMet.EcritFichierLog(_PathApplication, _NomProduit, _NomLog, false, false, true, "FICHSUP a exporté à la place les données de la période M" + sPeriodeTopWin + " ( Nombre d'enregistrements exportés : " + _oTxt.nblig.ToString() + ")");

                            sRetour = "MaxPeriode";
                        }
                        else
                            sRetour = "ErreurFichier";
 
                    }
                }
                else
                {
                    _oMet.EcritFichierLog(_PathApplication, _NomProduit, _NomLog, false, false, true, "Période (M" + _Periode + ") => Nombre d'enregistrements exportés : " + _oTxt.nblig.ToString());
                }

                // Closing flushes the rows to disk before ControlValidFic reads the file.
                writer.Close();

                //// Appel des fonctions de contrôles complémentaires
                string[] lst = new string[] { "mon", "dmi", "ald", "atu", "ivg", "ftn", "cnx", "urg", "exc", "urc" };
                if (_oFct.bCompListe(sTypeFic, lst) && sRetour != "ErreurFichier")
                {
                    VerifCodeExiste(sTypeFic);
                    // sPeriodeTopWin stays "0" unless a fallback period was found, in which case
                    // the authorisation check covers that period instead.
                    if (sPeriodeTopWin == "0")
                        VerifAutorisationPeriode(sTypeFic, _Periode);
                    else
                        VerifAutorisationPeriode(sTypeFic, sPeriodeTopWin);
                }

                return sRetour;
            }
            catch { throw; }
        }


        /// <summary>
        /// Packs one exported file into a signed zip at sCheminZip. The signature covers the files
        /// listed in the configuration followed by eight fixed application files; the archive ID
        /// joins a value computed from the data file with the archive type.
        /// </summary>
        private void CreationArchive(String TypArch, String sCheminFichier, String sCheminZip, String sNomFichier)
        {
            //-----------------
            //---ARCHIVE_ID----
            string[] tbCheminFichier = new string[] {sCheminFichier};
            //-----------------
            try
            {

                /*--------------
                 --calcul signature application generatrice

                 --recuperation des infos de config
                 --------------*/
                string sVersion, sSignature, sVersionLongueFich;
                // A null list, meaning the configuration could not be read or a listed file is
                // missing (a message is already shown), becomes an exception here.
                String[] sListFichierPourLaSignature = RecupInfosConfig(out sVersion, out sSignature);
                sVersionLongueFich = Application.ProductName + " " + sVersion;

                if (sListFichierPourLaSignature == null)
                {
                    throw new System.NullReferenceException("Impossible de calculer la signature du panier.");
                }



                /*--------------
                 --recuperation liste des dll et exe de l'appli
                 --------------*/
                String[] ListFichierPourLaSignature = RecupListDllEtExe(_PathApplication);

                /*--------------        
                 --construction liste completes des fichiers dll et exe pour la signature
                 --------------*/
                String[] ListDllExePourLaSignature = new String[sListFichierPourLaSignature.Length + ListFichierPourLaSignature.Length];

                int i;

                for (i=0; i<sListFichierPourLaSignature.Length; i++)
                {
                    ListDllExePourLaSignature[i] = sListFichierPourLaSignature[i];
                }
                // Configuration files come first, then the fixed files: with 3 and 8 entries,
                // indexes 0 to 2 come from the first list and 3 to 10 from the second at index
                // i-3.
                for (i=sListFichierPourLaSignature.Length; i<sListFichierPourLaSignature.Length+ListFichierPourLaSignature.Length; i++)
                {
                    ListDllExePourLaSignature[i] = ListFichierPourLaSignature[i-sListFichierPourLaSignature.Length];
                }



                /*--------------
                 --calcul signature
                 --------------*/
                String sSignatureApplicationGeneratrice = ControlIntegrite.CalculVersion(ListDllExePourLaSignature);



                // Year, FINESS and period come from the form fields; the target, field, status and
                // part numbers are fixed values for a single-part archive.
                GestionArchivePop.ePOPArchive panier = new GestionArchivePop.ePOPArchive();
                panier.ajoutFichier(sCheminFichier);
                panier.Annee = _Annee;

                panier.ApplicationCible = "mat2a";
                panier.ApplicationGeneratrice = sVersionLongueFich;
                panier.ChampPMSI = "mco";
                panier.Statut = "dgf";
                panier.Finess = _Finess;
                panier.NbPartiesArchive = "1";
                panier.NumeroArchive = "0";

                //Si periode Test = pas de periode en envoie du panier
                string sPeriode = sCheminFichier.Substring(sCheminFichier.LastIndexOf("\\") + 1).Split('.')[2];

                // The period is the third dot segment of the name built by NomFichierExport;
                // F.A.00.ext marks a Test export, sent with period 00 rather than the combo's
                // code.
                if (sPeriode == "00")
                {
                    panier.Periode = "00"; 
                }
                else panier.Periode = _Periode;

                panier.SignatureApplicationGeneratrice = sSignatureApplicationGeneratrice;
                panier.TypeArchive = TypArch;

                // Computed from the data file alone, then followed by the archive type text.
                panier.ArchiveID = ControlIntegrite.CalculVersion(tbCheminFichier) + TypArch;

                panier.DatafileName = "Data.zip";
                panier.Commentaire = sNomFichier;                

                //Ecriture archive panier
                panier.ArchiveFilePath = sCheminZip;

                // The archive is built, checked at the same path it was written to, then
                // razArchive runs.
                panier.construitArchive();
                panier.verifieArchive(sCheminZip);
                //Ecrit sur disque dur
                panier.razArchive();
           }
           catch{ throw; }
        }

        //Retourne la liste des fichiers à signer pour le niveau dll et exe
        public String[] RecupListDllEtExe(String sPathApp)
        {
            // Returns exactly eight paths in the application folder, whether or not each file
            // exists; a missing folder throws, which Exporter reports as an aborted export.
            if (Directory.Exists(sPathApp))
            {
                String[] sListFichier = new String[8];
                int i = 0;
                sListFichier[i++] = sPathApp + "\\atihutils.dll";
                sListFichier[i++] = sPathApp + "\\ZipLib64.dll";
                sListFichier[i++] = sPathApp + "\\QuateviaZipLib64.dll";
                sListFichier[i++] = sPathApp + "\\ControlIntegrite.dll";
                sListFichier[i++] = sPathApp + "\\fichsup.cfg";
                sListFichier[i++] = sPathApp + "\\fichsup.exe";
                sListFichier[i++] = sPathApp + "\\fichsup.exe.config";
                sListFichier[i++] = sPathApp + "\\GestionArchivePOP.dll";


                return sListFichier;  
            }
            else  throw new Exception("Dossier " + sPathApp + " inexistant");
            
        }

        //access le dossier de config et le lit
        private String[] RecupInfosConfig(out string sVersion, out string sSignature)
        {
            // Reads the configuration file for version, signature and the list of files to sign.
            // Returns null after a message if the list is unavailable or any listed file does not
            // exist; in the second case the form is hidden first.
            string[] sListFichierPourLaSignature;
            sListFichierPourLaSignature = _oMet.InfoCfg(_PathApplication, out sVersion, out sSignature, _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["cfg"]);
            
            if (sListFichierPourLaSignature == null)
            {
                MessageBox.Show("L'application a rencontré une erreur. Elle ne peut pas démarrer.");
                return null; 
            }
            
            // recuperation des chemins vers les fichiers du cfg
            
            for (int i=0; i<sListFichierPourLaSignature.Length; i++)
            {
                if (!System.IO.File.Exists(sListFichierPourLaSignature[i]))
                {
                     this.Visible = false; 
                     MessageBox.Show("Erreur de configuration : fichier " + sListFichierPourLaSignature[i] + " absent", "FICHSUP");
                     return null; 
                }
            }
             
            return sListFichierPourLaSignature;
        }




        /// <summary>
        /// Tooltips repeat the current texts so long period labels and folder paths can be read in
        /// full; the change handlers refresh them.
        /// </summary>
        private void infobulle()
        {
            try
            {
                FileSupportFormBase.toolTip1.SetToolTip(this.cmbPeriode, cmbPeriode.Text);
                FileSupportFormBase.toolTip1.SetToolTip(this.cmbAnnee, cmbAnnee.Text);
                FileSupportFormBase.toolTip1.SetToolTip(this.quateviaTextboxDossier, quateviaTextboxDossier.Text);
            }
            catch (Exception se)
            {
                MessageBox.Show(se.Message);
            }      
        
        }

        /// <summary>
        /// _Periode takes the CODE of the selected row while the combo shows its LIBELLE.
        /// </summary>
        private void cmbPeriode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            FileSupportFormBase.toolTip1.SetToolTip(this.cmbPeriode, cmbPeriode.Text);
            _Periode = cmbPeriode.SelectedValue.ToString();

        }
        private void cmbAnnee_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            FileSupportFormBase.toolTip1.SetToolTip(this.cmbAnnee, cmbAnnee.Text);
            _Annee = cmbAnnee.SelectedValue.ToString();

        }
        /// <summary>
        /// Fills a combo from the STC or non-STC reference file, with "fichier" as value and
        /// "extension" and "libelle" as display columns; a null result throws. The checklist is
        /// filled by the radio handlers through Util's method of the same name.
        /// </summary>
        public void ChargementLstFic(ref QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox NomQUATEVIAComboBox, bool bSTC)
        {
            string sFichsupInitSTC = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicSTC"];            
            string sFichsupInitNonSTC = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicNonSTC"];
            string ColumnValue = "fichier";
            string ColumnNameDisplay = "extension";
            string ColumnNameDisplay2 = "libelle";
            try
            {
                if (!bSTC)
                {
                    NomQUATEVIAComboBox = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefNewVersionFichSup(NomQUATEVIAComboBox, sFichsupInitNonSTC, ColumnValue, ColumnNameDisplay, ColumnNameDisplay2, null, true);
                }
                else
                {
                    NomQUATEVIAComboBox = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefNewVersionFichSup(NomQUATEVIAComboBox, sFichsupInitSTC, ColumnValue, ColumnNameDisplay, ColumnNameDisplay2, null, true);
                }
                if (NomQUATEVIAComboBox == null)
                {
                    throw new System.NullReferenceException("Impossible de fournir la liste des fichiers.");
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Loads ref rows of the given TYPE as CODE and LIBELLE, escaping the type since it sits in
        /// a quoted literal, then selects the saved Periode parameter by CODE.
        /// </summary>
        public void ChargerPeriode(string TypePeriode)
        {
            try
            {
                cmbPeriode = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefBDFichSup(cmbPeriode, "Select CODE,LIBELLE from ref where TYPE='" + EchapperSql(TypePeriode) + "'", "CODE", "LIBELLE");
                string sPeriode = _oTrtBD.RechBDDParamByNom("Periode");
                cmbPeriode.SelectedValue = sPeriode;                
            }
            catch { throw; }
        }
        /// <summary>
        /// Same pattern for year rows (TYPE 'A') and the saved Annee parameter.
        /// </summary>
        public void ChargerAnnee()
        {
            try
            {
                cmbAnnee = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefBDFichSup(cmbAnnee, "Select CODE,LIBELLE from ref where TYPE='A'", "CODE", "LIBELLE");
                string sAnnee = _oTrtBD.RechBDDParamByNom("Annee");
                cmbAnnee.SelectedValue = sAnnee;                
            }
            catch { throw; }
        }
        /// <summary>
        /// CheckedChanged fires on both buttons when the choice changes; only the one turning on
        /// reloads, so the list is cleared and filled once and earlier ticks are lost.
        /// </summary>
        private void radioButtonSTC_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButtonSTC.Checked)
            {
                chklstFic.Items.Clear();
                _U.ChargementLstFic(ref chklstFic, true);
            }
        }

        private void radioButtonNonSTC_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButtonNonSTC.Checked)
            {
                chklstFic.Items.Clear();
                _U.ChargementLstFic(ref chklstFic, false);
            }
        }
        /// <summary>
        /// Disposing closes the form without exporting.
        /// </summary>
        private void quateviaButtonAnnuler_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }
        //evenement sur changement de Texte pour le n°Finess
        private void txtFINESS_TextChanged(object sender, EventArgs e)
        {            
             // Keeps queries and names on the typed number; the format is checked when focus
             // leaves the box.
             _Finess = txtFINESS.Text;            
        }
        //evenement sur changement de Texte pour le non du fichier a exporté
        private void quateviaTextboxNomFichier_TextChanged(object sender, EventArgs e)
        {
            quateviaButtonValider.Enabled = true;
        }

        /// <summary>
        /// Runs a zip export, then starts the sending application with the produced list. Its
        /// folder comes from the PathEpop parameter; if the executable is absent there, the user
        /// picks a folder, saved with a trailing backslash and tried once. Cancelling the picker
        /// ends without a message.
        /// </summary>
        private void quateviaButtonPOP_Click(object sender, EventArgs e)
        {
             try
            {
                   if(Exporter("Epop"))
                   {
                      string repEpop = _oTrtBD.RechBDDParamByNom(_PathApplication,"PathEpop");
                      // A stored folder ending in a backslash loses just that backslash; a stored
                      // file path loses its file name.
                      repEpop = repEpop.Substring (0,repEpop.LastIndexOf ("\\"));
                      FileInfo f = new FileInfo(repEpop + "\\e-POP.exe");
                      if( f.Exists)
                      {
                          ExpEnvoiEpop(_ListFicZip, f.DirectoryName);
                      }
                      else
                      {
                          MessageBox.Show("L'application e-POP ne se trouve pas dans le répertoire par défaut", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                          FolderBrowserDialog fNewFolder = new FolderBrowserDialog();
                          
                        

                          switch (fNewFolder.ShowDialog())
                          {
                              case DialogResult.OK:
                                  String sNewPathEpop = fNewFolder.SelectedPath + "\\";
                                  _oTrtBD.CopieDataToBDD(_PathApplication, "PathEpop", sNewPathEpop);
                                  sNewPathEpop =  sNewPathEpop.Substring(0, sNewPathEpop.LastIndexOf("\\"));

                                  FileInfo f2 = new FileInfo(sNewPathEpop + "\\e-POP.exe");
                                  if (f2.Exists)
                                  {  
                                      ExpEnvoiEpop(_ListFicZip, f2.DirectoryName);
                                       
                                  }
                                  else
                                  {
                                      MessageBox.Show("L'application e-POP ne se trouve pas dans ce répertoire", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                  }
                                  break;
                          }
                      }

                   }
             }
            catch (Exception se)
            {
                  MessageBox.Show(se.GetBaseException().GetType() + " : " + se.GetBaseException().Message + "", "Exportation POP annulée");                    
            }
        }


        /// <summary>
        /// Writes the semicolon zip list to the export/nomfic entry of epop.ini in that folder,
        /// then starts the executable without waiting. A failed start returns false with a warning;
        /// a failed ini write is left to the caller's handler.
        /// </summary>
        public Boolean ExpEnvoiEpop(String sNomTt, string  sPathEpop)
        {
            IniFile iniEpop = new IniFile(sPathEpop+@"\epop.ini");
            iniEpop.IniWriteValue("export", "nomfic", sNomTt);             

            try
            {
                Process MonProcess = new Process();

                MonProcess.StartInfo.FileName = sPathEpop + "\\e-POP.exe";
                MonProcess.Start();
                  
                return true;
            }
            catch
            {
                MessageBox.Show("Impossible d'ouvrir l'application e-POP", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }


          
        #region sélection de tous les fichiers ou non
        /// <summary>
        /// Ticks every entry; labDeselect clears them all. Exporter reads only ticked entries.
        /// </summary>
        private void labSelect_Click(object sender, EventArgs e)
        {
            for (int iIndex = 0; iIndex < chklstFic.Items.Count; iIndex++)
            {
                this.chklstFic.SetItemChecked(iIndex, true);
            }
        }

        private void labDeselect_Click(object sender, EventArgs e)
        {
            for (int iIndex = 0; iIndex < chklstFic.Items.Count; iIndex++)
            {
                this.chklstFic.SetItemChecked(iIndex, false);
            }
        }
        #endregion
        private void quateviaButtonDossier_Click(object sender, EventArgs e)
        {

        }
        

        /// <summary>
        /// Lets the user pick the export folder starting from the Desktop; the choice is shown and
        /// put in the tooltip, and Exporter saves it to the ini file on the next export.
        /// </summary>
        private void btnfichier_Click(object sender, EventArgs e)
        {
            try
            {

                FolderBrowserDialog fNewFolder = new FolderBrowserDialog();
                fNewFolder.Description = "Choisissez votre répertoire d'exports fichiers";
                fNewFolder.RootFolder = Environment.SpecialFolder.Desktop;
                
                if ( fNewFolder.ShowDialog() == DialogResult.OK )
                {
                    string sNewPath = fNewFolder.SelectedPath + "\\";
                    sNewPath = sNewPath.Substring(0, sNewPath.LastIndexOf("\\"));

                    quateviaTextboxDossier.Text = sNewPath;
                    FileSupportFormBase.toolTip1.SetToolTip(this.quateviaTextboxDossier, quateviaTextboxDossier.Text);

                }
                
            }
            catch { throw; }
        }

        #region quateviaTextboxDossier_PathTextChanged

        private void quateviaTextboxDossier_TextChanged(object sender, EventArgs e)
        {
            _PathFichierZip = quateviaTextboxDossier.Text;
        }

        #endregion 

        /// <summary>
        /// Writes to the report the rows of the type, for the FINESS, whose code has 0 in the
        /// reference column of each checked month; nothing is removed from the exported file here.
        /// ExportTmp calls it only for the ten types that have a case below.
        /// </summary>
        private void VerifAutorisationPeriode(String TypeFichier, String Periode)
        { 
            /*
                L'état de facturation est composé des valeurs 
                suivantes :
                  1	Protégée
                  2	Utilisable mais à valider avant intégration, selon la décision de l'ETP
                  3	Validée, utilisable sans blocage après intégration
                  4	Non utilisable pour le calcul de l'objectif

            */

            try
            {
                string sRequete = "";
                // Selon le Type de Fichier les requêtes sont differentes
                //Pour les fichiers de gestions on exporte que des séjours validés
                switch (TypeFichier)
                {
                    case "mon":
                        // In each template ? becomes the month number without padding, forming a
                        // column name such as M3, and @ becomes the two-digit period.
                        sRequete = "select t.* from mon t where t.codeucd  in (select code from ref_mon r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "dmi":
                        sRequete = "select t.* from dmi t where t.codeprot  in (select code from ref_dmi r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "ald":
                        sRequete = "select t.* from ald t where t.codeprest  in (select code from ref_ald r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "atu":
                        sRequete = "select t.* from atu t where t.typauto  in (select code from ref_atu r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "ivg":
                        sRequete = "select t.* from ivg t where t.codeivg  in (select code from ref_ivg r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "ftn":
                        sRequete = "select t.* from ftn t where t.typmat  in (select code from ref_ftn r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "cnx":
                        sRequete = "select t.* from cnx t where t.codeprest  in (select code from ref_ngap r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "urg":
                        sRequete = "select t.* from urg t where t.codeprest  in (select code from ref_ngap r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "exc":
                        sRequete = "select t.* from exc t where left(t.codeccam,8)  in (select code from ref_ccam r where r.M?=0 ) And t.periode='@'";
                        break;
                    case "urc":
                        sRequete = "select t.* from urc t where left(t.codeccam,8)  in (select code from ref_ccam r where r.M?=0 ) And t.periode='@'";
                        break;
                }

                sRequete += " AND t.FINESS ='" + EchapperSql(_Finess) + "'";

                string s;
                s = System.Environment.NewLine + "Vérification de l'autorisation des codes à exporter"+System.Environment.NewLine;
                s += "------------------------------------------------------------------";
                _oMet.EcritFichierLog(_NomLog, false, true, s);

                string sPeriodeM;
 
                string sRqPeriode;

                int minPeriode;
			
				// Cumulative exports check each month from 1 to the chosen period, monthly ones
				// only the given period. With 03 cumulative the checks are M1 with '01', M2 with
				// '02', M3 with '03'.
				if (_TypPeriode == "Periode")
                {
					minPeriode = 1;  
			    }
			    else
                {
					minPeriode = Convert.ToUInt16(Periode); 
			    }

                String sListErreur = "";
                string sMess = "";
                for (int iPeriode = minPeriode; iPeriode <= Convert.ToUInt16(Periode); iPeriode++)
                {
                       if (iPeriode < 10) sPeriodeM = "0" + iPeriode;
                       else sPeriodeM = iPeriode.ToString();

                       sRqPeriode = sRequete.Replace("?",iPeriode.ToString());
                       sRqPeriode = sRqPeriode.Replace("@", sPeriodeM);

                       // éxécute la requête
                       DataTable DT = _oBD.doREQ_SEL_DT(sRqPeriode, "Tmp");

                       if (DT.Rows.Count != 0)
                       {
                           _oMet.EcritFichierLog(_NomLog, false, true, "Les codes suivants ne sont pas autorisés pour la période (" + sPeriodeM + "), il ne sont pas exportés" + System.Environment.NewLine);

                           for (int ie = 0; ie < DT.Rows.Count; ie++)
                           {
                               sMess = "";
                               // Each listed row skips column 0 and joins the others with ';'.
                               for (int j = 1; j < DT.Rows[ie].ItemArray.Length; j++)
                               {
                                   sMess += DT.Rows[ie].ItemArray[j].ToString() + ";";
                               }
                               sMess = sMess.Substring(0, sMess.Length - 1);
                               _oMet.EcritFichierLog(_NomLog, false, true, sMess + System.Environment.NewLine);
                           }
                           // Only the last row's text is kept for each month; it serves to tell
                           // whether any month failed.
                           sListErreur += sMess;
                           
                       }
                       else
                       {
                           _oMet.EcritFichierLog(_NomLog, false, true, "=> Vérification de la période (M" + sPeriodeM + "), faite avec succès" + System.Environment.NewLine);
                       }
                }
                if (sListErreur == "")
                {
                    _oMet.EcritFichierLog(_NomLog, false, true, sMess + "=> Vérification faite avec succès" + System.Environment.NewLine + System.Environment.NewLine);
                }
            }
            catch { throw ;}
            
        }


        /// <summary>
        /// Writes to the report the rows of the type whose code is missing from the matching
        /// reference table; the query filters on FINESS only, so every period and year is covered.
        /// exc and urc compare the first eight characters of the CCAM code.
        /// </summary>
        private void VerifCodeExiste( String TypeFichier)
        {
            try
            {

                string sRequete = "";
                // Selon le Type de Fichier les requêtes sont differentes
                switch (TypeFichier)
                {
                    case "mon":
                        sRequete = "select t.* from mon t where t.codeucd not in (select code from ref_mon)";
                        break;
                    case "dmi":
                        sRequete = "select t.* from dmi t where t.codeprot not in (select code from ref_dmi)";
                        break;
                    case "ald":
                        sRequete = "select t.* from ald t where t.codeprest not in (select code from ref_ald)";
                        break;
                    case "atu":
                        sRequete = "select t.* from atu t where t.typauto not in (select code from ref_atu)";
                        break;
                    case "ivg":
                        sRequete = "select t.* from ivg t where t.codeivg not in (select code from ref_ivg)";
                        break;
                    case "ftn":
                        sRequete = "select t.* from ftn t where t.typmat not in (select code from ref_ftn)";
                        break;
                    case "cnx":
                        sRequete = "select t.* from cnx t where t.codeprest not in (select code from ref_ngap)";
                        break;
                    case "urg":
                        sRequete = "select t.* from urg t where t.codeprest not in (select code from ref_ngap)";
                        break;
                    case "exc":
                        sRequete = "select t.* from exc t where left(t.codeccam,8) not in (select code from ref_ccam)";
                        break;
                    case "urc":
                        sRequete = "select t.* from urc t where left(t.codeccam,8) not in (select code from ref_ccam)";
                        break;
                }

                sRequete += " AND t.FINESS ='" + EchapperSql(_Finess) + "'";

                // éxécute la requête
                DataTable DT = _oBD.doREQ_SEL_DT(sRequete, "Tmp");

                string s;
                s = System.Environment.NewLine + "Vérification de l'existence de tous les codes à exporter" + System.Environment.NewLine; 
                s += "------------------------------------------------------------------" + System.Environment.NewLine; 
                
                if (DT.Rows.Count == 0) 
                {
                    _oMet.EcritFichierLog(_NomLog, false, true, s + "=> Vérification faite avec succès" + System.Environment.NewLine);
                }
                else
                {
                    s += "Les codes suivants n'existent pas dans la base" + System.Environment.NewLine;
                    for (int i = 0; i < DT.Rows.Count; i++)
                    {
                        // Every column of the row is listed, joined with ';', one row per line.
                        for (int j = 0; j < DT.Rows[i].ItemArray.Length; j++)
                        {
                            s += DT.Rows[i].ItemArray[j].ToString() + ";";
                        }
                        s = s.Substring(0, s.Length - 1);
                        s += System.Environment.NewLine;
                    }
                    _oMet.EcritFichierLog(_NomLog, false, true, s);
                }

            }
            catch { throw; }
            
            
        }

        private void txtFINESS_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Nine characters: two digits, or 2A or 2B, then seven digits, so 2A followed by seven
            // digits passes and 2C does not. Upper casing turns a typed 2a into 2A before the
            // test. Cancel keeps focus in the box.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^(\d{2}|[2][AB])\d{7}$");
            if (!regex.IsMatch(this.txtFINESS.Text))
            {
                MessageBox.Show(this.txtFINESS, "Valeur du champ Finess est invalide.", "Finess invalide", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                e.Cancel = true;
            }
         
        }

        /// <summary>
        /// Writes .txt files to the chosen folder, with no archive, backup copy or sending
        /// application.
        /// </summary>
        private void quateviaButtonExportTxt_Click(object sender, EventArgs e)
        {
            Exporter("Text");
        }
        #endregion
    }
}
