/*
 * A Windows Forms dialog that adds, edits or deletes one record of a supplement file holding an
 * equipment authorisation number, an equipment type, two amounts in euros and cents, and two
 * counts. The constructor reads the file's label, name and type from the passed DataRow, loads the
 * XML field format, fills the equipment combo, and reads FINESS, period and year from the Config
 * table; for update or delete it also prefills the boxes from the stored record. Amounts are
 * stored as whole cents, split into euro and cent boxes for display, then joined again on save. On
 * OK the form checks the fixed-width line built by Concat, then inserts, updates or deletes
 * through DatabaseProcessor according to the treatment type, and returns OK only if nothing threw.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using System.Data;
using FICHSUP.metier;
using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP_T2A7.metier;
using static FICHSUP_T2A7.Interface_graphique.ISaisie;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	public class FtnEditForm : System.Windows.Forms.Form
	{
		#region Members

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtValFTR;
		private System.Windows.Forms.TextBox txtValFTN;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtNbFTR;
		private System.Windows.Forms.TextBox txtNbFTN;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtFinessAuto;
		private System.Windows.Forms.Label Label10;
		private System.Windows.Forms.Label lblLib;
		private System.Windows.Forms.ComboBox cmbTypMateriel;

		private string _LibelleFic;
		private string _TypeFic;
		private string _NomFic;
		/// <summary>
		/// Chooses the branch taken both in the constructor and in btnOK_Click.
		/// </summary>
		private eRetourTrt _TypeTrt;
		/// <summary>
		/// Value of the NOBS key column for the edited record; an empty string means a new record.
		/// </summary>
		private string _NumEnr;
		/// <summary>
		/// When it is -1 and _NumEnr is empty, btnOK_Click queries the whole period without a key
		/// filter.
		/// </summary>
		private int _LigCur;
		private string _PathApp;

		private FICHSUP.BDD.DatabaseProcessor oTrt;
		private FICHSUP_T2A7.metier.CMetier oMet;
		private FICHSUP.metier.CFonctions oFct = new FICHSUP.metier.CFonctions();
		private FICHSUP.Format.FormatHandler oFmt;

		//soit 0 soit  rien
		int iFiltLib = 0;
		//t o u j o u r s  1
		int iFiltExt = 1;
		//t o u j o u r s  3
		int iFiltTyp = 3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox txtValFTRCent;
		private System.Windows.Forms.TextBox txtValFTNCent;
		/// <summary>
		/// Field format read from the XML "champ" nodes; btnOK_Click takes the ordered column names
		/// from it.
		/// </summary>
		private DataTable _dtFormat;
		/// <summary>
		/// Number of trailing digits of a stored amount that are cents, so a stored 12345 shows as
		/// 123 and 45.
		/// </summary>
		private int _nbChiffresApVirg = 2;
		private char _ValDftApVirg = '0';
		/// <summary>
		/// FINESS, period and year come from the Config table and become the first fields of every
		/// saved record.
		/// </summary>
		private string _Finess;
		private string _Periode;
		private string _Annee;
		/// <summary>
		/// Key column used to select, update and delete one record.
		/// </summary>
		private string _NomKey;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		//constructeur
		#region Constructors
		public FtnEditForm(String sPathApp, DataRow dr, string sNumEnr, int iLigCur, eRetourTrt eTypeTrt)
		{
            
			// Must run first, because the code below reads and sets cmbTypMateriel, lblLib and
			// btnOK.
			InitializeComponent();

			//Objets utilisés
			oMet = new FICHSUP_T2A7.metier.CMetier();
			oTrt = new DatabaseProcessor();
			oFmt = new FICHSUP.Format.FormatHandler();

			// Column indexes in dr: 0 is the label, 1 the file name, 3 the file type.
			iFiltLib = 0;
			iFiltExt = 1;
			iFiltTyp = 3;

			//Récupération des différentes valeurs
			_LibelleFic = dr.ItemArray[iFiltLib].ToString();
			// The file name is used as the table name and as the suffix of the "Ref" and "T"
			// app-setting keys.
			_NomFic = dr.ItemArray[iFiltExt].ToString();
			_TypeFic = dr.ItemArray[iFiltTyp].ToString();
			_TypeTrt = eTypeTrt;
			_NumEnr = sNumEnr;
			_LigCur = iLigCur;
			_PathApp = sPathApp;
			_NomKey = "NOBS";

			this.Text = "Saisie : " + _LibelleFic;

			#region Constitution chemins fichiers

			//récupération chemin et connection bdd concatenation pour une seule variable 
			string sRefPathBDAPP = sPathApp + ConfigurationSettings.AppSettings["bd"];
			// Jet OLE DB connection to the Access database whose path, relative to the
			// application, is the "bd" setting.
			string sStrCnx = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sRefPathBDAPP;

			//récupération type de matériels
			string sRefPath = sPathApp + ConfigurationSettings.AppSettings["Ref" + _NomFic];

			//récupération du type liste : COMBO
			string sTypLstCharg = ConfigurationSettings.AppSettings["T" + _NomFic];

			bool bProcHtRsz = true;

			#endregion

			#region Construction du tableau de format
			// The app-setting key is the file type itself, and its value is the XML format path.
			string sRefPathXMLApp = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];
			string sNumXMLCouchTypeFic = "champ";
			_dtFormat = oFmt.ReadXmlToDatatable(sRefPathXMLApp, sNumXMLCouchTypeFic);
			// Without a format the form cannot be built, so the exception goes to the code
			// creating it.
			if (_dtFormat == null)
				throw new NullReferenceException("impossible de récupérer le format du fichier " + sNumXMLCouchTypeFic);
			#endregion


			#region Chargement de la combo TYPMAT
			//chargement de la référence  pour remplir la COMBO
			cmbTypMateriel = (ComboBox)oMet.LoadRef(cmbTypMateriel, sRefPath, sTypLstCharg, bProcHtRsz);

			//Remplissage du Label avec le libellé du type matériel sélectionné
			lblLib.Text = cmbTypMateriel.Text;
			#endregion

			#region Récupération des informations de la table Config

			// Read once here and reused by Concat, RecupChamp and the WHERE clause in btnOK_Click.
			_Finess = oTrt.RechBDDParamByNom(_PathApp, "FINESS");
			_Periode = oTrt.RechBDDParamByNom(_PathApp, "Periode");
			_Annee = oTrt.RechBDDParamByNom(_PathApp, "Annee");
			#endregion

			// Update and delete both prefill from record _NumEnr, while a new record starts empty;
			// only the button text differs between them.
			if (eTypeTrt == eRetourTrt.Suppression)
			{
				btnOK.Text = "Supprimer";
				RemplirTextBoxes(oTrt.ChgtMAJ(sStrCnx, _NomFic, _NumEnr));
			}
			else
			{
				btnOK.Text = "Enregistrer";

				if (eTypeTrt == eRetourTrt.MiseAJour)
				{
					//Récupération de la ligne sélectionnée dans le datatable et remplissage des TextBoxes
					RemplirTextBoxes(oTrt.ChgtMAJ(sStrCnx, _NomFic, _NumEnr));
					// Runs after RemplirTextBoxes has set SelectedValue, so the label shows the
					// stored type.
					lblLib.Text = cmbTypMateriel.Text;
				}
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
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
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FtnEditForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.txtValFTR = new System.Windows.Forms.TextBox();
			this.txtValFTN = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtNbFTR = new System.Windows.Forms.TextBox();
			this.txtNbFTN = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtFinessAuto = new System.Windows.Forms.TextBox();
			this.Label10 = new System.Windows.Forms.Label();
			this.lblLib = new System.Windows.Forms.Label();
			this.cmbTypMateriel = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.txtValFTRCent = new System.Windows.Forms.TextBox();
			this.txtValFTNCent = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(40, 192);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 29);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "Enregistrer";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnAnnuler
			// 
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(440, 192);
			this.btnAnnuler.Name = "btnAnnuler";
			this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
			this.btnAnnuler.TabIndex = 9;
			this.btnAnnuler.Text = "Annuler";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 160);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(169, 16);
			this.label3.TabIndex = 16;
			this.label3.Text = "Valeur FTR (en euros)";
			// 
			// txtValFTR
			// 
			this.txtValFTR.Location = new System.Drawing.Point(200, 152);
			this.txtValFTR.MaxLength = 8;
			this.txtValFTR.Name = "txtValFTR";
			this.txtValFTR.Size = new System.Drawing.Size(80, 20);
			this.txtValFTR.TabIndex = 5;
			this.txtValFTR.Text = "";
			this.txtValFTR.Leave += new System.EventHandler(this.txtValFTR_Leave);
			// 
			// txtValFTN
			// 
			this.txtValFTN.Location = new System.Drawing.Point(200, 120);
			this.txtValFTN.MaxLength = 8;
			this.txtValFTN.Name = "txtValFTN";
			this.txtValFTN.Size = new System.Drawing.Size(80, 20);
			this.txtValFTN.TabIndex = 2;
			this.txtValFTN.Text = "";
			this.txtValFTN.Leave += new System.EventHandler(this.txtValFTN_Leave);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 128);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(169, 16);
			this.label1.TabIndex = 13;
			this.label1.Text = "Valeur FTN (en euros)";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(344, 152);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 27);
			this.label2.TabIndex = 18;
			this.label2.Text = "Nombre FTR facturé à l\'Assurance Maladie";
			// 
			// txtNbFTR
			// 
			this.txtNbFTR.Location = new System.Drawing.Point(480, 152);
			this.txtNbFTR.MaxLength = 6;
			this.txtNbFTR.Name = "txtNbFTR";
			this.txtNbFTR.Size = new System.Drawing.Size(72, 20);
			this.txtNbFTR.TabIndex = 7;
			this.txtNbFTR.Text = "";
			// 
			// txtNbFTN
			// 
			this.txtNbFTN.Location = new System.Drawing.Point(480, 120);
			this.txtNbFTN.MaxLength = 6;
			this.txtNbFTN.Name = "txtNbFTN";
			this.txtNbFTN.Size = new System.Drawing.Size(72, 20);
			this.txtNbFTN.TabIndex = 4;
			this.txtNbFTN.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(344, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 27);
			this.label4.TabIndex = 15;
			this.label4.Text = "Nombre FTN  facturé à l\'Assurance Maladie";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 72);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(169, 27);
			this.label5.TabIndex = 12;
			this.label5.Text = "N° Autorisation d\'équipement lourd : ";
			// 
			// txtFinessAuto
			// 
			this.txtFinessAuto.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtFinessAuto.Location = new System.Drawing.Point(200, 72);
			this.txtFinessAuto.MaxLength = 9;
			this.txtFinessAuto.Name = "txtFinessAuto";
			this.txtFinessAuto.Size = new System.Drawing.Size(352, 20);
			this.txtFinessAuto.TabIndex = 1;
			this.txtFinessAuto.Text = "";
			// 
			// Label10
			// 
			this.Label10.Location = new System.Drawing.Point(16, 16);
			this.Label10.Name = "Label10";
			this.Label10.Size = new System.Drawing.Size(169, 16);
			this.Label10.TabIndex = 10;
			this.Label10.Text = "Type de Matériel";
			// 
			// lblLib
			// 
			this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, (System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblLib.Location = new System.Drawing.Point(200, 40);
			this.lblLib.Name = "lblLib";
			this.lblLib.Size = new System.Drawing.Size(352, 24);
			this.lblLib.TabIndex = 11;
			// 
			// cmbTypMateriel
			// 
			this.cmbTypMateriel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTypMateriel.Items.AddRange(new object[] {
																"IRM",
																"PETSCAN",
																"SCANNER"});
			this.cmbTypMateriel.Location = new System.Drawing.Point(200, 8);
			this.cmbTypMateriel.Name = "cmbTypMateriel";
			this.cmbTypMateriel.Size = new System.Drawing.Size(352, 21);
			this.cmbTypMateriel.TabIndex = 0;
			this.cmbTypMateriel.SelectedValueChanged += new System.EventHandler(this.txtTypMateriel_Leave);
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(288, 112);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(16, 40);
			this.label6.TabIndex = 14;
			this.label6.Text = ",";
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label11.Location = new System.Drawing.Point(288, 144);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(16, 40);
			this.label11.TabIndex = 17;
			this.label11.Text = ",";
			// 
			// txtValFTRCent
			// 
			this.txtValFTRCent.Location = new System.Drawing.Point(304, 152);
			this.txtValFTRCent.MaxLength = 2;
			this.txtValFTRCent.Name = "txtValFTRCent";
			this.txtValFTRCent.Size = new System.Drawing.Size(32, 20);
			this.txtValFTRCent.TabIndex = 6;
			this.txtValFTRCent.Text = "";
			this.txtValFTRCent.Leave += new System.EventHandler(this.txtValFTRCent_Leave);
			// 
			// txtValFTNCent
			// 
			this.txtValFTNCent.Location = new System.Drawing.Point(304, 120);
			this.txtValFTNCent.MaxLength = 2;
			this.txtValFTNCent.Name = "txtValFTNCent";
			this.txtValFTNCent.Size = new System.Drawing.Size(32, 20);
			this.txtValFTNCent.TabIndex = 3;
			this.txtValFTNCent.Text = "";
			this.txtValFTNCent.Leave += new System.EventHandler(this.txtValFTNCent_Leave);
			// 
			// FtnEditForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(562, 232);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.txtValFTRCent);
			this.Controls.Add(this.txtValFTNCent);
			this.Controls.Add(this.txtFinessAuto);
			this.Controls.Add(this.txtNbFTR);
			this.Controls.Add(this.txtNbFTN);
			this.Controls.Add(this.txtValFTR);
			this.Controls.Add(this.txtValFTN);
			this.Controls.Add(this.cmbTypMateriel);
			this.Controls.Add(this.lblLib);
			this.Controls.Add(this.Label10);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnAnnuler);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ftn";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ftn";
			this.ResumeLayout(false);

		}
		#endregion

		#region  Méthodes


		/// <summary>
		/// Découpe une chaîne de caractère pour trier les chiffres avant et après la virgule.
		/// Dans le cas de ce fichier supplément, les valeurs sont dénuées de virgule et donc en euros et centimes.
		/// </summary>
		/// <param name="sVal">Chaîne de caractère à trier</param>
		/// <param name="sValAvVirgule">Variable contenant la partie avant la virgule</param>
		/// <param name="sValApVirgule">Variable contenant la partie après a virgule</param>
		/// <param name="inbChApresVirg">Nombre de chiffres après la virgule</param>
		/// <param name="cValDefaut">Valaur par défaut de la valeur après la virgule</param>
		private void GestionChiffresApresVirgule(string sVal, out string sValAvVirgule, out string sValApVirgule, int inbChApresVirg, char cValDefaut)
		{
			// Short input is zero-padded into cents: "5" gives "0" and "05", and an empty string
			// gives "0" and "00". Longer input is split at the last two digits: "12345" gives
			// "123" and "45".
			if (sVal.Length <= inbChApresVirg)
			{
				sValAvVirgule = "0";
				sValApVirgule = sVal.PadLeft(inbChApresVirg,cValDefaut);
			}
			else
			{
				sValAvVirgule = sVal.Substring(0, sVal.Length-inbChApresVirg);
				sValApVirgule = sVal.Substring(sVal.Length-inbChApresVirg, inbChApresVirg);
			}
		}

		/// <summary>
		/// Row columns 5 to 10 hold the authorisation number, equipment type, FTN and FTR amounts
		/// in cents, and the FTN and FTR counts.
		/// </summary>
		public void RemplirTextBoxes(DataRow r)
		{
			string sValAvVirgule = "";
			string sValApVirgule = "";

			// On a null row only a message is shown and the boxes keep their current content.
			if (r != null)
			{
				txtFinessAuto.Text = r[5].ToString();
				// The type is matched by value member, not by displayed text.
				cmbTypMateriel.SelectedValue = r[6].ToString();
				string sTmp1 = r[7].ToString();
				string sTmp2 = r[8].ToString();
				txtNbFTN.Text = r[9].ToString();
				txtNbFTR.Text = r[10].ToString();

				GestionChiffresApresVirgule(sTmp1, out sValAvVirgule, out sValApVirgule, _nbChiffresApVirg, _ValDftApVirg);
				txtValFTN.Text = sValAvVirgule;
				txtValFTNCent.Text = sValApVirgule;

				GestionChiffresApresVirgule(sTmp2, out sValAvVirgule, out sValApVirgule, _nbChiffresApVirg, _ValDftApVirg);
				txtValFTR.Text = sValAvVirgule;
				txtValFTRCent.Text = sValApVirgule;
			}
			else
			{
				MessageBox.Show("enregistrement invalide");
			}

		}



		///<summary>
		///Retourne l'enregistrement à mettre à jour dans le bon ordre
		///</summary>  
		private string Concat()
		{
			// Fixed-width layout: FINESS 9, file type 3, year 4, period 2, authorisation 9, type
			// 10, each amount as 8 euro characters plus 2 cent characters, and each count 6. That
			// gives 69 characters when no value is longer than its width, since padding never
			// truncates.
			string sEnr = "";
			sEnr += sEnr + _Finess.PadRight(9) +
				_TypeFic.PadRight(3) +
				_Annee.PadRight(4) +
				_Periode.PadRight(2);
			// Finess automate
			sEnr += this.txtFinessAuto.Text.PadRight(9);
			// Type Matériel
			sEnr += this.cmbTypMateriel.SelectedValue.ToString().PadRight(10);
			// Valeur FTN
			sEnr += this.txtValFTN.Text.PadLeft(8);
			// Cents are right-padded with '0', so "5" is read as 50 cents, the same as in
			// RecupChamp.
			sEnr += this.txtValFTNCent.Text.PadRight(2,'0');
			// Valeur FTR
			sEnr += this.txtValFTR.Text.PadLeft(8);
			sEnr += this.txtValFTRCent.Text.PadRight(2,'0');
			//Nb FTN
			sEnr += this.txtNbFTN.Text.PadLeft(6);
			//Nb Ftr
			sEnr += this.txtNbFTR.Text.PadLeft(6);

			return sEnr;
		}

		/// <summary>
		/// Ten values in the same order as Concat, paired with the column names from the format
		/// table for insert and update.
		/// </summary>
		private string[] RecupChamp()
		{
			int iNbChmps = 10;
			string[] sChampRetour = new string[iNbChmps];

			sChampRetour[0] = _Finess;
			sChampRetour[1] = _TypeFic;
			sChampRetour[2] = _Annee;
			sChampRetour[3] = _Periode;
			sChampRetour[4] = this.txtFinessAuto.Text;
			sChampRetour[5] = this.cmbTypMateriel.SelectedValue.ToString();
			// Euros "123" and cents "5" become "12350", stored as 12350 cents. Non-digit text
			// makes ToInt64 throw, which btnOK_Click catches before any write.
			sChampRetour[6] = (System.Convert.ToInt64(txtValFTN.Text + txtValFTNCent.Text.PadRight(_nbChiffresApVirg, _ValDftApVirg))).ToString();
			sChampRetour[7] = (System.Convert.ToInt64(txtValFTR.Text + txtValFTRCent.Text.PadRight(_nbChiffresApVirg, _ValDftApVirg))).ToString();
			sChampRetour[8] = txtNbFTN.Text;
			sChampRetour[9] = txtNbFTR.Text;
			return sChampRetour;
		}


		/// <summary>
		/// Called when a box loses focus; with a null first box, only the digit check on the second
		/// box runs.
		/// </summary>
		private void VerifDecimale(System.Windows.Forms.TextBox BoiteTexte1, System.Windows.Forms.TextBox BoiteTexte2)
		{
			//Si la valeur de la Textbox1 est non nulle
			if (BoiteTexte1 != null)
			{
				//On vérifie si la valeur_txtbox2 n'est pas une chaine vide, si le dernier caractère est une virgule et on remplace ces cas par un chiffre de façon à ce qu'il soit
				oMet.RemplApVirg(BoiteTexte1, BoiteTexte2);
			}

			//Condition qui vérifie si la zone de texte contient un nombre entier
			if (! oFct.IsInteger(BoiteTexte2.Text))
			{
				//On vérifie si la valeur_txtbox2 n'est pas une chaine vide
				if (BoiteTexte2.Text == "")
				{
					// An empty box is accepted as is; any other text that is not an integer is
					// cleared and a warning is shown.
					return;
				}
				else
				{
					//On met à blanc le contenu de la textbox
					BoiteTexte2.Text = "";
					//boite de dialogue permettant d'informer l'utilisateur qu'il doit bien saisir un chiffre
					MessageBox.Show("Vous ne devez saisir que des chiffres");
				}
			}

		}

		/// <summary>
		/// Double les apostrophes d'une valeur insérée dans une requête SQL.
		/// </summary>
		private static string EchapperSql(string sVal)
		{
			// Doubles single quotes so year and period can sit inside quoted SQL literals; a null
			// value stays null.
			return sVal == null ? null : sVal.Replace("'", "''");
		}

		#endregion 

		#region Evénements

		/// <summary>
		/// Méthode de traitement des touches de raccourci. Si on appuie sur la touche entrée, le traitement de saisie 
		/// est identique à celui du clic souris sur le bouton OK. 
		/// </summary>
		///
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// This local instance hides the oMet field within this handler.
			FICHSUP_T2A7.metier.CMetier oMet = new FICHSUP_T2A7.metier.CMetier();

			string sRefPathBDAPP = _PathApp + ConfigurationSettings.AppSettings["bd"];
		
			string sSelect;

			string sStrCnx = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sRefPathBDAPP;
			QUATEVIA.API.PP.UTILS.BD.AccesBD oAccesBd = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sStrCnx);

			DataTable dtEnr;

			string sRefPathXMLApp = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];

			// Joins the file table to Config on FINESS and limits rows to the current year and
			// period.
			string sChaine =" WHERE " + _NomFic +".FINESS = Config.FINESS AND " +
				_NomFic +".ANNEE = '" + EchapperSql(_Annee) + "' AND "+
				_NomFic + ".PERIODE = '" + EchapperSql(_Periode) + "'";


			//Vérification valeurs décimales entrées
			try
			{
				// Reading SelectedValue here makes a missing selection fail before anything is
				// written.
				string sTypMat = this.cmbTypMateriel.SelectedValue.ToString();
				// Both amount pairs go through RemplApVirg before RecupChamp reads them.
				oMet.RemplApVirg(this.txtValFTN, this.txtValFTNCent);
				oMet.RemplApVirg(this.txtValFTR, this.txtValFTRCent);

				string[] sChamps;

				//Remplissage des variables textes
				sChamps = this.RecupChamp();

				// A new record selects every row of the period; otherwise the query is limited to
				// the record's key.
				if (_NumEnr == "" && _LigCur == -1)
				{
					sSelect = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ," + "Config " + sChaine;
				}
				else
				{
					sSelect = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ," + "Config " + sChaine + 
						" AND " + _NomFic + "." + _NomKey + " = " + _NumEnr;
				}

				// The result is only checked for null; a failed load stops the save before any
				// write.
				dtEnr = oAccesBd.doREQ_SEL_DT(sSelect, _NomFic);

				if (dtEnr == null)
					throw new NullReferenceException("Impossible de charger la table " + _NomFic);
				//récupération de la liste de nom de champs dans l'ordre spécifié dans le XML vue métier
				string [] arrsNomChamps = oTrt.RecupListNomChamps(_dtFormat, 6);

				switch (_TypeTrt)
				{
					// New and updated records are first checked with SaisieValide against the XML
					// format; if it throws, the catch below shows the error and nothing is
					// written.
					case (eRetourTrt.Nouveau) :
						oFmt.SaisieValide(_PathApp, sRefPathXMLApp, Concat());
						oTrt.InsertEnrInBDD(sStrCnx, _NomFic, arrsNomChamps, sChamps);
						break;
					case (eRetourTrt.MiseAJour) :
						oFmt.SaisieValide(_PathApp, sRefPathXMLApp, Concat());
						// An update needs a key; an empty one aborts through the catch.
						if (_NumEnr == "")
							throw new System.InvalidCastException("Ligne selectionnée invalide.");
						oTrt.UpdateEnrInBDD(sStrCnx, _NomFic, arrsNomChamps, sChamps, _NomKey, _NumEnr);
						break;
					case eRetourTrt.Suppression:
						// Answering No returns without setting DialogResult, so the form stays
						// open.
						DialogResult rep = MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						if (rep == DialogResult.Yes)
							oTrt.DeleteEnrInBDD(sStrCnx, _NomFic, _NomKey, _NumEnr);
						else
							return;
						break;
					default:
						throw new Exception("Erreur dans le choix des traitements");
					}

				// Reached only when no step threw; setting DialogResult closes the modal form.
				this.DialogResult = DialogResult.OK;
			}
			//traitement d'exception VERIF
			catch (Exception ex)
			{
				// Any failure shows the base exception type and message, and the form stays open
				// for correction.
				MessageBox.Show(ex.GetBaseException().GetType() + " : Enregistrement annulé : " + Environment.NewLine + ex.GetBaseException().Message, "Avertissement", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}

		/// <summary>
		/// Wired to SelectedValueChanged, so the label follows every change of selection.
		/// </summary>
		private void txtTypMateriel_Leave(object sender, System.EventArgs e)
		{
			try
			{
				//Remplissage du Label avec le libellé du type matériel sélectionné
				lblLib.Text = cmbTypMateriel.Text;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + " : " + Environment.NewLine +
					ex.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Euro boxes get only the digit check, because no first box is passed.
		/// </summary>
		private void txtValFTN_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(null, (TextBox)sender);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + " : " + Environment.NewLine + ex.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Cent boxes pass their euro box so RemplApVirg can work on the pair.
		/// </summary>
		private void txtValFTNCent_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(this.txtValFTN,(TextBox)sender);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + " : " + Environment.NewLine + ex.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		private void txtValFTR_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(null, (TextBox)sender);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + " : " + Environment.NewLine + ex.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}

		private void txtValFTRCent_Leave(object sender, System.EventArgs e)
		{
			try
			{
				VerifDecimale(this.txtValFTR, (TextBox)sender);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.GetBaseException().GetType() + " : " + Environment.NewLine + ex.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
		}
		#endregion 
	}
}
