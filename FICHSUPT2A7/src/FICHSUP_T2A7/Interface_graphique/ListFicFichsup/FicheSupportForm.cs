/*
 * Provides a dialog to create, edit or delete one record of a support file, with a prestation code
 * chosen from a reference list and two activity counts. The constructor reads the file's label,
 * name and type from the selected grid row, loads the field format from XML, fills the code combo
 * and reads the FINESS, period and year parameters. In update or delete mode it also pre-fills the
 * controls from the stored record. On confirmation, btnOK_Click checks the fixed-width line built
 * by Concat and, for inserts and updates, checks that the code is unique, then writes the values
 * from RecupChamp through DatabaseProcessor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FICHSUP.BDD;
using FICHSUP.Format;
using System.Data;
using System.Configuration;
using FICHSUP_T2A7.metier;
using QUATEVIA.API.PP.UTILS.BD;
namespace FICHSUP_T2A7.Interface_graphique.ListFicFichsup
{
	public class FicheSupportForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Column positions in the caller's DataRow holding the file label, file name and file
		/// type; the constructor sets them again to the same values.
		/// </summary>
		private int iFiltLib=0,iFiltExt=1,iFiltTyp=3;		
		
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnAnnuler;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblLib;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private ComboBox cmbCodePrestation;
		/// <summary>
		/// _NomFic serves both as the table name in SQL and as the suffix of the configuration keys
		/// "Ref", "T" and "L"; _TypeFic names the format-file key and is also written into each
		/// record.
		/// </summary>
		private string _LibelleFic,_TypeFic,_NomFic;
		private ISaisie.eRetourTrt _TypeTrt;
		private string _NumEnr;
		private int _LigCur;
		private string _PathApp;
		private DatabaseProcessor oTrt;
		private System.Data.DataTable _dtFormat;
		private string _Finess;
		private string _Periode;
		private string _Annee;
		private Button btnRech;
		private TextBox txtNbreActPH;
		private TextBox txtNbTot;
		CMetier oMet;
		FormatHandler oFmt;
		/// <summary>
		/// Key column used to target a single row in select, update and delete statements.
		/// </summary>
		string _NomKey;

		public FicheSupportForm(string sPathApp,DataRow dr,string sNumEnr,int iLigCur,ISaisie.eRetourTrt eTypeTrt)
		{
			// Must run first, because LoadRef below receives the combo instance created here.
			InitializeComponent();

			// Instancie un objet de type CMetier
			this.oMet=new CMetier();
			
			//Instancie un objet de type DatabaseProcessor
			this.oTrt=new DatabaseProcessor();

			//Instancie un objet de type FormatHandler
			this.oFmt=new FormatHandler();
		//récupérer nom du fichier sélectionné.
			iFiltLib=0;
			iFiltExt=1;
			iFiltTyp=3;
			// Renseigne les attributs
			this._LibelleFic=dr.ItemArray[iFiltLib].ToString();
			this._NomFic=dr.ItemArray[iFiltExt].ToString();
			this._TypeFic=dr.ItemArray[iFiltTyp].ToString();
			this._TypeTrt=eTypeTrt;
			this._NumEnr=sNumEnr;
			this._LigCur=iLigCur;
			this._PathApp=sPathApp;
			this._NomKey="NOBS";	
	
			// Changement du titre
			this.Text="Saisie : "+ _LibelleFic;

			//Gestion des données nécessaires pour charger la listebox :
			
				//Récupérer le chemin de la base de données
				string BDPath=sPathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];
				
				//Indiquer le type de connexion
				string stringConex="provider = Microsoft.Jet.OLEDB.4.0;Data Source="+BDPath;

			//Chemin du ficher de référence.
			 string rF=sPathApp + System.Configuration.ConfigurationSettings.AppSettings["Ref"+_NomFic];

			// Récupérer le nom de la table de reférence du fichier saisi.
			string nomTable=System.Configuration.ConfigurationSettings.AppSettings["T"+this._NomFic];
			 
			// entrée ou sortie mode carriage return linefeed (MCLF) 
			// pour le fichier.
			 bool EntreeOuSortieMCLF=true;

			//  Lire le fichier Format.
			string format=sPathApp + System.Configuration.ConfigurationSettings.AppSettings[this._TypeFic];
			string noeud="champ";
			// Reads the "champ" nodes of the format file; _dtFormat is reused later to get the
			// column names for insert and update.
			this._dtFormat=oFmt.ReadXmlToDatatable(format,noeud);

				// On vérifie que la table est non nulle
				if(this._dtFormat==null)
				{
					throw new NullReferenceException("impossible de récupérer le format du fichier "+noeud);
				}

			// The control returned by LoadRef replaces the field, and the label then shows the
			// combo's initial display text.
			this.cmbCodePrestation = (ComboBox)oMet.LoadRef(cmbCodePrestation ,rF,nomTable,EntreeOuSortieMCLF);
			this.lblLib.Text=cmbCodePrestation.Text;

			// Récupère le FINESS, la période et l'année
			this._Finess=oTrt.RechBDDParamByNom(_PathApp,"FINESS");
			this._Periode=oTrt.RechBDDParamByNom(_PathApp,"Periode");
			this._Annee=oTrt.RechBDDParamByNom(_PathApp,"Annee");
						
	

			// Delete mode only changes the button caption and pre-fills the controls; the
			// confirmation prompt and the actual delete happen in btnOK_Click.
			if(eTypeTrt==ISaisie.eRetourTrt.Suppression)
			{
				btnOK.Text="Supprimer";
				// Remplissage avec l'enregistrement sélectionné avant la modification.
				RemplirTextBoxes(oTrt.ChgtMAJ(stringConex ,_NomFic, _NumEnr ));
			}

			else
			{
				this.btnOK.Text="Enregistrer";

				// Remplissage avec l'enregistrement sélectionné avant la modification.
				if(eTypeTrt==ISaisie.eRetourTrt.MiseAJour)
				{
					// Setting SelectedValue in RemplirTextBoxes already raises
					// SelectedValueChanged, and this line refreshes the label again afterwards.
					RemplirTextBoxes(oTrt.ChgtMAJ(stringConex ,_NomFic, _NumEnr ));
					this.lblLib.Text=cmbCodePrestation.Text;
				}
 
			}  


		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			{
				this.components = new System.ComponentModel.Container();
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FicheSupportForm));
				this.btnAnnuler = new System.Windows.Forms.Button();
				this.btnOK = new System.Windows.Forms.Button();
				this.label1 = new System.Windows.Forms.Label();
				this.label2 = new System.Windows.Forms.Label();
				this.txtNbreActPH = new System.Windows.Forms.TextBox();
				this.txtNbTot = new System.Windows.Forms.TextBox();
				this.label3 = new System.Windows.Forms.Label();
				this.lblLib = new System.Windows.Forms.Label();
				this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
				this.cmbCodePrestation = new System.Windows.Forms.ComboBox();
				this.btnRech = new System.Windows.Forms.Button();
				this.SuspendLayout();
				// 
				// btnAnnuler
				// 
				this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.btnAnnuler.Location = new System.Drawing.Point(496, 136);
				this.btnAnnuler.Name = "btnAnnuler";
				this.btnAnnuler.Size = new System.Drawing.Size(88, 29);
				this.btnAnnuler.TabIndex = 5;
				this.btnAnnuler.Text = "Annuler";
				// 
				// btnOK
				// 
				this.btnOK.Location = new System.Drawing.Point(16, 136);
				this.btnOK.Name = "btnOK";
				this.btnOK.Size = new System.Drawing.Size(88, 29);
				this.btnOK.TabIndex = 4;
				this.btnOK.Text = "Enregistrer";
				this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
				// 
				// label1
				// 
				this.label1.Location = new System.Drawing.Point(16, 21);
				this.label1.Name = "label1";
				this.label1.Size = new System.Drawing.Size(102, 16);
				this.label1.TabIndex = 6;
				this.label1.Text = "Code Prestation ";
				// 
				// label2
				// 
				this.label2.Location = new System.Drawing.Point(16, 88);
				this.label2.Name = "label2";
				this.label2.Size = new System.Drawing.Size(120, 27);
				this.label2.TabIndex = 8;
				this.label2.Text = "Nombre réalisé en activité libérale";
				// 
				// txtNbreActPH
				// 
				this.txtNbreActPH.Location = new System.Drawing.Point(136, 88);
				this.txtNbreActPH.MaxLength = 10;
				this.txtNbreActPH.Name = "txtNbreActPH";
				this.txtNbreActPH.Size = new System.Drawing.Size(160, 20);
				this.txtNbreActPH.TabIndex = 2;
				this.txtNbreActPH.Text = "";
				// 
				// txtNbTot
				// 
				this.txtNbTot.Location = new System.Drawing.Point(424, 88);
				this.txtNbTot.MaxLength = 10;
				this.txtNbTot.Name = "txtNbTot";
				this.txtNbTot.Size = new System.Drawing.Size(160, 20);
				this.txtNbTot.TabIndex = 3;
				this.txtNbTot.Text = "";
				// 
				// label3
				// 
				this.label3.Location = new System.Drawing.Point(320, 88);
				this.label3.Name = "label3";
				this.label3.Size = new System.Drawing.Size(112, 27);
				this.label3.TabIndex = 9;
				this.label3.Text = "Nombre réalisé hors activité libérale";
				// 
				// lblLib
				// 
				this.lblLib.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				this.lblLib.ForeColor = System.Drawing.Color.MidnightBlue;
				this.lblLib.Location = new System.Drawing.Point(104, 40);
				this.lblLib.Name = "lblLib";
				this.lblLib.Size = new System.Drawing.Size(400, 40);
				this.lblLib.TabIndex = 7;
				// 
				// toolTip1
				// 
				this.toolTip1.AutoPopDelay = 5000;
				this.toolTip1.InitialDelay = 200;
				this.toolTip1.ReshowDelay = 100;
				// 
				// cmbCodePrestation
				// 
				this.cmbCodePrestation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				this.cmbCodePrestation.Location = new System.Drawing.Point(104, 16);
				this.cmbCodePrestation.Name = "cmbCodePrestation";
				this.cmbCodePrestation.Size = new System.Drawing.Size(400, 21);
				this.cmbCodePrestation.TabIndex = 0;
				this.cmbCodePrestation.SelectedValueChanged += new System.EventHandler(this.cmbCodePrestation_Leave);
				// 
				// btnRech
				// 
				this.btnRech.Location = new System.Drawing.Point(512, 16);
				this.btnRech.Name = "btnRech";
				this.btnRech.Size = new System.Drawing.Size(72, 23);
				this.btnRech.TabIndex = 1;
				this.btnRech.Text = "Recherche";
				this.btnRech.Click += new System.EventHandler(this.btnRech_Click);
				// 
				// FicheSupportForm
				// 
				this.AcceptButton = this.btnOK;
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(206)), ((System.Byte)(250)));
				this.CancelButton = this.btnAnnuler;
				this.ClientSize = new System.Drawing.Size(610, 184);
				this.Controls.Add(this.btnRech);
				this.Controls.Add(this.cmbCodePrestation);
				this.Controls.Add(this.lblLib);
				this.Controls.Add(this.txtNbTot);
				this.Controls.Add(this.txtNbreActPH);
				this.Controls.Add(this.label3);
				this.Controls.Add(this.label2);
				this.Controls.Add(this.label1);
				this.Controls.Add(this.btnOK);
				this.Controls.Add(this.btnAnnuler);
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
				this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
				this.MaximizeBox = false;
				this.Name = "ald";
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
				this.Text = " ";
				this.ResumeLayout(false);

			}
		}
		/// <summary>
		/// Expects the stored row to hold the prestation code, the count under liberal activity and
		/// the count outside it in columns 5, 6 and 7. On a null row it warns and leaves the
		/// controls unchanged.
		/// </summary>
		public void RemplirTextBoxes(DataRow r)
		{
			if(r==null)
			{
				MessageBox.Show("enregistrement invalide","Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}

			cmbCodePrestation.SelectedValue=r[5].ToString();	
			txtNbreActPH.Text=r[6].ToString();	
			txtNbTot.Text=r[7].ToString();	
		}



		/// <summary>
		/// Builds the fixed-width line checked by SaisieValide. FINESS takes 9 characters, type 3,
		/// year 4, period 2 and code 9, all left-aligned; the two counts take 10 characters each
		/// and are right-aligned, for 47 characters in all. For example, period "3" becomes "3 "
		/// and count "42" becomes eight spaces followed by "42". PadRight and PadLeft never
		/// truncate, so a value that is too long shifts every field after it.
		/// </summary>
		private string Concat()
		{
			string Valeur="";
			Valeur+=_Finess.PadRight(9);
			Valeur+=_TypeFic.PadRight(3);
			Valeur+=_Annee.PadRight(4);
			Valeur+=_Periode.PadRight(2);
			Valeur=Valeur+cmbCodePrestation.SelectedValue.ToString().PadRight(9);
			Valeur+=txtNbreActPH.Text.PadLeft(10);
			Valeur+=txtNbTot.Text.PadLeft(10);
			return Valeur;
	
	
		}
		/// <summary>
		/// Returns the same seven values as Concat, unpadded and in the same order, so they line up
		/// with the column names taken from _dtFormat during insert and update.
		/// </summary>
		private string[] RecupChamp()
		{
			int n=7;
			string[] t=new string[n];
			t[0]=_Finess;
			t[1]=_TypeFic;
			t[2]=_Annee;
			t[3]=_Periode;
			t[4]=cmbCodePrestation.SelectedValue.ToString();
			t[5]=txtNbreActPH.Text;
			t[6]=txtNbTot.Text;
			return t;
		}
	/// <summary>
	/// Reports any failure, including a missing combo selection when SelectedValue is null, in the
	/// catch block. The dialog stays open because DialogResult is set only after the operation
	/// succeeds.
	/// </summary>
	private void btnOK_Click(object sender, System.EventArgs e)
		{
				//Initialiser la table de jointure :
			string JoinTable="Config";

			// Instancie un objet de type accesbd
			string BDPath=_PathApp+System.Configuration.ConfigurationSettings.AppSettings["bd"];
			string stringConex="provider = Microsoft.Jet.OLEDB.4.0;Data Source="+BDPath;
			AccesBD oAccesBD=new AccesBD(stringConex);

			// Chemin du ficher de format.
			 string format=this._PathApp+System.Configuration.ConfigurationSettings.AppSettings[this._TypeFic];

			// Initialiser la table des champs pour le test de pertinence des données :
			string[] colIndice={"CODEPREST"};

			// Initialiser la clause where :
			string whereClause=" WHERE "+this._NomFic+".FINESS = Config.FINESS AND "+
				this._NomFic+".ANNEE = '"+EchapperSql(this._Annee)+"' AND "+this._NomFic+".PERIODE = '"+EchapperSql(this._Periode)+"'";


			try
			{
				// Récupérer les nouvelles valeurs du contrôle
				string[] nvValeur=RecupChamp();

				// Initialiser la Liste des champs que l'on récupère pour le test de pertinence :
				string[] Fver={this.cmbCodePrestation.SelectedValue.ToString()};

				// Récupérer la table à charger pour le traitement
				string sRequete;
				// With no record number and no current row, the select covers every row for this
				// FINESS, year and period. Otherwise the number must parse as a long, and that
				// numeric value, not the raw string, is added to the SQL.
				if(_NumEnr=="" && _LigCur==-1)
				{
					sRequete="SELECT "+this._NomFic+".* FROM "+ this._NomFic+" ,Config "+whereClause;
				}
				else
				{
					long numero;
					if(!long.TryParse(_NumEnr,out numero))
					{
						throw  new InvalidCastException("Ligne selectionnée invalide.");
					}
				 sRequete="SELECT "+this._NomFic+".* FROM "+ this._NomFic+" ,Config "+whereClause+" AND "+_NomFic+"."+_NomKey+" = "+numero;

				}
				DataTable dt=oAccesBD.doREQ_SEL_DT(sRequete,this._NomFic );

				// On vérifie que la table est non nulle
				if(dt==null)
				{
					throw new NullReferenceException("Impossible de charger la table "+this._NomFic);
				}

				// Récupérer les noms des champs de la table
				string[] colName=this.oTrt.RecupListNomChamps(_dtFormat,6);


				// Gérer le traitement
				switch(_TypeTrt)
				{
					// For a new record, the format check runs first, then the uniqueness test on
					// CODEPREST, then the insert. Either check can throw, and the insert is then
					// skipped.
					case ISaisie.eRetourTrt.Nouveau  :
						//Vérifier pertinence des données
						this.oFmt.SaisieValide(_PathApp,format,this.Concat());
						// Test d'unicité
						this.oMet.TestUnicite(stringConex,colIndice,Fver,this._NomFic,JoinTable,whereClause,_NumEnr);

						//Lancer le traitement
						this.oTrt.InsertEnrInBDD(stringConex,_NomFic,colName,nvValeur);

						break;
					case ISaisie.eRetourTrt.MiseAJour   :

						//Vérifier pertinence des données
						oFmt.SaisieValide(_PathApp,format,Concat());
						// Test d'unicité
						this.oMet.TestUnicite(stringConex,colIndice,Fver,this._NomFic,JoinTable,whereClause,_NumEnr);


						// Vérifier que la ligne a bien été selectionnée.
						if(_NumEnr=="")
						{
							throw  new InvalidCastException("Ligne selectionnée invalide.");
						}


						// Lancer le traitement
						this.oTrt.UpdateEnrInBDD(stringConex,_NomFic,colName,nvValeur,_NomKey,_NumEnr);

						break;
					case ISaisie.eRetourTrt.Suppression :

						// Answering No returns without setting DialogResult, so the form stays
						// open and nothing is deleted.
						if(MessageBox.Show("Etes-vous sur de vouloir supprimer cet enregistrement?","",MessageBoxButtons.YesNo,MessageBoxIcon.Warning)==DialogResult.Yes)
						{
							//Lancer le traitement
							this.oTrt.DeleteEnrInBDD(stringConex,_NomFic,_NomKey,_NumEnr);

						}
						else return;

						break;
					default	:
						throw new Exception("Erreur dans le choix des traitements");
				}

				DialogResult=DialogResult.OK;
			}
			catch(Exception ex)
			{
				// Shows the type and message of the innermost exception, so wrapped errors from
				// the data layer surface with their original cause.
				MessageBox.Show(ex.GetBaseException().GetType()+" : Enregistrement annulé : "+Environment.NewLine+ex.GetBaseException().Message,"Avertissement",MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}



		}

		// Double les apostrophes d'une valeur insérée dans une requête
		private static string EchapperSql(string valeur)
		{
			// Doubles each apostrophe, so "a'b" becomes "a''b"; a null value is returned
			// unchanged.
			return valeur==null ? valeur : valeur.Replace("'","''");
		}

		/// <summary>
		/// Despite its name, this handler is wired to SelectedValueChanged, so the label follows
		/// every change of the combo selection.
		/// </summary>
		private void cmbCodePrestation_Leave(object sender, System.EventArgs e)
		{
		this.lblLib.Text=cmbCodePrestation.Text;

		}

		/// <summary>
		/// Opens a search list over the "L"-prefixed table of the reference file and moves the
		/// combo to the chosen code on OK. Cancelling changes nothing, and a null code only shows a
		/// message.
		/// </summary>
		private void btnRech_Click(object sender, System.EventArgs e)
		{

			// Charger Liste
			string nomTable=ConfigurationSettings.AppSettings["L"+this._NomFic];
			
			string cheminRef=this._PathApp+ConfigurationSettings.AppSettings["Ref"+this._NomFic];
			// Récupérer le code sélectionné ou abandonner 
			FICHSUP.RechListe.RechList f=new FICHSUP.RechListe.RechList(this._PathApp,nomTable,"Code","Libelle",cheminRef);
			if(f.ShowDialog()==DialogResult.OK)
			{
				if(f.Code==null)
				{
					MessageBox.Show("Erreur dans le fichier de format.");
					return;
				}
				this.cmbCodePrestation.SelectedValue=f.Code;
				this.lblLib.Text=cmbCodePrestation.Text;
			}
		}

		
	}
}
