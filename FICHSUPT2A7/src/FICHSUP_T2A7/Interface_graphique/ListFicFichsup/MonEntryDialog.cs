/*
 * Runs a modal entry dialog that creates, edits or deletes one record of a table whose name, label
 * and format type come from the data row passed to the constructor. A record holds a code picked
 * from a reference list and four fixed-point values with three decimals, each typed into an
 * integer box and a three-digit decimal box. The constructor reads the configuration, the XML
 * field format and the FINESS, Periode and Annee parameters, and fills the boxes for update or
 * delete. Leaving a box runs a digit check. OK completes the boxes, builds the fields and a
 * fixed-position line, then inserts, updates or deletes according to the mode.
 */
using System;
using System.Windows.Forms;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	/// <summary>
	/// The caller reads DialogResult: it becomes OK only after the chosen database operation
	/// succeeds, and Cancel comes from btnAnnuler.
	/// </summary>
	public class MonEntryDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblLib;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbCodeMedicament;
		private System.Windows.Forms.Button btnRech;
		/// <summary>
		/// Helper used for the period-to-date conversion and for the integer check on the decimal
		/// boxes.
		/// </summary>
		private FICHSUP.metier.CFonctions oFct = new FICHSUP.metier.CFonctions();
		/// <summary>
		/// Column indexes into the caller's data row: 0 gives the label, 1 the table name, 3 the
		/// format type; the constructor sets them again before use.
		/// </summary>
		private int iFiltLib = 0;
		private int iFiltExt = 1;
		private int iFiltTyp = 3;

		/// <summary>
		/// _NomFic serves both as the database table name and as the suffix of the configuration
		/// keys "Ref", "T" and "L"; _TypeFic is the configuration key of the format file and is
		/// also written into the fixed-position line.
		/// </summary>
		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
		/// <summary>
		/// Chooses between insert, update and delete in btnOK_Click; _NumEnr is the value of the
		/// _NomKey column for the edited row, and an empty _NumEnr with _LigCur at -1 marks a new
		/// record.
		/// </summary>
		private ISaisie.eRetourTrt _TypeTrt;
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;
		private FICHSUP.BDD.DatabaseProcessor oTrt;
		private FICHSUP_T2A7.metier.CMetier oMet;
		private FICHSUP.Format.FormatHandler oFmt;
		/// <summary>
		/// Field layout read from the "champ" elements of the format file; column 6 of this table
		/// gives the database field names in the order RecupChamp fills them.
		/// </summary>
		private System.Data.DataTable _dtFormat;
		/// <summary>
		/// Number of decimal digits (set to 3) and the padding character (set to '0') used when
		/// splitting and joining integer and decimal parts.
		/// </summary>
		private int _nbChiffresApVirg;
		private char _ValDftApVirg;
		private string _Finess;
		private string _Periode;
		private string _Annee;
		private string _NomKey;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox txtNbTot;
		private System.Windows.Forms.TextBox txtDernierPxAch;
		private System.Windows.Forms.TextBox txtDernierPxAchMil;
		private System.Windows.Forms.TextBox txtNbTotMil;
		private System.Windows.Forms.TextBox txtNbTherapMil;
		private System.Windows.Forms.TextBox txtNbTherap;
		private System.Windows.Forms.TextBox txtPxMoy;
		private System.Windows.Forms.TextBox txtPxMoyMil;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.GroupBox gpMois;

		/// <summary>
		/// Constructeur de la fenêtre de saisie d'un enregistrement
		/// </summary>
		/// <param name="dr">tableau des libelles,extensions,refs,type des fichiers</param>
		public MonEntryDialog(string sPathApp, System.Data.DataRow dr, string sNumEnr, int iLigCur,ISaisie.eRetourTrt eTypeTrt)
		{
			// Controls must exist before the constructor writes to the title, combo, labels and
			// boxes below.
			InitializeComponent();
			oMet = new FICHSUP_T2A7.metier.CMetier();
			oTrt = new FICHSUP.BDD.DatabaseProcessor();
			oFmt = new FICHSUP.Format.FormatHandler();

			iFiltLib = 0;
			iFiltExt = 1;
			iFiltTyp = 3;
			_nbChiffresApVirg = 3;
			_ValDftApVirg = '0';

			// The row is read by position, so the caller's column order must match these three
			// indexes.
			_LibelleFic = dr.ItemArray[iFiltLib].ToString();
			_NomFic= dr.ItemArray[iFiltExt].ToString();
			_TypeFic = dr.ItemArray[iFiltTyp].ToString();
			_TypeTrt = eTypeTrt;
			_NumEnr = sNumEnr;
			_LigCur = iLigCur;
			_PathApp=sPathApp;
			_NomKey = "NOBS";
			
			this.Text = "Saisie : " + _LibelleFic;
			// The "bd" setting is a path relative to the application folder, turned into a Jet OLE
			// DB connection string for loading the existing record.
			string cheminBase=sPathApp+System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string bdOleDB = "provider = Microsoft.Jet.OLEDB.4.0;"+"Data Source="+cheminBase;
			string cheminFic = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["Ref"+_NomFic];
			string nomTblRef=System.Configuration.ConfigurationSettings.AppSettings["T"+_NomFic];
			bool bRefFormat=true;

			string cheminFormat=_PathApp+System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];
			string baliseFormat="champ";
			// A missing or unreadable format stops construction with an exception, so no dialog is
			// shown.
			_dtFormat=oFmt.ReadXmlToDatatable(cheminFormat, baliseFormat);

			if (_dtFormat==null) throw new System.NullReferenceException("impossible de récupérer le format du fichier "+baliseFormat);

			// LoadRef fills the combo from the reference file and table named by the settings; its
			// return value replaces the field, so later code uses the returned combo.
			cmbCodeMedicament=(System.Windows.Forms.ComboBox)oMet.LoadRef(this.cmbCodeMedicament, cheminFic, nomTblRef, bRefFormat);
			this.lblLib.Text=cmbCodeMedicament.Text;
			//Mise à jour du titre du groupbox
			_Finess=oTrt.RechBDDParamByNom(_PathApp, "FINESS");

			_Periode=oTrt.RechBDDParamByNom(_PathApp, "Periode");

			_Annee=oTrt.RechBDDParamByNom(_PathApp, "Annee");
				
			//Calcul de la période du mois
			string[]dates;							
			// Periods "03" and "0" are converted with TrPeriodeToDate, all others with
			// TrPeriodeToDateMois; both results are read as a start date at index 0 and an end
			// date at index 1.
			if (_Periode=="03" || _Periode=="0")
				dates=oFct.TrPeriodeToDate(_Periode, _Annee,"/");
			else
				dates=oFct.TrPeriodeToDateMois(_Periode, _Annee,"/");
			// For period "0" the dates are computed but not shown; the group box gets a fixed test
			// caption instead.
			if (_Periode=="0")
				gpMois.Text="mois de test";
			else
				gpMois.Text="Période du "+dates[0]+" au "+dates[1];


			// Delete and update both reload the stored record into the boxes; a new record leaves
			// them empty. Setting the combo value fires SelectedValueChanged, which already copies
			// the label.
			if (eTypeTrt==ISaisie.eRetourTrt.Suppression)
			{
				btnOK.Text="Supprimer";		
				this.RemplirTextBoxes(oTrt.ChgtMAJ(bdOleDB,_NomFic,_NumEnr));
			}
			else
			{	
				btnOK.Text="Enregistrer";				
				if(eTypeTrt==ISaisie.eRetourTrt.MiseAJour)
				{
					this.RemplirTextBoxes(oTrt.ChgtMAJ(bdOleDB,_NomFic,_NumEnr));
					lblLib.Text=cmbCodeMedicament.Text;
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MonEntryDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.txtNbTot = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtDernierPxAch = new System.Windows.Forms.TextBox();
			this.lblLib = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label7 = new System.Windows.Forms.Label();
			this.txtDernierPxAchMil = new System.Windows.Forms.TextBox();
			this.gpMois = new System.Windows.Forms.GroupBox();
			this.txtPxMoyMil = new System.Windows.Forms.TextBox();
			this.txtPxMoy = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtNbTherapMil = new System.Windows.Forms.TextBox();
			this.txtNbTherap = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtNbTotMil = new System.Windows.Forms.TextBox();
			this.cmbCodeMedicament = new System.Windows.Forms.ComboBox();
			this.btnRech = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gpMois.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(16, 216);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 29);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(584, 216);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
			this.btnAnnuler.TabIndex = 7;
			this.btnAnnuler.Text = "Annuler";
			// 
			// txtNbTot
			// 
			this.txtNbTot.Location = new System.Drawing.Point(136, 96);
			this.txtNbTot.MaxLength = 7;
			this.txtNbTot.Name = "txtNbTot";
			this.txtNbTot.Size = new System.Drawing.Size(96, 20);
			this.txtNbTot.TabIndex = 0;
			this.txtNbTot.Text = "";
			this.txtNbTot.Leave += new System.EventHandler(this.txtNbTot_Leave);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(112, 32);
			this.label4.TabIndex = 4;
			this.label4.Text = "Nombre d\'UCD dispensées totales";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(304, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 27);
			this.label2.TabIndex = 6;
			this.label2.Text = "Dernier prix d\'achat (en euros)";
			// 
			// txtDernierPxAch
			// 
			this.txtDernierPxAch.Location = new System.Drawing.Point(424, 24);
			this.txtDernierPxAch.MaxLength = 7;
			this.txtDernierPxAch.Name = "txtDernierPxAch";
			this.txtDernierPxAch.Size = new System.Drawing.Size(96, 20);
			this.txtDernierPxAch.TabIndex = 2;
			this.txtDernierPxAch.Text = "";
			this.txtDernierPxAch.Leave += new System.EventHandler(this.txtDernierPxAch_Leave);
			// 
			// lblLib
			// 
			this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblLib.Location = new System.Drawing.Point(128, 48);
			this.lblLib.Name = "lblLib";
			this.lblLib.Size = new System.Drawing.Size(464, 24);
			this.lblLib.TabIndex = 9;
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 200;
			this.toolTip1.ReshowDelay = 100;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label7.Location = new System.Drawing.Point(520, 16);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(16, 32);
			this.label7.TabIndex = 7;
			this.label7.Text = ",";
			// 
			// txtDernierPxAchMil
			// 
			this.txtDernierPxAchMil.Location = new System.Drawing.Point(536, 24);
			this.txtDernierPxAchMil.MaxLength = 3;
			this.txtDernierPxAchMil.Name = "txtDernierPxAchMil";
			this.txtDernierPxAchMil.Size = new System.Drawing.Size(32, 20);
			this.txtDernierPxAchMil.TabIndex = 3;
			this.txtDernierPxAchMil.Text = "";
			this.txtDernierPxAchMil.Leave += new System.EventHandler(this.txtDernierPxAchMil_Leave);
			// 
			// gpMois
			// 
			this.gpMois.Controls.Add(this.txtPxMoyMil);
			this.gpMois.Controls.Add(this.txtPxMoy);
			this.gpMois.Controls.Add(this.label8);
			this.gpMois.Controls.Add(this.label9);
			this.gpMois.Controls.Add(this.label5);
			this.gpMois.Controls.Add(this.txtNbTherapMil);
			this.gpMois.Controls.Add(this.txtNbTherap);
			this.gpMois.Controls.Add(this.label6);
			this.gpMois.Controls.Add(this.label3);
			this.gpMois.Controls.Add(this.txtNbTotMil);
			this.gpMois.Controls.Add(this.txtDernierPxAch);
			this.gpMois.Controls.Add(this.label7);
			this.gpMois.Controls.Add(this.txtDernierPxAchMil);
			this.gpMois.Controls.Add(this.txtNbTot);
			this.gpMois.Controls.Add(this.label4);
			this.gpMois.Controls.Add(this.label2);
			this.gpMois.Location = new System.Drawing.Point(16, 80);
			this.gpMois.Name = "gpMois";
			this.gpMois.Size = new System.Drawing.Size(576, 128);
			this.gpMois.TabIndex = 2;
			this.gpMois.TabStop = false;
			this.gpMois.Text = "mois en cours";
			// 
			// txtPxMoyMil
			// 
			this.txtPxMoyMil.Location = new System.Drawing.Point(248, 24);
			this.txtPxMoyMil.MaxLength = 3;
			this.txtPxMoyMil.Name = "txtPxMoyMil";
			this.txtPxMoyMil.Size = new System.Drawing.Size(32, 20);
			this.txtPxMoyMil.TabIndex = 16;
			this.txtPxMoyMil.Text = "";
			this.txtPxMoyMil.Leave += new System.EventHandler(this.txtPxMoyMil_Leave);
			// 
			// txtPxMoy
			// 
			this.txtPxMoy.Location = new System.Drawing.Point(136, 24);
			this.txtPxMoy.MaxLength = 7;
			this.txtPxMoy.Name = "txtPxMoy";
			this.txtPxMoy.Size = new System.Drawing.Size(96, 20);
			this.txtPxMoy.TabIndex = 12;
			this.txtPxMoy.Text = "";
			this.txtPxMoy.Leave += new System.EventHandler(this.txtPxMoy_Leave);
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label8.Location = new System.Drawing.Point(232, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(16, 32);
			this.label8.TabIndex = 15;
			this.label8.Text = ",";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(16, 24);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(128, 27);
			this.label9.TabIndex = 14;
			this.label9.Text = "Prix moyen (en euros)";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(520, 80);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(16, 32);
			this.label5.TabIndex = 11;
			this.label5.Text = ",";
			// 
			// txtNbTherapMil
			// 
			this.txtNbTherapMil.Location = new System.Drawing.Point(536, 96);
			this.txtNbTherapMil.MaxLength = 3;
			this.txtNbTherapMil.Name = "txtNbTherapMil";
			this.txtNbTherapMil.Size = new System.Drawing.Size(32, 20);
			this.txtNbTherapMil.TabIndex = 9;
			this.txtNbTherapMil.Text = "";
			this.txtNbTherapMil.Leave += new System.EventHandler(this.txtNbTherapMil_Leave);
			// 
			// txtNbTherap
			// 
			this.txtNbTherap.Location = new System.Drawing.Point(424, 96);
			this.txtNbTherap.MaxLength = 7;
			this.txtNbTherap.Name = "txtNbTherap";
			this.txtNbTherap.Size = new System.Drawing.Size(96, 20);
			this.txtNbTherap.TabIndex = 8;
			this.txtNbTherap.Text = "";
			this.txtNbTherap.Leave += new System.EventHandler(this.txtNbTherap_Leave);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(304, 80);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(120, 40);
			this.label6.TabIndex = 10;
			this.label6.Text = "Nombre d\'UCD dispensées au titre des essais thérapeutiques";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(232, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(16, 32);
			this.label3.TabIndex = 5;
			this.label3.Text = ",";
			// 
			// txtNbTotMil
			// 
			this.txtNbTotMil.Location = new System.Drawing.Point(248, 96);
			this.txtNbTotMil.MaxLength = 3;
			this.txtNbTotMil.Name = "txtNbTotMil";
			this.txtNbTotMil.Size = new System.Drawing.Size(32, 20);
			this.txtNbTotMil.TabIndex = 1;
			this.txtNbTotMil.Text = "";
			this.txtNbTotMil.Leave += new System.EventHandler(this.txtNbTotMil_Leave);
			// 
			// cmbCodeMedicament
			// 
			this.cmbCodeMedicament.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCodeMedicament.Location = new System.Drawing.Point(120, 16);
			this.cmbCodeMedicament.Name = "cmbCodeMedicament";
			this.cmbCodeMedicament.Size = new System.Drawing.Size(472, 21);
			this.cmbCodeMedicament.TabIndex = 0;
			this.cmbCodeMedicament.SelectedValueChanged += new System.EventHandler(this.tbxCodeMedicament_Leave);
			// 
			// btnRech
			// 
			this.btnRech.Location = new System.Drawing.Point(600, 16);
			this.btnRech.Name = "btnRech";
			this.btnRech.Size = new System.Drawing.Size(72, 23);
			this.btnRech.TabIndex = 1;
			this.btnRech.Text = "Recherche";
			this.btnRech.Click += new System.EventHandler(this.btnRech_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 24);
			this.label1.TabIndex = 8;
			this.label1.Text = "Code Médicament UCD";
			// 
			// btnHelp
			// 
			this.btnHelp.BackColor = System.Drawing.Color.LightSkyBlue;
			this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
			this.btnHelp.Location = new System.Drawing.Point(624, 144);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(32, 23);
			this.btnHelp.TabIndex = 11;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// MonEntryDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.ClientSize = new System.Drawing.Size(682, 256);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.cmbCodeMedicament);
			this.Controls.Add(this.btnRech);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.gpMois);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuler);
			this.Controls.Add(this.lblLib);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "mon";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "mon";
			this.gpMois.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
		/// <summary>
		/// Gère la séparation de la chaîne de caractères sVal en deux chaînes une avant la virgule sValAvVirgule une après la virgule  sValApVirgule
		/// </summary>
		/// <param name="sVal"></param>
		/// <param name="sValAvVirgule"></param>
		/// <param name="sValApVirgule"></param>
		private void GestionChiffresApresVirgule(string sVal, out string sValAvVirgule, out string sValApVirgule,int inbChApresVirg,char cValDefaut)
		{
			// Splits a digit string holding a value scaled by 10^inbChApresVirg. With 3 digits:
			// "12345" gives "12" and "345"; "45" gives "0" and "045"; an empty string gives "0"
			// and "000".
			if (sVal.Length<=inbChApresVirg)
			{
				sValAvVirgule="0";
				sValApVirgule=sVal.PadLeft(inbChApresVirg,cValDefaut);
			}
			else
			{
				sValAvVirgule=sVal.Substring(0,sVal.Length-inbChApresVirg);
				sValApVirgule=sVal.Substring(sVal.Length-inbChApresVirg,inbChApresVirg);
			}
		}

		/// <summary>
		/// Remplir les TextBox avec les données de l'enregistrement
		/// </summary>
		/// <param name="r">la ligne de l'enregistrement</param>
		public void RemplirTextBoxes(System.Data.DataRow r)
		{
			string entier="", decim="";
			// A null row shows a message and returns with every box left as it was.
			if(r==null)
			{
				MessageBox.Show("enregistrement invalide");
				return;
			}
			// Columns 5 to 9 hold the code and then the four values stored as integers scaled by
			// 1000, so a stored 12345 shows as 12 , 345.
			cmbCodeMedicament.SelectedValue=r[5].ToString();

			string sPxMoy=r[6].ToString();
			string sDernierPxAch=r[7].ToString();
			string sNbTot=r[8].ToString();
			string sNbTherap=r[9].ToString();

			GestionChiffresApresVirgule(sPxMoy,out entier,out decim,_nbChiffresApVirg,_ValDftApVirg);
			this.txtPxMoy.Text=entier;
			this.txtPxMoyMil.Text=decim;

			GestionChiffresApresVirgule(sDernierPxAch,out entier,out decim,_nbChiffresApVirg,_ValDftApVirg);
			this.txtDernierPxAch.Text=entier;
			this.txtDernierPxAchMil.Text=decim;

			GestionChiffresApresVirgule(sNbTot,out entier,out decim,_nbChiffresApVirg,_ValDftApVirg);
			this.txtNbTot.Text=entier;
			this.txtNbTotMil.Text=decim;

			GestionChiffresApresVirgule(sNbTherap,out entier,out decim,_nbChiffresApVirg,_ValDftApVirg);
			this.txtNbTherap.Text=entier;
			this.txtNbTherapMil.Text=decim;
		}

		/// <summary>
		/// Concatène les champs sous forme d'une chaîne de caractères à positions fixes
		/// </summary>
		/// <returns></returns>
		private string Concat()
		{
			// Builds the line checked against the format file: FINESS on 9 characters, type on 3,
			// year on 4, period on 2 and code on 7, all left-aligned.
			string s="";
			s=s+_Finess.PadRight(9)+_TypeFic.PadRight(3)+_Annee.PadRight(4)+_Periode.PadRight(2);
			s+=cmbCodeMedicament.SelectedValue.ToString().PadRight(7);
			// Each value adds its integer part right-aligned on 7 characters, then its decimal
			// part right-padded with '0' to 3 only when the decimal box is not blank; for example
			// "12" and "5" give "     12500".
			s+=this.txtPxMoy.Text.Trim().PadLeft(7);
			if (this.txtPxMoyMil.Text.Trim()!="")
				s+=this.txtPxMoyMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);
			s+=this.txtDernierPxAch.Text.Trim().PadLeft(7);
			if (this.txtDernierPxAchMil.Text.Trim()!="")
				s+=this.txtDernierPxAchMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);
			s+=this.txtNbTot.Text.Trim().PadLeft(7);
			if (this.txtNbTotMil.Text.Trim()!="")
				s+=this.txtNbTotMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);
			s+=this.txtNbTherap.Text.Trim().PadLeft(7);
			if (this.txtNbTherapMil.Text.Trim()!="")
				s+=this.txtNbTherapMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);

			return s;
		}

		/// <summary>
		/// Récupère les champs de la saisie et les stocke dans un tableau de chaîne pour l'enregistrement en base
		/// </summary>
		/// <returns></returns>
		private string[] RecupChamp()
		{
			// Returns 9 entries in the order of the format field names; entries 5 to 8 stay null
			// when both boxes of a value are blank.
			int i=9;
			string[]champ=new string[i];

			champ[0]=_Finess;
			champ[1]=_TypeFic;
			champ[2]=_Annee;
			champ[3]=_Periode;
			champ[4]=this.cmbCodeMedicament.SelectedValue.ToString();
			
			// Integer text and decimal text padded to three digits are joined and parsed, so "12"
			// and "5" store 12500, and "" and "5" store 500. Leading zeros disappear ("0" and
			// "045" store 45), and non-digit text throws a FormatException caught by btnOK_Click.
			if(this.txtPxMoy.Text.Trim()!="" || this.txtPxMoyMil.Text.Trim()!="")  				
				champ[5]=System.Convert.ToInt64(this.txtPxMoy.Text.Trim()+ this.txtPxMoyMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg)).ToString();
			if(this.txtDernierPxAch.Text.Trim()!="" || this.txtDernierPxAchMil.Text.Trim()!=""  )
				champ[6]=System.Convert.ToInt64(this.txtDernierPxAch.Text.Trim() + this.txtDernierPxAchMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg)).ToString();

			if(this.txtNbTot.Text.Trim()!="" || this.txtNbTotMil.Text.Trim()!="")
				champ[7]=System.Convert.ToInt64(this.txtNbTot.Text.Trim()+this.txtNbTotMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg)).ToString();

			if(this.txtNbTherap.Text.Trim()!="" || this.txtNbTherapMil.Text.Trim()!="")
				champ[8]=System.Convert.ToInt64(this.txtNbTherap.Text.Trim()+this.txtNbTherapMil.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg)).ToString();
			
			return champ;
		}

		/// <summary>
		/// The decimal-box handlers pass their integer box as BoiteTexte1 so RemplApVirg runs
		/// first; the integer-box handlers pass null and get only the digit check. Empty text is
		/// left alone, and any other non-integer text is cleared with a message.
		/// </summary>
		void VerifDecimale(System.Windows.Forms.TextBox BoiteTexte1, System.Windows.Forms.TextBox BoiteTexte2)
		{
			if (BoiteTexte1!=null)
				oMet.RemplApVirg(BoiteTexte1,BoiteTexte2);
			if (!oFct.IsInteger(BoiteTexte2.Text))
			{
				if (BoiteTexte2.Text=="")
					return;
				BoiteTexte2.Text="";
				System.Windows.Forms.MessageBox.Show("Vous ne devez saisir que des chiffres");
				return;
			}
		}

		/// <summary>
		/// Encadrement du TrtBD dans un bloc try, sur l'evènement du clic du btnOK de type suppression,ajout ou mise à jour.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// This local CMetier hides the field of the same name for the rest of the handler.
			FICHSUP_T2A7.metier.CMetier oMet = new FICHSUP_T2A7.metier.CMetier();
			string sNomTableConfig="Config";
			string cheminBase=_PathApp+System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string bdOleDB = "provider = Microsoft.Jet.OLEDB.4.0;"+"Data Source="+cheminBase;
			QUATEVIA.API.PP.UTILS.BD.AccesBD BD=new QUATEVIA.API.PP.UTILS.BD.AccesBD(bdOleDB);
			string cheminFmt=_PathApp+System.Configuration.ConfigurationSettings.AppSettings[_TypeFic];

			//Récupère les noms de champs de la table dans le fichier txt
			string[]sNomChamps;

			//Recupère les balises des champs qui apparaissent dans le DataRow
			string[]sNomTblRef={"CODEUCD"};
			string clef="";

			// Period and year are read again here rather than taken from the constructor's fields.
			// Single quotes are doubled so the values stay inside their SQL string literals.
			string sPeriode=oTrt.RechBDDParamByNom(_PathApp, "Periode");

			string sAnnee=oTrt.RechBDDParamByNom(_PathApp, "Annee");

			string sAnneeSql=sAnnee==null ? null : sAnnee.Replace("'","''");
			string sPeriodeSql=sPeriode==null ? null : sPeriode.Replace("'","''");
			// The condition joins the table with Config on FINESS and keeps only rows of the
			// current year and period.
			string condition=" WHERE "+_NomFic+".FINESS = Config.FINESS AND "+_NomFic+".ANNEE = '"+sAnneeSql+"' AND "+_NomFic+".PERIODE = '"+sPeriodeSql+"'";

			try 
			{
				// A combo with no selection makes SelectedValue null, and the resulting exception
				// is caught below like any other failure.
				string[]sBalisesChamps={this.cmbCodeMedicament.SelectedValue.ToString()};
				// The boxes are completed before RecupChamp and Concat read them, so both see the
				// same values.
				oMet.RemplApVirg(this.txtPxMoy, this.txtPxMoyMil);
				oMet.RemplApVirg(this.txtDernierPxAch, this.txtDernierPxAchMil);
				oMet.RemplApVirg(this.txtNbTot, this.txtNbTotMil);
				oMet.RemplApVirg(this.txtNbTherap, this.txtNbTherapMil);

				string[]champ=this.RecupChamp();
				// A new record selects every row of the period; otherwise the _NomKey column is
				// compared with _NumEnr, which is written into the SQL without quotes.
				if (_NumEnr=="" && _LigCur==-1)
				{
					clef="SELECT "+_NomFic+".* FROM "+_NomFic+" ,Config "+condition;
				}
				else
				{
					clef="SELECT "+_NomFic+".* FROM "+_NomFic+" ,Config "+condition+" AND "+_NomFic+"."+_NomKey+" = "+_NumEnr;
				}
				// A null result aborts the operation through the catch block below.
				System.Data.DataTable DT=BD.doREQ_SEL_DT(clef, this._NomFic);
				if (DT==null)
					throw new System.NullReferenceException("Impossible de charger la table "+this._NomFic);

				sNomChamps=oTrt.RecupListNomChamps(this._dtFormat,6);

				switch (_TypeTrt)
				{
					// Insert and update both validate the Concat line against the format and test
					// that the code is unique before writing. Any exception leaves the dialog open
					// with a warning.
					case ISaisie.eRetourTrt.Nouveau:
						this.oFmt.SaisieValide(_PathApp,cheminFmt,this.Concat()); //Verification de la cohérence de la saisie sur les règles du fichier de format txt
						oMet.TestUnicite(bdOleDB, sNomTblRef, sBalisesChamps, _NomFic, sNomTableConfig, condition, _NumEnr); 
						oTrt.InsertEnrInBDD(bdOleDB, _NomFic, sNomChamps, champ);
						break; 
					case ISaisie.eRetourTrt.MiseAJour:
						this.oFmt.SaisieValide(_PathApp,cheminFmt,this.Concat());
						oMet.TestUnicite(bdOleDB, sNomTblRef, sBalisesChamps, _NomFic, sNomTableConfig, condition, _NumEnr);
						// The empty-key check runs only after validation and the uniqueness test.
						if(_NumEnr=="")
							throw new InvalidCastException("Ligne selectionnée invalide.");
						oTrt.UpdateEnrInBDD(bdOleDB, _NomFic, sNomChamps, champ, _NomKey, _NumEnr);
						break;
					// Answering No returns without setting DialogResult, so the dialog stays open
					// and nothing is deleted.
					case ISaisie.eRetourTrt.Suppression:
						if(System.Windows.Forms.MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Warning)
							==System.Windows.Forms.DialogResult.Yes)
							oTrt.DeleteEnrInBDD(bdOleDB, _NomFic, _NomKey, _NumEnr);
						else
							return;
						break;
					default:
						throw new System.Exception("Erreur dans le choix des traitements");
				}
				// Setting DialogResult on a modal form closes it and returns OK to the caller.
				this.DialogResult = DialogResult.OK;
			} 
			catch (System.Exception except) 
			{
				// Reports the innermost exception's type and message; DialogResult is not set, so
				// the user can correct the entry and retry.
				MessageBox.Show(except.GetBaseException().GetType()+" : Enregistrement annulé : "+System.Environment.NewLine+except.GetBaseException().Message,
					"Avertissement",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			} 
		}

		/// <summary>
		/// Wired to SelectedValueChanged, not to Leave, so the label follows every change of the
		/// combo, including those made by code.
		/// </summary>
		private void tbxCodeMedicament_Leave(object sender, System.EventArgs e)
		{
			this.lblLib.Text=cmbCodeMedicament.Text;
		}

		/// <summary>
		/// Opens the search list on the table named by the "L" setting, with columns "Code" and
		/// "Libelle". A null code after OK is reported as a format-file error and leaves the
		/// selection unchanged.
		/// </summary>
		private void btnRech_Click(object sender, System.EventArgs e)
		{
			string sNomTblRef=System.Configuration.ConfigurationSettings.AppSettings["L"+_NomFic];
			string cheminRefFmt=_PathApp+System.Configuration.ConfigurationSettings.AppSettings["Ref"+this._NomFic];
			FICHSUP.RechListe.RechList frmRech=new FICHSUP.RechListe.RechList(_PathApp, sNomTblRef, "Code", "Libelle", cheminRefFmt);

			if (frmRech.ShowDialog()==DialogResult.OK)
			{
				if (frmRech.Code==null)
				{
					MessageBox.Show("Erreur dans le fichier de format.");
					return;
				}
				// Setting SelectedValue fires SelectedValueChanged as well; the label is set again
				// here directly.
				cmbCodeMedicament.SelectedValue=frmRech.Code;
				this.lblLib.Text=cmbCodeMedicament.Text;
			}
		}

		/// <summary>
		/// Each decimal box is checked together with its own integer box; exceptions from the check
		/// are shown and do not leave the form.
		/// </summary>
		private void txtPxMoyMil_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(this.txtPxMoy,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		private void txtDernierPxAchMil_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(this.txtDernierPxAch,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		private void txtNbTotMil_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(this.txtNbTot,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		private void txtNbTherapMil_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(this.txtNbTherap,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Integer boxes pass null as partner, so only the digit check runs on their text.
		/// </summary>
		private void txtPxMoy_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(null,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		private void txtDernierPxAch_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(null,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		private void txtNbTot_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(null,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		private void txtNbTherap_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(null,(System.Windows.Forms.TextBox)sender);
			}
			catch (System.Exception except)
			{
				MessageBox.Show(except.GetBaseException().GetType()+" : "+System.Environment.NewLine+except.GetBaseException().Message,"Avertissement",
					System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// show an helping message about "cumul des periodes de M3"
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			// Only shows a fixed help message about which period values to enter; nothing is read
			// or changed.
			MessageBox.Show("Attention : les molécules onéreuses (MON) restent cumulables mais vous devez saisir uniquement la valeur du mois de la période "
				+"à envoyer (ex : pour M4, vous devez saisir du 1er avril au 30 avril de l'année en cours) "
				+"sauf pour M3 2007 où vous devez cumuler les 3 premiers mois de l'année (du 1er janvier au 31 mars 2007)."
				+System.Environment.NewLine
				+ "Désormais le cumul sera réalisé automatiquement par le logiciel lors de l'exportation. De ce fait, n'oubliez "
				+ "pas de bien remplir les périodes précédentes (Ex : vous avez rempli M5, si vous souhaitez que les données du début "
				+ "d'année - M3 et M4 - soient exportées, vous devez les avoir remplies au préalable en indiquant la période correspondante "
				+ "dans les paramètres.");
		}
	}
}
