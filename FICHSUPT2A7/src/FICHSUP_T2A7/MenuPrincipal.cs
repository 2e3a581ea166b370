/*
 * Main MDI window of the application: it builds the menus, loads reference data into a Jet
 * database, and opens every entry, import and export window as a child or as a modal dialog. The
 * constructor first reads a database parameter through GestionMenu, which chooses between the STC
 * and non-STC menus and shows only the file types listed in a second parameter. It then loads the
 * reference tables and imports REF.txt through a temporary schema.ini. On Load, the configured
 * file list is checked for presence and against a stored signature, and the application exits if
 * either check fails. Entry handlers pass a short code such as "atu" or "mae" to
 * ISaisie.CreerFenSaisie. These are the same codes the menu filters read, and the non-STC handlers
 * forward to the STC ones.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Text;

using FICHSUP;
using FICHSUP_T2A7.Classe;
using FICHSUP_T2A7.Interfaces_graphiques;
using FICHSUP_T2A7.metier;
using QUATEVIADesign;
using nsApropos;


namespace FICHSUP_T2A7
{
	/// <summary>
	/// Set up as an MDI container in InitializeComponent. Entry, import and export windows become
	/// children; settings and file-list windows are shown modally instead.
	/// </summary>
	public class MenuPrincipal : System.Windows.Forms.Form
	{


		//==================================================================================
		//                        AUTRES VARIABLES
		//==================================================================================

        private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem Quitter;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem Cascade;
		private System.Windows.Forms.MenuItem Horizontale;
		private System.Windows.Forms.MenuItem Verticale;
		private System.Windows.Forms.MenuItem ToutFermer;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem APropos;
		private System.Windows.Forms.MenuItem Param;
		private System.Windows.Forms.MenuItem Finess;
		private System.Windows.Forms.MenuItem Manuel;
		/// <summary>
		/// The STC entry items are public, so code outside this class can reach them; their
		/// N-suffixed non-STC counterparts are private.
		/// </summary>
		public System.Windows.Forms.MenuItem S_atu;
		public System.Windows.Forms.MenuItem S_ffm;
		public System.Windows.Forms.MenuItem S_dmi;
		public System.Windows.Forms.MenuItem S_mon;
		public System.Windows.Forms.MenuItem S_ald;
		public System.Windows.Forms.MenuItem S_urg_ngap;
		public System.Windows.Forms.MenuItem S_cnx_ccam;
		public System.Windows.Forms.MenuItem S_ccam_mnt_cnx;
		public System.Windows.Forms.MenuItem S_ccam_mnt_urg;
		public System.Windows.Forms.MenuItem S_ftn;
		public System.Windows.Forms.MenuItem S_cnx_ngap;
		public System.Windows.Forms.MenuItem S_seh;
        public System.Windows.Forms.MenuItem S_ivg;

        /// <summary>
        /// Both are created in the constructor before the message loop starts, so they are non-null
        /// for any menu action.
        /// </summary>
        public System.Data.DataSet DataSetStore = null;
        public QUATEVIADesign.Export _Export = null;
        
        private System.Windows.Forms.MenuItem FichierSTC;
		private System.Windows.Forms.MenuItem FichierNonSTC;
		public System.Windows.Forms.MenuItem FichSTC;
		public System.Windows.Forms.MenuItem S_urg_ccam;
		private System.Windows.Forms.MenuItem FichNSTC;
		private System.Windows.Forms.MenuItem S_urg_ngapN;
		private System.Windows.Forms.MenuItem S_cnx_ngapN;
		private System.Windows.Forms.MenuItem S_urg_ccamN;
		private System.Windows.Forms.MenuItem S_cnx_ccamN;
		private System.Windows.Forms.MenuItem S_ccam_mnt_urgN;
		private System.Windows.Forms.MenuItem S_ccam_mnt_cnxN;
		private System.Windows.Forms.MenuItem S_atuN;
		private System.Windows.Forms.MenuItem S_ftnN;
		private System.Windows.Forms.MenuItem S_ffmN;
		private System.Windows.Forms.MenuItem S_ivgN;
		private System.Windows.Forms.MenuItem S_dmiN;
		private System.Windows.Forms.MenuItem S_monN;
		private System.Windows.Forms.MenuItem S_sehN;
		private System.Windows.Forms.MenuItem S_aldN;

        private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem Import;
		private System.Windows.Forms.MenuItem ListExportFichier;
		private System.Windows.Forms.MenuItem menuItem1;

        /// <summary>
        /// Source of the named parameters ("STC", "ListFicSTC", "ListFicNonSTC") that decide which
        /// menus GestionMenu shows.
        /// </summary>
        FICHSUP.BDD.DatabaseProcessor _oBD;

        /// <summary>
        /// Opened on the same database file as the references; ImportRefPeriode uses it, so it must
        /// exist before that call.
        /// </summary>
        QUATEVIA.API.PP.UTILS.BD.AccesBD _oAccesBD;
		private System.Windows.Forms.MenuItem Ref_mon;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem Ref_dmi;
		private System.Windows.Forms.MenuItem Ref_ald;
		private System.Windows.Forms.MenuItem Ref_atu;
		private System.Windows.Forms.MenuItem Ref_ftn;
		private System.Windows.Forms.MenuItem Ref_ivg;
		private System.Windows.Forms.MenuItem Ref_CCAM;
		private System.Windows.Forms.MenuItem Ref_NGAP;
        /// <summary>
        /// Supplies the application folder, to which each configured relative path is appended by
        /// plain string concatenation.
        /// </summary>
        private FICHSUP_T2A7.Classe.Util _U;

		/// <summary>
		/// Designer container, disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Order matters: InitializeComponent must create the menu items before GestionMenu sets
		/// their Visible flags, and _oBD must exist before GestionMenu queries it. Any exception
		/// here, for example from the REF.txt import, escapes to Main before Application.Run
		/// starts.
		/// </summary>
		public MenuPrincipal()
		{
			InitializeComponent();
            DataSetStore = new DataSet();
            _Export = new Export();
            _oBD = new FICHSUP.BDD.DatabaseProcessor();
            _U = new FICHSUP_T2A7.Classe.Util();

			GestionMenu();

            //Initialisation des références
            QUATEVIA.API.FICHSUP.RefFichSup oRef = new QUATEVIA.API.FICHSUP.RefFichSup();
            // Joined with no separator added, so the "bd" setting must carry its own leading
            // backslash when _PathApplication lacks a trailing one.
            System.String sPath = _U._PathApplication + System.Configuration.ConfigurationSettings.AppSettings["bd"];
            // Connection string for the Jet OLEDB 4.0 provider; the same string is rebuilt for
            // _oAccesBD below.
            oRef.ConnectionString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sPath;
            oRef.ReferencesDir = _U._PathApplication + System.Configuration.ConfigurationSettings.AppSettings["repref"];
            oRef.LoadRefs();
            //Fin Initialisation des références
            _oAccesBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD("provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sPath);
            // REF.txt sits in the same references folder ("repref") that RefFichSup was given.
            ImportRefPeriode(_U._PathApplication + System.Configuration.ConfigurationSettings.AppSettings["repref"] + @"\REF.txt");

        }

        /// <summary>
        /// Imports a semicolon-delimited text file into the table "REF". A schema.ini is written
        /// beside the file so the Jet text driver reads it with fixed column names and types
        /// instead of guessing. The schema.ini is then removed whether or not the import succeeded.
        /// </summary>
        private void ImportRefPeriode(System.String NomFichier)
        {
            FileInfo oFileInfo = new FileInfo(NomFichier);
            string Chemin = oFileInfo.DirectoryName;

            // Clears any earlier schema.ini; File.Delete does nothing when the file is absent, but
            // throws if the folder itself is missing.
            File.Delete(Chemin + "\\schema.ini");
            // Encoding.Default is the system ANSI code page, which matches the CharacterSet=ANSI
            // line written below.
            StreamWriter str = new StreamWriter( Chemin + "\\schema.ini" , false , System.Text.Encoding.Default );
            
            try
            {
                str.WriteLine();
                // The Jet text driver matches a schema.ini section to a file by its bare name, so
                // the header uses oFileInfo.Name, not the full path.
                str.WriteLine("[{0}]" , oFileInfo.Name);
                // No header row: every line, including the first, is data, and the names come from
                // the colN entries.
                str.WriteLine("ColNameHeader=False");
                str.WriteLine("Format=Delimited(;)");
                // Only the first 10 rows are scanned for type guessing; the explicit column
                // definitions below fix the types anyway.
                str.WriteLine("MaxScanRows=10");
                str.WriteLine("CharacterSet=ANSI");
                // Comma as the decimal separator for numbers and currency.
                str.WriteLine("DecimalSymbol=,");
                str.WriteLine("CurrencyDecimalSymbol=,");
                // Three Text columns of widths 10, 50 and 10; any further semicolon-separated
                // fields on a line have no column defined here.
                str.WriteLine("col1=CODE Text Width 10");
                str.WriteLine("col2=LIBELLE Text Width 50");
                str.WriteLine("col3=TYPE Text Width 10");
                // Closing flushes the buffer, so the complete schema.ini is on disk before the
                // driver reads it during the import.
                str.Close();

                // Target table "REF"; the meaning of the last argument lies inside AccesBD.
                _oAccesBD.ImporterFichier(NomFichier , "REF" , 1);
            }
            catch(Exception e)
            {
                // The exception goes on to the constructor, so a failed import stops the form from
                // being built.
                throw e;
            }
            finally
            {
                // The writer was already closed on the success path; a second Close on a
                // StreamWriter has no effect.
                if(str != null) str.Close();
                // Runs on success and failure alike, so no schema.ini stays in the references
                // folder.
                File.Delete( Chemin + "\\schema.ini");
            }
        }

		/// <summary>
		/// Builds a bare form: InitializeComponent is not called and no field is set, so the menus,
		/// _oBD and _U stay null on such an instance.
		/// </summary>
		public MenuPrincipal(string tt)
		{
		}

		/// <summary>
		/// Main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Runs the message loop until the main form is closed or destroyed; Quitter_Click and
			// Application.Exit both end it.
			System.Windows.Forms.Application.Run(new MenuPrincipal());
		}

		/// <summary>
		/// The three layout handlers rearrange only the open MDI children.
		/// </summary>
		private void Cascade_Click(object sender, System.EventArgs e)
		{
			this.LayoutMdi(MdiLayout.Cascade);
		}

		private void Horizontale_Click(object sender, System.EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void Verticale_Click(object sender, System.EventArgs e)
		{
			this.LayoutMdi(MdiLayout.TileVertical);
		}

		/// <summary>
		/// MdiChildren returns a fresh array on each access, so closing index 0 on every pass works
		/// through all children until the count reaches 0.
		/// </summary>
		private void ToutFermer_Click(object sender, System.EventArgs e)
		{
			while(this.MdiChildren.Length > 0) this.MdiChildren[0].Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are disposed only when called with disposing true; the base class
			// always gets its own Dispose call.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer-style setup. The top-level order is Paramétrage, Saisie STC, Saisie Non STC,
		/// Traitement, Fichiers de références, Fenêtre and "?". Both entry menus list the same 14
		/// items in the same order, and GestionMenu hides one of them. Fenêtre has MdiList set, so
		/// WinForms appends the open child windows to it. The Load event is wired to
		/// MenuPrincipal_Load, where the integrity check runs.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MenuPrincipal));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.Param = new System.Windows.Forms.MenuItem();
            this.Finess = new System.Windows.Forms.MenuItem();
            this.FichierSTC = new System.Windows.Forms.MenuItem();
            this.FichierNonSTC = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.Quitter = new System.Windows.Forms.MenuItem();
            this.FichSTC = new System.Windows.Forms.MenuItem();
            this.S_urg_ngap = new System.Windows.Forms.MenuItem();
            this.S_cnx_ngap = new System.Windows.Forms.MenuItem();
            this.S_urg_ccam = new System.Windows.Forms.MenuItem();
            this.S_cnx_ccam = new System.Windows.Forms.MenuItem();
            this.S_ccam_mnt_urg = new System.Windows.Forms.MenuItem();
            this.S_ccam_mnt_cnx = new System.Windows.Forms.MenuItem();
            this.S_atu = new System.Windows.Forms.MenuItem();
            this.S_ftn = new System.Windows.Forms.MenuItem();
            this.S_ffm = new System.Windows.Forms.MenuItem();
            this.S_ivg = new System.Windows.Forms.MenuItem();
            this.S_dmi = new System.Windows.Forms.MenuItem();
            this.S_mon = new System.Windows.Forms.MenuItem();
            this.S_seh = new System.Windows.Forms.MenuItem();
            this.S_ald = new System.Windows.Forms.MenuItem();
            this.FichNSTC = new System.Windows.Forms.MenuItem();
            this.S_urg_ngapN = new System.Windows.Forms.MenuItem();
            this.S_cnx_ngapN = new System.Windows.Forms.MenuItem();
            this.S_urg_ccamN = new System.Windows.Forms.MenuItem();
            this.S_cnx_ccamN = new System.Windows.Forms.MenuItem();
            this.S_ccam_mnt_urgN = new System.Windows.Forms.MenuItem();
            this.S_ccam_mnt_cnxN = new System.Windows.Forms.MenuItem();
            this.S_atuN = new System.Windows.Forms.MenuItem();
            this.S_ftnN = new System.Windows.Forms.MenuItem();
            this.S_ffmN = new System.Windows.Forms.MenuItem();
            this.S_ivgN = new System.Windows.Forms.MenuItem();
            this.S_dmiN = new System.Windows.Forms.MenuItem();
            this.S_monN = new System.Windows.Forms.MenuItem();
            this.S_sehN = new System.Windows.Forms.MenuItem();
            this.S_aldN = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.Import = new System.Windows.Forms.MenuItem();
            this.ListExportFichier = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.Ref_mon = new System.Windows.Forms.MenuItem();
            this.Ref_dmi = new System.Windows.Forms.MenuItem();
            this.Ref_ald = new System.Windows.Forms.MenuItem();
            this.Ref_atu = new System.Windows.Forms.MenuItem();
            this.Ref_ftn = new System.Windows.Forms.MenuItem();
            this.Ref_ivg = new System.Windows.Forms.MenuItem();
            this.Ref_CCAM = new System.Windows.Forms.MenuItem();
            this.Ref_NGAP = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.Cascade = new System.Windows.Forms.MenuItem();
            this.Horizontale = new System.Windows.Forms.MenuItem();
            this.Verticale = new System.Windows.Forms.MenuItem();
            this.ToutFermer = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.Manuel = new System.Windows.Forms.MenuItem();
            this.APropos = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Param,
            this.FichSTC,
            this.FichNSTC,
            this.menuItem3,
            this.menuItem4,
            this.menuItem5,
            this.menuItem7});
            // 
            // Param
            // 
            this.Param.Index = 0;
            this.Param.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Finess,
            this.FichierSTC,
            this.FichierNonSTC,
            this.menuItem2,
            this.Quitter});
            this.Param.Text = "&Paramétrage";
            // 
            // Finess
            // 
            this.Finess.Index = 0;
            this.Finess.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
            this.Finess.Text = "&Paramétrage général";
            this.Finess.Click += new System.EventHandler(this.Finess_Click);
            // 
            // FichierSTC
            // 
            this.FichierSTC.Index = 1;
            this.FichierSTC.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.FichierSTC.Text = "&Saisie STC";
            this.FichierSTC.Click += new System.EventHandler(this.FichierSTD_Click);
            // 
            // FichierNonSTC
            // 
            this.FichierNonSTC.Index = 2;
            this.FichierNonSTC.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.FichierNonSTC.Text = "Saisie &Non STC";
            this.FichierNonSTC.Click += new System.EventHandler(this.FichierNonSTD_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.Text = "-";
            // 
            // Quitter
            // 
            this.Quitter.Index = 4;
            this.Quitter.Shortcut = System.Windows.Forms.Shortcut.CtrlQ;
            this.Quitter.Text = "&Quitter";
            this.Quitter.Click += new System.EventHandler(this.Quitter_Click);
            // 
            // FichSTC
            // 
            this.FichSTC.Index = 1;
            this.FichSTC.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.S_urg_ngap,
            this.S_cnx_ngap,
            this.S_urg_ccam,
            this.S_cnx_ccam,
            this.S_ccam_mnt_urg,
            this.S_ccam_mnt_cnx,
            this.S_atu,
            this.S_ftn,
            this.S_ffm,
            this.S_ivg,
            this.S_dmi,
            this.S_mon,
            this.S_seh,
            this.S_ald});
            this.FichSTC.Text = "Saisie STC";
            // 
            // S_urg_ngap
            // 
            this.S_urg_ngap.Index = 0;
            this.S_urg_ngap.Text = "urg-ngap (Actes externes urgences NGAP)";
            this.S_urg_ngap.Click += new System.EventHandler(this.S_urg_ngap_Click);
            // 
            // S_cnx_ngap
            // 
            this.S_cnx_ngap.Index = 1;
            this.S_cnx_ngap.Text = "cnx-ngap (Actes externes hors urgences NGAP)";
            this.S_cnx_ngap.Click += new System.EventHandler(this.S_cnx_ngap_Click);
            // 
            // S_urg_ccam
            // 
            this.S_urg_ccam.Index = 2;
            this.S_urg_ccam.Text = "urg-ccam (Actes externes urgences CCAM)";
            this.S_urg_ccam.Click += new System.EventHandler(this.S_urg_ccam_Click);
            // 
            // S_cnx_ccam
            // 
            this.S_cnx_ccam.Index = 3;
            this.S_cnx_ccam.Text = "cnx-ccam (Actes externes hors urgences CCAM)";
            this.S_cnx_ccam.Click += new System.EventHandler(this.S_cnx_ccam_Click);
            // 
            // S_ccam_mnt_urg
            // 
            this.S_ccam_mnt_urg.Index = 4;
            this.S_ccam_mnt_urg.Text = "ccam-mnt-urg (Montants actes externes urgences CCAM)";
            this.S_ccam_mnt_urg.Click += new System.EventHandler(this.S_ccam_mnt_urg_Click);
            // 
            // S_ccam_mnt_cnx
            // 
            this.S_ccam_mnt_cnx.Index = 5;
            this.S_ccam_mnt_cnx.Text = "ccam-mnt-cnx (Montants actes externes hors urgences CCAM)";
            this.S_ccam_mnt_cnx.Click += new System.EventHandler(this.S_ccam_mnt_cnx_Click);
            // 
            // S_atu
            // 
            this.S_atu.Index = 6;
            this.S_atu.Text = "atu (activité urgences)";
            this.S_atu.Click += new System.EventHandler(this.S_atu_Click);
            // 
            // S_ftn
            // 
            this.S_ftn.Index = 7;
            this.S_ftn.Text = "ftn (Forfaits techniques)";
            this.S_ftn.Click += new System.EventHandler(this.S_ftn_Click);
            // 
            // S_ffm
            // 
            this.S_ffm.Index = 8;
            this.S_ffm.Text = "ffm (Forfait petit matériel)";
            this.S_ffm.Click += new System.EventHandler(this.S_ffm_Click);
            // 
            // S_ivg
            // 
            this.S_ivg.Index = 9;
            this.S_ivg.Text = "ivg (Interruption Volontaire de Grossesse)";
            this.S_ivg.Click += new System.EventHandler(this.S_ivg_Click);
            // 
            // S_dmi
            // 
            this.S_dmi.Index = 10;
            this.S_dmi.Text = "dmi (Dispositifs médicaux implantables)";
            this.S_dmi.Click += new System.EventHandler(this.S_dmi_Click);
            // 
            // S_mon
            // 
            this.S_mon.Index = 11;
            this.S_mon.Text = "mon (Molécules onéreuses)";
            this.S_mon.Click += new System.EventHandler(this.S_mon_Click);
            // 
            // S_seh
            // 
            this.S_seh.Index = 12;
            this.S_seh.Text = "seh (Forfaits sécurité et environnement hospitalier)";
            this.S_seh.Click += new System.EventHandler(this.S_seh_Click);
            // 
            // S_ald
            // 
            this.S_ald.Index = 13;
            this.S_ald.Text = "ald (Alternatives à la dialyse)";
            this.S_ald.Click += new System.EventHandler(this.S_ald_Click);
            // 
            // FichNSTC
            // 
            this.FichNSTC.Index = 2;
            this.FichNSTC.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.S_urg_ngapN,
            this.S_cnx_ngapN,
            this.S_urg_ccamN,
            this.S_cnx_ccamN,
            this.S_ccam_mnt_urgN,
            this.S_ccam_mnt_cnxN,
            this.S_atuN,
            this.S_ftnN,
            this.S_ffmN,
            this.S_ivgN,
            this.S_dmiN,
            this.S_monN,
            this.S_sehN,
            this.S_aldN});
            this.FichNSTC.Text = "Saisie Non STC";
            // 
            // S_urg_ngapN
            // 
            this.S_urg_ngapN.Index = 0;
            this.S_urg_ngapN.Text = "urg-ngap (Actes externes urgences NGAP)";
            this.S_urg_ngapN.Click += new System.EventHandler(this.S_urg_ngapN_Click);
            // 
            // S_cnx_ngapN
            // 
            this.S_cnx_ngapN.Index = 1;
            this.S_cnx_ngapN.Text = "cnx-ngap (Actes externes hors urgences NGAP)";
            this.S_cnx_ngapN.Click += new System.EventHandler(this.S_cnx_ngapN_Click);
            // 
            // S_urg_ccamN
            // 
            this.S_urg_ccamN.Index = 2;
            this.S_urg_ccamN.Text = "urg-ccam (Actes externes urgences CCAM)";
            this.S_urg_ccamN.Click += new System.EventHandler(this.S_urg_ccamN_Click);
            // 
            // S_cnx_ccamN
            // 
            this.S_cnx_ccamN.Index = 3;
            this.S_cnx_ccamN.Text = "cnx-ccam (Actes externes hors urgences CCAM)";
            this.S_cnx_ccamN.Click += new System.EventHandler(this.S_cnx_ccamN_Click);
            // 
            // S_ccam_mnt_urgN
            // 
            this.S_ccam_mnt_urgN.Index = 4;
            this.S_ccam_mnt_urgN.Text = "ccam-mnt-urg (Montants actes externes urgences CCAM)";
            this.S_ccam_mnt_urgN.Click += new System.EventHandler(this.S_ccam_mnt_urgN_Click);
            // 
            // S_ccam_mnt_cnxN
            // 
            this.S_ccam_mnt_cnxN.Index = 5;
            this.S_ccam_mnt_cnxN.Text = "ccam-mnt-cnx (Montants actes externes hors urgences CCAM)";
            this.S_ccam_mnt_cnxN.Click += new System.EventHandler(this.S_ccam_mnt_cnxN_Click);
            // 
            // S_atuN
            // 
            this.S_atuN.Index = 6;
            this.S_atuN.Text = "atu (activité urgences)";
            this.S_atuN.Click += new System.EventHandler(this.S_atuN_Click);
            // 
            // S_ftnN
            // 
            this.S_ftnN.Index = 7;
            this.S_ftnN.Text = "ftn (Forfaits techniques)";
            this.S_ftnN.Click += new System.EventHandler(this.S_ftnN_Click);
            // 
            // S_ffmN
            // 
            this.S_ffmN.Index = 8;
            this.S_ffmN.Text = "ffm (Forfait petit matériel)";
            this.S_ffmN.Click += new System.EventHandler(this.S_ffmN_Click);
            // 
            // S_ivgN
            // 
            this.S_ivgN.Index = 9;
            this.S_ivgN.Text = "ivg (Interruption Volontaire de Grossesse)";
            this.S_ivgN.Click += new System.EventHandler(this.S_ivgN_Click);
            // 
            // S_dmiN
            // 
            this.S_dmiN.Index = 10;
            this.S_dmiN.Text = "dmi (Dispositifs médicaux implantables)";
            this.S_dmiN.Click += new System.EventHandler(this.S_dmiN_Click);
            // 
            // S_monN
            // 
            this.S_monN.Index = 11;
            this.S_monN.Text = "mon (Molécules onéreuses)";
            this.S_monN.Click += new System.EventHandler(this.S_monN_Click);
            // 
            // S_sehN
            // 
            this.S_sehN.Index = 12;
            this.S_sehN.Text = "seh (Forfaits sécurité et environnement hospitalier)";
            this.S_sehN.Click += new System.EventHandler(this.S_sehN_Click);
            // 
            // S_aldN
            // 
            this.S_aldN.Click += new System.EventHandler(this.S_aldN_Click);
            this.S_aldN.Index = 13;
            this.S_aldN.Text = "ald (Alternatives à la dialyse)";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 3;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Import,
            this.ListExportFichier});
            this.menuItem3.Text = "Traitement";
            // 
            // Import
            // 
            this.Import.Index = 0;
            this.Import.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            this.Import.Text = "Importer";
            this.Import.Click += new System.EventHandler(this.Import_Click);
            // 
            // ListExportFichier
            // 
            this.ListExportFichier.Index = 1;
            this.ListExportFichier.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
            this.ListExportFichier.Text = "Export liste fichier";
            this.ListExportFichier.Click += new System.EventHandler(this.ListExportFichier_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 4;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Ref_mon,
            this.Ref_dmi,
            this.Ref_ald,
            this.Ref_atu,
            this.Ref_ftn,
            this.Ref_ivg,
            this.Ref_CCAM,
            this.Ref_NGAP});
            this.menuItem4.Text = "Fichiers de références";
            // 
            // Ref_mon
            // 
            this.Ref_mon.Index = 0;
            this.Ref_mon.Text = "mon (Molécules onéreuses)";
            this.Ref_mon.Click += new System.EventHandler(this.Ref_mon_Click);
            // 
            // Ref_dmi
            // 
            this.Ref_dmi.Index = 1;
            this.Ref_dmi.Text = "dmi (Dispositifs médicaux implantables)";
            this.Ref_dmi.Click += new System.EventHandler(this.Ref_dmi_Click);
            // 
            // Ref_ald
            // 
            this.Ref_ald.Index = 2;
            this.Ref_ald.Text = "ald (Alternatives à la dialyse)";
            this.Ref_ald.Click += new System.EventHandler(this.Ref_ald_Click);
            // 
            // Ref_atu
            // 
            this.Ref_atu.Index = 3;
            this.Ref_atu.Text = "atu (activité urgences)";
            this.Ref_atu.Click += new System.EventHandler(this.Ref_atu_Click);
            // 
            // Ref_ftn
            // 
            this.Ref_ftn.Index = 4;
            this.Ref_ftn.Text = "ftn (Forfaits techniques)";
            this.Ref_ftn.Click += new System.EventHandler(this.Ref_ftn_Click);
            // 
            // Ref_ivg
            // 
            this.Ref_ivg.Index = 5;
            this.Ref_ivg.Text = "ivg (Interruption Volontaire de Grossesse)";
            this.Ref_ivg.Click += new System.EventHandler(this.Ref_ivg_Click);
            // 
            // Ref_CCAM
            // 
            this.Ref_CCAM.Index = 6;
            this.Ref_CCAM.Text = "Ref CCAM";
            this.Ref_CCAM.Click += new System.EventHandler(this.Ref_CCAM_Click);
            // 
            // Ref_NGAP
            // 
            this.Ref_NGAP.Index = 7;
            this.Ref_NGAP.Text = "Ref NGAP";
            this.Ref_NGAP.Click += new System.EventHandler(this.Ref_NGAP_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 5;
            this.menuItem5.MdiList = true;
            this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Cascade,
            this.Horizontale,
            this.Verticale,
            this.ToutFermer});
            this.menuItem5.Text = "F&enêtre";
            // 
            // Cascade
            // 
            this.Cascade.Index = 0;
            this.Cascade.Text = "&Cascade";
            this.Cascade.Click += new System.EventHandler(this.Cascade_Click);
            // 
            // Horizontale
            // 
            this.Horizontale.Index = 1;
            this.Horizontale.Text = "&Horizontale";
            this.Horizontale.Click += new System.EventHandler(this.Horizontale_Click);
            // 
            // Verticale
            // 
            this.Verticale.Index = 2;
            this.Verticale.Text = "&Verticale";
            this.Verticale.Click += new System.EventHandler(this.Verticale_Click);
            // 
            // ToutFermer
            // 
            this.ToutFermer.Index = 3;
            this.ToutFermer.Text = "Tout fermer";
            this.ToutFermer.Click += new System.EventHandler(this.ToutFermer_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 6;
            this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.Manuel,
            this.APropos,
            this.menuItem1});
            this.menuItem7.Text = "?";
            // 
            // Manuel
            // 
            this.Manuel.Index = 0;
            this.Manuel.Text = "Manuel utilisateur";
            this.Manuel.Click += new System.EventHandler(this.Manuel_Click);
            // 
            // APropos
            // 
            this.APropos.Index = 1;
            this.APropos.Text = "A propos";
            this.APropos.Click += new System.EventHandler(this.APropos_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftO;
            this.menuItem1.ShowShortcut = false;
            this.menuItem1.Text = "a";
            this.menuItem1.Visible = false;
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // MenuPrincipal
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.Lavender;
            this.ClientSize = new System.Drawing.Size(752, 577);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu;
            this.Name = "MenuPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FICHSUP";
            this.Load += new System.EventHandler(this.MenuPrincipal_Load);

        }





		/// <summary>
		/// Closes every child window before opening the settings dialog modally. Afterwards
		/// GestionMenu rereads the parameters, so a changed STC flag or file list shows up in the
		/// menus at once.
		/// </summary>
		private void Finess_Click(object sender, System.EventArgs e)
		{
			//On referme toutes les fenetres ouverte en ayant pris le curseur Wait
			try
			{
				// The wait cursor stays on the main form while the modal dialog is open and is
				// reset in finally, even after an error.
				this.Cursor = Cursors.WaitCursor;
				while(this.MdiChildren.Length > 0) this.MdiChildren[0].Close();

				Interfaces_graphiques.NewFICHSUP.FrmNFiness Form = new Interfaces_graphiques.NewFICHSUP.FrmNFiness();

				Form.Text = "Paramétrage général";
				Form.quateviaLabelTitre.Text = "Paramétrage général";

				Form.ShowDialog();

				GestionMenu();
			}
			catch(Exception ex)
			{
				// Any error from the dialog or from GestionMenu is shown as a plain message box
				// rather than propagated.
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}



        /// <summary>
        /// Bound to a menu item that is hidden and whose shortcut is not displayed; it opens a
        /// Form1 instance as an MDI child.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            Form1 oForm = new Form1();
            
            oForm.MdiParent = this;
            oForm.Show();
        }

		/// <summary>
		/// Shows the STC file list modally without closing the open children, then refreshes the
		/// menus as Finess_Click does.
		/// </summary>
		private void FichierSTD_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				Interfaces_graphiques.NewFICHSUP.FrmListFichSTD Form = new Interfaces_graphiques.NewFICHSUP.FrmListFichSTD();

				Form.Text = "Liste des Fichiers STC";
				Form.quateviaLabelTitre.Text = "Liste des Fichiers STC";

				Form.ShowDialog();

				GestionMenu();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;				
			}
		}

		/// <summary>
		/// Non-STC version of FichierSTD_Click; same sequence with the non-STC list form.
		/// </summary>
		private void FichierNonSTD_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				Interfaces_graphiques.NewFICHSUP.FrmListFichNonSTD Form = new Interfaces_graphiques.NewFICHSUP.FrmListFichNonSTD();

				Form.Text = "Liste des Fichiers Non STC";
				Form.quateviaLabelTitre.Text = "Liste des Fichiers Non STC";

				Form.ShowDialog();

				GestionMenu();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;				
			}
		}

		private void Quitter_Click(object sender, System.EventArgs e)
		{
			// Disposing the main form destroys its window, which ends the message loop started in
			// Main.
			this.Dispose();
		}


        /// <summary>
        /// The pattern shared by every entry handler: create the window for a code, attach it to
        /// this MDI parent, set its title and show it non-modally. No check is made for an already
        /// open window, so each click adds another one.
        /// </summary>
        private void S_ald_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // "ald" is also the code that GestionMenuSTC and GestionMenuNonSTC look for in the
                // file lists.
                Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("ald");

                Form.MdiParent = this;
                Form.Text = "Alternatives à la dialyse";
                Form.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }


        /// <summary>
        /// Only the exact string "1" selects the STC menus. Any other value, such as "0", "" or
        /// null, selects the non-STC ones, because null == "1" is false. Exactly one of the two
        /// entry menus and one of the two settings items is visible after each call.
        /// </summary>
        void GestionMenu()
        {
            if (_oBD.RechBDDParamByNom("STC") == "1")
            {
                FichSTC.Visible = true;
                FichierSTC.Visible = true;
                FichNSTC.Visible = false;
                FichierNonSTC.Visible = false;
                // The filter is applied only to the branch being shown; the hidden branch keeps
                // whatever item visibility it had before.
                GestionMenuSTC();
            }
            else
            {
                FichSTC.Visible = false;
                FichierSTC.Visible = false;
                FichNSTC.Visible = true;
                FichierNonSTC.Visible = true;
                GestionMenuNonSTC();
            }
        }

        /// <summary>
        /// Hides every STC entry item, then shows one item per code in the "ListFicSTC" parameter.
        /// For example, "atu;dmi;mae" leaves S_atu, S_dmi and S_ccam_mnt_cnx visible.
        /// </summary>
        void GestionMenuSTC()
        {
            try
            {
                string strLstFicSTC = _oBD.RechBDDParamByNom("ListFicSTC");
                
                // Hiding first lets items shown by an earlier call disappear when the list shrinks
                // after a settings change.
                for (int k = 0; k < FichSTC.MenuItems.Count; k++ )
                    FichSTC.MenuItems[k].Visible = false;
                
                // Split keeps empty entries, so a trailing ";" yields "" and matches no case. A
                // null parameter throws here after all items are already hidden, so the menu ends
                // up empty and the error is shown.
                foreach(string sFic in strLstFicSTC.Split(';'))
                {
                    #region "SWITCH"

                    // Exact, case-sensitive match: " dmi" or "DMI" shows nothing. The codes are
                    // the same ones passed to CreerFenSaisie. Note that "cnx" is the NGAP
                    // out-of-emergency item, while "exc" is its CCAM counterpart.
                    switch(sFic)
                    {
                       case "ald":
                            S_ald.Visible = true;
                            break;

                        case "atu":
                            S_atu.Visible = true;
                            break;

                        case "cnx":
                            S_cnx_ngap.Visible = true;
                            break;

                        case "dmi":
                            S_dmi.Visible = true;
                            break;

                        case "ffm":
                            S_ffm.Visible = true;
                            break;

                        case "ftn":
                            S_ftn.Visible = true;
                            break;

                        case "ivg":
                            S_ivg.Visible = true;
                            break;

                        case "mae":
                            S_ccam_mnt_cnx.Visible = true;
                            break;

                        case "mau":
                            S_ccam_mnt_urg.Visible = true;
                            break;

                        case "mon":
                            S_mon.Visible = true;
                            break;

                        case "seh":
                            S_seh.Visible = true;
                            break;

                        case "urg":
                            S_urg_ngap.Visible = true;
                            break;

                        case "urc":
                            S_urg_ccam.Visible = true;
                            break;

                        case "exc":
                            S_cnx_ccam.Visible = true;
                            break;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Items handled before the error stay visible; the rest stay hidden.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same filtering as GestionMenuSTC, applied to the N-suffixed items and driven by the
        /// "ListFicNonSTC" parameter.
        /// </summary>
        void GestionMenuNonSTC()
        {
            try
            {
                string strLstFicNonSTC = _oBD.RechBDDParamByNom("ListFicNonSTC");

                for (int k = 0; k < FichNSTC.MenuItems.Count; k++)
                    FichNSTC.MenuItems[k].Visible = false;

                foreach (string sFic in strLstFicNonSTC.Split(';'))
                {
                    #region "SWITCH"
                    // Same code-to-item mapping as the STC switch, so a code always selects the
                    // same entry type in both menus.
                    switch (sFic)
                    {
                        case "ald":
                            S_aldN.Visible = true;
                            break;

                        case "atu":
                            S_atuN.Visible = true;
                            break;

                        case "cnx":
                            S_cnx_ngapN.Visible = true;
                            break;

                        case "dmi":
                            S_dmiN.Visible = true;
                            break;

                        case "ffm":
                            S_ffmN.Visible = true;
                            break;

                        case "ftn":
                            S_ftnN.Visible = true;
                            break;

                        case "ivg":
                            S_ivgN.Visible = true;
                            break;

                        case "mae":
                            S_ccam_mnt_cnxN.Visible = true;
                            break;

                        case "mau":
                            S_ccam_mnt_urgN.Visible = true;
                            break;

                        case "mon":
                            S_monN.Visible = true;
                            break;

                        case "seh":
                            S_sehN.Visible = true;
                            break;

                        case "urg":
                            S_urg_ngapN.Visible = true;
                            break;

                        case "urc":
                            S_urg_ccamN.Visible = true;
                            break;

                        case "exc":
                            S_cnx_ccamN.Visible = true;
                            break;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void S_atu_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "atu"; the window title is set after creation and overrides whatever the
				// factory gave it.
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("atu");

				Form.MdiParent = this;
				Form.Text = "Activité urgences";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_dmi_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("dmi");

				Form.MdiParent = this;
				Form.Text = "Dispositifs médicaux implantables";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Non-STC handlers forward to the STC ones, so both menus open identical windows; the
        /// sender passed is ignored by the target.
        /// </summary>
        private void S_dmiN_Click(object sender, System.EventArgs e)
        {
            S_dmi_Click(this, System.EventArgs.Empty);
        }

		private void S_ivgN_Click(object sender, System.EventArgs e)
		{
			S_ivg_Click(this, System.EventArgs.Empty);
		}


		private void S_ivg_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "ivg", matching the "ivg" case in both menu filters.
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("ivg");

				Form.MdiParent = this;
				Form.Text = "Interruption Volontaire de Grossesse";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_mon_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "mon".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("mon");

				Form.MdiParent = this;
				Form.Text = "Molécules onéreuses";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_monN_Click(object sender, System.EventArgs e)
		{
			S_mon_Click(this, System.EventArgs.Empty);
		}

		private void S_ftn_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "ftn".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("ftn");

				Form.MdiParent = this;
				Form.Text = "Forfaits techniques";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_ftnN_Click(object sender, System.EventArgs e)
		{
			S_ftn_Click(this, System.EventArgs.Empty);
		}

		private void S_cnx_ngap_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "cnx" opens the NGAP out-of-emergency entry window.
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("cnx");

				Form.MdiParent = this;
				Form.Text = "Actes externes hors urgences NGAP";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}


		private void S_cnx_ngapN_Click(object sender, System.EventArgs e)
		{
			S_cnx_ngap_Click(this, System.EventArgs.Empty);
		}

		private void S_urg_ngap_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "urg" is the NGAP emergency counterpart of "cnx".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("urg");

				Form.MdiParent = this;
				Form.Text = "Actes externes urgences NGAP";
				Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		
		private void S_urg_ngapN_Click(object sender, System.EventArgs e)
		{
			S_urg_ngap_Click(this, System.EventArgs.Empty);
		}

		private void S_urg_ccam_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "urc" is the CCAM emergency entry; its NGAP equivalent is "urg".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("urc");

				Form.MdiParent = this;
				Form.Text = "Actes externes urgences CCAM";
				Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_urg_ccamN_Click(object sender, System.EventArgs e)
		{
			S_urg_ccam_Click(this, System.EventArgs.Empty);
		}

		private void S_cnx_ccam_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "exc" is the CCAM out-of-emergency entry.
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("exc");

				Form.MdiParent = this;
				Form.Text = "Actes externes Hors urgences CCAM";
				Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_cnx_ccamN_Click(object sender, System.EventArgs e)
		{
			S_cnx_ccam_Click(this, System.EventArgs.Empty);
		}

		private void S_ccam_mnt_cnx_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "mae" handles amounts for out-of-emergency CCAM acts; "mau" below handles
				// the emergency ones.
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("mae");

				Form.MdiParent = this;							
				Form.Text = "Montants actes externes hors urgences CCAM";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_ccam_mnt_cnxN_Click(object sender, System.EventArgs e)
		{
			S_ccam_mnt_cnx_Click(this, System.EventArgs.Empty);
		}

		private void S_ccam_mnt_urg_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "mau".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("mau");

				Form.MdiParent = this;
				Form.Text = "Montants actes externes urgences CCAM";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_ccam_mnt_urgN_Click(object sender, System.EventArgs e)
		{
			S_ccam_mnt_urg_Click(this, System.EventArgs.Empty);
		}

		private void S_atuN_Click(object sender, System.EventArgs e)
		{
			S_atu_Click(this, System.EventArgs.Empty);
		}

		private void S_aldN_Click(object sender, System.EventArgs e)
		{
			S_ald_Click(this, System.EventArgs.Empty);
		}

		private void S_seh_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "seh".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("seh");

				Form.MdiParent = this;
				Form.Text = "Forfaits sécurité et environnement hospitalier";
				Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_sehN_Click(object sender, System.EventArgs e)
		{
			S_seh_Click(this, System.EventArgs.Empty);
		}

		private void S_ffm_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Code "ffm".
				Interface_graphique.ISaisie Form = Interface_graphique.ISaisie.CreerFenSaisie("ffm");

				Form.MdiParent = this;
				Form.Text = "Forfait petit matériel";
				Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void S_ffmN_Click(object sender, System.EventArgs e)
		{
			S_ffm_Click(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// Opens the import window as a non-modal MDI child; unlike the settings dialogs, the menus
		/// are not refreshed afterwards.
		/// </summary>
		private void Import_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				Interfaces_graphiques.NewFICHSUP.FrmImport Form = new Interfaces_graphiques.NewFICHSUP.FrmImport();

				Form.MdiParent = this;
				Form.Text = "Import des fichiers";
                Form.quateviaLabelTitre.Text = "Import des fichiers";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Same pattern as Import_Click, for the list of files to export.
		/// </summary>
		private void ListExportFichier_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				Interfaces_graphiques.NewFICHSUP.FrmListExportFichier Form = new Interfaces_graphiques.NewFICHSUP.FrmListExportFichier();

				Form.MdiParent = this;
				Form.Text = "Liste des fichiers à exporter";
                Form.quateviaLabelTitre.Text = "Liste des fichiers à exporter";
                Form.Show();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}


        private void Manuel_Click(object sender, EventArgs e)
        {
            // The path comes from the "doc" setting, appended to the application folder.
            string chemin = _U._PathApplication + System.Configuration.ConfigurationSettings.AppSettings["doc"];

            try
            {
                // The shell opens the document with its associated program, so a missing file or a
                // missing file association ends in the warning box below.
                System.Diagnostics.Process.Start(chemin);
            }
            catch (Exception ex)
            {
                string l_message = ex.Message;
                System.Windows.Forms.MessageBox.Show(l_message, "Erreur", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        private void APropos_Click(object sender, EventArgs e)
        {
            // Shown modally with this form as owner and given the application folder.
            Apropos ap = new Apropos(_U._PathApplication);
            ap.ShowDialog(this);
        }


        private void MenuPrincipal_Load(object sender, System.EventArgs e)
        {
            // Load fires when Application.Run first shows the form, so this check runs after the
            // constructor has already loaded the references and imported REF.txt.
            string[] llistFilesConfig;
            string lsVersion, lsSignature;

            // RecupInfosConfig returns null, after its message, when the file list cannot be read
            // or a listed file is missing: the application then exits as well.
            llistFilesConfig = this.RecupInfosConfig(out lsVersion, out lsSignature);

            // The || short-circuits, so VerifSignature is reached only with a non-null list. Both
            // failure paths have already shown their message before Exit.
            if (llistFilesConfig == null || VerifSignature(llistFilesConfig, lsSignature) == false)
            {
                System.Windows.Forms.Application.Exit();
            }
        }

        /// <summary>
        /// Returns true only when the value computed from the listed files equals the stored
        /// signature under C# ordinal string comparison. On a mismatch the form is hidden before
        /// the message so that no usable window remains.
        /// </summary>
        private bool VerifSignature(string[] tListFilesConfig, string sSignature)
        {
          // Null guards; from MenuPrincipal_Load the list is never null here because of the
          // short-circuit there.
          if (tListFilesConfig == null)
          {
            throw new System.NullReferenceException("fichier de configuration invalide");
          }
          if (sSignature == null)
          {
            throw new System.NullReferenceException("signature invalide");
          }

          string lVersionCalcule;

          lVersionCalcule = UtilPOP.ControlIntegrite.CalculVersion(tListFilesConfig);

          if (lVersionCalcule != sSignature)
          {
            this.Visible = false;			
            System.Windows.Forms.MessageBox.Show("Erreur de configuration : les fichiers systèmes sont corrompus.", "FICHSUP");
            return false;
          }
          return true;
        }

        /// <summary>
        /// Reads the configuration file at _PathApplication plus the "cfg" setting through
        /// CMetier.InfoCfg. This yields the file list plus the version and signature as out values.
        /// Every listed file must exist: the first missing one stops the check and is named in the
        /// message.
        /// </summary>
        private string[] RecupInfosConfig(out string sVersion, out string sSignature)
        {
          FICHSUP_T2A7.metier.CMetier ometier = new FICHSUP_T2A7.metier.CMetier();
          string[] lListFiles = ometier.InfoCfg(_U._PathApplication, out sVersion, out sSignature, _U._PathApplication + System.Configuration.ConfigurationSettings.AppSettings["cfg"]);       

          // A null list means InfoCfg could not provide one; the caller treats null as "exit".
          if (lListFiles == null) 
          {
              System.Windows.Forms.MessageBox.Show("L'application a rencontré une erreur. Elle ne peut pas démarrer.");
              return null;
          }

          // An empty list passes this loop untouched and goes on to the signature check.
          for (int i = 0; i < lListFiles.Length; i++)
          {
              // File.Exists returns false for null, empty or malformed paths, so such entries are
              // reported as absent.
              if (File.Exists(lListFiles[i]) == false)
              {
                  this.Visible = false;			
                  System.Windows.Forms.MessageBox.Show("Erreur de configuration : fichier " + lListFiles[i] + " absent" , "FICHSUP");
                  return null;
              }
          }

          return lListFiles;
        }

        /// <summary>
        /// Each Ref_ handler differs only in the file name passed to FichierRef; errors from the
        /// copy or the open appear as message boxes.
        /// </summary>
        private void Ref_mon_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                FichierRef("ref_mon.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds a CSV view of a reference file in the temp folder. The file is copied from
        /// sys\ref to Ref_tmp.csv, then written to Ref.csv with a header line CODE;LIBELLE;M1..M12
        /// (14 columns) followed by the raw content. The temp copy is deleted and Ref.csv is opened
        /// with its associated program.
        /// </summary>
        private void FichierRef(string FichierRef)
        {
            // Removes the previous view; File.Delete is silent when Ref.csv does not exist yet.
            File.Delete(System.IO.Path.GetTempPath() + "Ref.csv");

            // The source path is in the application folder.
            File.Copy(_U._PathApplication + @"\sys\ref\" + FichierRef, System.IO.Path.GetTempPath() + "Ref_tmp.csv", true);

            // FileMode.Create creates the file or truncates an existing one.
            FileStream fs = new FileStream(System.IO.Path.GetTempPath() + "Ref.csv" , FileMode.Create);
            StreamWriter sf = new StreamWriter(fs , System.Text.Encoding.Default);
            // Reading and writing with Encoding.Default keeps the ANSI text byte-for-byte in the
            // same code page.
            StreamReader sr = new StreamReader(System.IO.Path.GetTempPath() + "Ref_tmp.csv" , System.Text.Encoding.Default);

            try
            {
                sf.WriteLine("CODE;LIBELLE;M1;M2;M3;M4;M5;M6;M7;M8;M9;M10;M11;M12");
                // The whole reference file is read into memory and appended after the header in
                // one write.
                sf.Write(sr.ReadToEnd());
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closing the StreamWriter also closes the underlying FileStream, so Ref.csv is
                // complete and unlocked before it is opened.
                sf.Close();
                sr.Close();

                // Runs on success or failure of the write, so the temp copy never lingers.
                File.Delete(System.IO.Path.GetTempPath() + "Ref_tmp.csv");

                // Because this sits in finally, Ref.csv is opened even if the write above failed
                // part way through.
                System.Diagnostics.Process.Start(System.IO.Path.GetTempPath() + "Ref.csv");
            }
        }

        private void Ref_dmi_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // Reference file ref_dmi.txt.
                FichierRef("ref_dmi.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void Ref_ald_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // Reference file ref_ald.txt.
                FichierRef("ref_ald.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void Ref_atu_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // Reference file ref_atu.txt.
                FichierRef("ref_atu.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void Ref_ftn_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // Reference file ref_ftn.txt.
                FichierRef("ref_ftn.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void Ref_ivg_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // Reference file ref_ivg.txt.
                FichierRef("ref_ivg.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void Ref_CCAM_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // The CCAM reference gets the same 14-column header as the other files.
                FichierRef("ref_ccam.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void Ref_NGAP_Click(object sender, System.EventArgs e)
        {
            try
            {
				this.Cursor = Cursors.WaitCursor;

                // Reference file ref_ngap.txt, opened through the same temp-folder Ref.csv.
                // Opening one reference overwrites the view of the previous one.
                FichierRef("ref_ngap.txt");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
	}
}
