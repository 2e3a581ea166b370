/*
 * Displays processing progress in a small borderless dialog: a progress bar whose range is set by
 * the constructor and a status bar for text. Callers advance the bar with Perf and change the text
 * with SetStatusText, usually between units of work.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using FICHSUP_T2A7.metier;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SqlTypes;
namespace FICHSUP_T2A7.Interface_graphique
{
	/// <summary>
	/// Description résumée de Progression.
	/// </summary>
	public class Progression : System.Windows.Forms.Form
	{
		#region Attributs

		private System.Windows.Forms.ProgressBar pBar;
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructeurs

		public Progression(System.Int32 nbBar)
		{
			//
			// Requis pour Windows Form Designer
			//
			InitializeComponent();
			pBar.Visible = true;
			pBar.Minimum = 0;
			// The bar fills after nbBar steps; for example, with nbBar = 4 each step adds a
			// quarter.
			pBar.Maximum = nbBar;
			pBar.Value = 0;
			// A step of 1 means each Perf call counts one unit of work.
			pBar.Step = 1;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		#endregion

		#region Codes générés par le Concepteur Windows Form 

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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Progression));
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.sbTrt = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// pBar
			// 
			this.pBar.Location = new System.Drawing.Point(8, 8);
			this.pBar.Name = "pBar";
			this.pBar.Size = new System.Drawing.Size(240, 24);
			this.pBar.TabIndex = 0;
			// 
			// sbTrt
			// 
			this.sbTrt.Location = new System.Drawing.Point(0, 38);
			this.sbTrt.Name = "sbTrt";
			this.sbTrt.Size = new System.Drawing.Size(258, 16);
			this.sbTrt.TabIndex = 1;
			// 
			// Progression
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSkyBlue;
			this.ClientSize = new System.Drawing.Size(258, 54);
			this.ControlBox = false;
			this.Controls.Add(this.sbTrt);
			this.Controls.Add(this.pBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Progression";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Méthodes privées

		#endregion

		#region Evénements

		#endregion

		#region Méthodes publiques
		/// <summary>
		/// Incrémente de 1  la Progress Bar
		/// </summary>
		public void Perf()
		{
			// PerformStep adds Step to Value and does not go past Maximum, so extra calls leave
			// the bar full.
			pBar.PerformStep();
		}

		public void SetStatusText(System.String sAff)
		{
			sbTrt.Text = sAff;
		}

		#endregion

		#region Attributs



		/// <summary>
		/// Created in InitializeComponent and written only through SetStatusText.
		/// </summary>
		private System.Windows.Forms.StatusBar sbTrt;



		#endregion
	}
}
