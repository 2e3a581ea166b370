/*
 * Runs a file import in four stages from the Importer button. The file's lines are first checked
 * against the saved FINESS, period and year, then against the XML field format of the file type;
 * the valid lines are loaded into the work table tmp plus extension and finally grouped into the
 * extension's own table. In replace mode the existing rows of the period are deleted just before
 * grouping. Every stage reports into one log file, and the FINESS, period, year and STC choice are
 * read from the saved parameters once, when the form is built.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP.Format;
using FICHSUP_T2A7.Classe;
using FICHSUP_T2A7.Interface_graphique;

namespace FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP
{
	/// <summary>
	/// Import d'un fichier FICHSUP (format fixe) d'un type de fichier : contrôle du FINESS, du type
	/// et de la période, contrôle du format, chargement dans la table de travail tmp[type], puis
	/// regroupement dans la table du type
	/// </summary>
	public class FrmImport : FileSupportFormBase
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labParam;
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbFichier;
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox txtFichier;
		private System.Windows.Forms.Button btnFichier;
		private System.Windows.Forms.GroupBox groupBoxImport;
		private System.Windows.Forms.RadioButton radioButtonRemplace;
		private System.Windows.Forms.RadioButton radioButtonAjoutTous;
		private System.Windows.Forms.RadioButton radioButtonAjout;
		private System.Windows.Forms.GroupBox groupBoxPeriode;
		private System.Windows.Forms.RadioButton radioButtonMois;
		private System.Windows.Forms.RadioButton radioButtonPeriode;

		private Util _U;
		private DatabaseProcessor _oTrtBD;
		private FormatHandler _oFmt;
		private FICHSUP_T2A7.metier.CMetier _oMet;
		private FICHSUP.metier.CFonctions _oFct;
		private String _PathApplication;
		/// <summary>
		/// Path of the file-type reference list; it supplies both the combo items and the format
		/// row looked up at each import.
		/// </summary>
		private String _NomRefFic;
		private String _NomLog;
		private String _NomProduit;
		private String _Finess;
		private String _Periode;
		private String _Annee;

		public FrmImport()
		{
			InitializeComponent();
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			_PathApplication = fi.DirectoryName;
			_U = new Util();
			_oTrtBD = new DatabaseProcessor();
			_oFmt = new FormatHandler();
			_oMet = new FICHSUP_T2A7.metier.CMetier();
			_oFct = new FICHSUP.metier.CFonctions();

			// AppSettings values are appended to the exe folder with no separator added, so each
			// configured path must begin with one.
			_NomLog = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["login"];
			string sVersion, sSignature;
			// Only sVersion is used afterwards, to build the product name printed in the report
			// header.
			_oMet.InfoCfg(_PathApplication, out sVersion, out sSignature, _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["cfg"]);
			_NomProduit = Application.ProductName + " " + sVersion;

			// Read once here: changing the parameters in FrmNFiness while this form is open has no
			// effect until it is reopened.
			_Finess = _oTrtBD.RechBDDParamByNom(_PathApplication, "FINESS");
			_Periode = _oTrtBD.RechBDDParamByNom(_PathApplication, "Periode");
			_Annee = _oTrtBD.RechBDDParamByNom(_PathApplication, "Annee");
			labParam.Text = "FINESS : " + _Finess + "   Période : " + _Periode + "   Année : " + _Annee;

			// types de fichiers de la liste active (STC ou Non STC)
			if (_oTrtBD.RechBDDParamByNom(_PathApplication, "STC") == "1")
				_NomRefFic = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicSTC"];
			else
				_NomRefFic = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicNonSTC"];
			// The combo is filled from the reference list chosen above; its SelectedValue is later
			// used as the file extension, which names the tables and the work files.
			cmbFichier = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)_U.LoadRefNewVersionFichSup(cmbFichier, _NomRefFic, "fichier", "extension", "libelle", null, true);
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmImport));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labParam = new System.Windows.Forms.Label();
			this.cmbFichier = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
			this.txtFichier = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIATextbox();
			this.btnFichier = new System.Windows.Forms.Button();
			this.groupBoxImport = new System.Windows.Forms.GroupBox();
			this.radioButtonRemplace = new System.Windows.Forms.RadioButton();
			this.radioButtonAjoutTous = new System.Windows.Forms.RadioButton();
			this.radioButtonAjout = new System.Windows.Forms.RadioButton();
			this.groupBoxPeriode = new System.Windows.Forms.GroupBox();
			this.radioButtonMois = new System.Windows.Forms.RadioButton();
			this.radioButtonPeriode = new System.Windows.Forms.RadioButton();
			this.groupBoxImport.SuspendLayout();
			this.groupBoxPeriode.SuspendLayout();
			this.SuspendLayout();
			// 
			// quateviaButtonValider
			// 
			this.quateviaButtonValider.Location = new System.Drawing.Point(128, 288);
			this.quateviaButtonValider.Name = "quateviaButtonValider";
			this.quateviaButtonValider.Text = "Importer";
			this.quateviaButtonValider.Click += new System.EventHandler(this.quateviaButtonValider_Click);
			// 
			// quateviaButtonAnnuler
			// 
			this.quateviaButtonAnnuler.Location = new System.Drawing.Point(256, 288);
			this.quateviaButtonAnnuler.Name = "quateviaButtonAnnuler";
			// 
			// quateviaLabelTitre
			// 
			this.quateviaLabelTitre.Name = "quateviaLabelTitre";
			this.quateviaLabelTitre.Size = new System.Drawing.Size(480, 24);
			// 
			// labParam
			// 
			this.labParam.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labParam.Location = new System.Drawing.Point(8, 32);
			this.labParam.Name = "labParam";
			this.labParam.Size = new System.Drawing.Size(464, 20);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 60);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 24);
			this.label1.Text = "Type de fichier";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbFichier
			// 
			this.cmbFichier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFichier.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmbFichier.Location = new System.Drawing.Point(104, 60);
			this.cmbFichier.Name = "cmbFichier";
			this.cmbFichier.Size = new System.Drawing.Size(368, 24);
			this.cmbFichier.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(8, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 22);
			this.label2.Text = "Fichier";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtFichier
			// 
			this.txtFichier.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtFichier.Location = new System.Drawing.Point(104, 96);
			this.txtFichier.Name = "txtFichier";
			this.txtFichier.Size = new System.Drawing.Size(336, 22);
			this.txtFichier.TabIndex = 1;
			// 
			// btnFichier
			// 
			this.btnFichier.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnFichier.Location = new System.Drawing.Point(448, 96);
			this.btnFichier.Name = "btnFichier";
			this.btnFichier.Size = new System.Drawing.Size(24, 22);
			this.btnFichier.TabIndex = 2;
			this.btnFichier.Text = "...";
			this.btnFichier.Click += new System.EventHandler(this.btnFichier_Click);
			// 
			// groupBoxImport
			// 
			this.groupBoxImport.Controls.Add(this.radioButtonRemplace);
			this.groupBoxImport.Controls.Add(this.radioButtonAjoutTous);
			this.groupBoxImport.Controls.Add(this.radioButtonAjout);
			this.groupBoxImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBoxImport.Location = new System.Drawing.Point(8, 128);
			this.groupBoxImport.Name = "groupBoxImport";
			this.groupBoxImport.Size = new System.Drawing.Size(464, 88);
			this.groupBoxImport.TabStop = false;
			this.groupBoxImport.Text = "Type d'import";
			// 
			// radioButtonRemplace
			// 
			this.radioButtonRemplace.Checked = true;
			this.radioButtonRemplace.Location = new System.Drawing.Point(8, 16);
			this.radioButtonRemplace.Name = "radioButtonRemplace";
			this.radioButtonRemplace.Size = new System.Drawing.Size(448, 20);
			this.radioButtonRemplace.TabIndex = 3;
			this.radioButtonRemplace.Text = "Remplacer les données de la période";
			// 
			// radioButtonAjoutTous
			// 
			this.radioButtonAjoutTous.Location = new System.Drawing.Point(8, 40);
			this.radioButtonAjoutTous.Name = "radioButtonAjoutTous";
			this.radioButtonAjoutTous.Size = new System.Drawing.Size(448, 20);
			this.radioButtonAjoutTous.TabIndex = 4;
			this.radioButtonAjoutTous.Text = "Ajouter et remplacer les lettres-clés déjà présentes";
			// 
			// radioButtonAjout
			// 
			this.radioButtonAjout.Location = new System.Drawing.Point(8, 64);
			this.radioButtonAjout.Name = "radioButtonAjout";
			this.radioButtonAjout.Size = new System.Drawing.Size(448, 20);
			this.radioButtonAjout.TabIndex = 5;
			this.radioButtonAjout.Text = "Ajouter et conserver les lettres-clés déjà présentes";
			// 
			// groupBoxPeriode
			// 
			this.groupBoxPeriode.Controls.Add(this.radioButtonMois);
			this.groupBoxPeriode.Controls.Add(this.radioButtonPeriode);
			this.groupBoxPeriode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBoxPeriode.Location = new System.Drawing.Point(8, 224);
			this.groupBoxPeriode.Name = "groupBoxPeriode";
			this.groupBoxPeriode.Size = new System.Drawing.Size(464, 44);
			this.groupBoxPeriode.TabStop = false;
			this.groupBoxPeriode.Text = "Données du fichier";
			// 
			// radioButtonMois
			// 
			this.radioButtonMois.Checked = true;
			this.radioButtonMois.Location = new System.Drawing.Point(8, 18);
			this.radioButtonMois.Name = "radioButtonMois";
			this.radioButtonMois.Size = new System.Drawing.Size(200, 20);
			this.radioButtonMois.TabIndex = 6;
			this.radioButtonMois.Text = "Mois de la période";
			// 
			// radioButtonPeriode
			// 
			this.radioButtonPeriode.Location = new System.Drawing.Point(216, 18);
			this.radioButtonPeriode.Name = "radioButtonPeriode";
			this.radioButtonPeriode.Size = new System.Drawing.Size(240, 20);
			this.radioButtonPeriode.TabIndex = 7;
			this.radioButtonPeriode.Text = "Cumul depuis le début de l'année";
			// 
			// FrmImport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.ClientSize = new System.Drawing.Size(480, 328);
			this.Controls.Add(this.labParam);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbFichier);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFichier);
			this.Controls.Add(this.btnFichier);
			this.Controls.Add(this.groupBoxImport);
			this.Controls.Add(this.groupBoxPeriode);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FrmImport";
			this.groupBoxImport.ResumeLayout(false);
			this.groupBoxPeriode.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnFichier_Click(object sender, EventArgs e)
		{
			OpenFileDialog fDialog = new OpenFileDialog();
			fDialog.Title = "Choisissez le fichier à importer";
			if (fDialog.ShowDialog() == DialogResult.OK)
				txtFichier.Text = fDialog.FileName;
		}

		/// <summary>
		/// Any exception, a missing file included, aborts the run: the catch closes the progress
		/// window if it was shown and displays the innermost exception, and finally restores the
		/// cursor.
		/// </summary>
		private void quateviaButtonValider_Click(object sender, System.EventArgs e)
		{
			Progression oProgression = null;
			try
			{
				if (!File.Exists(txtFichier.Text))
					throw new FileNotFoundException("Fichier introuvable : " + txtFichier.Text);
				this.Cursor = Cursors.WaitCursor;

				// A file type must be selected, otherwise SelectedValue is null and ToString
				// throws into the catch.
				string sExtension = cmbFichier.SelectedValue.ToString();
				DataRow dr = _oMet.RechInfosFormat(sExtension, _NomRefFic, "fichier", "extension");
				// The fourth column of the matching reference row is the file type, used as the
				// AppSettings key of its XML format file.
				string sTypeFic = dr.ItemArray[3].ToString();
				string sFormat = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings[sTypeFic];
				string sTypePeriode = radioButtonPeriode.Checked ? "Periode" : "Mois";
				string sTypeImport = radioButtonRemplace.Checked ? "ImportRemplace" : radioButtonAjoutTous.Checked ? "ImportAjoutTous" : "ImportAjout";

				// dossier de travail et rapport réinitialisés à chaque import
				string sWks = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["wks"];
				_oFct.ReinitDir(sWks);
				// The report folder is the log path up to its last backslash, so the 'login'
				// setting must contain one or Substring throws.
				_oFct.ReinitDir(_NomLog.Substring(0, _NomLog.LastIndexOf("\\")));
				string sFicPeriode = sWks + "\\" + sExtension + ".per";
				string sFicValide = sWks + "\\import_" + sExtension + ".txt";
				_oMet.Cartouche(_NomLog, _NomProduit, _Finess, _Periode, _Annee);

				// The bar counts four steps; when no line passes the format check, stages 3 and 4
				// are skipped and only three Perf calls are made before it closes.
				oProgression = new Progression(4);
				oProgression.Show();

				//1 - FINESS, type de fichier et période des lignes
				oProgression.SetStatusText("Contrôle de la période");
				int iNbLu, iNbOKPeriode, iNbKOPeriode;
				// Matching lines are written to sFicPeriode for the next stage; iNbLu, from this
				// stage, is the read count shown in the final message.
				_oMet.CompPeriodeParamVsFic(_PathApplication, txtFichier.Text, sFicPeriode, _NomLog, _NomProduit, false, sTypeFic, false,
					out iNbLu, out iNbOKPeriode, out iNbKOPeriode, _Finess, _Periode, _Annee, sTypePeriode);
				oProgression.Perf();

				//2 - format des lignes
				oProgression.SetStatusText("Contrôle du format");
				int iNbLuFormat, iNbOK, iNbKOFormat;
				// Reads the period-checked file, not the user's file, and writes accepted lines to
				// sFicValide; the rejections go to a .val report that is copied into the main
				// report and then deleted.
				_oFmt.ControlValidFic(_PathApplication, sFicPeriode, _NomLog + ".val", sFicValide, sFormat, out iNbLuFormat, out iNbOK, out iNbKOFormat);
				_oFct.CopieFicInFic(_NomLog + ".val", _NomLog, true);
				_oFct.DeleteFile(_NomLog + ".val");
				oProgression.Perf();

				// With no valid line nothing is loaded, and in replace mode the existing period
				// data is left untouched too.
				if (iNbOK > 0)
				{
					//3 - chargement dans la table de travail
					oProgression.SetStatusText("Chargement du fichier");
					_oTrtBD.ImportFicBDD(_PathApplication, new string[] { "tmp" + sExtension }, new string[] { sFicValide }, new string[] { sFormat }, new string[] { "champ" }, null);
					oProgression.Perf();

					//4 - regroupement dans la table du type, par lettre-clé (la dernière des clés du type)
					oProgression.SetStatusText("Regroupement des enregistrements");
					DataTable dtFormat = _oFmt.ReadXmlToDatatable(sFormat, "champ");
					// iLim starts at 3 and is raised to the largest value RechIndexTable returns
					// for any key of the 'cles' column split on ';'; for keys A;B giving 2 and 5
					// it becomes 5, and is passed to GroupTable.
					int iLim = 3;
					foreach (string sCle in dr["cles"].ToString().Split(';'))
						iLim = Math.Max(iLim, _oTrtBD.RechIndexTable(dtFormat, 1, sCle));
					// Deletion runs before grouping, so it only removes rows that were in the
					// table before this import.
					if (sTypeImport == "ImportRemplace")
						SupprimerPeriode(sExtension, sTypePeriode);
					_oMet.GroupTable(_PathApplication, "tmp" + sExtension, sExtension, "champ", sFormat, _NomLog, 1, 0, 0, iLim,
						_Finess, _Periode, _Annee, sTypeImport, sTypePeriode);
				}
				oProgression.Perf();
				oProgression.Close();

				// The refused count adds the rejections of the period and format stages.
				MessageBox.Show("Import du fichier '" + sExtension + "' terminé : " + System.Environment.NewLine +
					iNbLu + " enregistrement(s) lu(s), " + iNbOK + " importé(s), " + (iNbKOPeriode + iNbKOFormat) + " refusé(s)." + System.Environment.NewLine +
					"Le détail figure dans le rapport " + _NomLog, "Import des fichiers", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				if (oProgression != null)
					oProgression.Close();
				MessageBox.Show(ex.GetBaseException().GetType() + " : " + ex.GetBaseException().Message, "Import annulé");
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Remplacement : suppression des enregistrements de la période (du mois, ou de l'année
		/// jusqu'au mois pour un import cumulé)
		/// </summary>
		private void SupprimerPeriode(string sTable, string sTypePeriode)
		{
			string sConnexion = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["bd"];
			// The whole table is loaded and filtered row by row here rather than in the SQL, and
			// each match is deleted by its NOBS.
			DataTable dt = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sConnexion).doREQ_SEL_DT("SELECT * FROM " + sTable, sTable);
			foreach (DataRow r in dt.Rows)
			{
				// Ordinal order matches period order only for codes of equal width: with current
				// period '03', cumulative mode deletes '01', '02' and '03' while monthly mode
				// deletes only '03'; '10' would sort before '9'.
				int iComp = string.CompareOrdinal(r["PERIODE"].ToString(), _Periode);
				if (r["FINESS"].ToString() == _Finess && r["ANNEE"].ToString() == _Annee && (iComp == 0 || (iComp < 0 && sTypePeriode == "Periode")))
					_oTrtBD.DeleteEnrInBDD(sConnexion, sTable, "NOBS", r["NOBS"].ToString());
			}
		}
	}
}
