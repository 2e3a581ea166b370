using System;
using System.Windows.Forms;
using System.Resources;
using System.Configuration;
using System.IO;
using System.Data;
using FICHSUP.Fichiers;
using FICHSUP_T2A7.metier;
using FICHSUP.BDD;
using FICHSUP.Format;

namespace FICHSUP.RechListe
{
	/// <summary>
	/// Déclaration de la classe
	/// </summary>
	public class RechList : System.Windows.Forms.Form
	{
		#region Méthodes

		#region Constructeurs
		/// <summary>
		/// Constructeur sans data Table prédéfini
		/// </summary>
		public RechList( System.String sPathApp, System.String Titre, System.String nomcode, System.String nomlib, System.String FicRef)
		{

			//
			// Requis pour la prise en charge du Concepteur Windows Form
			//
			InitializeComponent();
			//modif du titre
			this.Text = Titre;
			//ajout pour etre générique
			lblCode.Text = nomcode;
			lblLib.Text = nomlib;
			_NomRef = FicRef;
			_PathApp = sPathApp;
			// A null table makes searches read the reference file from disk every time instead of
			// reusing a preloaded table.
			_dtRefCCAM = null;
		}
		/// <summary>
		/// Constructeur avec DataTable prédéfini
		/// </summary>
		public RechList(System.String sPathApp, System.String Titre, System.String nomcode, System.String nomlib, System.String FicRef, System.Data.DataTable dtab)
		{

			//
			// Requis pour la prise en charge du Concepteur Windows Form
			//
			InitializeComponent();
			//modif du titre
			this.Text = Titre;
			//ajout pour etre générique
			lblCode.Text = nomcode;
			lblLib.Text = nomlib;
			_NomRef = FicRef;
			_PathApp = sPathApp;
			// dtab is reused only when FicRef equals the application path plus the Refexc setting;
			// any other file is still read from disk.
			_dtRefCCAM = dtab;
		}
		#endregion
		#endregion

		#region Propriétés
		/// <summary>
		/// Code sélectionné dans la grille
		/// </summary>
		public System.String Code
		{
			get { return _Code; }
			set { _Code = value; }
		}
		#endregion

		#region Attributs

		private System.Windows.Forms.Label lblOccurTrouvees;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.TextBox txtLib;
		private System.Windows.Forms.Button btnRech;
		private System.Windows.Forms.DataGrid dtgrid;
		private System.Windows.Forms.Button btnAff;
		private System.Windows.Forms.Label lblCode;
		private System.Windows.Forms.Label lblLib;

