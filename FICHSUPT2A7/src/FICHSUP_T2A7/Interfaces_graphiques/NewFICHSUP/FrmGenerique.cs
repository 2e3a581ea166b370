/*
 * Adds two period combo boxes to the shared list form, cmbPeriode in panel2 and
 * quateviaCBPeriodeVisu in panel1. The constructor builds the controls, sets the period tooltip,
 * then calls ChargerPeriode. ChargerPeriode fills both combos from ref rows of type 'P' and
 * selects the stored Periode parameter. Afterwards the tooltip follows cmbPeriode's text, and the
 * period chosen in the viewing combo is copied to _PERIODEVISU.
 */
namespace FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data.SqlClient;

    using QUATEVIA.API.PP.UTILS.DESIGN;
    using QUATEVIA.API.PP.UTILS;
	
	/// <summary>
	/// Description résumée de FrmGenerique.
	/// </summary>
	public class FrmGenerique : QUATEVIADesign.QUATEVIAForm2 
	{
		public struct  Item
		{
			 public string Text;
			 public string Value;
			
		}

		public QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbPeriode;
		public System.Windows.Forms.Label labelPeriode;
        public QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox quateviaCBPeriodeVisu;
        public System.Windows.Forms.Label labelPeriodeVisu;


        /// <summary>
        /// Period code chosen in quateviaCBPeriodeVisu; it stays null until that combo raises
        /// SelectedIndexChanged.
        /// </summary>
        public string _PERIODEVISU;

		/// <summary>
		/// Variable requise par le concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		
		
		//*  Constructeur de la form *
		public FrmGenerique()
		{
			// Errors from building the controls or loading the periods propagate unchanged to the
			// caller.
			try
			{
				//*** génération du code du controleur
				InitializeComponent();
				
				//*** info-bulle et chargement des périodes
				infobulle();
				ChargerPeriode();
			}
			catch
			{
				throw;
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
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmGenerique));
            this.labelPeriode = new System.Windows.Forms.Label();
            this.cmbPeriode = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
            this.quateviaCBPeriodeVisu = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
            this.labelPeriodeVisu = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dsQUATEVIA)).BeginInit();
            this.panelDataGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridEx)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolBar1
            // 
            this._toolBar1.Location = new System.Drawing.Point(0, 0);
            this._toolBar1.Name = "_toolBar1";
            this._toolBar1.Size = new System.Drawing.Size(176, 42);
            // 
            // quateviaLabTitre
            // 
            this.quateviaLabTitre.Name = "quateviaLabTitre";
            // 
            // panelDataGrid
            // 
            this.panelDataGrid.Name = "panelDataGrid";
            // 
            // dataGridEx
            // 
            this.dataGridEx.Name = "dataGridEx";
            this.dataGridEx.ReadOnly = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.quateviaCBPeriodeVisu);
            this.panel1.Controls.Add(this.labelPeriodeVisu);
            this.panel1.Name = "panel1";
            this.panel1.Controls.SetChildIndex(this.quateviaLabelNbResultats, 0);
            this.panel1.Controls.SetChildIndex(this.quateviaButtonRechercher, 0);
            this.panel1.Controls.SetChildIndex(this.textBoxRecherche, 0);
            this.panel1.Controls.SetChildIndex(this.quateviaComboBoxFiltre, 0);
            this.panel1.Controls.SetChildIndex(this.labelPeriodeVisu, 0);
            this.panel1.Controls.SetChildIndex(this.quateviaCBPeriodeVisu, 0);
            // 
            // quateviaComboBoxFiltre
            // 
            this.quateviaComboBoxFiltre.Location = new System.Drawing.Point(192, 1);
            this.quateviaComboBoxFiltre.Name = "quateviaComboBoxFiltre";
            this.quateviaComboBoxFiltre.Size = new System.Drawing.Size(160, 22);
            this.quateviaComboBoxFiltre.TabStop = false;
            // 
            // textBoxRecherche
            // 
            this.textBoxRecherche.Name = "textBoxRecherche";
            this.textBoxRecherche.TabStop = false;
            // 
            // quateviaButtonRechercher
            // 
            this.quateviaButtonRechercher.Name = "quateviaButtonRechercher";
            this.quateviaButtonRechercher.TabStop = false;
            // 
            // quateviaLabelNbResultats
            // 
            this.quateviaLabelNbResultats.Name = "quateviaLabelNbResultats";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelPeriode);
            this.panel2.Controls.Add(this.cmbPeriode);
            this.panel2.Name = "panel2";
            this.panel2.Controls.SetChildIndex(this.QUATEVIAComboBox, 0);
            this.panel2.Controls.SetChildIndex(this.label2, 0);
            this.panel2.Controls.SetChildIndex(this.label1, 0);
            this.panel2.Controls.SetChildIndex(this.QUATEVIATextbox, 0);
            this.panel2.Controls.SetChildIndex(this.quateviaButtonAnnuler, 0);
            this.panel2.Controls.SetChildIndex(this.quateviaButtonValider, 0);
            this.panel2.Controls.SetChildIndex(this.cmbPeriode, 0);
            this.panel2.Controls.SetChildIndex(this.labelPeriode, 0);
            // 
            // label1
            // 
            this.label1.Name = "label1";
            // 
            // QUATEVIATextbox
            // 
            this.QUATEVIATextbox.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.QUATEVIATextbox.Name = "QUATEVIATextbox";
            this.QUATEVIATextbox.Size = new System.Drawing.Size(176, 20);
            // 
            // label2
            // 
            this.label2.Name = "label2";
            // 
            // QUATEVIAComboBox
            // 
            this.QUATEVIAComboBox.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.QUATEVIAComboBox.Name = "QUATEVIAComboBox";
            // 
            // quateviaButtonValider
            // 
            this.quateviaButtonValider.Name = "quateviaButtonValider";
            // 
            // quateviaButtonAnnuler
            // 
            this.quateviaButtonAnnuler.Name = "quateviaButtonAnnuler";
            // 
            // imageListModif
            // 
            this.imageListModif.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListModif.ImageStream")));
            // 
            // imageListSupp
            // 
            this.imageListSupp.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSupp.ImageStream")));
            // 
            // labelPeriode
            // 
            this.labelPeriode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelPeriode.Location = new System.Drawing.Point(410, 108);
            this.labelPeriode.Name = "labelPeriode";
            this.labelPeriode.Size = new System.Drawing.Size(46, 16);
            this.labelPeriode.TabIndex = 93;
            this.labelPeriode.Text = "Période";
            this.labelPeriode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbPeriode
            // 
            this.cmbPeriode.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmbPeriode.Location = new System.Drawing.Point(464, 104);
            this.cmbPeriode.Name = "cmbPeriode";
            this.cmbPeriode.Size = new System.Drawing.Size(120, 22);
            this.cmbPeriode.TabIndex = 94;
            this.cmbPeriode.TabStop = false;
            this.cmbPeriode.SelectedIndexChanged += new System.EventHandler(this.cmbPeriode_SelectedIndexChanged);
            this.cmbPeriode.MouseHover += new System.EventHandler(this.cmbPeriode_MouseHover);
            // 
            // quateviaCBPeriodeVisu
            // 
            this.quateviaCBPeriodeVisu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.quateviaCBPeriodeVisu.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.quateviaCBPeriodeVisu.Location = new System.Drawing.Point(64, 0);
            this.quateviaCBPeriodeVisu.Name = "quateviaCBPeriodeVisu";
            this.quateviaCBPeriodeVisu.Size = new System.Drawing.Size(120, 22);
            this.quateviaCBPeriodeVisu.TabIndex = 96;
            this.quateviaCBPeriodeVisu.TabStop = false;
            this.quateviaCBPeriodeVisu.Text = "quateviaComboBox1";
            this.quateviaCBPeriodeVisu.SelectedIndexChanged += new System.EventHandler(this.quateviaCBPeriodeVisu_SelectedIndexChanged);
            // 
            // labelPeriodeVisu
            // 
            this.labelPeriodeVisu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelPeriodeVisu.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelPeriodeVisu.Location = new System.Drawing.Point(8, 0);
            this.labelPeriodeVisu.Name = "labelPeriodeVisu";
            this.labelPeriodeVisu.Size = new System.Drawing.Size(48, 16);
            this.labelPeriodeVisu.TabIndex = 97;
            this.labelPeriodeVisu.Text = "Période";
            this.labelPeriodeVisu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FrmGenerique
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(672, 461);
            this.Name = "FrmGenerique";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            ((System.ComponentModel.ISupportInitialize)(this.dsQUATEVIA)).EndInit();
            this.panelDataGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridEx)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#region ChargerPeriode
		public void ChargerPeriode()
		{
			try
			{
                FICHSUP_T2A7.Classe.Util oUtil = new FICHSUP_T2A7.Classe.Util();
                FICHSUP.BDD.DatabaseProcessor oTrt = new FICHSUP.BDD.DatabaseProcessor();

                // Both combos run the same query, using CODE as the value and LIBELLE as the text,
                // and both start on the Periode parameter.
                this.cmbPeriode =  (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)oUtil.LoadRefBDFichSup( cmbPeriode, "Select CODE,LIBELLE from ref where TYPE='P'","CODE","LIBELLE" );

                string Periode = oTrt.RechBDDParamByNom("Periode");
                this.cmbPeriode.SelectedValue = Periode;


                this.quateviaCBPeriodeVisu = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)oUtil.LoadRefBDFichSup(quateviaCBPeriodeVisu, "Select CODE,LIBELLE from ref where TYPE='P'", "CODE", "LIBELLE");
                this.quateviaCBPeriodeVisu.SelectedValue = Periode;
				
            }
			catch
			{
				throw;
			}
		}


        #endregion
        #region infobulle

        private void infobulle()
        {
            // toolTip1 is reached through the class name, so it is one static tooltip shared by
            // all instances.
            FrmGenerique.toolTip1.SetToolTip(cmbPeriode, cmbPeriode.Text);
        }
        #endregion
        #region infobulle periode
        private void cmbPeriode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshed on selection change and on hover, so the tooltip always shows the period
            // currently displayed.
            FrmGenerique.toolTip1.SetToolTip(cmbPeriode,cmbPeriode.Text);
        }
        private void cmbPeriode_MouseHover(object sender, System.EventArgs e)
        {
             FrmGenerique.toolTip1.SetToolTip(cmbPeriode,cmbPeriode.Text);
        }
        #endregion

        private void quateviaCBPeriodeVisu_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedValue is null while nothing is selected, which gives an empty period.
            this._PERIODEVISU = Convert.ToString(quateviaCBPeriodeVisu.SelectedValue);
        }

    }
}
