using System;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using System.Data ;
using FICHSUP.BDD ;
using FICHSUP.metier ;
using FICHSUP.Format ;
using FICHSUP_T2A7.metier ;
using QUATEVIA.API.PP.UTILS.BD ;

namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
  /// <summary>
  /// Description résumée de AmountEntryForm.
  /// </summary>
  public class AmountEntryForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnAnnuler;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox txtCE;
    private System.Windows.Forms.TextBox txtCECent;
    /// <summary>
    /// Variable de conception requise.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnHelp;

    //déclaration des variables
    private CFonctions oFct = new CFonctions();
    private string _LibelleFic;
    private string _TypeFic;
    private string _NomFic;
    private ISaisie.eRetourTrt _TypeTrt;
    private string _NumEnr;
    private int _LigCur;
    private int iFiltLib = 0;                  // indice Filtre 'libellé'
    private int iFiltExt = 1;                  // indice Filtre 'extension nom fichier'
    private int iFiltTyp = 3;                  // indice Filtre 'type'
    private string _PathApp;
    private DatabaseProcessor oTrt;
    private CMetier oMet;
    private FormatHandler oFmt;
    private System.Data.DataTable _dtFormat;
    private int _nbChiffresApVirg = 2;   // val par défaut 
    private char _ValDftApVirg = '0';
    private string _Finess;
    private string _Periode;
    private string _Annee;
    private string _NomKey;//='NOBS'

    public AmountEntryForm(string sPathApp, DataRow dr, string sNumEnr, int iLigCur, ISaisie.eRetourTrt eTypeTrt)
    {
      //
      // Requis pour la prise en charge du Concepteur Windows Form
      //
      InitializeComponent();

      // nouvelles instructions
      oMet = new CMetier();
      oTrt = new DatabaseProcessor();
      oFmt = new FormatHandler();

      // These indexes pick the label, file name and type out of the row that was passed in; index
      // 2 is not read.
      iFiltLib = 0;                   // indice Filtre 'libellé'
      iFiltExt = 1;                   // indice Filtre 'extension nom fichier'
      iFiltTyp = 3;                   // indice Filtre 'type'
      
      // initialisation des variables
      _LibelleFic = dr.ItemArray[iFiltLib].ToString();
      _NomFic = dr.ItemArray[iFiltExt].ToString();
      _TypeFic = dr.ItemArray[iFiltTyp].ToString();
      _TypeTrt = eTypeTrt;
      _NumEnr = sNumEnr;
      _LigCur = iLigCur;
      _PathApp = sPathApp;
      _NomKey = "NOBS";
      this.Text = "Saisie : " + _LibelleFic;

      // initialisation des variables pour connexion 
      string sBD = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
      string conn = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sBD;
      // These two settings are read but not used again in the constructor.
      string lienref = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["Ref" + _NomFic];
      string table = System.Configuration.ConfigurationSettings.AppSettings["T" + _NomFic];

      // extraction du format du fichier
      string CompRef = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];
      string PathChamp = "champ";
      _dtFormat = oFmt.ReadXmlToDatatable(CompRef,PathChamp);
      // The format table is required later to get the field names for insert and update, so
      // construction stops here if it could not be read.
      if (_dtFormat == null)
        throw new NullReferenceException("impossible de récupérer le format du fichier " + PathChamp);

      // extraction des infos finess, période et année saisis
      _Finess = oTrt.RechBDDParamByNom(_PathApp, "FINESS");
      _Periode = oTrt.RechBDDParamByNom(_PathApp, "Periode");
      _Annee = oTrt.RechBDDParamByNom(_PathApp, "Annee");
      // In delete and update modes the boxes are filled from the existing record; in new-record
      // mode they stay empty.
      if (eTypeTrt == ISaisie.eRetourTrt.Suppression)
      {
        this.btnOK.Text = "Supprimer";
        this.RemplirTextBoxes(oTrt.ChgtMAJ(conn, _NomFic , _NumEnr));
      }
      else
      {
        this.btnOK.Text = "Enregistrer";
        if (eTypeTrt == ISaisie.eRetourTrt.MiseAJour)
        {
          this.RemplirTextBoxes(oTrt.ChgtMAJ(conn, _NomFic , _NumEnr));
        }
      }
    }

    /// <summary>
    /// Nettoyage des ressources utilisées.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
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
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AmountEntryForm));
      this.txtCE = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnAnnuler = new System.Windows.Forms.Button();
      this.txtCECent = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.btnHelp = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // txtCE
      // 
      this.txtCE.Location = new System.Drawing.Point(128, 24);
      this.txtCE.MaxLength = 10;
      this.txtCE.Name = "txtCE";
      this.txtCE.Size = new System.Drawing.Size(136, 20);
      this.txtCE.TabIndex = 0;
      this.txtCE.Text = "";
      this.txtCE.Leave += new System.EventHandler(this.txtCE_Leave);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 24);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(120, 32);
      this.label1.TabIndex = 6;
      this.label1.Text = "Montants (en euros)";
      // 
      // btnOK
      // 
      this.btnOK.Location = new System.Drawing.Point(16, 64);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(88, 29);
      this.btnOK.TabIndex = 4;
      this.btnOK.Text = "Enregistrer";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnAnnuler
      // 
      this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnAnnuler.Location = new System.Drawing.Point(288, 64);
      this.btnAnnuler.Name = "btnAnnuler";
      this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
      this.btnAnnuler.TabIndex = 5;
      this.btnAnnuler.Text = "Annuler";
      // 
      // txtCECent
      // 
      this.txtCECent.Location = new System.Drawing.Point(280, 24);
      this.txtCECent.MaxLength = 2;
      this.txtCECent.Name = "txtCECent";
      this.txtCECent.Size = new System.Drawing.Size(40, 20);
      this.txtCECent.TabIndex = 1;
      this.txtCECent.Text = "";
      this.txtCECent.Leave += new System.EventHandler(this.txtCECent_Leave);
      // 
      // label3
      // 
      this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label3.Location = new System.Drawing.Point(264, 16);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(16, 40);
      this.label3.TabIndex = 7;
      this.label3.Text = ",";
      // 
      // btnHelp
      // 
      this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.btnHelp.Location = new System.Drawing.Point(336, 24);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(24, 23);
      this.btnHelp.TabIndex = 15;
      this.btnHelp.Text = "?";
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // AmountEntryForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.BackColor = System.Drawing.Color.LightSkyBlue;
      this.CancelButton = this.btnAnnuler;
      this.ClientSize = new System.Drawing.Size(392, 104);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.txtCECent);
      this.Controls.Add(this.txtCE);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnAnnuler);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "AmountEntryForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "AmountEntryForm";
      this.ResumeLayout(false);
    }
    #endregion

    
    /// <summary>
    /// Splits a stored amount in cents into euros and cents. With 2 decimals, "1250" gives "12" and
    /// "50"; "5" gives "0" and "05", because values no longer than the decimal count are
    /// left-padded and the euros part becomes "0".
    /// </summary>
    private void GestionChiffresApresVirgule(string sVal, out string sValAvVirgule, out string sValApVirgule, int inbChApresVirg, char cValDefaut)
    {
      // la chaîne ne contient pas le nombre de car après la virgule indiqué au fmt (2 en général)
      // il faut rajouter '0' à gauche de cette chaîne
      if (sVal.Length <= inbChApresVirg)
      {
        sValAvVirgule = "0";
        sValApVirgule = sVal.PadLeft(inbChApresVirg, cValDefaut);
      }
      else
      {
        sValAvVirgule = sVal.Substring(0, sVal.Length - inbChApresVirg);
        sValApVirgule = sVal.Substring(sVal.Length - inbChApresVirg, inbChApresVirg);
      }
    }

    #region remplirTextBoxes
    public void RemplirTextBoxes (DataRow r)
    {
     string sValAvVirgule = "";
     string sValApVirgule = "";

      // vérif de validité de l'enrg
      if ( r == null)
      {
        // A missing record leaves both boxes empty; the dialog still opens.
        MessageBox.Show ("enregistrement invalide");
      }
      else
      {
        // récup des variables
        string mnhorstf         = r[5].ToString();
        // Column 5 of the loaded row holds the amount in cents, which is split into the euros and
        // cents boxes.
        GestionChiffresApresVirgule(mnhorstf, out sValAvVirgule, out sValApVirgule, _nbChiffresApVirg, _ValDftApVirg);
        // remplissage des textBox correspondants
        this.txtCE.Text = sValAvVirgule;
        this.txtCECent.Text = sValApVirgule;
      }
    }
    #endregion


    /// <summary>
    /// Builds the fixed-width line checked by SaisieValide: FINESS on 9, file type on 3, year on 4,
    /// period on 2, euros right-aligned on 10, then the cents. Changing a width or the order
    /// changes the line that is validated against the format file.
    /// </summary>
    private string Concat()
    {
     string strConcat = "";

      // gestion finess, type fichier, année, période
      strConcat+= _Finess.PadRight(9);
      strConcat+= _TypeFic.PadRight(3);
      strConcat+= _Annee.PadRight(4);
      strConcat+= _Periode.PadRight(2);

      // gestion montant
      strConcat+= txtCE.Text.PadLeft(10);

      // gestion chiffres après la virgule
      strConcat+= txtCECent.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg);

      return strConcat;
    }


    private string[] RecupChamp()
    {
      int iNbChamp= 5;
      string[] sTabChamp = new string[iNbChamp];
      sTabChamp[0] = _Finess;
      sTabChamp[1] = _TypeFic;
      sTabChamp[2] = _Annee;
      sTabChamp[3] =  _Periode;
      // The amount is stored in cents: the cents box is right-padded with '0' to two digits and
      // appended to the euros text before parsing, so "12" and "5" give "1250" and then 1250.
      // ToInt64 throws on an empty euros box or any non-digit, which the catch in btnOK_Click
      // reports as a cancelled save.
      sTabChamp[4] = (System.Convert.ToInt64(txtCE.Text + txtCECent.Text.PadRight(_nbChiffresApVirg,_ValDftApVirg))).ToString();

      return sTabChamp;
    }



    private void btnOK_Click(object sender, System.EventArgs e)
    {
      // nouveau
      CMetier oMet = new CMetier();
     
      // gestion requetes
      string strKeyTable = "Config";            // la table contenant les infos de BD
      string sBD= _PathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
      string conn = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + sBD;
      AccesBD myAccesBD= new AccesBD(conn);

      string NomFormat = _PathApp + ConfigurationSettings.AppSettings[_TypeFic];

      // initialisation des paramètres pour test de l'unicité du fichier
      string[] sChpWhereParams = { "NoCode" };          // nom du champ sur lequel faire suer le test d'unicité  
      string[] sTabVal = { "NoCode" };                  // val du champ donné

      // cas où il s'agit d'1 ajout
      // définition du where pour la query
      string sWhere =" WHERE " +_NomFic+ ".FINESS = "+strKeyTable+".FINESS AND "  
        + _NomFic+ ".ANNEE = '" +(_Annee ?? "").Replace("'", "''")
        + "' AND " +_NomFic+ ".PERIODE = '" +(_Periode ?? "").Replace("'", "''") +"'";


      // selon le cas, requette select sur la base de donnée pour infos sur enregistrement en cours
      string sReq;
      System.Data.DataTable dt;

      try
      {
        // vérification valeurs saisie dans textBox
        oMet.RemplApVirg(this.txtCE,this.txtCECent);

        // récup du champ du fichier en cours
        string[] tChamp= RecupChamp();

        // An empty record number together with row -1 means nothing is selected, so only the
        // FINESS, year and period filter applies.
        if (_NumEnr == "" && _LigCur==-1)
        {
          sReq= "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,"+strKeyTable+" " +  sWhere;
        }
        else
        {
          // For an existing record the query is limited to its key; _NumEnr must parse as an
          // Int64, otherwise ToInt64 throws before any query is run.
          sReq= "SELECT " + _NomFic + ".* FROM " + _NomFic + " ,"+strKeyTable+" " +  sWhere + " AND " + _NomFic + "." + _NomKey + " = " + System.Convert.ToInt64(_NumEnr).ToString();   
        }

        // appel à la BD pour récupérer enregistrement courant
        dt=myAccesBD.doREQ_SEL_DT(sReq,_NomFic);
        if (dt==null)
          throw new NullReferenceException("Impossible de charger la table " + _NomFic );

        // récup des noms de champs du fichier en cours
        string [] tNomCh = oTrt.RecupListNomChamps(_dtFormat, 6);

        switch (_TypeTrt)
        {
          // Both insert and update validate the format first and then test uniqueness, so an
          // exception from either one stops the write and is shown by the catch below.
          case ISaisie.eRetourTrt.Nouveau :
            // on teste le format de l'enr à insérer
            oFmt.SaisieValide(_PathApp,NomFormat,this.Concat());                     
            
            // test pour vérif de l'unicité de l'enregistrement                                                                       
            oMet.TestUnicite(conn,sChpWhereParams,sTabVal,_NomFic,strKeyTable,sWhere,_NumEnr);

            // insertion du nouvel enr
            oTrt.InsertEnrInBDD(conn,_NomFic,tNomCh,tChamp);
            break;

          case ISaisie.eRetourTrt.MiseAJour :
            // on teste le format de l'enr à insérer
            oFmt.SaisieValide(_PathApp,NomFormat,this.Concat());      
                                    
            //test pour vérif de l'unicité de l'enregistrement                                                                       
            oMet.TestUnicite(conn,sChpWhereParams,sTabVal,_NomFic,strKeyTable,sWhere,_NumEnr);

            // mise à jour de l'enregistrement en cours
            if (_NumEnr =="")
              throw new InvalidCastException("Ligne selectionnée invalide.");

            // mise à jour enregistrement en cours
            oTrt.UpdateEnrInBDD(conn,_NomFic,tNomCh,tChamp,_NomKey,_NumEnr);

            break;

          case ISaisie.eRetourTrt.Suppression :
            // Answering No leaves the dialog open with no result set; only a completed action
            // reaches the DialogResult.OK below.
            if (MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)==DialogResult.Yes)
              // supp de l'enregitrement en cours
              oTrt.DeleteEnrInBDD(conn,_NomFic,_NomKey,_NumEnr);
            else  
              return ;
            break;

          default:
            throw new Exception("Erreur dans le choix des traitements");       
        }

        // si tout se passe bien on ferme la main et on provoque un refresh
        DialogResult = DialogResult.OK;
      }
      catch (Exception f)
      {
        // Any failure shows the type and message of the innermost exception, and DialogResult
        // stays unset so the dialog remains open for correction.
        MessageBox.Show(f.GetBaseException().GetType() + " : Enregistrement annulé : " + Environment.NewLine + f.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
      }
    }


    private void txtCECent_Leave(object sender, System.EventArgs e)
    {
      try
      {
        // The euros box is passed along with the cents box, so the cents check can take the euros
        // value into account; leaving the euros box passes null for it.
        oMet.VerifDecimale(this.txtCE,(TextBox)sender);
      }
      catch (Exception f)
      {
        MessageBox.Show(f.GetBaseException().GetType() + " : " + Environment.NewLine + f.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
      }
    }

    private void txtCE_Leave(object sender, System.EventArgs e)
    {
      try
      {
        oMet.VerifDecimale(null, (TextBox)sender);
      }
      catch (Exception f)
      {
        MessageBox.Show(f.GetBaseException().GetType() + " : " + Environment.NewLine + f.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
      }
    }

    private void btnHelp_Click(object sender, System.EventArgs e)
    {
      MessageBox.Show("Il faut indiquer ici la somme des montants base de remboursement des actes CCAM réalisés.","Aide sur les montants actes externes urgences CCAM",MessageBoxButtons.OK,MessageBoxIcon.Question);
    }

  }
}