		//on déclare toutes les propriétés :
		//  - le nom du fichier de rérence xml pour la recherche (cas du plaqué chirurgical)
		private System.String  _NomRef;
		//ajout pour accelerer les recherches CCAM
		private System.Data.DataTable _dtList;
		private System.Data.DataTable _dtRefCCAM;
		//  - le nom du dataset
		private System.String  _NomDataSet;
		//  - le nom de la table
		private System.String _NomTable;
		//  - le nom du champs
		private System.String _NomChamp;
		//  - le code sélectionné
		System.String _Code;
		//  - les nom des champs utilisés pour la requete de recherche
		System.String[] _tNomChamps;
		//  - le path de l'application à l'indentique de toutes les autres personnalisations
		System.String _PathApp;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Code généré par le Concepteur Windows Form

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

		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RechList));
			this.lblCode = new System.Windows.Forms.Label();
			this.lblLib = new System.Windows.Forms.Label();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.txtLib = new System.Windows.Forms.TextBox();
			this.btnRech = new System.Windows.Forms.Button();
			this.dtgrid = new System.Windows.Forms.DataGrid();
			this.btnAff = new System.Windows.Forms.Button();
			this.lblOccurTrouvees = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dtgrid)).BeginInit();
			this.SuspendLayout();
			// 
			// lblCode
			// 
			this.lblCode.Location = new System.Drawing.Point(16, 16);
			this.lblCode.Name = "lblCode";
			this.lblCode.Size = new System.Drawing.Size(48, 23);
			this.lblCode.TabIndex = 0;
			this.lblCode.Text = "Code";
			// 
			// lblLib
			// 
			this.lblLib.Location = new System.Drawing.Point(16, 48);
			this.lblLib.Name = "lblLib";
			this.lblLib.Size = new System.Drawing.Size(48, 23);
			this.lblLib.TabIndex = 1;
			this.lblLib.Text = "Libellé";
			// 
			// txtCode
			// 
			this.txtCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtCode.Location = new System.Drawing.Point(64, 16);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(520, 20);
			this.txtCode.TabIndex = 2;
			this.txtCode.Text = "";
			// 
			// txtLib
			// 
			this.txtLib.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtLib.Location = new System.Drawing.Point(64, 48);
			this.txtLib.Name = "txtLib";
			this.txtLib.Size = new System.Drawing.Size(520, 20);
			this.txtLib.TabIndex = 3;
			this.txtLib.Text = "";
			// 
			// btnRech
			// 
			this.btnRech.Location = new System.Drawing.Point(592, 16);
			this.btnRech.Name = "btnRech";
			this.btnRech.Size = new System.Drawing.Size(80, 23);
			this.btnRech.TabIndex = 4;
			this.btnRech.Text = "&Rechercher";
			this.btnRech.Click += new System.EventHandler(this.btnRech_Click);
			// 
			// dtgrid
			// 
			this.dtgrid.AllowSorting = false;
			this.dtgrid.AlternatingBackColor = System.Drawing.Color.GhostWhite;
			this.dtgrid.BackColor = System.Drawing.Color.GhostWhite;
			this.dtgrid.BackgroundColor = System.Drawing.Color.Lavender;
			this.dtgrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dtgrid.CaptionBackColor = System.Drawing.Color.RoyalBlue;
			this.dtgrid.CaptionForeColor = System.Drawing.Color.White;
			this.dtgrid.DataMember = "";
			this.dtgrid.FlatMode = true;
			this.dtgrid.Font = new System.Drawing.Font("Tahoma", 8F);
			this.dtgrid.ForeColor = System.Drawing.Color.MidnightBlue;
			this.dtgrid.GridLineColor = System.Drawing.Color.RoyalBlue;
			this.dtgrid.HeaderBackColor = System.Drawing.Color.MidnightBlue;
			this.dtgrid.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.dtgrid.HeaderForeColor = System.Drawing.Color.Lavender;
			this.dtgrid.LinkColor = System.Drawing.Color.Teal;
			this.dtgrid.Location = new System.Drawing.Point(16, 88);
			this.dtgrid.Name = "dtgrid";
			this.dtgrid.ParentRowsBackColor = System.Drawing.Color.Lavender;
			this.dtgrid.ParentRowsForeColor = System.Drawing.Color.MidnightBlue;
			this.dtgrid.ReadOnly = true;
			this.dtgrid.SelectionBackColor = System.Drawing.Color.Teal;
			this.dtgrid.SelectionForeColor = System.Drawing.Color.PaleGreen;
			this.dtgrid.Size = new System.Drawing.Size(656, 256);
			this.dtgrid.TabIndex = 5;
			// 
			// btnAff
			// 
			this.btnAff.Location = new System.Drawing.Point(592, 48);
			this.btnAff.Name = "btnAff";
			this.btnAff.Size = new System.Drawing.Size(80, 23);
			this.btnAff.TabIndex = 6;
			this.btnAff.Text = "&Afficher tout";
			this.btnAff.Click += new System.EventHandler(this.btnAff_Click);
			// 
			// lblOccurTrouvees
			// 
			this.lblOccurTrouvees.Location = new System.Drawing.Point(16, 352);
			this.lblOccurTrouvees.Name = "lblOccurTrouvees";
			this.lblOccurTrouvees.Size = new System.Drawing.Size(656, 23);
			this.lblOccurTrouvees.TabIndex = 7;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(16, 384);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 23);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "&Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(600, 384);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.TabIndex = 9;
			this.btnAnnuler.Text = "A&nnuler";
			// 
			// RechList
			// 
			this.AcceptButton = this.btnRech;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(692, 416);
			this.Controls.Add(this.btnAnnuler);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblOccurTrouvees);
			this.Controls.Add(this.btnAff);
			this.Controls.Add(this.dtgrid);
			this.Controls.Add(this.btnRech);
			this.Controls.Add(this.txtLib);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.lblLib);
			this.Controls.Add(this.lblCode);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "RechList";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Recherche";
			((System.ComponentModel.ISupportInitialize)(this.dtgrid)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		#region Evénements

		private void btnRech_Click(object sender, EventArgs e)
		{
			FICHSUP.Fichiers.CFichierXml fxml = new FICHSUP.Fichiers.CFichierXml();
			//d'abord vider le champ de recup du DataSet
			_NomDataSet = "";
			_NomTable = "";
			_NomChamp = "";
			//et le nb d'occurences
			lblOccurTrouvees.Text = "";
			//vider le datagrid
			dtgrid.DataSource = null;
			dtgrid.Refresh();
			//et on recherche les renseignements de la grille et donc les nom de DS / Table /Champ (champ de recherche
			FICHSUP.Fichiers.CFichierXml[] fc = fxml.DecrypteurXml(_NomRef, 20);
			if (fc == null)
				return;
			int inoeud = 0;
			int itable = 0;
			int ichamp = 0;
			for (int i = 0; i < fc.Length; i++)
			{
				if (fc[i] == null)
					break;
				// An entry counts only when its Type is the kind name followed by its own Index
				// (for example "Champ2"); other entries are skipped.
				if (fc[i].Type == "Base" + fc[i].Index)
				{
					// Several names of one kind are joined with ';', e.g. tables T1 and T2 give
					// "T1;T2".
					if (inoeud != 0)
						_NomDataSet += ";";
					_NomDataSet += fc[i].NomElem;
					inoeud++;
				}
				else if (fc[i].Type == "Table" + fc[i].Index)
				{
					if (itable != 0)
						_NomTable += ";";
					_NomTable += fc[i].NomElem;
					itable++;
				}
				else if (fc[i].Type == "Champ" + fc[i].Index)
				{
					if (ichamp != 0)
						_NomChamp += ";";
					_NomChamp += fc[i].NomElem;
					ichamp++;
				}
			}// for

			// on splite la chaine de caracteres pour obtenir les noms de champs de recherche
			_tNomChamps = this._NomChamp.Split(new char[1] { ';' });

			//on met les noms des champs et les valeurs de recherhces dans un tableau
			string[] nomChamps = new string[_tNomChamps.Length * 4 + 1];
			//appel de la fonction avec en parametres (parametre 0 = nb de champs) et valeurs de recherche
			
			//die si recherche sur 2 champs
			if (_tNomChamps.Length == 2)
			{
			nomChamps[0] = _tNomChamps.Length.ToString();
				nomChamps[1] = _tNomChamps[0]; nomChamps[2] = "string"; nomChamps[3] = "commence"; nomChamps[4] = txtCode.Text;
				nomChamps[5] = _tNomChamps[1]; nomChamps[6] = "string"; nomChamps[7] = "contient";  nomChamps[8] = txtLib.Text;
			}
			// With three fields the first is sent with "aucun" and no value; the code is matched
			// on the second field and the label on the third.
			if (_tNomChamps.Length == 3)
			{
				nomChamps[0] = _tNomChamps.Length.ToString();
				nomChamps[1] = _tNomChamps[0]; nomChamps[2] = "aucun"; nomChamps[3] = "aucun"; nomChamps[4] = "";
				nomChamps[5] = _tNomChamps[1]; nomChamps[6] = "string"; nomChamps[7] = "commence"; nomChamps[8] = txtCode.Text;
				nomChamps[9] = _tNomChamps[2]; nomChamps[10] = "string"; nomChamps[11] = "contient";  nomChamps[12] = txtLib.Text;
			}
			//on affiche le datagrid
			//maj du 10/04/08 qui permet d'utiliser le chemin complet du ficard avant affichage :
			System.Data.DataSet ds = AffDtGrid(_PathApp, _NomDataSet, _NomTable, dtgrid, this._NomRef, nomChamps);
			if (ds != null)
			{
				// _NomTable is used as a table name here, so a ';' list of several tables finds no
				// table and the row count line fails.
				_dtList = ds.Tables[_NomTable];
				lblOccurTrouvees.Text = _dtList.Rows.Count + " occurence(s) trouvée(s)";
			}
		}
		//modif de la fonction pour permettre d'envoyer le path de l'appli
		public System.Data.DataSet AffDtGrid(System.String sPathApp, System.String sNomDataset, System.String sNomTable
			, System.Windows.Forms.DataGrid dtGrid
			, System.String sNomRef
			, System.String[] sChamps)
		{

			DatabaseProcessor tbd = new DatabaseProcessor();
			FormatHandler fmt = new FormatHandler();
		   FICHSUP_T2A7.metier.CMetier m = new FICHSUP_T2A7.metier.CMetier();
			System.Data.DataSet ds = null;
			DataSet dsSel = new DataSet();
			//si la table est charcutee avec des 'et' et des 'o'
			//on met la ou la chaine de selection et la fonction et met les 'charcuts'

			string[] sTNomChamp = null;
			//alimentation du tableau avec 1 si nom de champ possible (cad varchar, date, numeri)
			//ou 0 et dans ce cas recuperation d ela liste des choix
			//et si plusieurs choix on met la premiere valeur
			sTNomChamp = tbd.QuelsChampsRech(sChamps);
			if (sTNomChamp == null)
				return null;
			System.String ssql = "";
			System.String sOperande = "AND";
			// Builds a filter joined with AND, so a row must match the code prefix and the label
			// text together.
			ssql = tbd.CreaSQL(sNomTable, "Int", sOperande, sTNomChamp);
			if (ssql == "" || ssql == null)
				return null;
			//on recherche pour le cas des CCAM, si le fichier est pathé ou pas
			//etape 1, on path le réf CCAM si il n'est pas pathé
			sNomRef = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["Refexc"];
			// The preloaded table is reused only when the reference path matches exactly and a
			// table was given; in every other case the file is read again.
			if (_NomRef == sNomRef && _dtRefCCAM != null)
			{
				//l'appli n'a pas à rajouter le path puisqu'elle l'a déjà
				ds = _dtRefCCAM.DataSet;
			}
			else
				//l'appli a besoin de rajouter le path
				ds = fmt.ReadXmlToDataset(_NomRef, sNomDataset);
			//et on recuperte les occurences pour les mettres dans le dataset creer ici
			if (ds == null)
				return null;
			DataRow[] R = ds.Tables[sNomTable].Select(ssql);
			// Clone copies only the schema, so dsSel gets the columns without rows before the
			// matching rows are imported.
			dsSel = ds.Clone();
			// copie pour l'affichage : une table imbriquée y est reprise sans sa table parente
			dsSel.EnforceConstraints = false;
			for (int i = 0; i < R.Length; i++)
			{
				DataRow rowSrc = R[i];
				// ImportRow copies each row into the clone's table of the same name and leaves the
				// source table unchanged.
				dsSel.Tables[sNomTable].ImportRow(rowSrc);
			}

			// -1 stands for no column to hide; 0 hides the first column.
			int[] tiRemCol = { -1 };
			//si il s'agit des CCAM il faut enlever la colonne caché
			if (sChamps[0] == "3")
			{
				tiRemCol = new Int32[1];
				tiRemCol[0] = 0;
			}
			//on met le dataset dans la grille en precisant le nom de la table et des table styles
			dtgrid.DataSource = (dsSel.Tables[sNomTable]);
			dtGrid = m.AjoutDataGridTableStyle(_PathApp, this.dtgrid, _NomRef, sNomTable, dsSel.Tables[sNomTable], tiRemCol, _dtRefCCAM);
			if (dtGrid == null)
				return null;
			//on le reaffiche dans la grille
			if (dsSel.Tables[sNomTable].Rows.Count > 0) dtGrid.DataSource = (dsSel.Tables[sNomTable]);
			else dtGrid.DataSource = (null);
			return dsSel;

		}
		//chargement du fichier et mise dans la grille de la table complete sans tester la valeur recherchee
		private void btnAff_Click(object sender, EventArgs e)
		{
			FormatHandler fmt = new FormatHandler();
			FICHSUP_T2A7.metier.CMetier m = new FICHSUP_T2A7.metier.CMetier();
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			string sReqSQL = "SELECT * FROM " + _NomTable;
			//recupere le dataset
			System.Data.DataSet ds;
			System.Data.DataTable dt;
			FICHSUP.Fichiers.CFichierXml fxml = new FICHSUP.Fichiers.CFichierXml();
			//variable pour la largeur de colonne si le code resor est renseigné car cette colonne ne doit pas apparaitre
			int[] tiRemCol = { -1 };

			//d'abord vider le champ de recup du DataSet
			_NomDataSet = "";
			_NomTable = "";
			_NomChamp = "";
			//et le nb d'occurences
			lblOccurTrouvees.Text = "";
			//et on recherche les renseignements de la grille et donc les nom de DS / Table /Champ (champ de recherche
			FICHSUP.Fichiers.CFichierXml[] fc = fxml.DecrypteurXml(_NomRef, 20);
			if (fc == null)
				return;
			int inoeud = 0;
			int itable = 0;
			int ichamp = 0;
			for (int i = 0; i < fc.Length; i++)
			{
				if (fc[i] == null)
					break;
				if (fc[i].Type == "Base" + fc[i].Index)
				{
					if (inoeud != 0) _NomDataSet += ";";
					_NomDataSet += fc[i].NomElem;
					inoeud++;
				}
				else if (fc[i].Type == "Table" + fc[i].Index)
				{
					if (itable != 0) _NomTable += ";";
					_NomTable += fc[i].NomElem;
					itable++;
				}
				else if (fc[i].Type == "Champ" + fc[i].Index)
				{
					if (ichamp != 0) _NomChamp += ";";
					_NomChamp += fc[i].NomElem;
					ichamp++;
				}
			}// for
			// on splite la chaine de caracteres pour obtenir les noms de champs du DataGrid
			_tNomChamps = this._NomChamp.Split(';');
		
			//cas particulier pour les CCAM
			//1 - on met le path au ref CCAM car il a été paathé pour l'utilisation des fonctions
			string sChemPathRefCCAM = _PathApp + System.Configuration.ConfigurationSettings.AppSettings["Refexc"];
			string sNomTableRefCCAM = null;
			if (_NomRef == sChemPathRefCCAM && _dtRefCCAM != null)
			{
				//2 - on signal pour chaque fonction suivante que le fichier à déjà été pathé
				sChemPathRefCCAM = "NoFmt";
				sNomTableRefCCAM = "NoFmt";
				ds = _dtRefCCAM.DataSet;
				dt = _dtRefCCAM;

			}
			else
			{
				sChemPathRefCCAM = _NomRef;
				sNomTableRefCCAM = _NomTable;
				// Only this branch reads the XML file; the shown code does not check ds for null
				// before indexing its tables.
				ds = fmt.ReadXmlToDataset(_NomRef, _NomDataSet);
				dt = ds.Tables[_NomTable];

			}
			//on met le dataset dans la grille en precisant le nom de la table et des table styles
			dtgrid.DataSource = (dt);
			//si recherche sur 3 champs la premiere colonne (cachée) ne doit pas apparaitre
			if (_NomChamp.Split(';').Length == 3)
			{
				tiRemCol = new Int32[1];
				tiRemCol[0] = 0;
			}
			//sinon NoFmt dans _NomRef et _NomTable permet de ne pas pathé les fichiers puisqu'ils l'ont déjà été
			dtgrid = m.AjoutDataGridTableStyle(_PathApp, dtgrid, sChemPathRefCCAM, sNomTableRefCCAM, dt, tiRemCol);
			if (ds != null)
			{
				_dtList = dt;
				lblOccurTrouvees.Text = _dtList.Rows.Count + " occurence(s) trouvée(s)";
			}
		}
		private void btnOK_Click(object sender, EventArgs e)
		{
			// CurrentRowIndex is -1 when the grid has no rows or no current row.
			System.Int32 iLigneSel = dtgrid.CurrentRowIndex;
			if (iLigneSel < 0)
			{
				MessageBox.Show("Aucun enregistrement n'a été sélectionné");
				return;
			}
			//on recupere le code : par defaut il s'appelle CODE
			_Code = (System.String)dtgrid[iLigneSel, 0];
			// A null code closes nothing: DialogResult is left unset and the dialog stays open.
			if (_Code == null)
				return;
			if (iLigneSel > -1)
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
		#endregion
	}
}
