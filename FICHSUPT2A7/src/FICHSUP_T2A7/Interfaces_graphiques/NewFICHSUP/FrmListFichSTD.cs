/*
 * Works like the non-STD list form, but with bSTC set to true. On Load, Util fills the checked
 * list for that category, and the two underlined labels check or uncheck every entry. Valider
 * collects the checked entries and cuts each one before its " -" separator. It then passes the
 * resulting names, with the same flag, to Util for saving and closes the form. Any exception
 * during validation is rethrown and the form stays open.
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
    /// Description résumée de FrmListFichSTD.
    /// </summary>
    public class FrmListFichSTD : FileSupportFormBase
    {
        private System.Windows.Forms.CheckedListBox chklstFic;
        /// <summary>
        /// True here, and passed to both ChargementLstFic and SauvListFicCfg so that loading and
        /// saving address the same category; changing it changes both.
        /// </summary>
        private bool bSTC = true;
        private System.Windows.Forms.Label labSelect;
        private System.Windows.Forms.Label labDeselect;
        /// <summary>
        /// Assigned in the constructor; the Load and Valider handlers call it, so it must exist
        /// before the form is shown.
        /// </summary>
        private Util _U;
        private System.ComponentModel.IContainer components = null;
        
        public FrmListFichSTD() {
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
        #region CODE GENERE PAR LE CONCEPTEUR

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmListFichSTD));
            this.chklstFic = new System.Windows.Forms.CheckedListBox();
            this.labSelect = new System.Windows.Forms.Label();
            this.labDeselect = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // quateviaButtonValider
            // 
            this.quateviaButtonValider.Location = new System.Drawing.Point(120, 312);
            this.quateviaButtonValider.Name = "quateviaButtonValider";
            this.quateviaButtonValider.Click += new System.EventHandler(this.quateviaButtonValider_Click);
            // 
            // quateviaButtonAnnuler
            // 
            this.quateviaButtonAnnuler.Location = new System.Drawing.Point(224, 312);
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
            this.chklstFic.Location = new System.Drawing.Point(8, 24);
            this.chklstFic.Name = "chklstFic";
            this.chklstFic.Size = new System.Drawing.Size(424, 259);
            this.chklstFic.TabIndex = 73;
            // 
            // labSelect
            // 
            this.labSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labSelect.ForeColor = System.Drawing.Color.Blue;
            this.labSelect.Location = new System.Drawing.Point(8, 288);
            this.labSelect.Name = "labSelect";
            this.labSelect.Size = new System.Drawing.Size(100, 16);
            this.labSelect.TabIndex = 76;
            this.labSelect.Text = "Sélectioner tout";
            this.labSelect.Click += new System.EventHandler(this.labSelect_Click);
            // 
            // labDeselect
            // 
            this.labDeselect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labDeselect.ForeColor = System.Drawing.Color.Blue;
            this.labDeselect.Location = new System.Drawing.Point(120, 288);
            this.labDeselect.Name = "labDeselect";
            this.labDeselect.Size = new System.Drawing.Size(100, 16);
            this.labDeselect.TabIndex = 75;
            this.labDeselect.Text = "désélectioner tous";
            this.labDeselect.Click += new System.EventHandler(this.labDeselect_Click);
            // 
            // FrmListFichSTD
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(440, 341);
            this.Controls.Add(this.labSelect);
            this.Controls.Add(this.labDeselect);
            this.Controls.Add(this.chklstFic);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(448, 368);
            this.MinimumSize = new System.Drawing.Size(448, 368);
            this.Name = "FrmListFichSTD";
            this.Load += new System.EventHandler(this.FrmListFichSTD_Load);
            this.Controls.SetChildIndex(this.quateviaLabelTitre, 0);
            this.Controls.SetChildIndex(this.quateviaButtonValider, 0);
            this.Controls.SetChildIndex(this.quateviaButtonAnnuler, 0);
            this.Controls.SetChildIndex(this.chklstFic, 0);
            this.Controls.SetChildIndex(this.labDeselect, 0);
            this.Controls.SetChildIndex(this.labSelect, 0);
            this.ResumeLayout(false);

        }
		#endregion
        #region "Event Handlers"

        
        private void quateviaButtonValider_Click(object sender, System.EventArgs e)
        {
            try
            {
                //==================================
                //Déclaration variables
                //=========================
                string strLib;
                // One slot per checked entry; with none checked, SauvListFicCfg receives an empty
                // array.
                string[] nomFichierGenere = new string[chklstFic.CheckedItems.Count];

                //=======================================
                //Parcours de la liste des fichiers
                //=======================================
                for (int i = 0; i < chklstFic.CheckedItems.Count; i++)
                {
                    strLib = chklstFic.CheckedItems[i].ToString();
                    // Keeps the text before the first " -": "XYZ - label" gives IndexOf 3 and so
                    // "XYZ". With no separator IndexOf is -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    strLib = strLib.Substring(0, strLib.IndexOf(" -"));
                    nomFichierGenere[i] = strLib;
                }

                // =======================================================
                // sauvegarde des fichiers selectionnés dans les postes
                // =======================================================
                _U.SauvListFicCfg(nomFichierGenere, bSTC);

                //fermeture de la fenêtre
                this.Close();

            }
            catch
            {
                // Rethrows with the original stack trace; Close is skipped, so the form stays
                // open.
                throw;
            }
        }

        #endregion

        #region "Chargement du formulaire"

        /// <summary>
        /// Runs when the form is loaded, before any selection is made; chklstFic is passed by ref
        /// so Util may fill or replace it.
        /// </summary>
        private void FrmListFichSTD_Load(object sender, System.EventArgs e)
        {
            // ==============================================================
            // Chargement des fichiers en fonction de leur type (STD ou non)
            // ==============================================================
            _U.ChargementLstFic(ref chklstFic, bSTC);
        }

        #endregion

        #region "Sélectionner tout"

        /// <summary>
        /// CheckOnClick already lets single clicks toggle one entry; this label checks all entries
        /// whatever their current state.
        /// </summary>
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
