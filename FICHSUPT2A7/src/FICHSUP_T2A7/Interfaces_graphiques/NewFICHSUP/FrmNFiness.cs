/*
 * Shows and saves the general parameters: FINESS, period, year, STC flag and e-POP folder. Each is
 * read when the form opens and written back only when Valider passes the FINESS check, and
 * FrmImport reads them by the same names when it opens.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP_T2A7.Classe;

namespace FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP
{
	/// <summary>
	/// Paramétrage général : N° FINESS, période et année de traitement, STC ou Non STC, dossier
	/// du programme e-POP (table Config)
	/// </summary>
	public class FrmNFiness : FileSupportFormBase
	{
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox txtFINESS;
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbPeriode;
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbAnnee;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButtonSTC;
		private System.Windows.Forms.RadioButton radioButtonNonSTC;
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox quateviaTextboxEpop;
		private System.Windows.Forms.Button btnDossier;

		private Util _U;
		private DatabaseProcessor _oTrtBD;
		private String _PathApplication;

		public FrmNFiness()
		{
			InitializeComponent();
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			_PathApplication = fi.DirectoryName;
			_U = new Util();
			_oTrtBD = new DatabaseProcessor();

			// paramètres en cours
			txtFINESS.Text = _oTrtBD.RechBDDParamByNom(_PathApplication, "FINESS");
			// Each combo is filled from ref rows of its TYPE ('P' periods, 'A' years) before the
			// saved code is selected, since SelectedValue can only match loaded items.
			cmbPeriode = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefBDFichSup(cmbPeriode, "Select CODE,LIBELLE from ref where TYPE='P'", "CODE", "LIBELLE");
			cmbPeriode.SelectedValue = _oTrtBD.RechBDDParamByNom(_PathApplication, "Periode");
			cmbAnnee = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefBDFichSup(cmbAnnee, "Select CODE,LIBELLE from ref where TYPE='A'", "CODE", "LIBELLE");
			cmbAnnee.SelectedValue = _oTrtBD.RechBDDParamByNom(_PathApplication, "Annee");
			// Any STC value other than "1", an empty one included, selects Non STC, which is also
			// how FrmImport picks its file list.
			if (_oTrtBD.RechBDDParamByNom(_PathApplication, "STC") == "1")
				radioButtonSTC.Checked = true;
			else
				radioButtonNonSTC.Checked = true;
			quateviaTextboxEpop.Text = _oTrtBD.RechBDDParamByNom(_PathApplication, "PathEpop");
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmNFiness));
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtFINESS = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox();
			this.cmbPeriode = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
			this.cmbAnnee = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButtonSTC = new System.Windows.Forms.RadioButton();
			this.radioButtonNonSTC = new System.Windows.Forms.RadioButton();
			this.quateviaTextboxEpop = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox();
			this.btnDossier = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// quateviaButtonValider
			// 
			this.quateviaButtonValider.Location = new System.Drawing.Point(128, 192);
			this.quateviaButtonValider.Name = "quateviaButtonValider";
			this.quateviaButtonValider.Click += new System.EventHandler(this.quateviaButtonValider_Click);
			// 
			// quateviaButtonAnnuler
			// 
			this.quateviaButtonAnnuler.Location = new System.Drawing.Point(256, 192);
			this.quateviaButtonAnnuler.Name = "quateviaButtonAnnuler";
			// 
			// quateviaLabelTitre
			// 
			this.quateviaLabelTitre.Name = "quateviaLabelTitre";
			this.quateviaLabelTitre.Size = new System.Drawing.Size(480, 24);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(8, 32);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 22);
			this.label3.Text = "N° Finess";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(200, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 22);
			this.label1.Text = "Période";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbPeriode
			// 
			this.cmbPeriode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPeriode.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmbPeriode.Location = new System.Drawing.Point(256, 32);
			this.cmbPeriode.Name = "cmbPeriode";
			this.cmbPeriode.Size = new System.Drawing.Size(208, 24);
			this.cmbPeriode.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(8, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 22);
			this.label4.Text = "Année";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbAnnee
			// 
			this.cmbAnnee.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAnnee.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmbAnnee.Location = new System.Drawing.Point(80, 64);
			this.cmbAnnee.Name = "cmbAnnee";
			this.cmbAnnee.Size = new System.Drawing.Size(96, 24);
			this.cmbAnnee.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButtonSTC);
			this.groupBox1.Controls.Add(this.radioButtonNonSTC);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(16, 96);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(272, 38);
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Type de Fichier";
			// 
			// radioButtonSTC
			// 
			this.radioButtonSTC.Location = new System.Drawing.Point(8, 16);
			this.radioButtonSTC.Name = "radioButtonSTC";
			this.radioButtonSTC.Size = new System.Drawing.Size(104, 16);
			this.radioButtonSTC.TabIndex = 3;
			this.radioButtonSTC.Text = "Fichier STC";
			// 
			// radioButtonNonSTC
			// 
			this.radioButtonNonSTC.Location = new System.Drawing.Point(144, 16);
			this.radioButtonNonSTC.Name = "radioButtonNonSTC";
			this.radioButtonNonSTC.Size = new System.Drawing.Size(112, 16);
			this.radioButtonNonSTC.TabIndex = 4;
			this.radioButtonNonSTC.Text = "Fichier Non STC";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(8, 148);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 22);
			this.label5.Text = "Dossier e-POP";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// quateviaTextboxEpop
			// 
			this.quateviaTextboxEpop.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.quateviaTextboxEpop.Location = new System.Drawing.Point(104, 148);
			this.quateviaTextboxEpop.Name = "quateviaTextboxEpop";
			this.quateviaTextboxEpop.Size = new System.Drawing.Size(336, 22);
			this.quateviaTextboxEpop.TabIndex = 5;
			// 
			// btnDossier
			// 
			this.btnDossier.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDossier.Location = new System.Drawing.Point(448, 148);
			this.btnDossier.Name = "btnDossier";
			this.btnDossier.Size = new System.Drawing.Size(24, 22);
			this.btnDossier.TabIndex = 6;
			this.btnDossier.Text = "...";
			this.btnDossier.Click += new System.EventHandler(this.btnDossier_Click);
			// 
			// FrmNFiness
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.ClientSize = new System.Drawing.Size(480, 232);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtFINESS);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbPeriode);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbAnnee);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.quateviaTextboxEpop);
			this.Controls.Add(this.btnDossier);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FrmNFiness";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Only a FormatException from the FINESS check blocks saving; any other exception is not
		/// caught here.
		/// </summary>
		private void quateviaButtonValider_Click(object sender, System.EventArgs e)
		{
			try
			{
				new FormatHandler().VerifFmtFiness(txtFINESS.Text);
			}
			catch (FormatException fe)
			{
				MessageBox.Show("Veuillez saisir un N° FINESS Valide." + System.Environment.NewLine + fe.Message, "N° FINESS invalide", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// le dossier e-POP est enregistré avec un \ final, comme l'export le relit
			string sPathEpop = quateviaTextboxEpop.Text;
			// An empty folder is saved empty rather than as a lone backslash.
			if (sPathEpop != "" && !sPathEpop.EndsWith("\\"))
				sPathEpop += "\\";

			_oTrtBD.CopieDataToBDD(_PathApplication, "FINESS", txtFINESS.Text);
			// A period and a year must be selected, as SelectedValue.ToString needs a value, and
			// FINESS is already stored by the time these lines run.
			_oTrtBD.CopieDataToBDD(_PathApplication, "Periode", cmbPeriode.SelectedValue.ToString());
			_oTrtBD.CopieDataToBDD(_PathApplication, "Annee", cmbAnnee.SelectedValue.ToString());
			// The STC flag is stored through CMetier as "1" or "0", the value FrmImport compares
			// with "1".
			new FICHSUP_T2A7.metier.CMetier().SauvInfoSTC(_PathApplication, radioButtonSTC.Checked ? "1" : "0");
			_oTrtBD.CopieDataToBDD(_PathApplication, "PathEpop", sPathEpop);
			this.Close();
		}

		private void btnDossier_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog fNewFolder = new FolderBrowserDialog();
			fNewFolder.Description = "Choisissez le répertoire du programme e-POP";
			// The chosen folder gets a trailing backslash, so it already matches the form in which
			// it is saved.
			if (fNewFolder.ShowDialog() == DialogResult.OK)
				quateviaTextboxEpop.Text = fNewFolder.SelectedPath + "\\";
		}
	}
}
