/*
 * Shows a checked list of files that Util fills for the category set by bSTC (false here). Two
 * underlined labels check or uncheck every entry. On validation, the checked entries are cut down
 * to their names and handed back to Util with the same flag to be saved, and then the form closes.
 * Because one flag drives both the loading and the saving, the list that is saved belongs to the
 * category that was loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUATEVIADesign;
using FICHSUP_T2A7.metier;
using FICHSUP_T2A7.Classe;

namespace FICHSUP_T2A7.Interfaces_graphiques.NewFICHSUP
{
	/// <summary>
	/// Description résumée de FrmListFichNonSTD.
	/// </summary>
	public class FrmListFichNonSTD : FileSupportFormBase
	{
		private System.Windows.Forms.CheckedListBox chklstFic;
		/// <summary>
		/// Category flag passed unchanged to both ChargementLstFic and SauvListFicCfg; false
		/// selects the non-STD list.
		/// </summary>
		private bool bSTC = false;
        /// <summary>
        /// Created in the constructor after InitializeComponent; the Load and Valider handlers both
        /// call it.
        /// </summary>
        private Util _U;
        private System.Windows.Forms.Label labSelect;
        private System.Windows.Forms.Label labDeselect;
        private System.ComponentModel.IContainer components = null;

		public FrmListFichNonSTD() {
			InitializeComponent();
            _U = new Util();
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur Windows Form
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            this.chklstFic = new System.Windows.Forms.CheckedListBox();
            this.labSelect = new System.Windows.Forms.Label();
            this.labDeselect = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // quateviaButtonValider
            // 
            this.quateviaButtonValider.Location = new System.Drawing.Point(96, 304);
            this.quateviaButtonValider.Name = "quateviaButtonValider";
            this.quateviaButtonValider.Click += new System.EventHandler(this.quateviaButtonValider_Click);
            // 
            // quateviaButtonAnnuler
            // 
            this.quateviaButtonAnnuler.Location = new System.Drawing.Point(200, 304);
            this.quateviaButtonAnnuler.Name = "quateviaButtonAnnuler";
            // 
            // quateviaLabelTitre
            // 
            this.quateviaLabelTitre.Name = "quateviaLabelTitre";
            this.quateviaLabelTitre.Size = new System.Drawing.Size(440, 24);
            // 
            // chklstFic
            // 
            this.chklstFic.CheckOnClick = true;
            this.chklstFic.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chklstFic.Location = new System.Drawing.Point(5, 24);
            this.chklstFic.Name = "chklstFic";
            this.chklstFic.Size = new System.Drawing.Size(416, 244);
            this.chklstFic.TabIndex = 73;
            // 
            // labSelect
            // 
            this.labSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labSelect.ForeColor = System.Drawing.Color.Blue;
            this.labSelect.Location = new System.Drawing.Point(3, 278);
            this.labSelect.Name = "labSelect";
            this.labSelect.Size = new System.Drawing.Size(100, 16);
            this.labSelect.TabIndex = 74;
            this.labSelect.Text = "Sélectioner tout";
            this.labSelect.Click += new System.EventHandler(this.labSelect_Click);
            // 
            // labDeselect
            // 
            this.labDeselect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labDeselect.ForeColor = System.Drawing.Color.Blue;
            this.labDeselect.Location = new System.Drawing.Point(116, 278);
            this.labDeselect.Name = "labDeselect";
            this.labDeselect.Size = new System.Drawing.Size(100, 16);
            this.labDeselect.TabIndex = 74;
            this.labDeselect.Text = "désélectioner tous";
            this.labDeselect.Click += new System.EventHandler(this.labDeselect_Click);
            // 
            // FrmListFichNonSTD
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(440, 341);
            this.Controls.Add(this.labSelect);
            this.Controls.Add(this.chklstFic);
            this.Controls.Add(this.labDeselect);
            this.MaximumSize = new System.Drawing.Size(448, 368);
            this.MinimumSize = new System.Drawing.Size(448, 368);
            this.Name = "FrmListFichNonSTD";
            this.Load += new System.EventHandler(this.FrmListFichNonSTD_Load);
            this.Controls.SetChildIndex(this.labDeselect, 0);
            this.Controls.SetChildIndex(this.quateviaButtonAnnuler, 0);
            this.Controls.SetChildIndex(this.quateviaButtonValider, 0);
            this.Controls.SetChildIndex(this.quateviaLabelTitre, 0);
            this.Controls.SetChildIndex(this.chklstFic, 0);
            this.Controls.SetChildIndex(this.labSelect, 0);
            this.ResumeLayout(false);

		}
		#endregion

		#region "Chargement du formulaire"

		/// <summary>
		/// chklstFic is passed by ref, so Util may fill this control or replace the reference.
		/// </summary>
		private void FrmListFichNonSTD_Load(object sender, System.EventArgs e)
		{
            // ==============================================================
            // Chargement des fichiers en fonction de leur type (STD ou non)
            // ==============================================================
            _U.ChargementLstFic(ref chklstFic, bSTC);
		}

		#endregion

		#region "Validation"

		private void quateviaButtonValider_Click(object sender, System.EventArgs e)
		{
			try{
                CMetier cMetier = new CMetier();

				//===================================
				//parcours de la liste des fichiers
				//=================================
				string strLib;
				// Sized from the checked count, so with nothing checked an empty array is passed
				// to SauvListFicCfg.
				string[] nomFichierGenere = new string[chklstFic.CheckedItems.Count];
				for (int i = 0; i < chklstFic.CheckedItems.Count; i++)
				{
					strLib = chklstFic.CheckedItems[i].ToString();
					// Example: "ABC - libellé" gives IndexOf 3 and so "ABC". An entry without " -"
					// gives -1, Substring throws, the catch rethrows and Close is never reached.
					strLib = strLib.Substring(0, strLib.IndexOf(" -"));
					nomFichierGenere[i] = strLib;
				}

                // =======================================================
                // sauvegarde des fichiers selectionnés dans les postes
                // =======================================================                
                _U.SauvListFicCfg(nomFichierGenere, bSTC);

				//fermeture de la fenêtre
				this.Close();

			}catch{
				throw;
			}
		}

		#endregion

        #region "Sélectionner tout"

        private void labSelect_Click(object sender, EventArgs e)
        {
            // ========================
            // Selection de totues les checkboxs
            // ========================
            for (int i = 0; i < chklstFic.Items.Count; i++)
                chklstFic.SetItemChecked(i, true);            
        }

        #endregion

        #region "Désélectioner tout"

        private void labDeselect_Click(object sender, EventArgs e)
        {
            // ========================
            // Deselection de totues les checkboxs
            // ========================
            for (int i = 0; i < chklstFic.Items.Count; i++)
                chklstFic.SetItemChecked(i, false);
        }

        #endregion

    }
}
