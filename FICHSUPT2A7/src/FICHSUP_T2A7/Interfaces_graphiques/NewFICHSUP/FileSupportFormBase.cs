/*
 * Gives derived dialogs a shared title band, a Valider button whose click handler each subclass
 * wires itself, and an Annuler button that closes the form. Derived forms reposition and relabel
 * these public controls in their own InitializeComponent.
 */
using System;
using System.Windows.Forms;

namespace FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP
{
	/// <summary>
	/// Fenêtre de base des écrans de paramétrage, d'import et d'export : titre, boutons Valider et
	/// Annuler (qui ferme la fenêtre), bulles d'aide communes
	/// </summary>
	public class FileSupportFormBase : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label quateviaLabelTitre;
		public System.Windows.Forms.Button quateviaButtonValider;
		public System.Windows.Forms.Button quateviaButtonAnnuler;
		/// <summary>
		/// Static, so one ToolTip instance is shared by every form of this family.
		/// </summary>
		public static System.Windows.Forms.ToolTip toolTip1 = new System.Windows.Forms.ToolTip();

		public FileSupportFormBase()
		{
			InitializeComponent();
		}

		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			this.quateviaLabelTitre = new System.Windows.Forms.Label();
			this.quateviaButtonValider = new System.Windows.Forms.Button();
			this.quateviaButtonAnnuler = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// quateviaLabelTitre
			// 
			this.quateviaLabelTitre.BackColor = System.Drawing.Color.LightSteelBlue;
			this.quateviaLabelTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.quateviaLabelTitre.Location = new System.Drawing.Point(0, 0);
			this.quateviaLabelTitre.Name = "quateviaLabelTitre";
			this.quateviaLabelTitre.Size = new System.Drawing.Size(440, 24);
			this.quateviaLabelTitre.TabIndex = 0;
			this.quateviaLabelTitre.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// quateviaButtonValider
			// 
			this.quateviaButtonValider.Name = "quateviaButtonValider";
			this.quateviaButtonValider.Size = new System.Drawing.Size(96, 23);
			this.quateviaButtonValider.TabIndex = 1;
			this.quateviaButtonValider.Text = "Valider";
			// 
			// quateviaButtonAnnuler
			// 
			this.quateviaButtonAnnuler.Name = "quateviaButtonAnnuler";
			this.quateviaButtonAnnuler.Size = new System.Drawing.Size(96, 23);
			this.quateviaButtonAnnuler.TabIndex = 2;
			this.quateviaButtonAnnuler.Text = "Annuler";
			this.quateviaButtonAnnuler.Click += new System.EventHandler(this.quateviaButtonAnnuler_Click);
			// 
			// FileSupportFormBase
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Lavender;
			this.Controls.Add(this.quateviaLabelTitre);
			this.Controls.Add(this.quateviaButtonValider);
			this.Controls.Add(this.quateviaButtonAnnuler);
			this.Name = "FileSupportFormBase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion

		private void quateviaButtonAnnuler_Click(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
