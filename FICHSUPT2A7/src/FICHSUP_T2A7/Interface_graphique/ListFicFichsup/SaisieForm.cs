/*
 * A modal dialog for entering, changing or deleting one record whose only editable value is a
 * total count. The constructor takes the table name and file type from a list row, loads a field
 * format from an XML file named in the configuration, and reads the FINESS, period and year
 * parameters. In update and delete modes it also fills the text box from the stored record. On OK,
 * the handler validates the input, checks uniqueness, then inserts, updates or deletes through
 * DatabaseProcessor. It sets DialogResult.OK only when that step completes; otherwise it shows the
 * error and stays open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QUATEVIA.API.PP.UTILS.BD;
using System.Configuration;
using FICHSUP;
using FICHSUP.Format;
using FICHSUP.BDD;
using FICHSUP.metier;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
    /// <summary>
    /// Summary description for SaisieForm.
    /// </summary>
    public class SaisieForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAnnuler;
        private System.Windows.Forms.TextBox txtNbTot;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        //Membres de la classe
        private string _LibelleFic;
        /// <summary>
        /// Type code used as the configuration key for the XML format file and written as the
        /// second field of each record.
        /// </summary>
        private string _TypeFic;
        /// <summary>
        /// Table name taken from the list row; it is used both as the SQL table and in the "Ref"
        /// and "T" configuration keys.
        /// </summary>
        private string _NomFic;
        private ISaisie.eRetourTrt _TypeTrt;
        /// <summary>
        /// Key value of the record being edited or deleted; together with _LigCur == -1, an empty
        /// value means a new record.
        /// </summary>
        private string _NumEnr;
        private int _LigCur;
        private string _PathApp;
        //Les membres propres à SaisieForm
        private FICHSUP.metier.CFonctions oFct = new CFonctions();
        private DatabaseProcessor oTrt;
        private FICHSUP_T2A7.metier.CMetier oMet;
        private FormatHandler oFmt;
        private System.Data.DataTable _dtFormat;
        private string _Finess;
        private string _Periode;
        private string _Annee;
        /// <summary>
        /// Key column compared with _NumEnr in the SELECT, UPDATE and DELETE statements.
        /// </summary>
        private string _NomKey;

        /// <summary>
        /// The row supplies the label, table name and type at indexes 0, 1 and 3. Database and
        /// format access happen here, so a missing configuration key or format file makes
        /// construction fail before the form is shown.
        /// </summary>
        public SaisieForm(string sPathApp, DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt)
        {
            InitializeComponent();
            oMet = new FICHSUP_T2A7.metier.CMetier();
            oTrt = new DatabaseProcessor();
            oFmt = new FormatHandler();
            iFiltLib = 0;
            iFiltExt = 1;
            iFiltTyp = 3;
            _LibelleFic = dr.ItemArray[iFiltLib].ToString();
            _NomFic = dr.ItemArray[iFiltExt].ToString();
            _TypeFic = dr.ItemArray[iFiltTyp].ToString();
            _TypeTrt = eTypeTrt;
            _NumEnr = sNumEnr;
            _LigCur = iLigCur;
            _PathApp = sPathApp;
            _NomKey = "NOBS";

            this.Text = "Saisie : " + _LibelleFic;

            // The Jet OLE DB connection string points at the database file given by the "bd"
            // setting, relative to the application path.
            string sConfPath = sPathApp + ConfigurationSettings.AppSettings["bd"];
            string sConnOut = "provider = Microsoft.Jet.OLEDB.4.0;" +
              "Data Source=" + sConfPath;

            string sPathRef = sPathApp + ConfigurationSettings.AppSettings["Ref" + _NomFic];
            string sTypeRef = ConfigurationSettings.AppSettings["T" + _NomFic];
            string sFileFormat = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];
            string sElemFormat = "champ";
            // The format is read from the file named by the setting keyed by _TypeFic, using
            // "champ" elements; btnOK_Click later uses it for the column names.
            _dtFormat = oFmt.ReadXmlToDatatable(sFileFormat, sElemFormat);

            if (_dtFormat == null)
            {
                throw new System.NullReferenceException("impossible de récupérer le format du fichier " + sElemFormat);
            }


            // These parameters feed Concat, RecupChamp and the WHERE clause in btnOK_Click.
            _Finess = oTrt.RechBDDParamByNom(_PathApp, "FINESS");
            _Periode = oTrt.RechBDDParamByNom(_PathApp, "Periode");
            _Annee = oTrt.RechBDDParamByNom(_PathApp, "Annee");

            // In delete and update modes the stored record is loaded, so the user sees the current
            // count before confirming; in new mode the box stays empty.
            if (eTypeTrt == ISaisie.eRetourTrt.Suppression)
            {
                this.btnOK.Text = "Supprimer";
                //Creation du recordset sur l 'enregistrement à supprimer
                DataRow r = oTrt.ChgtMAJ(sConnOut, _NomFic, _NumEnr);
                RemplirTextBoxes(r);
            }
            else
            {
                this.btnOK.Text = "Enregistrer";

                if (eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
                {
                    DataRow r = oTrt.ChgtMAJ(sConnOut, _NomFic, _NumEnr);
                    RemplirTextBoxes(r);
                }
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form


        /// <summary>
        /// The Enter key triggers btnOK through AcceptButton, and Escape closes with Cancel through
        /// btnAnnuler. The text box MaxLength of 10 matches the width Concat pads it to.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SaisieForm));
            this.txtNbTot = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnnuler = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtNbTot
            // 
            this.txtNbTot.Location = new System.Drawing.Point(136, 32);
            this.txtNbTot.MaxLength = 10;
            this.txtNbTot.Name = "txtNbTot";
            this.txtNbTot.Size = new System.Drawing.Size(176, 20);
            this.txtNbTot.TabIndex = 0;
            this.txtNbTot.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(128, 27);
            this.label2.TabIndex = 3;
            this.label2.Text = "Nombre total réalisé";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(16, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 29);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Enregistrer";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnnuler
            // 
            this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnuler.Location = new System.Drawing.Point(272, 104);
            this.btnAnnuler.Name = "btnAnnuler";
            this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
            this.btnAnnuler.TabIndex = 2;
            this.btnAnnuler.Text = "Annuler";
            // 
            // SaisieForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.CancelButton = this.btnAnnuler;
            this.ClientSize = new System.Drawing.Size(376, 142);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.Controls.Add(this.txtNbTot);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "SaisieForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SaisieForm";
            this.ResumeLayout(false);

        }
        #endregion

        #region Boutons
        /// <summary>
        /// Column positions read from the list row in the constructor, which assigns the same
        /// values again.
        /// </summary>
        private int iFiltLib = 0;
        private int iFiltExt = 1;
        private int iFiltTyp = 3;
        /// <summary>
        /// A null row gives a message and leaves the text box unchanged, so the dialog still opens.
        /// </summary>
        public void RemplirTextBoxes(DataRow r)
        {
            if (r == null)
            {
                MessageBox.Show("enregistrement invalide");
                return;
            }
            // The count is taken from column index 5 of the loaded row, so this depends on the
            // table's column order.
            this.txtNbTot.Text = r[5].ToString();
        }

        /// <summary>
        /// Builds the fixed-width line passed to SaisieValide: FINESS padded to 9, type to 3, year
        /// to 4, period to 2, and the count right-aligned in 10. For example, a count of "42"
        /// becomes eight spaces followed by "42", which gives 28 characters when each value fits.
        /// Longer values are not cut.
        /// </summary>
        private string Concat()
        {
            string retour = "";
            retour = retour + _Finess.PadRight(9);
            retour = retour + _TypeFic.PadRight(3);
            retour = retour + _Annee.PadRight(4);
            retour = retour + _Periode.PadRight(2);
            retour = retour + this.txtNbTot.Text.PadLeft(10);

            return retour;
        }

        /// <summary>
        /// Returns the same five values as Concat, unpadded and in the same order. InsertEnrInBDD
        /// and UpdateEnrInBDD pair them by position with the column names.
        /// </summary>
        private string[] RecupChamp()
        {
            int Nbchamps = 5;
            string[] retour = new string[Nbchamps];
            retour[0] = _Finess;
            retour[1] = _TypeFic;
            retour[2] = _Annee;
            retour[3] = _Periode;
            retour[4] = this.txtNbTot.Text;
            return retour;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            //Récupération de l'enregistrement sous forme de concaténation
            FICHSUP_T2A7.metier.CMetier oMet = new FICHSUP_T2A7.metier.CMetier();
            // Passed to TestUnicite as the reference table name; it matches the Config table
            // joined in the WHERE clause.
            String sCleReferentielTypeFICHSUP = "Config";

            string sConfPath = _PathApp + ConfigurationSettings.AppSettings["bd"];
            string sConnOut = "provider = Microsoft.Jet.OLEDB.4.0;" +
                "Data Source=" + sConfPath;
            QUATEVIA.API.PP.UTILS.BD.AccesBD accesBD = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sConnOut);
            string sFileFormat = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];

            string[] sElemValue;

            string[] sNomTableVerif;
            string sReqSelect;
            string sWhere;
            DataTable dt;

            sElemValue = RecupChamp();
            sNomTableVerif = new string[1] { "NoCode" };

            string[] sNomChampVerif = { "NoCode" };

            // Single quotes are doubled because year and period are placed inside quoted SQL
            // literals; a null value becomes an empty literal.
            string sAnneeSql = (_Annee ?? "").Replace("'", "''");
            string sPeriodeSql = (_Periode ?? "").Replace("'", "''");

            //les repeatable sont sur la table FICHSUP
            sWhere = " WHERE " + _NomFic + ".FINESS = Config.FINESS AND " + _NomFic + ".ANNEE = '" + sAnneeSql + "' AND " + _NomFic + ".PERIODE = '" + sPeriodeSql + "'";

            //Dans le cas d'une Maj ou d'un Ajout on test pour ne pas avoir deux fois la meme fiche dans la meme table en même temps
            try
            {
                // An empty key with row index -1 means a new record, so the key condition is left
                // out of the SELECT.
                if (_NumEnr == "" && _LigCur == -1)
                {
                    //ajout
                    sReqSelect = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + sWhere;
                }
                else
                {
                    sReqSelect = "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,Config " + sWhere + " AND " + _NomFic + "." + _NomKey + " = " + _NumEnr;
                }

                // A null table throws; the catch below shows the message and keeps the dialog
                // open.
                dt = accesBD.doREQ_SEL_DT(sReqSelect, _NomFic);
                if (dt == null)
                {
                    throw new System.NullReferenceException("Impossible de charger la table " + _NomFic);
                }

                // The column names come from the loaded format and are paired by position with the
                // values from RecupChamp.
                string[] sNomsChamps = oTrt.RecupListNomChamps(this._dtFormat, 6);
                switch (_TypeTrt)
                {
                    // Validation and the uniqueness check run before the write, so if either one
                    // throws, the insert does not happen.
                    case ISaisie.eRetourTrt.Nouveau:
                        oFmt.SaisieValide(_PathApp, sFileFormat, Concat());
                        oMet.TestUnicite(sConnOut, sNomTableVerif, sNomChampVerif, _NomFic, sCleReferentielTypeFICHSUP, sWhere, _NumEnr);
                        oTrt.InsertEnrInBDD(sConnOut, _NomFic, sNomsChamps, sElemValue);
                        break;
                    case ISaisie.eRetourTrt.MiseAJour:
                        oFmt.SaisieValide(_PathApp, sFileFormat, Concat());
                        oMet.TestUnicite(sConnOut, sNomTableVerif, sNomChampVerif, _NomFic, sCleReferentielTypeFICHSUP, sWhere, _NumEnr);
                        // The key check runs after validation, so an update without a selected
                        // record fails before any write.
                        if (_NumEnr == "")
                        {
                            throw new System.InvalidCastException("Ligne selectionnée invalide.");
                        }
                        oTrt.UpdateEnrInBDD(sConnOut, _NomFic, sNomsChamps, sElemValue, _NomKey, _NumEnr);
                        oTrt.UpdateEnrInBDD(sConnOut, _NomFic, sNomsChamps, sElemValue, _NomKey, _NumEnr);
                        break;
                    case ISaisie.eRetourTrt.Suppression:
                        // The delete runs only after the user confirms.
                        DialogResult rc = MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?",
                                                       "",
                                                       MessageBoxButtons.YesNo,
                                                       MessageBoxIcon.Warning);
                        if (rc == DialogResult.Yes)
                        {
                            oTrt.DeleteEnrInBDD(sConnOut, _NomFic, _NomKey, _NumEnr);
                        }
                        else
                        {
                            // Declining the confirmation leaves the dialog open.
                            return;
                        }
                        break;
                    default:
                        // Any other mode value throws and is reported through the catch below.
                        throw new Exception("Erreur dans le choix des traitements");
                }
                // Only a completed operation sets OK; after an error the dialog stays open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // GetBaseException reports the innermost exception's type and message.
                // DialogResult stays unset, so the user can correct the value and retry.
                MessageBox.Show(ex.GetBaseException().GetType() + " : " +
                "Enregistrement annulé : " + Environment.NewLine +
                ex.GetBaseException().Message,
                "Avertissement",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            }
        }

        #endregion
    }
}
