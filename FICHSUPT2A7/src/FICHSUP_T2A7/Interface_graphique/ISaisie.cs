/*
 * A Windows Forms window that lists the records of one entry table for the current period and
 * year, and lets the user add, update or delete them through per-type entry dialogs. The
 * constructor, usually reached through the static CreerFenSaisie, stores the settings in fields.
 * It then calls RecupBase, which queries the Jet database, binds the grid and returns the table
 * kept in _Table. Each button handler checks the FINESS value, opens the matching dialog through
 * OuvrirFenSaisie or deletes by key, then calls RecupBase again so the grid shows the database's
 * new state. The ToutFermer flag records which close button was used, and the Closed handler added
 * in CreerFenSaisie reads it to close the sibling MDI children too.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using FICHSUP_T2A7.metier;
using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP.metier;
using QUATEVIA.API.PP.UTILS.BD;

namespace FICHSUP_T2A7.Interface_graphique
{
	/// <summary>
	/// Interface permettant de saisir en format délimité
	/// </summary>
	public class ISaisie : System.Windows.Forms.Form
	{
		/// <summary>
		/// Read-only grid bound to the table returned by RecupBase; RecupBase also replaces this
		/// field with the grid returned by AjoutDataGridTableStyle on every reload.
		/// </summary>
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lblParamPeriode;
		private System.Windows.Forms.Label lblParamFiness;

		//Parametres
		private string _Finess;
		private string _Periode;
		private string _Libelle;
		/// <summary>
		/// Second value of the format row; it chooses the dialog in OuvrirFenSaisie, is handed to
		/// DeleteEnrInBDD, and decides whether earlier periods are listed too (dmi and mon).
		/// </summary>
		private string _Extension;
		/// <summary>
		/// Key column name used in the ORDER BY of RecupBase and read from the found row in
		/// OuvrirFenSaisie.
		/// </summary>
		private string _Key;
		private string _NomTable;
		private string _NomRef;
		private string _NomTableRef;
		private string _NomRefFic;
		private string _NomTableRefFic;
		private string _PathApp;
		private int _PosTyp;
		/// <summary>
		/// Column index read as the record's period in OuvrirFenSaisie before an update is allowed.
		/// </summary>
		private int _PosPeriode;
		/// <summary>
		/// Position of this file in the reference file, found by RechIndexTable and passed to
		/// AjoutDataGridTableStyle on each reload.
		/// </summary>
		private int _IndexFic;
		/// <summary>
		/// Column indexes passed unchanged to AjoutDataGridTableStyle on every reload.
		/// </summary>
		private int[] _Numcol = new int[] {1,2,3};
		/// <summary>
		/// Table last returned by RecupBase; it is replaced after each action, and its DefaultView
		/// sort must be set again after every reload.
		/// </summary>
		private System.Data.DataTable _Table;
		/// <summary>
		/// Reference table handed only to the exc and urc dialogs; CreerFenSaisie leaves it null
		/// for every other extension.
		/// </summary>
		private System.Data.DataTable _TableRefCCAM;

		/// <summary>
		/// Indique le resultat de la saisie (nouveau, mise à jour etc.
		/// </summary>
		public enum eRetourTrt : int
		{
			Nouveau = 0,
			MiseAJour = 1,
			Suppression = 2
		}

		private System.Windows.Forms.Button btnToutFermer;
		private System.ComponentModel.Container components = null;
		private string _Annee;
		/// <summary>
		/// False until Tout Fermer is clicked; read through ToutFermer once the window has closed.
		/// </summary>
		private bool _ToutFermer;

		public bool ToutFermer
		{
			get{return _ToutFermer;}
		}

		/// <summary>
		/// Steps run in a set order: InitializeComponent must come first because the labels are
		/// written below, and the format row must be read before _Extension drives the
		/// previous-month step and the first load.
		/// </summary>
		public ISaisie(string sPathApp,
		               string[] sListKeys,
		               string sNomTable,
		               string sPeriode,
					   string sAnnee,
		               string sFiness,
		               string sNomRef,string sNomTableRef,
		               string sNomRefFic,string sNomTableRefFic,
		               int iPosTyp,
					   System.Data.DataTable dtabCCAM)
		{
			InitializeComponent();
			CMetier MonObj = new CMetier();
			DatabaseProcessor MonTrtBD = new DatabaseProcessor();
			FormatHandler MonObjFmt = new FormatHandler();
			CFonctions Fonction = new CFonctions();

			this._Finess = sFiness;
			this._Periode = sPeriode;
			this._Annee = sAnnee;
			this._NomTable = sNomTable;
			this._NomRefFic = sNomRefFic;
			this._NomTableRefFic = sNomTableRefFic;
			this._PathApp = sPathApp;
			this._NomRef = sNomRef;
			this._NomTableRef = sNomTableRef;
			this._PosTyp = iPosTyp;
			this._TableRefCCAM = dtabCCAM;
			this._ToutFermer = false;

			Fonction.TrPeriodeToDate(sPeriode,sAnnee,null);
			string[] MaVal = null;

			// Indexes into the format row: value 0 is the display label and value 1 is the
			// extension.
			int posdesc = 0;
			int posext = 1;
			string nomchamp = "extension";

			//--------------------------------------------
			//Trouver la clé dans le format du fichier STC
			this._Key = "NOBS";
			// Both values are fixed here rather than read from the format file, so every table
			// shown by this window is expected to carry these columns.
			this._PosPeriode = 4;

			//--------------------------------------------
			// Trouver les informations du fichier (selon Xml de référence)
			System.Data.DataRow myDataRow = MonObj.RechInfosFormat(sNomTable,sNomRefFic,sNomTableRefFic,nomchamp);
			this._Libelle = myDataRow.ItemArray[posdesc].ToString();
			this._Extension = myDataRow.ItemArray[posext].ToString();

			//----------------------------------
			//lire le fichier de référence
			System.Data.DataTable dtabFic = MonObjFmt.ReadXmlToDatatable(sNomRefFic,sNomTableRefFic);
			// A null table stops construction with an exception, so no window is created.
			if (dtabFic == null)
			{
				throw new System.NullReferenceException("Impossible d'interpréter le fichier "+sNomRefFic);
			}

			//trouver l'index du fichier en cours de traitement (selon la table de saisie)
			this._IndexFic = MonTrtBD.RechIndexTable(dtabFic,posext,sNomTable);

			//----------------------------------
			//Constitution du label d'affichage des paramètres de la saisie
			string sResultat = MonObj.AffParam(sFiness,sPeriode,sAnnee);
			string[] tabChamps;
			char[] delimiterChars = {';'};
			// AffParam must return at least two parts separated by ';'; for "A;B" the FINESS label
			// shows "A" and the period label "B", and a result without ';' makes tabChamps[1]
			// throw IndexOutOfRangeException.
			tabChamps = sResultat.Split(delimiterChars);
			this.lblParamFiness.Text = tabChamps[0];
			this.lblParamPeriode.Text = tabChamps[1];

			//--------------------------------------------
			// Ajout des cloture des périodes précédentes
			string[] mabase = {"dmi","mon"};
			// Runs before the first load so any rows it adds already appear in the grid; dmi and
			// mon skip it because RecupBase lists all their periods up to the current one instead.
			if(!Fonction.bCompListe(_Extension,mabase))
				MonTrtBD.AjoutMoisPrec(_PathApp,_NomTable,sListKeys,MaVal,sFiness,sPeriode,sAnnee,sNomRef,sNomTableRef);

			//---------------------------------------------
			//alimentaion du dataGrid
			this._Table = RecupBase(_PathApp,_NomTable,sPeriode,sAnnee,sNomRefFic,sNomTableRefFic,_NomRef,_NomTableRef,_Numcol,_IndexFic,_PosTyp,_Key);

			// The grid shows the table's DefaultView, so this sort sets the order on screen: first
			// column, descending.
			this._Table.DefaultView.Sort = this._Table.Columns[0].ColumnName + " DESC";

			this.Text = "Traitement : " + _Libelle;
		}

		/// <summary>
		/// Releases the designer container along with the form's own resources.
		/// </summary>
		protected override void Dispose( bool disposing  )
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ISaisie));
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.btnNew = new System.Windows.Forms.Button();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lblParamFiness = new System.Windows.Forms.Label();
			this.lblParamPeriode = new System.Windows.Forms.Label();
			this.btnToutFermer = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.CaptionBackColor = System.Drawing.Color.LightCyan;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(24, 104);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.Size = new System.Drawing.Size(736, 360);
			this.dataGrid1.TabIndex = 0;
			// 
			// btnNew
			// 
			this.btnNew.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnNew.Location = new System.Drawing.Point(39, 488);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(130, 23);
			this.btnNew.TabIndex = 1;
			this.btnNew.Text = "Nouveau";
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// btnUpdate
			// 
			this.btnUpdate.Location = new System.Drawing.Point(323, 488);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(126, 23);
			this.btnUpdate.TabIndex = 2;
			this.btnUpdate.Text = "Mettre à jour";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(607, 488);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(130, 23);
			this.btnDelete.TabIndex = 3;
			this.btnDelete.Text = "Supprimer";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(607, 528);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(130, 23);
			this.btnClose.TabIndex = 4;
			this.btnClose.Text = "Fermer";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lblParamFiness
			// 
			this.lblParamFiness.AutoSize = true;
			this.lblParamFiness.Location = new System.Drawing.Point(32, 24);
			this.lblParamFiness.Name = "lblParamFiness";
			this.lblParamFiness.Size = new System.Drawing.Size(0, 16);
			this.lblParamFiness.TabIndex = 6;
			// 
			// lblParamPeriode
			// 
			this.lblParamPeriode.AutoSize = true;
			this.lblParamPeriode.Location = new System.Drawing.Point(32, 48);
			this.lblParamPeriode.Name = "lblParamPeriode";
			this.lblParamPeriode.Size = new System.Drawing.Size(0, 16);
			this.lblParamPeriode.TabIndex = 7;
			// 
			// btnToutFermer
			// 
			this.btnToutFermer.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnToutFermer.Location = new System.Drawing.Point(320, 528);
			this.btnToutFermer.Name = "btnToutFermer";
			this.btnToutFermer.Size = new System.Drawing.Size(130, 23);
			this.btnToutFermer.TabIndex = 8;
			this.btnToutFermer.Text = "Tout Fermer";
			this.btnToutFermer.Click += new System.EventHandler(this.btnToutFermer_Click);
			// 
			// ISaisie
			// 
			this.AcceptButton = this.btnNew;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.btnToutFermer);
			this.Controls.Add(this.lblParamPeriode);
			this.Controls.Add(this.lblParamFiness);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.dataGrid1);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ISaisie";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ISaisie";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clearing the flag lets the Closed handler leave the other MDI children open; the
		/// button's DialogResult is Cancel.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			_ToutFermer = false;
			this.Close();
		}

		/// <summary>
		/// The flag must be set before Close, because the Closed handler from CreerFenSaisie reads
		/// it while the window closes.
		/// </summary>
		private void btnToutFermer_Click(object sender, System.EventArgs e)
		{
			_ToutFermer = true;
			this.Close();
		}

		/// <summary>
		/// Opens the dialog in Nouveau mode, then reloads the list and restores the descending
		/// sort.
		/// </summary>
		private void btnNew_Click(object sender, System.EventArgs e)
		{
			CMetier MonObj = new CMetier();
			FormatHandler MonObjFmt = new FormatHandler();
			try
			{
				eRetourTrt TypeTrt = eRetourTrt.Nouveau;

				//--------------------------------------------
				//Verification du Numéro FINESS" (On est sur que l'utilisateur a saisi un numero finess)
				try{MonObjFmt.VerifFmtFiness(_Finess);}
				catch(System.FormatException except)
				{throw new System.Exception("Veuillez saisir le N° FINESS."+Environment.NewLine+except.Message);}

				// Opens with an empty key and row -1; the list below is reloaded whether the
				// dialog returned true or false.
				OuvrirFenSaisie(TypeTrt);
				this._Table = RecupBase(_PathApp,_NomTable,_Periode,_Annee,_NomRefFic,_NomTableRefFic,_NomRef,_NomTableRef,_Numcol,_IndexFic,_PosTyp,_Key);

				this._Table.DefaultView.Sort = this._Table.Columns[0].ColumnName + " DESC";

			}
			catch(Exception ex)
			{
				// GetBaseException shows the innermost error: a FINESS failure shows
				// System.Exception with "Veuillez saisir le N° FINESS." followed by the format
				// message.
				MessageBox.Show(ex.GetBaseException().GetType()+" : "+Environment.NewLine+ex.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}

		/// <summary>
		/// Opens the selected record in MiseAJour mode, reloads the list, then puts the grid cursor
		/// back on the same record by its key.
		/// </summary>
		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			CMetier MonObj = new CMetier();
			FormatHandler MonObjFmt = new FormatHandler();
			eRetourTrt TypeTrt;

			int noEnr;
			string nomchamp;
			try
			{
				TypeTrt = eRetourTrt.MiseAJour;
				// The list is empty when the grid's view has no row (CurrentRowIndex is then -1, or 0 under Mono).
				if(this.dataGrid1.CurrentRowIndex < 0 || this._Table.DefaultView.Count == 0)
				{
					MessageBox.Show("aucun enregistrement n'a été saisi", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				//--------------------------------------------
				//Verification du Numéro FINESS" (On est sur que l'utilisateur a saisi un numero finess)
				try{MonObjFmt.VerifFmtFiness(_Finess);}
				catch(System.FormatException except)
				{throw new System.Exception("Veuillez saisir le N° FINESS."+Environment.NewLine+except.Message);}

				//--------------------------------------------
				//Recupere le noenreg
				noEnr = (int)this.dataGrid1[this.dataGrid1.CurrentRowIndex,0];
				// The column name is taken before reloading so the same name can sort the new
				// table and the search views.
				nomchamp = this._Table.Columns[0].ColumnName;
				OuvrirFenSaisie(TypeTrt);

				// The list is reloaded first, so the cursor is then set in the table shown.
				this._Table = RecupBase(_PathApp,_NomTable,_Periode,_Annee,_NomRefFic,_NomTableRefFic,_NomRef,_NomTableRef,_Numcol,_IndexFic,_PosTyp,_Key);

				this._Table.DefaultView.Sort = nomchamp + " DESC";

				//--------------------------------------------
				// On retrouve le noenreg dans le nouveau datagrid
				DataView temp = new DataView(this._Table);
				temp.Sort = nomchamp;
				DataRowView[] foundRows;
				foundRows = temp.FindRows(noEnr);
				// The record is found again by its key value, not by its old row index, because
				// opening the entry dialog can change the table's row order. The view is sorted
				// as the grid is (descending key).
				temp = new DataView(this._Table, "", nomchamp + " DESC", DataViewRowState.CurrentRows);
				// DataView.Find gives the position of the key in a view sorted like the grid
				// (descending), which is the grid row index; it returns -1 when the key is no
				// longer in the table.
				this.dataGrid1.CurrentRowIndex = temp.Find(noEnr);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType()+" : Erreur : "+Environment.NewLine+ex.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Deletes the selected record after a period check and a Yes/No confirmation, then reloads
		/// the list.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			CMetier MonObj = new CMetier();
			FormatHandler MonObjFmt = new FormatHandler();
			DatabaseProcessor MonTrtBD = new DatabaseProcessor();
			//Chaine de connexion à la base
			string chemincomplet = _PathApp+System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string strcnx = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + chemincomplet;

			// Checked before the try block, so an empty list shows this message and nothing else
			// runs.
			if(this.dataGrid1.CurrentRowIndex < 0 || this._Table.DefaultView.Count == 0)
			{
				MessageBox.Show("aucun enregistrement n'a été saisi", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			try
			{
				//--------------------------------------------
				//Verification du Numéro FINESS" (On est sur que l'utilisateur a saisi un numero finess)
				try{MonObjFmt.VerifFmtFiness(_Finess);}
				catch(System.FormatException except)
				{throw new System.Exception("Veuillez saisir le N° FINESS."+Environment.NewLine+except.Message);}

				// Values of the selected row on screen: column 0 is the key and column 1 the
				// period, both as text.
				string valeur = this.dataGrid1[this.dataGrid1.CurrentRowIndex,0].ToString();
				string vperiode = this.dataGrid1[this.dataGrid1.CurrentRowIndex,1].ToString();
				if (valeur == null)
					throw new System.NullReferenceException("Suppression impossible");

				
				//--> controle sur la période saisie
				if (Convert.ToInt32(vperiode) < Convert.ToInt32(_Periode))
				{
					// Reached when the row's period is lower, e.g. row period "2" with _Periode
					// "3"; a non-numeric period makes Convert.ToInt32 throw FormatException, which
					// the catch below reports.
					MessageBox.Show("Vous ne pouvez modifier ou supprimer que les enregistrements de la période de traitement en cours, indiquée ci-dessus.");
					return;
				}

				// Only a Yes answer deletes; the list is reloaded either way.
				if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					// DeleteEnrInBDD receives the connection string, the extension, the key column
					// name "NOBS" and the key value of the selected row.
					MonTrtBD.DeleteEnrInBDD(strcnx,_Extension,"NOBS",valeur);
				}

				// Reloading rebinds the grid, so the deleted row disappears from view.
				this._Table = RecupBase(_PathApp,_NomTable,_Periode,_Annee,_NomRefFic,_NomTableRefFic,_NomRef,_NomTableRef,_Numcol,_IndexFic,_PosTyp,_Key);

				this._Table.DefaultView.Sort = this._Table.Columns[0].ColumnName + " DESC";
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType()+" : "+Environment.NewLine+ex.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Double les apostrophes d'une valeur insérée dans une requête
		/// </summary>
		private static string EchapperSql(string sValeur)
		{
			// Each single quote is doubled, so l'an becomes l''an inside a quoted SQL literal; a
			// null value stays null.
			return sValeur == null ? null : sValeur.Replace("'", "''");
		}

		/// <summary>
		/// Récupérer le fichier pour affichage dans le datagrid
		/// Affiche les objets dans le DataGrid
		///Table dont le nom est le même que le fichier de SIO
		/// </summary>
		public System.Data.DataTable RecupBase(string sPathApp,
		                                       string sNomTable,
		                                       string sPeriode,
		                                       string sAnnee,
		                                       string sNomRefFic,
		                                       string sNomTableRefFic,
		                                       string sNomRef,
		                                       string sNomTableRef,
		                                       int[] numcol,
		                                       int iIndexFic,
		                                       int iPosTyp,
		                                       string sNomKey)
		{
			// Builds and runs the selection query, binds the result to dataGrid1, applies the
			// column styles and returns the table; callers keep the result in _Table and must set
			// its sort again.
			CMetier MonObj = new CMetier();
			FormatHandler MonObjFmt = new FormatHandler();
			CFonctions Fonction = new CFonctions();
			//--------------------------------------
			// Creation d'un objet d'accès à la base
			string chemincomplet = sPathApp+System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string strcnx = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + chemincomplet;
			AccesBD BaseDB = new AccesBD(strcnx);

			// Passed to AjoutDataGridTableStyle as the position of the table within the reference
			// file.
			int isep = 5;  //position de la table de sio dans le fichier

			//-----------------------------------------------
			//Construction de la requete de sélection des enr
			string sCnsGenerique = "SELECT a.* FROM "+sNomTable+" a,Config b WHERE a.FINESS = b.FINESS AND a.PERIODE = '"+EchapperSql(sPeriode)+"' AND a.ANNEE = '"+EchapperSql(sAnnee)+"' ORDER BY a.["+_Key+"] DESC";
			string[] mabase = {"dmi","mon"};
			if(Fonction.bCompListe(_Extension,mabase))
				sCnsGenerique = "SELECT a.* FROM "+sNomTable+" a,Config b WHERE a.FINESS = b.FINESS AND a.PERIODE <= '"+EchapperSql(sPeriode)+"' AND a.ANNEE = '"+EchapperSql(sAnnee)+"' ORDER BY a.["+_Key+"] DESC";


			// A null result throws below, and the caller's catch shows the message.
			DataTable dtaBase = BaseDB.doREQ_SEL_DT(sCnsGenerique,sNomTable);

			if (dtaBase == null)
				throw new System.NullReferenceException("Récupération de la base impossible");
			//grille en lecture seule : pas de ligne d'ajout (Mono édite sinon une ligne inexistante)
			dtaBase.DefaultView.AllowNew = false;

			//--------------------------------------------
			//Alimentation du pointeur sur datagrid (On ne veut pas afficher les colonnes systèmes)
			dataGrid1.DataSource = dtaBase;
			dataGrid1 = MonObj.AjoutDataGridTableStyle(sPathApp,dataGrid1,sNomRefFic,sNomTableRefFic,sNomRef,sNomTableRef,dtaBase,numcol,iIndexFic,iPosTyp,isep,sNomKey,null);

			return dtaBase;
		}

		/// <summary>
		/// Ouvre la fenêtre de saisie correspondant au fichier traité
		/// </summary>
		/// <returns> true si c ok, false si l'utilisateur annule ou une erreur se produit</returns>
		public bool OuvrirFenSaisie(eRetourTrt TypeTrt)
		{
			// For a new record the dialog gets an empty key and row -1; otherwise the selected row
			// is found by its first-column value, its key and period are read, and a period before
			// _Periode is refused. The extension then picks the dialog, and only DialogResult.OK
			// makes this return true.
			string sVal=null;
			int iSelLigne = -1;
			string sPeriodeBase = null;

			CMetier MonObj = new CMetier();
			//Ordre dans le fichier de ref à priori obligatoire.
			string nomchamp = "extension";
			System.Data.DataRow myDataRow = MonObj.RechInfosFormat(_NomTable, _NomRefFic, _NomTableRefFic, nomchamp);

			if (TypeTrt == eRetourTrt.Nouveau)
			{
				sVal="";
				iSelLigne = -1;
			}
			else
			{

				// The grid row index is passed to the dialog as is; no selected row (-1) ends here
				// with false.
				iSelLigne = this.dataGrid1.CurrentRowIndex;
				if(iSelLigne < 0)
				{
					return false;
				}

				string nchamp = _Table.Columns[0].ColumnName;
				DataView dv = new DataView(this._Table);
				dv.Sort = nchamp;
				DataRowView[] foundRows;
				// The view is sorted on the first column so FindRows can search by the selected
				// cell's value; only the first match is used.
				foundRows = dv.FindRows(this.dataGrid1[this.dataGrid1.CurrentRowIndex,0]);
				foreach (DataRowView dvrow in foundRows)
				{
					sVal = dvrow[_Key].ToString();
					sPeriodeBase = dvrow[_PosPeriode].ToString();
					break;
				}

				// Still null when no row matched the selected value, so no dialog opens.
				if (sVal == null)
				{
					return false;
				}

				//--> controle sur la période saisie
				if (Convert.ToInt32(sPeriodeBase) < Convert.ToInt32(_Periode))
				{
					MessageBox.Show("Vous ne pouvez modifier ou supprimer que les enregistrements de la période de traitement en cours, indiquée ci-dessus.");
					return false;
				}
			}

			bool Ok=false;
			// Each extension has its own dialog class with the same arguments; exc and urc also
			// receive the reference table.
			switch(_Extension)
			{
				case "atu":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AuthorizationEditForm fensaisieATU= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AuthorizationEditForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieATU.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "cnx":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CnxEntryDialog fensaisieCNX= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CnxEntryDialog(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieCNX.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ffm":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.SaisieForm fensaisieFFM= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.SaisieForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieFFM.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ivg":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationIvgEditForm fensaisieIVG= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationIvgEditForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieIVG.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "dmi":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ProtheseEntryForm fensaisieDMI= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ProtheseEntryForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieDMI.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "mon":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.MonEntryDialog fensaisieMON= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.MonEntryDialog(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieMON.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ald":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FicheSupportForm fensaisieALD= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FicheSupportForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieALD.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "urg":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationEntryForm fensaisieURG= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationEntryForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieURG.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "mae":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm fensaisieMAE= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieMAE.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "mau":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm2 fensaisieMAU= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm2(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieMAU.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "exc":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CodeActeForm fensaisieEXC= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CodeActeForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt,_TableRefCCAM);
					if(fensaisieEXC.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "urc":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CcamCodeEntryForm fensaisieURC= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CcamCodeEntryForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt,_TableRefCCAM);
					if(fensaisieURC.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ftn":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FtnEditForm fensaisieFTN= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FtnEditForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieFTN.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "seh":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ForfaitEntryForm fensaisieSEH= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ForfaitEntryForm(_PathApp,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieSEH.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				// An extension with no dialog shows a warning and returns false.
				default:
					Ok=false;
					MessageBox.Show(" ce type de fichier n'existe pas ", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
			}

			return Ok;
		}


		/// <summary>
		/// Construit l'écran de saisie d'un type de fichier à partir du paramétrage (table Config,
		/// liste des fichiers STC ou Non STC, format du type)
		/// </summary>
		/// <param name="NomTable">extension du type de fichier (nom de sa table)</param>
		public static ISaisie CreerFenSaisie(string NomTable)
		{
			// Builds the window for one extension from the application settings: the STC parameter
			// chooses the list file, that list gives the file row, and the row gives the keys, the
			// format file and the type column.
			FileInfo fiAssembly = new FileInfo(System.Windows.Forms.Application.ExecutablePath);
			string sPathApp = fiAssembly.DirectoryName;
			DatabaseProcessor MonTrtBD = new DatabaseProcessor();

			// A stored value of exactly "1" selects the RefLstFicSTC list; any other value,
			// including none, selects RefLstFicNonSTC.
			string sCleListe = MonTrtBD.RechBDDParamByNom(sPathApp,"STC") == "1" ? "RefLstFicSTC" : "RefLstFicNonSTC";
			string sNomRefFic = sPathApp + System.Configuration.ConfigurationSettings.AppSettings[sCleListe];
			// Row of the list file, table "fichier", whose "extension" column matches NomTable.
			System.Data.DataRow drFic = new CMetier().RechInfosFormat(NomTable, sNomRefFic, "fichier", "extension");
			// The fourth value of that row names the setting that holds the format file path,
			// relative to the application folder.
			string sNomRef = sPathApp + System.Configuration.ConfigurationSettings.AppSettings[drFic.ItemArray[3].ToString()];

			//table CCAM des actes externes CCAM
			System.Data.DataTable dtabCCAM = null;
			// Only exc and urc load the reference table; for other extensions it stays null.
			if (NomTable == "exc" || NomTable == "urc")
				dtabCCAM = new FormatHandler().ReadXmlToDatatable(sPathApp + System.Configuration.ConfigurationSettings.AppSettings["Refexc"], System.Configuration.ConfigurationSettings.AppSettings["Texc"]);

			// Keys come from the "cles" column split on ';'; period, year and FINESS are read from
			// the database parameters; the type position is the index of the "type" column, or -1
			// when there is none.
			ISaisie fen = new ISaisie(sPathApp, drFic["cles"].ToString().Split(';'), NomTable,
				MonTrtBD.RechBDDParamByNom(sPathApp,"Periode"), MonTrtBD.RechBDDParamByNom(sPathApp,"Annee"), MonTrtBD.RechBDDParamByNom(sPathApp,"FINESS"),
				sNomRef, "champ", sNomRefFic, "fichier", drFic.Table.Columns.IndexOf("type"), dtabCCAM);
			//Tout Fermer : les autres fenêtres de la fenêtre principale sont fermées aussi
			fen.Closed += delegate
			{
				// Runs after the window has closed; the flag is true only after Tout Fermer, and
				// only an MDI child has siblings to close.
				if (fen.ToutFermer && fen.MdiParent != null)
					foreach (Form f in fen.MdiParent.MdiChildren)
						if (f != fen) f.Close();
			};
			return fen;
		}

		/// <summary>
		///  Ouvre une fenêtre de saisie
		/// </summary>
		public static bool OuvrirFenSaisie(string NomFen, string ModeTrt, string NomTable)
		{
			// Static variant that opens an entry dialog directly, using the application folder and
			// always the RefLstFicSTC list.
			string sVal=null;
			int iSelLigne = -1;
			CMetier MonObj = new CMetier();
			//Ordre dans le fichier de ref à priori obligatoire.
			string nomchamp = "extension";
			string nomfichier = "fichier";
			eRetourTrt TypeTrt = eRetourTrt.Nouveau;


			FileInfo fiAssembly = new FileInfo(System.Windows.Forms.Application.ExecutablePath);
			string sourcefile = fiAssembly.DirectoryName;
			string reffluxsio = sourcefile + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicSTC"];

			System.Data.DataRow myDataRow = MonObj.RechInfosFormat(NomTable, reffluxsio , nomfichier , nomchamp);

			// Only "Nouveau" sets the key to an empty string; for any other mode the dialog gets a
			// null key, row -1 and mode Nouveau.
			if (ModeTrt == "Nouveau")
			{
				TypeTrt = eRetourTrt.Nouveau;
				sVal="";
				iSelLigne = -1;
			}

			bool Ok=false;
			// Chooses the dialog by NomFen; exc and urc have no case here and reach the default
			// warning.
			switch(NomFen)
			{
				case "atu":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AuthorizationEditForm fensaisieATU= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AuthorizationEditForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieATU.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "cnx":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CnxEntryDialog fensaisieCNX= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.CnxEntryDialog(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieCNX.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ffm":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.SaisieForm fensaisieFFM= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.SaisieForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieFFM.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ivg":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationIvgEditForm fensaisieIVG= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationIvgEditForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieIVG.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "dmi":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ProtheseEntryForm fensaisieDMI= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ProtheseEntryForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieDMI.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "mon":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.MonEntryDialog fensaisieMON= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.MonEntryDialog(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieMON.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ald":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FicheSupportForm fensaisieALD= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FicheSupportForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieALD.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "urg":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationEntryForm fensaisieURG= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.PrestationEntryForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieURG.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "mae":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm fensaisieMAE= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieMAE.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "mau":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm2 fensaisieMAU= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.AmountEntryForm2(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieMAU.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "ftn":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FtnEditForm fensaisieFTN= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.FtnEditForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieFTN.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				case "seh":
					FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ForfaitEntryForm fensaisieSEH= new FICHSUP_T2A7.Interface_graphique.ListFicFichsup.ForfaitEntryForm(sourcefile,myDataRow,sVal,iSelLigne,TypeTrt);
					if(fensaisieSEH.ShowDialog() == DialogResult.OK)
						Ok=true;
					break;
				default:
					Ok=false;
					MessageBox.Show(" ce type de fichier n'existe pas ", "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
			}

			return Ok;
		}
	}
}
