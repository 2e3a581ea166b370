/*
 * Fills the period drop-down from the ref rows of TYPE 'P', keyed on CODE with LIBELLE shown, and
 * shows the same table read-only in the grid below it.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace FICHSUP_T2A7
{
	/// <summary>
	/// Fenêtre de mise au point (menu caché Ctrl+Maj+O) : chargement de la liste des périodes
	/// dans une liste déroulante, et la table obtenue
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox cmbPeriode;
		private System.Windows.Forms.DataGrid dataGrid1;

		public Form1()
		{
			InitializeComponent();
			// The loader fills cmbPeriode itself, and its return value is bound to the grid; the
			// cast throws if that value is neither a DataTable nor null.
			DataTable dt = (DataTable)new FICHSUP_T2A7.Classe.Util().LoadRefBDFichSupTest(cmbPeriode, "Select CODE,LIBELLE from ref where TYPE='P'", "CODE", "LIBELLE");
			dataGrid1.DataSource = dt;
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			this.cmbPeriode = new QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// cmbPeriode
			// 
			this.cmbPeriode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPeriode.Location = new System.Drawing.Point(8, 8);
			this.cmbPeriode.Name = "cmbPeriode";
			this.cmbPeriode.Size = new System.Drawing.Size(208, 21);
			this.cmbPeriode.TabIndex = 0;
			// 
			// dataGrid1
			// 
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Location = new System.Drawing.Point(8, 40);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.Size = new System.Drawing.Size(376, 256);
			this.dataGrid1.TabIndex = 1;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 304);
			this.Controls.Add(this.cmbPeriode);
			this.Controls.Add(this.dataGrid1);
			this.Name = "Form1";
			this.Text = "Form1";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
