/*
 * Shows a dialog that creates, edits or deletes one record of prosthesis counts and average prices
 * for the clinic and period held in the central Access database. The constructor reads the file
 * label, name and type from the caller's row, loads the XML field format and the code list, and
 * reads the FINESS, year and period parameters; for update or delete it also fills the boxes from
 * the stored record. Each decimal value is edited in two boxes, one for integer digits and one for
 * up to three decimal digits. GestionChiffresApresVirgule splits a stored scaled integer into
 * these two boxes, and RecupChamp and Concat join them back. btnOK_Click validates the fixed-width
 * line built by Concat, checks that the code is unique, then inserts, updates or deletes through
 * DatabaseProcessor, and sets DialogResult.OK only when no exception occurs.
 */
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QUATEVIA.API.PP.UTILS.BD;
using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP.RechListe;
using static FICHSUP_T2A7.Interface_graphique.ISaisie;
using FICHSUP.metier;
using FICHSUP_T2A7.metier;
namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	public class ProtheseEntryForm : Form
	{
		private Button btnOK;
		private Button btnAnnuler;
		private Label label1;
		private Label lblLib;
		private ComboBox cmbCodeProthese;
		private Button btnRech;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Helper used for period-to-date conversion and for the digit check in VerifDecimale.
		/// </summary>
		private CFonctions oFct=new CFonctions();
		private TextBox tbxMontantsProthese1;
		private Label label7;
		private TextBox tbxNbProthese1;
		private Label label10;
		private Label label4;
		/// <summary>
		/// Column indices into the caller's DataRow: 0 holds the file label, 1 the file name (used
		/// as table name and config key suffix), 3 the file type (used as format config key).
		/// </summary>
		private int iFiltLib=0;
		private int iFiltExt=1;
		private int iFiltTyp=3;
		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
		/// <summary>
		/// The chosen mode decides the OK button text, whether the boxes are prefilled, and which
		/// branch btnOK_Click runs.
		/// </summary>
		private eRetourTrt _TypeTrt;
		/// <summary>
		/// Key value of the edited record, put unquoted into the select query and passed to update
		/// and delete; empty together with _LigCur == -1 marks a new record.
		/// </summary>
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;
		private Button btnHelp;
		private DatabaseProcessor oTrt;
		private CMetier oMet;
		private FormatHandler oFmt;
		/// <summary>
		/// Rows of the "champ" nodes from the format XML; on save, RecupListNomChamps reads the
		/// table column names from it.
		/// </summary>
		private DataTable _dtFormat;
		/// <summary>
		/// Amounts and counts are stored as integers scaled by 10^3, so 12.5 is kept as 12500; this
		/// count drives both splitting and padding.
		/// </summary>
		private int _nbChiffresApVirg;
		private GroupBox gpMois;
		/// <summary>
		/// Pad character for decimal digits, so "5" typed in a decimal box means 500 thousandths.
		/// </summary>
		private char _ValDftApVirg;
		/// <summary>
		/// Clinic FINESS, period and year are read once from the Config parameters; they prefix
		/// every saved record and filter the lookup query.
		/// </summary>
		private string _Finess;
		private string _Periode;
		private string _Annee;
		private TextBox tbxMontantsProtheseMil1;
		private TextBox tbxNbProtheseMil1;
		private Label label2;
		/// <summary>
		/// Primary key column name, set to NOBS in the constructor.
		/// </summary>
		private string _NomKey;
		/// <summary>
		/// dr must hold at least four columns; throws NullReferenceException when the format XML
		/// cannot be read into a table.
		/// </summary>
		public ProtheseEntryForm(string sPathApp, DataRow dr,String sNumEnr,int iLigCur,eRetourTrt eTypeTrt)
		{
			InitializeComponent();
			oMet=new CMetier();
			oTrt=new DatabaseProcessor();	
			oFmt=new FormatHandler();
			iFiltLib=0;	
			iFiltExt=1;	
			iFiltTyp=3;	
			_nbChiffresApVirg=3;
			_ValDftApVirg='0';

			//Initialiser les variables
			_LibelleFic=dr.ItemArray[iFiltLib].ToString();
			_NomFic=dr.ItemArray[iFiltExt].ToString();
			_TypeFic=dr.ItemArray[iFiltTyp].ToString();
			_TypeTrt=eTypeTrt;
			_NumEnr=sNumEnr;
			_LigCur=iLigCur;
			_PathApp=sPathApp;
			//Determination du nom de la primary key de la table _NomFic
			_NomKey="NOBS";

			this.Text="Saisie : "+_LibelleFic;
			
			//recuperation du fichier mdb central
			String sBD = _PathApp + ConfigurationSettings.AppSettings["bd"];
			String sChaineConnexionAcc = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sBD;
			
			//Recup du nom du fichier xml de Ref du fichier "Exten"
			String sPathRef = _PathApp+ConfigurationSettings.AppSettings["Ref"+_NomFic];
			String sNomTableRefFic = ConfigurationSettings.AppSettings["T"+_NomFic];
            
			bool bInscriptionDuTab = true;
			
			//  ouvrir le fichier xml de format
			String sFormat=_PathApp+ConfigurationSettings.AppSettings[_TypeFic];
			//  nom du node a ouvrir
			String sNomNode="champ";
			//	copie de l'arbre dans une DataTable
			_dtFormat = oFmt.ReadXmlToDatatable(sFormat,sNomNode);
			if (_dtFormat == null)
			{
				throw new NullReferenceException("impossible de récupérer le format du fichier "+sNomNode);
			}
			
			// The label shows the text the combo displays after loading; it is refreshed again
			// after any prefill.
			cmbCodeProthese=(ComboBox)oMet.LoadRef(cmbCodeProthese,sPathRef,sNomTableRefFic,bInscriptionDuTab);			
			lblLib.Text=cmbCodeProthese.Text;
			
			//Recuperation des informations de la clinique, contenu dans la table "Config" 
			//de la BD mdb central	
			_Finess=oTrt.RechBDDParamByNom(_PathApp,"FINESS");     
			_Periode=oTrt.RechBDDParamByNom(_PathApp,"Periode");
			_Annee=oTrt.RechBDDParamByNom(_PathApp,"Annee");
			string[] aDates;
			// Period "03" converts through TrPeriodeToDate, other periods through
			// TrPeriodeToDateMois; aDates[0] and aDates[1] are the start and end shown in the
			// group title.
			if (_Periode=="03")
				aDates=oFct.TrPeriodeToDate(_Periode,_Annee,"/");			
			else			
				aDates=oFct.TrPeriodeToDateMois(_Periode,_Annee,"/");			
			// Period "0" is titled as a test month and the computed dates are not shown.
			if (_Periode=="0")
				gpMois.Text ="mois de test";
			else				
				gpMois.Text= "Période du "+aDates[0]+" au "+aDates[1];			

			// Delete and update both reload the record by _NumEnr through ChgtMAJ, and
			// RemplirTextBoxes reports a null row; a new record starts with empty boxes.
			if (eTypeTrt==eRetourTrt.Suppression)						
			{
				btnOK.Text="Supprimer";
				RemplirTextBoxes(oTrt.ChgtMAJ(sChaineConnexionAcc,_NomFic,_NumEnr));
			}
			else
			{
				btnOK.Text="Enregistrer";
				if (eTypeTrt==eRetourTrt.MiseAJour)
				{
					RemplirTextBoxes(oTrt.ChgtMAJ(sChaineConnexionAcc,_NomFic,_NumEnr));
					// Set after RemplirTextBoxes so the label matches the code just selected.
					lblLib.Text=cmbCodeProthese.Text;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProtheseEntryForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblLib = new System.Windows.Forms.Label();
			this.cmbCodeProthese = new System.Windows.Forms.ComboBox();
			this.btnRech = new System.Windows.Forms.Button();
			this.gpMois = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbxNbProtheseMil1 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbxMontantsProthese1 = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tbxMontantsProtheseMil1 = new System.Windows.Forms.TextBox();
			this.tbxNbProthese1 = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gpMois.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(16, 176);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 29);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(520, 176);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
			this.btnAnnuler.TabIndex = 5;
			this.btnAnnuler.Text = "Annuler";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 27);
			this.label1.TabIndex = 6;
			this.label1.Text = "Code prothèse LPP";
			// 
			// lblLib
			// 
			this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblLib.Location = new System.Drawing.Point(128, 56);
			this.lblLib.Name = "lblLib";
			this.lblLib.Size = new System.Drawing.Size(408, 32);
			this.lblLib.TabIndex = 7;
			// 
			// cmbCodeProthese
			// 
			this.cmbCodeProthese.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCodeProthese.Location = new System.Drawing.Point(120, 24);
			this.cmbCodeProthese.Name = "cmbCodeProthese";
			this.cmbCodeProthese.Size = new System.Drawing.Size(408, 21);
			this.cmbCodeProthese.TabIndex = 0;
			this.cmbCodeProthese.SelectedValueChanged += new System.EventHandler(this.cmbCodeProthese_Leave);
			// 
			// btnRech
			// 
			this.btnRech.Location = new System.Drawing.Point(536, 24);
			this.btnRech.Name = "btnRech";
			this.btnRech.Size = new System.Drawing.Size(72, 23);
			this.btnRech.TabIndex = 1;
			this.btnRech.Text = "Recherche";
			this.btnRech.Click += new System.EventHandler(this.btnRech_Click);
			// 
			// gpMois
			// 
			this.gpMois.Controls.Add(this.label2);
			this.gpMois.Controls.Add(this.tbxNbProtheseMil1);
			this.gpMois.Controls.Add(this.label4);
			this.gpMois.Controls.Add(this.tbxMontantsProthese1);
			this.gpMois.Controls.Add(this.label7);
			this.gpMois.Controls.Add(this.tbxMontantsProtheseMil1);
			this.gpMois.Controls.Add(this.tbxNbProthese1);
			this.gpMois.Controls.Add(this.label10);
			this.gpMois.Location = new System.Drawing.Point(16, 96);
			this.gpMois.Name = "gpMois";
			this.gpMois.Size = new System.Drawing.Size(568, 64);
			this.gpMois.TabIndex = 2;
			this.gpMois.TabStop = false;
			this.gpMois.Text = "Mois en cours";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(208, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(16, 32);
			this.label2.TabIndex = 5;
			this.label2.Text = ",";
			// 
			// tbxNbProtheseMil1
			// 
			this.tbxNbProtheseMil1.Location = new System.Drawing.Point(224, 24);
			this.tbxNbProtheseMil1.MaxLength = 3;
			this.tbxNbProtheseMil1.Name = "tbxNbProtheseMil1";
			this.tbxNbProtheseMil1.Size = new System.Drawing.Size(32, 20);
			this.tbxNbProtheseMil1.TabIndex = 1;
			this.tbxNbProtheseMil1.Text = "";
			this.tbxNbProtheseMil1.Leave += new System.EventHandler(this.tbxNbProtheseMil1_Leave);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 24);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(112, 27);
			this.label4.TabIndex = 4;
			this.label4.Text = "Nombre de LPP posés";
			// 
			// tbxMontantsProthese1
			// 
			this.tbxMontantsProthese1.Location = new System.Drawing.Point(416, 24);
			this.tbxMontantsProthese1.MaxLength = 7;
			this.tbxMontantsProthese1.Name = "tbxMontantsProthese1";
			this.tbxMontantsProthese1.Size = new System.Drawing.Size(96, 20);
			this.tbxMontantsProthese1.TabIndex = 2;
			this.tbxMontantsProthese1.Text = "";
			this.tbxMontantsProthese1.Leave += new System.EventHandler(this.tbxMontantsProthese1_Leave);
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label7.Location = new System.Drawing.Point(512, 16);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(16, 32);
			this.label7.TabIndex = 7;
			this.label7.Text = ",";
			// 
			// tbxMontantsProtheseMil1
			// 
			this.tbxMontantsProtheseMil1.Location = new System.Drawing.Point(528, 24);
			this.tbxMontantsProtheseMil1.MaxLength = 3;
			this.tbxMontantsProtheseMil1.Name = "tbxMontantsProtheseMil1";
			this.tbxMontantsProtheseMil1.Size = new System.Drawing.Size(32, 20);
			this.tbxMontantsProtheseMil1.TabIndex = 3;
			this.tbxMontantsProtheseMil1.Text = "";
			this.tbxMontantsProtheseMil1.Leave += new System.EventHandler(this.tbxMontantsProtheseMil1_Leave);
			// 
			// tbxNbProthese1
			// 
			this.tbxNbProthese1.Location = new System.Drawing.Point(120, 24);
			this.tbxNbProthese1.MaxLength = 7;
			this.tbxNbProthese1.Name = "tbxNbProthese1";
			this.tbxNbProthese1.Size = new System.Drawing.Size(88, 20);
			this.tbxNbProthese1.TabIndex = 0;
			this.tbxNbProthese1.Text = "";
			this.tbxNbProthese1.Leave += new System.EventHandler(this.tbxNbProthese1_Leave);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(296, 24);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(128, 27);
			this.label10.TabIndex = 6;
			this.label10.Text = "Prix moyen (en euros)";
			// 
			// btnHelp
			// 
			this.btnHelp.BackColor = System.Drawing.Color.LightSkyBlue;
			this.btnHelp.Image = ((System.Drawing.Image)(resources.GetObject("btnHelp.Image")));
			this.btnHelp.Location = new System.Drawing.Point(592, 120);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(32, 23);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// ProtheseEntryForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(626, 216);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.gpMois);
			this.Controls.Add(this.btnRech);
			this.Controls.Add(this.cmbCodeProthese);
			this.Controls.Add(this.lblLib);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuler);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "dmi";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "dmi";
			this.gpMois.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fonction qui permet de sortir les valeurs apres la virgule et les valeurs avant la virgule
		/// en fonction du nombre de chiffres apres la virgule ( en remplissant avec des zeros si besoin)
		/// </summary>
		/// <param name="sVal">la valeur a traiter</param>
		/// <param name="sValAvVirgule">la chaine la valeur avant le sepatrateur</param>
		/// <param name="sValApVirgule">la chaine la valeur apres le sepatrateur</param>
		/// <param name="inbChApresVirg">le nombre de chiffre apres le separateur contenu dans la valeur</param>
		/// <param name="cValDefaut">caractère représentant la valeur par défaut</param>
		private void GestionChiffresApresVirgule(string sVal,out string sValAvVirgule,out string sValApVirgule,int inbChApresVirg,char cValDefaut)
		{
			// The last inbChApresVirg characters become the decimals: with 3, "12345" gives "12"
			// and "345".
			if (sVal.Length>inbChApresVirg)//la valeur comporte les divisions en milliers (+ inbChApresVirg)
			{
				sValAvVirgule=sVal.Substring(0,sVal.Length-inbChApresVirg);
				sValApVirgule=sVal.Substring(sVal.Length-inbChApresVirg,inbChApresVirg);
			}
			else//la valeur ne comporte pas les divisions en milliers
			{
				// Values of at most inbChApresVirg characters have no integer part: "45" gives "0"
				// and "045", and "" gives "0" and "000".
				sValAvVirgule="0";
				sValApVirgule=sVal.PadLeft(inbChApresVirg,cValDefaut);
			}		
		}
		


		/// <summary>
		/// remplissage des champs textes avec les valeurs tirées de la BD
		/// </summary>
		/// <param name="r">La ligne de la datatable à traiter</param>
		public void RemplirTextBoxes(DataRow r)
		{
			// Columns 5, 6 and 7 of the record hold the code, the scaled amount and the scaled
			// count.
			string sVal1="";
			string sVal2="";
			if (r==null)
			{
				MessageBox.Show("enregistrement invalide");
				return;
			}
			//remplissage de la combobox
			cmbCodeProthese.SelectedValue=r[5].ToString();
			//decoupage de la valeur
			string sVal3=r[6].ToString();
			// An amount of 12500 splits into "12" and "500"; a count of 7 splits into "0" and
			// "007".
			string sVal4=r[7].ToString();			
			GestionChiffresApresVirgule(sVal3,out sVal1,out sVal2,_nbChiffresApVirg,_ValDftApVirg);
			//remplissage des champs textes
			tbxMontantsProthese1.Text=sVal1;
			tbxMontantsProtheseMil1.Text=sVal2;
			GestionChiffresApresVirgule(sVal4,out sVal1,out sVal2,_nbChiffresApVirg,_ValDftApVirg);
			tbxNbProthese1.Text=sVal1;
			tbxNbProtheseMil1.Text=sVal2;
		}
		

		/// <summary>
		/// recuperation des informations a enregistrer
		/// </summary>
		/// <returns>L'enregistrement concat </returns>
		private string Concat()
		{
			// Builds the fixed-width line checked by SaisieValide: FINESS in 9, type in 3, year in
			// 4, period in 2 and code in 7 characters, all left-aligned, then each integer part
			// right-aligned in 7.
			string sLigneExport="";
			sLigneExport+=_Finess.PadRight(9)+_TypeFic.PadRight(3)+_Annee.PadRight(4)+_Periode.PadRight(2);
			// A blank decimal box adds nothing; otherwise its digits are right-padded with '0' to
			// 3, so integer "12" and decimal "5" give "     12500".
			sLigneExport+=cmbCodeProthese.SelectedValue.ToString().PadRight(7)+tbxMontantsProthese1.Text.PadLeft(7);
			
			//on complete les places apres la virgule avec des 0 
			if (tbxMontantsProtheseMil1.Text.Trim()!="")
				sLigneExport+=tbxMontantsProtheseMil1.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);
			sLigneExport+=tbxNbProthese1.Text.PadLeft(7);
			if (tbxNbProtheseMil1.Text.Trim()!="")
				sLigneExport+=tbxNbProtheseMil1.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);
			return sLigneExport;
		}

		/// <summary>
		/// recuperation des informations a enregistrer
		/// </summary>
		/// <returns>un tableau de string contenant les informations sur l'enregistrement</returns>
		private string[] RecupChamp()
		{
			// Values come in the order FINESS, type, year, period, code, amount, count; insert and
			// update pair them by position with the column names read from the format.
			int iNbChamps=7;
			String[] aValChamps =new String[iNbChamps];
			aValChamps[0]=_Finess;//on recup le finess 
			aValChamps[1]=_TypeFic;//on recup le type de fichier
			aValChamps[2]=_Annee;//on recup l'annee
			aValChamps[3]=_Periode;//on recup la période
			//on recupere les champs de l'écran
			aValChamps[4]=cmbCodeProthese.SelectedValue.ToString();//on recup le code nomenclature
			// Integer and decimal digits are concatenated and parsed: "12" and "5" give 12500, ""
			// and "5" give 500, "12" and "" give 12000. Non-digit text makes Convert.ToInt64
			// throw, and btnOK_Click catches it. If both boxes are blank, the slot stays null.
			if ((tbxMontantsProthese1.Text.Trim() != "") || (tbxMontantsProtheseMil1.Text.Trim() != ""))//les montants
				aValChamps[5]=Convert.ToInt64(tbxMontantsProthese1.Text+tbxMontantsProtheseMil1.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg)).ToString();
			if ((tbxNbProthese1.Text.Trim() != "") || (tbxNbProtheseMil1.Text.Trim() != ""))//les nombres
				aValChamps[6]=Convert.ToInt64(tbxNbProthese1.Text+tbxNbProtheseMil1.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg)).ToString();
			return aValChamps;
		}
		/// <summary>
		/// Fontion permettant de vérifier les valeurs des montants
		/// </summary>
		private void VerifDecimale(TextBox BoiteTexte1,TextBox BoiteTexte2)
		{
			// With a first box, RemplApVirg runs on the pair; the second box must then pass
			// IsInteger. A blank box passes silently, while other non-numeric text is cleared and
			// a warning is shown.
			if (BoiteTexte1!=null)
			{
				oMet.RemplApVirg(BoiteTexte1,BoiteTexte2);
			}
			if (!oFct.IsInteger(BoiteTexte2.Text))
			{
				if (BoiteTexte2.Text=="")
					return;
				BoiteTexte2.Text="";
				MessageBox.Show("Vous ne devez saisir que des chiffres");
			}
		}

		/// <summary>
		/// Double les apostrophes d'une valeur placée entre quotes dans une requête
		/// </summary>
		private static string EchapperSql(string sVal)
		{
			// Null passes through; "a'b" becomes "a''b" so the value stays inside its quotes in
			// the WHERE clause.
			if (sVal==null)
				return null;
			return sVal.Replace("'","''");
		}

		private void btnOK_Click(object sender, System.EventArgs e) 
		{
			// This local CMetier hides the oMet field within the handler.
			CMetier oMet=new CMetier();
						
			//declaration des variables
			string sNomTable="Config";
			String sBD = _PathApp + ConfigurationSettings.AppSettings["bd"];
			String sChaineConnexionAcc = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sBD;
			AccesBD oAccBD=new AccesBD(sChaineConnexionAcc);	
			String sFormat=_PathApp+ConfigurationSettings.AppSettings[_TypeFic];

			//variable permettant de vérifier l'unicité
			string[] aValCle;
			string[] aNomCle;

			// Uniqueness is tested on the CODEPROT column against the chosen code, among the rows
			// kept by sWhereClause.
			aValCle=new string[1];
			aNomCle=new string[1];
			aNomCle[0]="CODEPROT";
			// Joins the file table to Config on FINESS and keeps the current year and period; the
			// year and period are quoted and escaped, while the table names come from config.
			string sWhereClause=" WHERE "+_NomFic+".FINESS = "+sNomTable+".FINESS AND "+_NomFic+
				".ANNEE = '"+EchapperSql(_Annee)+"' AND "+_NomFic+
				".PERIODE = '"+EchapperSql(_Periode)+"'";
			try 
			{
				aValCle[0]=cmbCodeProthese.SelectedValue.ToString();
				// Both pairs pass through RemplApVirg before RecupChamp reads the boxes.
				oMet.RemplApVirg(tbxNbProthese1,tbxNbProtheseMil1);
				oMet.RemplApVirg(tbxMontantsProthese1,tbxMontantsProtheseMil1);
				//recup des valeurs de l'enregistrement
				string[] aValChamps=RecupChamp();				
				//selection de l'enregistrement
				string sReq;
				// A new record selects every row of the period; otherwise the key is appended
				// unquoted, so _NumEnr must be numeric text.
				if ((_NumEnr=="")&&(_LigCur==-1))//cas d'un nouvel eregistrement
					sReq="SELECT "+_NomFic+".* FROM "+_NomFic+" ,"+sNomTable+" "+sWhereClause;
				else
					sReq="SELECT "+_NomFic+".* FROM "+_NomFic+" ,"+sNomTable+" "+sWhereClause+" AND "+_NomFic+"."+_NomKey+" = "+_NumEnr;	
				
				DataTable dt=oAccBD.doREQ_SEL_DT(sReq,_NomFic);
				
				//Verification que le chargement de la table s'est bien passé
				if (dt==null)
				{
					throw new NullReferenceException("Impossible de charger la table "+_NomFic);
				}
				//recuperationdes noms de champs de la Table_Exten TableExten
				string[] tabNomChamps=oTrt.RecupListNomChamps(_dtFormat,6);
			
				switch(_TypeTrt)
				{
					// The line is validated, then uniqueness is tested, then the row is inserted;
					// each step is reached only if the previous one did not throw.
					case eRetourTrt.Nouveau:
						//test de validité de la ligne
						oFmt.SaisieValide(_PathApp,sFormat,this.Concat());
						//test unicité de la ligne à inserer
						oMet.TestUnicite(sChaineConnexionAcc,aNomCle,aValCle,_NomFic,sNomTable,sWhereClause,_NumEnr);
						//enregistrement de la ligne
						oTrt.InsertEnrInBDD(sChaineConnexionAcc,_NomFic,tabNomChamps,aValChamps);
						break;
					// A non-empty _NumEnr is required, checked after validation and the uniqueness
					// test.
					case eRetourTrt.MiseAJour:
						//test de validité de la ligne
						oFmt.SaisieValide(_PathApp,sFormat,this.Concat());				
						//test unicité de la ligne à inserer
						oMet.TestUnicite(sChaineConnexionAcc,aNomCle,aValCle,_NomFic,sNomTable,sWhereClause,_NumEnr);
						//enregistrement de la ligne
						if (_NumEnr=="")
							throw new InvalidCastException("Ligne selectionnée invalide.");
						oTrt.UpdateEnrInBDD(sChaineConnexionAcc,_NomFic,tabNomChamps,aValChamps,_NomKey,_NumEnr);
						break;
					// Declining the confirmation returns before DialogResult is set, so the form
					// stays open.
					case eRetourTrt.Suppression:
						//confirmation de suppression
						if(MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)==DialogResult.Yes)
							oTrt.DeleteEnrInBDD(sChaineConnexionAcc,_NomFic,_NomKey,_NumEnr);
						else
							return;
						break;
					default:
						throw new Exception("Erreur dans le choix des traitements");

				}
				// Setting DialogResult closes the modal form with OK.
				this.DialogResult=DialogResult.OK;
			}
				// gestion des exceptions standard
			catch (Exception oExcept)
			{
				// Any exception from validation, SQL or parsing is shown with its innermost type
				// and message; DialogResult stays unset.
				MessageBox.Show(oExcept.GetBaseException().GetType()+" : Enregistrement annulé : "+System.Environment.NewLine+oExcept.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}

		}

		/// <summary>
		/// Config key L&lt;name&gt; names the table listed in the search dialog, shown with columns
		/// Code and Libelle.
		/// </summary>
		private void btnRech_Click(object sender, System.EventArgs e) 
		{
			//recuperation du nom de la table a charger
			string sNomTable=ConfigurationSettings.AppSettings["L"+_NomFic];
			String sPathRef = _PathApp+ConfigurationSettings.AppSettings["Ref"+_NomFic];
			//creation du dialogbox 
			RechList oRech=new RechList(_PathApp,sNomTable,"Code","Libelle",sPathRef);
			if (oRech.ShowDialog()==DialogResult.OK)
			{
				// A null Code after OK is reported as a format error and leaves the selection
				// unchanged.
				if (oRech.Code==null)
				{
					MessageBox.Show("Erreur dans le fichier de format.");
					return;
				}
				cmbCodeProthese.SelectedValue=oRech.Code;
				lblLib.Text=cmbCodeProthese.Text;
			}
			
		}

		/// <summary>
		/// Decimal box of the amount: RemplApVirg runs on the amount pair, then the decimal box
		/// gets the digit check.
		/// </summary>
		private void tbxMontantsProtheseMil1_Leave(object sender, System.EventArgs e) 
		{
			try
			{
				VerifDecimale(tbxMontantsProthese1,(TextBox) sender);	 
			}
			catch (Exception oExcept)
			{
				MessageBox.Show(oExcept.GetBaseException().GetType()+" : "+System.Environment.NewLine+oExcept.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			} 
		}

		/// <summary>
		/// Integer box of the amount: the first box is null, so only the digit check runs.
		/// </summary>
		private void tbxMontantsProthese1_Leave(object sender, System.EventArgs e) 
		{
			try
			{
				VerifDecimale(null,(TextBox) sender);	 
			}
			catch (Exception oExcept)
			{
				MessageBox.Show(oExcept.GetBaseException().GetType()+" : "+System.Environment.NewLine+oExcept.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			} 
		}

		/// <summary>
		/// Decimal box of the count, handled like the amount decimal box but with the count pair.
		/// </summary>
		private void tbxNbProtheseMil1_Leave(object sender, System.EventArgs e) 
		{
			try
			{
				VerifDecimale(tbxNbProthese1,(TextBox) sender);	 
			}
			catch (Exception oExcept)
			{
				MessageBox.Show(oExcept.GetBaseException().GetType()+" : "+System.Environment.NewLine+oExcept.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			} 
		}

		/// <summary>
		/// Integer box of the count: only the digit check runs.
		/// </summary>
		private void tbxNbProthese1_Leave(object sender, System.EventArgs e) 
		{
			try
			{
				VerifDecimale(null,(TextBox) sender);	 
			}
			catch (Exception oExcept)
			{
				MessageBox.Show(oExcept.GetBaseException().GetType()+" : "+System.Environment.NewLine+oExcept.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			} 
		}

		/// <summary>
		/// Wired to SelectedValueChanged in InitializeComponent; keeps lblLib equal to the code
		/// text the combo displays.
		/// </summary>
		private void cmbCodeProthese_Leave(object sender, System.EventArgs e) 
		{
			lblLib.Text=cmbCodeProthese.Text;
		}

		/// <summary>
		/// Shows a fixed reminder on entering only the current period's values; no state changes.
		/// </summary>
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Attention : les dispositifs médicaux implantables (DMI) restent cumulables mais vous devez "+
				"saisir uniquement la valeur du mois de la période à envoyer (ex : pour M4, vous devez saisir du 1er avril au 30 avril " +
				"de l'année en cours) sauf pour M3 2007 où vous devez cumuler les 3 premiers mois de l'année (du 1er janvier au 31 mars 2007)."+Environment.NewLine+
				"Désormais le cumul sera réalisé automatiquement par le logiciel lors de l'exportation. De ce fait, n'oubliez pas de bien remplir les "+
				"périodes précédentes (Ex : vous avez rempli M5, si vous souhaitez que les données du début d'année - M3 et M4 - soient exportées, "+
				"vous devez les avoir remplies au préalable en indiquant la période correspondante dans les paramètres.");
		}
	}
}
