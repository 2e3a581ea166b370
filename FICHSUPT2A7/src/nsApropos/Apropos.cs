/*
 * About box: lays out the controls, then shows the product name, the version that CMetier.InfoCfg
 * returns for the configuration file, and the application folder; OK, also pressed by Enter, ends
 * a modal display with DialogResult.OK.
 */
using System;
using System.Windows.Forms;

namespace nsApropos
{
	/// <summary>
	/// A propos : nom du produit, version (celle du fichier de configuration) et dossier de l'application
	/// </summary>
	public class Apropos : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduit;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblDossier;
		private System.Windows.Forms.Button btnOK;

		public Apropos(string sPathApp)
		{
			InitializeComponent();
			string sVersion, sSignature;
			// The "cfg" setting is appended to sPathApp with no separator added, so one of the two
			// must carry it.
			new FICHSUP_T2A7.metier.CMetier().InfoCfg(sPathApp, out sVersion, out sSignature, sPathApp + System.Configuration.ConfigurationSettings.AppSettings["cfg"]);
			lblProduit.Text = Application.ProductName;
			lblVersion.Text = "Version " + sVersion;
			lblDossier.Text = "Dossier de l'application : " + sPathApp;
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Apropos));
			this.lblProduit = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblDossier = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProduit
			// 
			this.lblProduit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblProduit.Location = new System.Drawing.Point(16, 16);
			this.lblProduit.Name = "lblProduit";
			this.lblProduit.Size = new System.Drawing.Size(368, 24);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 48);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(368, 20);
			// 
			// lblDossier
			// 
			this.lblDossier.Location = new System.Drawing.Point(16, 72);
			this.lblDossier.Name = "lblDossier";
			this.lblDossier.Size = new System.Drawing.Size(368, 40);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(152, 120);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			// 
			// Apropos
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Lavender;
			this.ClientSize = new System.Drawing.Size(400, 156);
			this.Controls.Add(this.lblProduit);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblDossier);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Apropos";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "A propos";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
