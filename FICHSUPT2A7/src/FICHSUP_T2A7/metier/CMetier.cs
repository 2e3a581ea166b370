using System;
using System.Xml;
using System.Windows.Forms;
using System.Data;
using System.Configuration;
using System.IO;
using System.Drawing;
using FICHSUP.BDD;
using FICHSUP.Format;


namespace FICHSUP_T2A7.metier
{
	/// <summary>
	/// Logique métier de l'application
	/// </summary>
	public class CMetier
	{
		/// <summary>
		/// Constructeur par défaut de la classe
		/// </summary>
		public CMetier()
		{
		}


		// lecture du fichier de config
		/// <summary>
		/// Permet de lire le fichier de configuration contenant le nom des fichiers a importer et/ou exporter
		/// </summary>
		/// <param name="sPathApp">Chemin de l'application</param>
		/// <param name="sVersion">Version de l'application</param>
		/// <param name="sSignature">signature de l'application</param>
		/// <param name="sPathFile">chemin du fichier de configuration</param>
		/// <returns></returns>
		public string[] InfoCfg(string sPathApp, out string sVersion, out string sSignature, string sPathFile)
		{
			int iCount = 0;
			int iIndex = 0;
			sSignature = "";
			sVersion = "";

			XmlTextReader reader = new XmlTextReader(sPathFile);

			string[] s = null;

			string valeur="";

			// Both checks run before any reading. The reader is already constructed at this point,
			// but it does not touch the file until the first Read.
			if ((sPathApp=="")||(sPathApp==null))
			{
				throw new System.Configuration.ConfigurationException("Erreur de configuration : Chemin de l'application introuvable");
			}
			if(!System.IO.File.Exists(sPathFile))
			{
				throw new System.Configuration.ConfigurationException("Erreur de configuration : fichier fichsup.cfg absent");
			}


			try
			{

				while (reader.Read())
				{
					// The first pass reads only the root attributes. nb_files fixes the size of
					// the returned array before any file name is read.
					if ((reader.Name == "fichsup") && (reader.NodeType == XmlNodeType.Element))
					{ 
						iCount = Convert.ToInt32(reader.GetAttribute("nb_files"));
						sSignature = reader.GetAttribute("signature");
						sVersion = reader.GetAttribute("version");

					}
				}
			}
			catch( Exception )
			{
				reader.Close();
				return null;
			}

			reader.Close();	

			// iCount comes from nb_files, so the number of fichier elements must not exceed it. An
			// extra element throws IndexOutOfRange, which is caught, and the method returns null.
			s = new string[iCount];

            // A second reader is opened because an XmlTextReader cannot be rewound after the first
            // pass.
            reader = new XmlTextReader(sPathFile);
            try
			{		


				while (reader.Read())
				{
					if ((reader.Name == "fichier") && (reader.NodeType == XmlNodeType.Element))
					{
                        // The extra Read moves from the fichier element to its text node, whose
                        // value is the file name. That name is prefixed with sPathApp, so it must
                        // be relative to the application folder.
                        reader.Read();
						valeur = sPathApp + reader.Value.Trim();
						s[iIndex] = valeur;
						iIndex++;
					}
				}
			}
			catch(Exception)
			{
				reader.Close();
				return null;
			}

			reader.Close();
			return s;
		}


		// chargement du fichier de référence passé en parametre
		/// <summary>
		/// Permet de charger le fichier de reférence passé en paramètre dans une liste(combobox...)
		/// </summary>
		/// <param name="obj">liste où l'on enregistre les valeurs du fichier de ref</param>
		/// <param name="sChRef">chemin du fichier de reférence</param>
		/// <param name="sNomTable">nom de la table dont on souhaite lire les valeurs</param>
		/// <param name="DfltVwVal">champ du fichier de reférence utilisé pour la liste des valeurs ref par défaut</param>
		/// <param name="DfltVwDisp">champ du fichier de reférence utilisé pour la liste des affichages des valeurs ref par défaut</param>
		/// <param name="DfltVw">champ du fichier de la référence dont on souhaite avoir les valeurs par défaut</param>
		/// <param name="bConcat">Si true, concatenation des champs spécifiés par DfltVwVal et par DfltVwDisp</param>
		/// <returns></returns>
		public object LoadRef(object obj,string sChRef, string sNomTable,string DfltVwVal,string DfltVwDisp,string DfltVw, bool bConcat)
		{

			FICHSUP.Format.FormatHandler objtmp=new FICHSUP.Format.FormatHandler();
			DataSet dt = objtmp.ReadXmlToDataset(sChRef);
			if (dt == null)
			{
				throw new System.NullReferenceException("Le fichier xml retourne une valeur nulle");
			}
			DataTable tb = dt.Tables[sNomTable];
			if (tb == null)
			{
				throw new System.NullReferenceException("La table de référence retourne une valeur nulle");
			}
			if (DfltVw != null)
			{
				// DfltVw is used as a DataView sort expression, so it must name an existing column
				// of the table.
				tb.DefaultView.Sort = DfltVw;
			}
			//si le contrôle de la liste des reférences contient la concatenation des 2 champs specifiés, on cree une colonne temporaire (pour la concatenation) 
			//et on la rajoute dans le datasource de la liste des references
			if (bConcat)
			{
				// The temporary column is named by simply joining the two field names, for example
				// "code"+"Libelle" gives "codeLibelle". Each row gets a value such as "A12 :
				// Libellé".
				DataColumn newColumn = new DataColumn(DfltVwVal+DfltVwDisp,System.Type.GetType("System.String"));
				tb.Columns.Add(newColumn);
				foreach (DataRow dr in tb.Rows)
				{
					dr[DfltVwVal+DfltVwDisp] = dr[DfltVwVal].ToString()+" : " + dr[DfltVwDisp].ToString();
				}
			}


			// Dispatch is on the exact runtime type name, so a subclass of ComboBox falls into the
			// default branch and throws.
			switch(obj.GetType().ToString())
			{
				case "System.Windows.Forms.ComboBox":
					//chargement du fichier de reference passé en parametre
					System.Windows.Forms.ComboBox objTmp = (System.Windows.Forms.ComboBox)obj;
					objTmp.DataSource=tb;
					objTmp.ValueMember = DfltVwVal;
					if (bConcat)
					{
						objTmp.DisplayMember =	DfltVwVal+DfltVwDisp;
					}
					else
					{
						objTmp.DisplayMember = DfltVwDisp;
					}
					if (objTmp==null)
						throw new System.NullReferenceException("La liste des références est vide.");
					return objTmp;
				case "QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox":
					//chargement du fichier de reference passé en parametre
					QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox objTmp1 = (QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox)obj;
					objTmp1.DataSource=tb;
					objTmp1.ValueMember = DfltVwVal;
					if (bConcat)
					{
						objTmp1.DisplayMember = DfltVwVal+DfltVwDisp;
					}
					else
					{
						objTmp1.DisplayMember = DfltVwDisp;
					}
					if (objTmp1==null)
						throw new System.NullReferenceException("La liste des références est vide.");
					return objTmp1;
				case "System.Windows.Forms.CheckedListBox"://	listeTypesBilans
					System.Windows.Forms.CheckedListBox objTmp2 = (System.Windows.Forms.CheckedListBox)obj;
					// The DataSource is reset to null first so the list rebinds even when it
					// already had a source.
					objTmp2.DataSource=null;
					objTmp2.DataSource=tb;
					objTmp2.ValueMember = DfltVwVal;
					if (bConcat)
					{
						objTmp2.DisplayMember = DfltVwVal+DfltVwDisp;
					}
					else
					{
						objTmp2.DisplayMember = DfltVwDisp;
					}
					if (objTmp2==null)
						throw new System.NullReferenceException("La liste des références est vide.");
					return objTmp2;
				case "System.Data.DataTable":
					return tb;
				default:
					throw new System.Exception("Ce type de contrôle n'est pas pris en charge");
			}



		}

		/// <summary>
		/// Permet de charger le fichier de reférence passé en paramètre dans une liste(combobox...)					
		/// </summary>
		/// <param name="obj">liste où l'on enregistre les valeurs du fichier de ref</param>
		/// <param name="sChRef">chemin du fichier de reférence</param>
		/// <param name="sNomTable">nom de la table dont on souhaite lire les valeurs</param>
		/// <param name="bConcat">Si true, concatenation des champs "code" et "Libelle"</param>
		/// <returns></returns>
		public object LoadRef(object obj,string sChRef, string sNomTable, bool bConcat)
		{
			// These overloads default the value and display fields to the "code" and "Libelle"
			// columns.
			return LoadRef(obj,sChRef, sNomTable, "code","Libelle", "code",bConcat);
		}

		public object LoadRef(object obj, string sChRef, string sNomTable, string DfltVwVal, string DfltVwDisp, string DfltVw)
		{
			return LoadRef(obj, sChRef, sNomTable, DfltVwVal, DfltVwDisp, DfltVw, false);
		}
		public object LoadRef(object obj, string sChRef, string sNomTable, string DfltVw)
		{
			return LoadRef(obj, sChRef, sNomTable, "code", "Libelle", DfltVw);
		}



		// Permet d'afficher le titre de l'application
		/// <summary>
		/// Permet d'afficher le titre de l'application
		/// </summary>
		/// <param name="sNomApp">Nom de l'application</param>
		/// <param name="Finess">Finess</param>
		/// <param name="Periode">période</param>
		/// <param name="Annee">Année</param>
		/// <returns></returns>
		public string EcritTitre(string sNomApp, string Finess, string Periode, string Annee,string sVersion)
		{
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();
            
			string sTxt = "";
			if ((Finess == "")||(Finess==null))
			{
				throw new System.NullReferenceException("Le champ FINESS n'a pas été déterminé. Veuillez le remplir dans Paramètres");

			}

			if ((Periode == "")||(Annee == ""))
			{
				throw new System.NullReferenceException("La période n'a pas été déterminée. Veuillez la remplir dans Paramètres");

			}

			// Periode "0" is the test quarter. It is labelled as such after the date range is
			// built.
			string[] dateTrFinProv = objetCFonctions.TrPeriodeToDate(Periode, Annee, "/");

			sTxt = sNomApp + " " + sVersion + " : FINESS : " + Finess + " Traitement du " + dateTrFinProv[0] + " au " +dateTrFinProv[1];
			
			if (Periode=="0") sTxt=sTxt + " (Trimestre de test)";
			return sTxt;
		}



		// permet de construire le texte d'affichage des parametres de configuration
		/// <summary>
		/// Permet de construire le texte d'affichage des parametres de configuration
		/// </summary>
		/// <param name="sFiness">Finess</param>
		/// <param name="sPeriode">Période</param>
		/// <param name="sAnnee">Annee</param>
		/// <returns></returns>
		public string AffParam(string sFiness, string sPeriode, string sAnnee )
		{
			FICHSUP.Format.FormatHandler objetCFmt = new FICHSUP.Format.FormatHandler();
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();
			string sTxt="";
			try
			{
				objetCFmt.VerifFmtFiness(sFiness);          
			}
			catch (System.FormatException Fer)
			{
				throw new System.Exception("Veuillez saisir le N° FINESS." + Environment.NewLine + Fer.Message); 
			}

			if ((sPeriode == null)||(sPeriode.Trim()==""))
				throw new System.Exception("Veuillez selectionner une période de traitement.");
			if ((sAnnee == null)||(sAnnee.Trim()==""))
				throw new System.Exception("Veuillez selectionner une année de traitement.");
											

			sTxt = sTxt + "FINESS : " + sFiness + ";";
			if ((sPeriode != "")&&(sAnnee != ""))
			{
				string[] dateTrFinProv= objetCFonctions.TrPeriodeToDate(sPeriode, sAnnee, "/");


				switch(sPeriode)
				{
					// Only "01" to "12" and "0" are accepted. Any other value, including "1"
					// without a leading zero, throws.
					case "01": case "02": case "03": case "04": case "05": case "06": case "07": case "08": case "09": case "10": case "11": case "12":
						sTxt = sTxt + "PERIODE DE TRAITEMENT : Période " + sPeriode + " , Année " + sAnnee + " (du " + dateTrFinProv[0] +
							" au " + dateTrFinProv[1] + ")";
						break;
					case "0":
						sTxt = sTxt + "PERIODE DE TRAITEMENT : Trimestre de test , Année " + sAnnee + " (du " + dateTrFinProv[0] +
							" au " + dateTrFinProv[1] + ")";
						break;
					default:
						throw new System.NullReferenceException("Veuillez remplir les paramètres de configuration sur la page principale.");
				}
				
			}		

			return sTxt;

		}



		/// <summary>
		/// Permet de remplir les colonnes de la dataGrid passée en parametre avec les données provenant du xml
		/// </summary>
		/// <param name="dtGrid">Dataagrid à remplir avec les valeurs du xml</param>
		/// <param name="sNomRefFic">sNomRefFic</param>
		/// <param name="sNomTableRefFic">sNomTableRefFic</param>
		/// <param name="sNomRefFmt">fichier de reference</param>
		/// <param name="sNomTableRefFmt">table du fichier de reference</param>
		/// <param name="dt">dt</param>
		/// <param name="numcol">numéros des colonnes à ne pas afficher</param>
		/// <returns></returns>
		public DataGrid AjoutDataGridTableStyle(string sPathApp,DataGrid dtGrid, string sNomRefFic, string sNomTableRefFic, string sNomRefFmt, string sNomTableRefFmt, DataTable dt, int[] numcol, int iIndexFic, int ipostype, int iPosNomRef,string sNomPrimaryKey,DataTable dtRefCCAM)
		{
			FICHSUP.Format.FormatHandler cfmt = new FICHSUP.Format.FormatHandler();
			FICHSUP.BDD.DatabaseProcessor bdt = new FICHSUP.BDD.DatabaseProcessor();
			string[] tabNomChamps = null;

			if (dtGrid == null)
				return null;

			DataGridTableStyle DgTableStyle = new DataGridTableStyle();

			if (dt == null)
			{
				return null;
			}
					

			string sType = "*";
			int iIndexKey = -1;
			int iNbColCache=0;
			//type d'application (espace, domicile,...)
			if (sNomRefFic!="")
			{
				DataTable dtRefFic = cfmt.ReadXmlToDatatable(sNomRefFic, sNomTableRefFic);
				if (dtRefFic == null)
					throw new System.NullReferenceException("Impossible d'interpréter le fichier " + sNomRefFic);


				// An assignment expression is never null, because ToString() of a DataRow value
				// returns a string, so sType takes the configured type.
				if ((sType = dtRefFic.Rows[iIndexFic][ipostype].ToString()) == null)
					throw new System.NullReferenceException("Impossible d'interpréter le fichier " + sNomRefFic);
			}


			if ((sNomRefFmt != "NoFmt")&&(sNomTableRefFmt!="NoFmt"))
			{
                
				string shfc = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["Refexc"];

				
				DataTable dtRefFmt;
				// When the format file is the one named by the Refexc setting, the table already
				// loaded by the caller is reused instead of reading the XML again.
				if ((sNomRefFmt==shfc)&&(dtRefCCAM!=null))
				{
					dtRefFmt=dtRefCCAM;
				}
				else
				{
					dtRefFmt = cfmt.ReadXmlToDatatable(sNomRefFmt, sNomTableRefFmt);
				}


				if (dtRefFmt == null)
					throw new System.NullReferenceException("Impossible d'interpréter le fichier " + sNomRefFmt);

				//on recupère les noms des champs du format du fichier selon le type choisi
				if (sType != "*")
					tabNomChamps = bdt.RecupListNomChamps(dtRefFmt, iPosNomRef);
			}

						
			DgTableStyle.MappingName = dt.TableName; 
			
			//si les tailles des colonnes ne sont pas connues, on les affiches simplement en cachant le nobs
			int i = 0;
			int j = 0;
			// numcol[0] == -1 means no column is to be hidden, so numcol must hold at least one
			// element.
			if (numcol[0] == -1)
			{
				j = dt.Columns.Count;
				for (i = 0; i < dt.Columns.Count; i++)
				{
						
						DataGridTextBoxColumn sr = new DataGridTextBoxColumn();
						sr.MappingName = dt.Columns[i].ColumnName;
						if (sType == "*"||i==0)
							sr.HeaderText = dt.Columns[i].ColumnName;
						else
							sr.HeaderText = tabNomChamps[i];
						DgTableStyle.GridColumnStyles.Add(sr);
				}
			}			
			else
			{
				//si la taille des colonnes est connue, on n'affiche pas les colonnes dont le num est dans le tab numcol et on cache des colonnes a définir (nobs, ...) */
				j = dt.Columns.Count - numcol.Length;
				for (int k = 0; k < dt.Columns.Count; k++)
				{
					//on sort de la boucle lorsque j[i] = k									
					i=0;
					// The inner loop leaves i at numcol.Length only when column k is not in
					// numcol. That is what decides whether the column is added.
					for (; i < numcol.Length; i++)
					{
						if (k == numcol[i])
							break;
					}
					//chaque colonne de dt n'a toujours pas été comparée à l'ensemble de numcol
					if (i >= numcol.Length)
					{
						DataGridTextBoxColumn sr = new DataGridTextBoxColumn();
						sr.MappingName = dt.Columns[k].ColumnName;
						if (sType == "*" || k==0)
							sr.HeaderText = dt.Columns[k].ColumnName;
						else
							sr.HeaderText = tabNomChamps[k-1];
						DgTableStyle.GridColumnStyles.Add(sr);
					}
				}		

				
			}


			dtGrid.TableStyles.Clear();												
			dtGrid.TableStyles.Add(DgTableStyle);

			float tailles = 0;
			//ajustement de la taille des colonnes a une valeur mini
			//on affecte une largeur proportionnelle à la taille de la dataGrid (pour prendre tout le disponible)
			for (i = 0; i < j; i++)
			{
				// The primary-key column gets width 0 and is left out of the width total, so it is
				// neither seen nor counted in the scaling.
				if (DgTableStyle.GridColumnStyles[i].HeaderText == sNomPrimaryKey)
				{
					DgTableStyle.GridColumnStyles[i].Width=0;
					iIndexKey=i;
					iNbColCache++; //on incrémente le nb de colonnes cachées (0)
				}
				else
				{
					dtGrid=AutoSizeCol(i,dtGrid,dt.TableName,j-iNbColCache);
 					tailles = tailles + DgTableStyle.GridColumnStyles[i].Width;
				}
        	}
			//on affecte à chaque colonne de la dataGrid une largeur proportionnelle à la largeur totale de la dataGrid
			float valmin = 0;
			
			// This scales every visible column so that together they fill the grid. For example,
			// with a grid 600 wide and widths 100 and 200, valmin is 2 and they become 200 and
			// 400.
			if (dtGrid.Width>0)
				valmin = dtGrid.Width / tailles;
			for (int iCompteur = 0; iCompteur < j; iCompteur++)
			{
				if (iCompteur != iIndexKey)
					DgTableStyle.GridColumnStyles[iCompteur].Width = (int)(DgTableStyle.GridColumnStyles[iCompteur].Width * valmin);
			}
		
			return dtGrid;
		}
		
		public DataGrid AjoutDataGridTableStyle(string sPathApp,DataGrid dtGrid,  string sNomRefFmt, string sNomTableRefFmt, DataTable dt, int[] numcol)
		{
				this.AjoutDataGridTableStyle(sPathApp,dtGrid,"","",sNomRefFmt, sNomTableRefFmt, dt, numcol,-1,-1,-1,null,null);
				return dtGrid;
		}

		public DataGrid AjoutDataGridTableStyle(string sPathApp,DataGrid dtGrid, string sNomRefFmt, string sNomTableRefFmt, DataTable dt, int[] numcol,DataTable dtRefCCAM)
		{
			this.AjoutDataGridTableStyle(sPathApp,dtGrid,"","",sNomRefFmt, sNomTableRefFmt, dt, numcol,-1,-1,-1,null,dtRefCCAM);
			return dtGrid;
		}

		/// <summary>
		/// Permet d'affecter à chaque colonne la même largeur que la largeur du texte contenu dans la colonne
		/// </summary>
		/// <param name="col">c² à modifier, </param>
		/// <param name="dataGrid1">dataGrid contenant la colonne à modifier</param>
		/// <param name="nomtable">nom de la DataGrid</param>
		/// <param name="nbcol">nb de colonnes dans la DataGrid</param>
		/// <returns></returns>
		public DataGrid AutoSizeCol(int col,DataGrid dataGrid1, string nomtable, int nbcol)
		{
			DataTable tableCC_temp = ((DataTable)dataGrid1.DataSource);

		    int nombre_enregistrement = tableCC_temp.Rows.Count;
		    int largeur_dataGrid = dataGrid1.Width;

            // jj is the grid width divided evenly among the visible columns.
            int jj = largeur_dataGrid / nbcol; // c'est pour les automatic largeur adaptable à la fen^tre et divise egalement sur les colonnes

		    if (nombre_enregistrement >= 1)
		    {
			    Graphics g = Graphics.FromHwnd(dataGrid1.Handle);
			    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		        SizeF _sizeF = new SizeF(0, 0);

                for (int i = 0; i < nombre_enregistrement; i++)
                {

                    // The measurement is capped at 500 pixels of layout width; the widest value is kept.
                    SizeF sizeLigne = g.MeasureString(dataGrid1[i, col].ToString(), dataGrid1.Font, 500, format);
                    if (sizeLigne.Width > _sizeF.Width) _sizeF = sizeLigne;//cette méthode renvoie l'espace(largeur) que prend la chaine de caractères fournie en parametre
                    //on peut imposer aussi des limites d'affichage dans la DataGrid par exemple supérieur à 500, cela signifie que la largeur ne dépassera jamais 500
                }
                g.Dispose();


			    // 8 pixels are added to the measured width as margin.
			    dataGrid1.TableStyles[nomtable].GridColumnStyles[col].Width = (int)_sizeF.Width+8;
		    }
		    return dataGrid1;
		}


		/// <summary>
		/// Permet de copier les valeurs de la 1err zone de texte dans la 2eme seulement si la 2eme est vide
		/// </summary>
		/// <param name="BoiteTexte1">1ere boite de texte</param>
		/// <param name="BoiteTexte2">2eme boite de texte</param>
		/// <returns></returns>
		public void RemplApVirg(System.Windows.Forms.TextBox BoiteTexte1, System.Windows.Forms.TextBox BoiteTexte2)
		{
			//Remplit le champ des chiffres après la virgule
			if (BoiteTexte1.Text.Trim() != "" && BoiteTexte2.Text.Trim() == "")
			{ 
				// When only the integer box is filled, "0" is put in the decimal box.
				BoiteTexte2.Text = "0";
			}

		}

		/// <summary>
		/// Premet de découper une chaine de caractères en 2 selon le nombre précisé
		/// </summary>
		/// <param name="sVal">la chaine de caractère à découper en 2</param>
		/// <param name="sValAvVirgule">renvoi la partie de la chaine sVal placée avant la virgule</param>
		/// <param name="sValApVirgule">renvoi la partie de la chaine sVal placée après la virgule</param>
		/// <param name="inbChApresVirg">le nb de caractères placés après la virgule</param>
		/// <param name="cValDefaut">caractère de remplacement par defaut (pour mettre des 0 devant la chaine)</param>
		/// <returns></returns>
		public void GestionChiffresApresVirgule(string sVal, out string sValAvVirgule, out string sValApVirgule, int inbChApresVirg, char cValDefaut)
		{
			// This splits an integer string into its part before and after the decimal point. For
			// example, "12345" with 2 digits gives "123" and "45". A value of 2 digits or fewer
			// gives "0" before the point and pads the rest, so "5" gives "0" and "05".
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

		/// <summary>
		/// Permet de vérifier si la boite de texte contient des nb décimaux et les formate avec les valeurs placées après la virgule dans la boite 2
		/// </summary>
		/// <param name="BoiteTexte1">boite de texte où figurent les chiffres avant la virgule (potentiellement décimaux)</param>
		/// <param name="BoiteTexte2">boite de texte où figurent les chiffres après la virgule</param>
		/// <returns></returns>
		public void VerifDecimale(System.Windows.Forms.TextBox BoiteTexte1, System.Windows.Forms.TextBox BoiteTexte2)
		{
			//on crée un objet de fonctions pour pouvoir remplir automatiquement les chiffres situés apres la virgule.
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();

			//Apres l'appel de fonction, remplit le champ des chiffres après la virgule s'il est vide
			if (BoiteTexte1 != null)
				this.RemplApVirg(BoiteTexte1, BoiteTexte2);

			//si le nombre saisi à droite de la virgule n'est pas un nombre -> erreur
			if (!objetCFonctions.IsInteger(BoiteTexte2.Text))
			{
				// An empty decimal box is allowed and left as it is. Any other non-integer text is
				// cleared with a message.
				if (BoiteTexte2.Text=="") return;
				BoiteTexte2.Text = "";
				MessageBox.Show("Vous ne devez saisir que des chiffres");
			}
		}

		/// <summary>
		/// Permet d'écrire le résultat d'un import (nb d'enregistrements lus, corrects et erronés)
		/// </summary>
		/// <param name="iNbLu">Nombre d'enregistrements lus</param>
		/// <param name="iNbOK">Nombre d'enregistrements corrects</param>
		/// <param name="iNbKO">Nombre d'enregistrements erronés</param>
		/// <returns></returns>
		public string EcritResultLog(int iNbLu, int iNbOK, int iNbKO)
		{
			string sTxt = "";
			sTxt = sTxt + System.Environment.NewLine;
			sTxt = sTxt + "Nombre d'enregistrements lus : " + iNbLu + System.Environment.NewLine;
			sTxt = sTxt + "Nombre d'enregistrements corrects : " + iNbOK + System.Environment.NewLine;
			sTxt = sTxt + "Nombre d'enregistrements erronés : " + iNbKO + System.Environment.NewLine;
			sTxt = sTxt + System.Environment.NewLine;
			if (iNbKO > 0)
			{
				sTxt = sTxt + "Liste des enregistrements erronés ne pouvant pas être importés" + System.Environment.NewLine;
				sTxt = sTxt + "--------------------------------------------------------------" + System.Environment.NewLine;
			}
			return sTxt;
		}

		/// <summary>
		/// Permet d'écrire le résultat d'un export (nb d'enregistrements lus, corrects et erronés)
		/// </summary>
		/// <param name="iNbLu">Nombre d'enregistrements lus</param>
		/// <param name="iNbOK">Nombre d'enregistrements corrects</param>
		/// <param name="iNbKO">Nombre d'enregistrements erronés</param>
		/// <returns></returns>
		public string EcritExportResultLog(int iNbLu, int iNbOK, int iNbKO)
		{
			string sTxt = "";
			sTxt = sTxt + "Nombre d'enregistrements lus : " + iNbLu + System.Environment.NewLine;
			sTxt = sTxt + "Nombre d'enregistrements corrects : " + iNbOK + System.Environment.NewLine;
			sTxt = sTxt + "Nombre d'enregistrements erronés : " + iNbKO + System.Environment.NewLine;
			sTxt = sTxt + System.Environment.NewLine;
			if (iNbKO > 0)
			{
				sTxt = sTxt + "Liste des enregistrements erronés ne pouvant pas être exportés" + System.Environment.NewLine;
				sTxt = sTxt + "--------------------------------------------------------------";
			}
			return sTxt;
		}

		/// <summary>
		/// Permet d'écrire un titre souligné pour le log
		/// </summary>
		/// <param name="sTitre">titre à écrire</param>
		/// <returns></returns>
		public string EcritTitreLog(string sTitre)
		{
			string sTxt = "";
			sTxt = sTxt + sTitre + System.Environment.NewLine;
			sTxt = sTxt + "------------------------------------------------------------------" + System.Environment.NewLine;
			return sTxt;
		}

		/// <summary>
		/// Permet d'écrire un message dans le fichier log
		/// </summary>
		/// <param name="sPathApp">Chemin de l'application</param>
		/// <param name="sNomProduit">Nom du produit pour le cartouche</param>
		/// <param name="fichier">fichier log</param>
		/// <param name="AffCart">Affichage du cartouche</param>
		/// <param name="AffDate">Affichage de la date de l'opération</param>
		/// <param name="Append">ajout à la fin du fichier si true, fichier écrasé sinon</param>
		/// <param name="Message">message à écrire</param>
		public void EcritFichierLog(string sPathApp, string sNomProduit, string fichier, bool AffCart, bool AffDate, bool Append, string Message)
		{
			// Append adds to an existing log. Otherwise FileMode.Create truncates it. The stream
			// is opened and closed on every call, so each line is flushed immediately.
			FileStream fs;
			if (Append)
			{
				fs = new FileStream(fichier, FileMode.Append);
			}
			else
			{
				fs = new FileStream(fichier, FileMode.Create);
			}
			// Encoding.Default is the system ANSI code page, the same encoding used to read and
			// write the import files.
			StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
			if (AffCart)
			{
				// The header reads FINESS, period and year from the parameter database, so those
				// parameters must be saved before a log is written with AffCart true.
				Cartouche(sPathApp, sw, "Config", sNomProduit);
			}
			if (AffDate)
			{
				sw.WriteLine("DATE OPERATION : " + DateTime.Now);
			}
			sw.WriteLine(Message);
			sw.Close();
		}

		/// <summary>
		/// Permet d'écrire un message dans le fichier log sans cartouche
		/// </summary>
		/// <param name="fichier">fichier log</param>
		/// <param name="AffDate">Affichage de la date de l'opération</param>
		/// <param name="Append">ajout à la fin du fichier si true, fichier écrasé sinon</param>
		/// <param name="Message">message à écrire</param>
		public void EcritFichierLog(string fichier, bool AffDate, bool Append, string Message)
		{
			// With no header, sPathApp and the product name are not needed and are passed as null.
			EcritFichierLog(null, null, fichier, false, AffDate, Append, Message);
		}

		/// <summary>
		/// Permet d'écrire le cartouche du rapport à partir des paramètres enregistrés
		/// </summary>
		/// <param name="sPathApp">Chemin de l'application</param>
		/// <param name="fs">flux d'écriture du rapport</param>
		/// <param name="sNomTable">nom de la table de paramètres</param>
		/// <param name="sProduit">Nom du produit</param>
		public void Cartouche(string sPathApp, StreamWriter fs, string sNomTable, string sProduit)
		{
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();
			FICHSUP.BDD.DatabaseProcessor objTrtBD = new FICHSUP.BDD.DatabaseProcessor();
			string sFiness = objTrtBD.RechBDDParamByNom(sPathApp, "FINESS");
			string sPeriode = objTrtBD.RechBDDParamByNom(sPathApp, "Periode");
			string sAnnee = objTrtBD.RechBDDParamByNom(sPathApp, "Annee");
			string[] dateTr = objetCFonctions.TrPeriodeToDate(sPeriode, sAnnee, "/");
			fs.WriteLine("");
			fs.WriteLine("---------------------------------------------------------------------------------------------------------------------");
			fs.WriteLine("                                                          ");
			fs.WriteLine("Rapport de " + sProduit);
			fs.WriteLine("");
			fs.WriteLine("FINESS : " + sFiness);
			fs.WriteLine("PERIODE DE TRAITEMENT DU " + dateTr[0] + " AU " + dateTr[1]);
			fs.WriteLine("DATE DE TRAITEMENT : " + DateTime.Now.ToString());
			fs.WriteLine("                                                          ");
			fs.WriteLine("---------------------------------------------------------------------------------------------------------------------");
			fs.WriteLine("                                                          ");
			fs.WriteLine("                                                          ");
		}

		/// <summary>
		/// Permet de créer le fichier rapport avec son cartouche
		/// </summary>
		/// <param name="Nomfichier">fichier rapport</param>
		/// <param name="sProduit">Nom du produit</param>
		/// <param name="sFiness">Finess</param>
		/// <param name="sPeriode">période</param>
		/// <param name="sAnnee">Annee</param>
		public void Cartouche(string Nomfichier, string sProduit, string sFiness, string sPeriode, string sAnnee)
		{
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();
			string[] dateTr = objetCFonctions.TrPeriodeToDate(sPeriode, sAnnee, "/");
			// FileMode.Create starts a new report file, overwriting any previous one.
			FileStream fs = new FileStream(Nomfichier, FileMode.Create);
			StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
			sw.WriteLine("");
			sw.WriteLine("------------------------------------------------------------------");
			sw.WriteLine("                                                          ");
			sw.WriteLine("Rapport de " + sProduit);
			sw.WriteLine("");
			sw.WriteLine("FINESS : " + sFiness);
			sw.WriteLine("PERIODE DE TRAITEMENT M" + sPeriode + " (DU " + dateTr[0] + " AU " + dateTr[1] + ")");
			sw.WriteLine("DATE DE TRAITEMENT : " + DateTime.Now.ToString());
			sw.WriteLine("                                                          ");
			sw.WriteLine("------------------------------------------------------------------");
			sw.WriteLine("                                                          ");
			sw.WriteLine("                                                          ");
			sw.Close();
		}

		/// <summary>
		/// Permet d'écrire dans le log les regroupements effectués par lettre-clé
		/// </summary>
		/// <param name="sNomLog">nom du fichier log</param>
		/// <param name="sNomTable">nom de la table concernée</param>
		/// <param name="dtableNb">enregistrements regroupés</param>
		/// <param name="lim">index du champ lettre clés</param>
		/// <param name="nbChamps">index du champ contenant le nb d'occurences</param>
		private void AffLogRgrt(string sNomLog, string sNomTable, DataTable dtableNb, int lim, int nbChamps)
		{
			EcritFichierLog(sNomLog, false, true, "----------------------------------------------------------");
			EcritFichierLog(sNomLog, false, true, "Regroupement des lettres clés du fichier '" + sNomTable + "'");
			EcritFichierLog(sNomLog, false, true, "----------------------------------------------------------");
			EcritFichierLog(sNomLog, false, true, "");
			EcritFichierLog(sNomLog, false, true, "ATTENTION : Plusieurs lettre-clés identiques ont été trouvées dans le fichier " + sNomTable + " importé. ");
			EcritFichierLog(sNomLog, false, true, "");
			EcritFichierLog(sNomLog, false, true, "La règle suivante a été appliquée :");
			// The rule text differs by table because those tables merge a price differently: the
			// minimum for the last purchase price and a weighted average for the average price,
			// for example (10×2 + 20×3)/5 = 16.
			if (sNomTable == "mon")
			{
				EcritFichierLog(sNomLog, false, true, "- la valeur minimale du 'dernier prix d'achat' trouvée dans le fichier a été importé. ");
				EcritFichierLog(sNomLog, false, true, "- le 'prix moyen' =  Somme (prix moyen * Nombre UCD total) / Somme( Nombre UCD total) ");
				EcritFichierLog(sNomLog, false, true, "- les autres valeurs ont été sommées");
				EcritFichierLog(sNomLog, false, true, "");
				EcritFichierLog(sNomLog, false, true, "Veuillez vérifier que la valeur du dernier prix d'achat correspond bien à celle souhaitée.");
			}
			else if (sNomTable == "dmi")
			{
				EcritFichierLog(sNomLog, false, true, "- le 'prix moyen' =  Somme (prix moyen * Nombre LPP posés) / Somme( Nombre LPP posés) ");
				EcritFichierLog(sNomLog, false, true, "- les autres valeurs ont été sommées");
				EcritFichierLog(sNomLog, false, true, "");
			}
			else
			{
				EcritFichierLog(sNomLog, false, true, "- les valeurs des champs autres que les lettre-clés ont été sommées");
				EcritFichierLog(sNomLog, false, true, "");
			}
			EcritFichierLog(sNomLog, false, true, "Voici la liste des lettre-clés concernées :");
			for (int iCpt = 0; iCpt < dtableNb.Rows.Count; iCpt++)
			{
				// lim and nbChamps are column indexes in dtableNb. The key code is read at lim and
				// the merged count at nbChamps.
				EcritFichierLog(sNomLog, false, true, "- Lettre-clé : " + dtableNb.Rows[iCpt][lim] + ", nb d'occurences trouvées : " + dtableNb.Rows[iCpt][nbChamps]);
			}
			EcritFichierLog(sNomLog, false, true, "");
		}

		/// <summary>
		/// Double les apostrophes d'une valeur insérée entre quotes dans une requête
		/// </summary>
		/// <param name="sVal">valeur à protéger</param>
		/// <returns></returns>
		private static string EchappeSql(string sVal)
		{
			if (sVal == null)
				return null;
			return sVal.Replace("'", "''");
		}



		/// <summary>
		/// Permet de sauvegarder les nom des fichiers d'import dans l'applic selon que l'on traite des fichiers stc ou pas
		/// </summary>
		/// <param name="sList">Liste des fichiers d'import</param>
		/// <param name="bSTC">Indique si l'on est en STC ou non</param>
		/// <returns></returns>
		public void SauvListFicCfg(string sPathApp, string[] sList, bool bSTC)
		{
			FICHSUP.BDD.DatabaseProcessor objTrtBD = new FICHSUP.BDD.DatabaseProcessor();
			string sNomsFic = "";
			// The names are stored as one ';'-separated value, for example "a.txt;b.txt". An empty
			// list stores "".
			foreach (string sfic in sList)
			{
				if (sNomsFic != "")
					sNomsFic = sNomsFic + ";";
				sNomsFic = sNomsFic + sfic;
			}
			string sNomParam;
			if (bSTC)
			{
				sNomParam = "ListFicSTC";
			}
			else
			{
				sNomParam = "ListFicNonSTC";
			}
			objTrtBD.CopieDataToBDD(sPathApp, sNomParam, sNomsFic);
		}

		/// <summary>
		/// Permet d'enregistrer le type de traitement choisi (stc ou pas)
		/// </summary>
		/// <param name="sPathApp"></param>
		/// <param name="sSTC"></param>
		public void SauvInfoSTC(string sPathApp, string sSTC)
		{
			FICHSUP.BDD.DatabaseProcessor objTrtBD = new FICHSUP.BDD.DatabaseProcessor();
			objTrtBD.CopieDataToBDD(sPathApp, "STC", sSTC);	
		}



		/// <summary>
		/// Permet d'initialiser les fichiers d'import dans l'applic selon que l'on traite des fichiers stc ou pas
		/// </summary>
		/// <param name="bSTC">Indique si l'on est en STC ou non</param>
		public void EffaceListFicCfg(string sPathApp, bool bSTC)
		{
			FICHSUP.BDD.DatabaseProcessor objTrtBD = new FICHSUP.BDD.DatabaseProcessor();
			string sNomParam;
			if (bSTC)
			{
				sNomParam = "ListFicSTC";
			}
			else
			{
				sNomParam = "ListFicNonSTC";
			}
			// This stores an empty string rather than deleting the parameter.
			objTrtBD.CopieDataToBDD(sPathApp, sNomParam, "");
		}

		/// <summary>
		/// Permet de regrouper les enregistrements de la table spécifiée lorsque les enregistrements possèdent le même finess, la même période, la même année et la même lettre cles
		/// </summary>
		/// <param name="sPathApp">chemin de l'application</param>
		/// <param name="sNomTableSrc">Nom de la table d'import</param>
		/// <param name="sNomTableDest">Nom de la table où enregistrer le résultat</param>
		/// <param name="sNomTableRef">Nom de la table de référence</param>
		/// <param name="sNomRef">Nom du fichier de référence</param>
		/// <param name="sNomLog">nom du fichier log</param>
		/// <param name="iPosNomRef">position du champ contenant les noms ou références dans le fichier ref</param>
		/// <param name="iPosTaillRef">position du champ contenant la taille des lettres clés</param>
		/// <param name="posdepart">index à partir duquel on copie la table source</param>
		/// <param name="lim">index du champ lettre clés dans le fichier ref</param>
		/// <returns></returns>
		public void GroupTable(string sPathApp, string sNomTableSrc, string sNomTableDest, string sNomTableRef, string sNomRef, string sNomLog, int iPosNomRef, int iPosTaillRef, int posdepart, int lim)
		{
			// Création de l'objet format pour lire le fichier ref
			FICHSUP.Format.FormatHandler objCFmt = new FICHSUP.Format.FormatHandler();
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();
			FICHSUP.BDD.DatabaseProcessor objTrtBD = new FICHSUP.BDD.DatabaseProcessor();

			DataTable dtableNb;
			//Finess et periode et Annee
			string NomFichParamFiness = "FINESS";
			string NomFichParamPeriode = "Periode";
			string NomFichParamAnnee = "Annee";
			// Quotes are doubled because these values are later placed inside '...' literals in
			// the delete queries. A value such as O'X becomes O''X.
			string sFiness = EchappeSql(objTrtBD.RechBDDParamByNom(sPathApp, NomFichParamFiness));
			string sPeriode = EchappeSql(objTrtBD.RechBDDParamByNom(sPathApp, NomFichParamPeriode));
			string sAnnee = EchappeSql(objTrtBD.RechBDDParamByNom(sPathApp, NomFichParamAnnee));

			//requetes
			string req;

			//CHARGEMENT BASE DE DONNEES ACCESS
			//On récupère les données du fichier à partir de la base de données
			//Accès à la BD communes
			string ChaineRepert = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];

			string ChaineBD = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + ChaineRepert;

			QUATEVIA.API.PP.UTILS.BD.AccesBD bd = new QUATEVIA.API.PP.UTILS.BD.AccesBD(ChaineBD);

            

			//on vérifie que le tableau a des enregistrements
			req = "SELECT * FROM " + sNomTableSrc;

			DataTable dtable = bd.doREQ_SEL_DT(req, sNomTableSrc);
			if (dtable == null)
			{
				throw new System.NullReferenceException( "impossible de regrouper les enregistrements");
			}

			//on importe le format du fichier
			DataTable dtRefFmt = objCFmt.ReadXmlToDatatable(sNomRef, sNomTableRef);			
			if (dtRefFmt == null)
			{
				throw new System.NullReferenceException("impossible de récupérer le format du fichier " + sNomTableRef);
			}

			//recupération du nb d'entrées de la table de format du fichier en param
			int iNbChamps = dtRefFmt.Rows.Count;
			//on charge les champs du format de la table
			//on recupère les noms des champs du format du fichier selon le type choisi
			string[] tabNomChamps = objTrtBD.RecupListNomChamps(dtRefFmt, iPosNomRef);

			//on recupère les tailles des champs du format de la table
			//on recupère les noms des champs du format du fichier selon le type choisi
			int[] tabTaillChamps = objTrtBD.RecupListTailleChamps(dtRefFmt, iPosTaillRef);			

			//on supprime la table temporaire si elle existe et on la recréé (table temporaire)
			bd.doREQ_ACT("DROP TABLE Tmp");

			// In this overload the FINESS, period and year come from the saved parameters rather
			// than from arguments. The rows of this table are never summed by key code: repeated
			// key codes are only listed.
			if (sNomTableDest == "ftn")
			{
				//insertion des lignes
				req = "SELECT * INTO Tmp FROM " + sNomTableSrc;
				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de traiter les enregistrements"));
				}
				// This lists each key code present more than once together with its count. Column
				// 0 is the key code and column 1 is Nb, as the log loop below reads them.
				req = "SELECT " + tabNomChamps[lim] + ",Count(Tmp." + tabNomChamps[lim] + ") AS Nb FROM Tmp GROUP BY Tmp." + tabNomChamps[lim] + " HAVING Count(Tmp." + tabNomChamps[lim] + ")>1";
				DataTable dtableregrpt = bd.doREQ_SEL_DT(req, "Tmp");
				//s'il existe des enregistrements ayant les memes lettres clés
				if (dtableregrpt.Rows.Count > 0)
				{
					//on écrit les données du log
                    EcritFichierLog(sNomLog, false, true, "" );
					EcritFichierLog(sNomLog, false, true, "ATTENTION : Plusieurs lettre-clés identiques ont été trouvées dans le fichier " + sNomTableDest + " importé. ");
					EcritFichierLog(sNomLog, false, true, "" );
					EcritFichierLog(sNomLog,false,true, "La règle suivante a été appliquée :");
					EcritFichierLog(sNomLog,false,true, "- les enregistrements n'ont pas été regroupés");
					EcritFichierLog(sNomLog, false, true, "" );
					EcritFichierLog(sNomLog, false, true, "Voici la liste des lettre-clées concernées :" );
                    for (int iCpt = 0; iCpt < dtableregrpt.Rows.Count; iCpt++)
					{
                         EcritFichierLog(sNomLog, false,true, "- Lettre-clé : "+dtableregrpt.Rows[iCpt][0]+", nb d'occurences trouvées : "+dtableregrpt.Rows[iCpt][1]);
					}

				}

                req = objTrtBD.ReqCopieNouvEnr(sNomTableDest, dtable.Columns.Count, tabNomChamps, lim + 1, posdepart);
				//on enregistre les enregistrements de la table d'import où les lettres cles sont distinctes dans la table sNomTableDest
				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de regrouper les enregistrements"));
				}
			}
			else
			{

				req = objTrtBD.ReqRegrpt(tabNomChamps, iNbChamps, sNomTableSrc, posdepart, lim);
				//insertion des lignes regroupées avec la reqDestinée à regrouper les enregistrements s'ils ont les memes lettres cles
				//sinon à les concatener
				//par défaut, on ne concatene pas, on insert tout (erreur s'ils existent deja)

				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de regrouper les enregistrements"));
				}

				req = "SELECT * FROM Tmp";
				dtableNb = bd.doREQ_SEL_DT(req, "Tmp");
				// An empty Tmp stops the import with a message box and a log entry, and nothing is
				// written to the destination table.
				if (dtableNb.Rows.Count == 0)
				{
					string sTitreImport = this.EcritTitreLog("Regroupement des lettres clés du fichier '" + sNomTableDest + "'");                   
					this.EcritFichierLog(sNomLog, false, true, sTitreImport + System.Environment.NewLine + "Aucun enregistrement valide n'a été importé.Regroupement impossible.");
					MessageBox.Show("Aucun enregistrement valide du fichier '" + sNomTableDest + "' n'a pu être trouvé. Importation impossible.");
					//on sort de la fonction
					return;
				}

				req = "SELECT * FROM Tmp WHERE Nb > 1";
				dtableNb = bd.doREQ_SEL_DT(req, "Tmp");

				//s'il y a des doublons vrais (ayant les mêmes autres champs), ou vide ayant le même contenu) et des faux (entre cles)
				//Doublons vrais + Réels (nvs) : pas de message
				//Doublons vrais + faux : regroupés, message
				//Doublons vrais : message
				//si il existe des enregistrements 
				string[] tabListFic = { "ftn", "atu" };
				//requetes
				req = "SELECT DISTINCT " + sNomTableDest + ".NOBS FROM Tmp," + sNomTableDest + " WHERE Tmp." + NomFichParamAnnee + " =" +
					sNomTableDest + "." + NomFichParamAnnee + "" + " AND Tmp." + NomFichParamPeriode + " =" + sNomTableDest + "." + NomFichParamPeriode + "" + " AND Tmp." + NomFichParamFiness + " = " +
					sNomTableDest + "." + NomFichParamFiness + "" + " AND Tmp." + tabNomChamps[lim] + " = " + sNomTableDest + "." + tabNomChamps[lim] + "";
				// For the tables named in tabListFic, the column before the key code is also part
				// of the record's identity, so the existence test joins on it as well.
				if (objetCFonctions.bCompListe(sNomTableDest, tabListFic))
				{
					req = req + " AND Tmp." + tabNomChamps[lim-1] + " = " + sNomTableDest + "." + tabNomChamps[lim-1] + "";
				}
				DataTable tabExisterenregistrement = bd.doREQ_SEL_DT(req, sNomTableDest);

				int iNbEnrExist = tabExisterenregistrement.Rows.Count;

				string sTexteRempl = "";
				string sTextNbTot = "";
				//on vérifie que les enregistrement ne sont pas des doublons (on n'affiche de message que si ce ne sont pas des doublons et des réels (nvs)
				//==> il faut les vérifier en même temps
				if (tabExisterenregistrement.Rows.Count > 0)
				{
					sTexteRempl = "ATTENTION : des enregistrements ayant des lettre-clés identiques à votre import existent déjà sur la période et l'établissement considérés du fichier '" + sNomTableDest + "'. Souhaitez-vous les importer et ainsi écraser ceux dont les lettre-clés existeraient déjà?" + System.Environment.NewLine + System.Environment.NewLine + "Si vous cliquez sur Oui, tous les enregistrements corrects de votre fichier seront importés dans la table. Dans le cas où il y aurait des lettre-clés de votre fichier existant dans la table, ils seront remplacés." + System.Environment.NewLine + System.Environment.NewLine + "Si vous cliquez sur non, seuls seront importés les données dont la lettre-clé n'existent pas dans la table." + System.Environment.NewLine + System.Environment.NewLine + "Cliquez sur Annuler si vous ne souhaitez importer aucune donnée.";
					DialogResult result = MessageBox.Show(sTexteRempl, "Avertissement : FICHIER '" + sNomTableDest + "'", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
					if (result == DialogResult.Yes)
					{
						sTexteRempl = "Ces enregistrements ont été remplacés.";
						// "Yes" deletes the existing rows that share a key code with Tmp. Every
						// Tmp row then inserts without a clash.
						req = "DELETE " + sNomTableDest + ".* FROM " + sNomTableDest + ",Tmp WHERE " + sNomTableDest + "." + NomFichParamFiness + "='" + sFiness + "'" +
							" AND " + sNomTableDest + "." + NomFichParamPeriode + "='" + sPeriode + "'" +
							" AND " + sNomTableDest + "." + NomFichParamAnnee + "='" + sAnnee + "' AND Tmp." + tabNomChamps[lim] +
							" = " + sNomTableDest + "." + tabNomChamps[lim] + "";
						if (objetCFonctions.bCompListe(sNomTableDest, tabListFic))
						{
							req = req + " AND Tmp." + tabNomChamps[lim-1] + " = " + sNomTableDest + "." + tabNomChamps[lim-1] + "";
						}

						//on supprime d'abord les enregistrements existant à l'identique dans ftn
						//suppression des doublons vrais dans ftn (meme finess pmsi annee enreg has)
						if (!bd.doREQ_ACT(req))
						{
							throw (new System.Exception("Impossible de supprimer les enregistrements"));
						}
						if (dtableNb.Rows.Count > 0)
						{
							//ON ECRIT LE LOG
							this.AffLogRgrt(sNomLog, sNomTableDest, dtableNb, lim, iNbChamps);
						}

					}
					else if (result == DialogResult.No)
					{
						sTexteRempl = "Ces enregistrements ont été conservés.";
						sTextNbTot = " et suppression des doublons";
						//on supprime les enregistrements dans la table temporaire pour ne pas les ajouter
						req = "DELETE * FROM Tmp WHERE " + tabNomChamps[lim] + " IN (SELECT " + tabNomChamps[lim] + " FROM " + sNomTableDest + " WHERE Tmp." + NomFichParamFiness + "='" + sFiness + "' AND Tmp." + NomFichParamPeriode + "='" + sPeriode + "' AND Tmp." + NomFichParamAnnee + "='" + sAnnee + "' AND Tmp." + tabNomChamps[lim] + " = " + sNomTableDest + "." + tabNomChamps[lim] + "";                            

						//LA REQUETE EST A FAIRE AVEC LA 2EME COLONNE DES LIMITES SI LETTRE CLE
						
						if (objetCFonctions.bCompListe(sNomTableDest, tabListFic))
						{
							req = req + " AND Tmp." + tabNomChamps[lim-1] + " = " + sNomTableDest + "." + tabNomChamps[lim-1] + "";
						}
						req = req + ")";
						if (!bd.doREQ_ACT(req))
						{
							throw (new System.Exception("Impossible de supprimer les enregistrements"));
						}
					}
					else
					{
						throw (new System.Exception("Action annulée par l'utilisateur."));
					}
				}


				//on additionne s'il existe des doublons faux dans ftn (meme entree critère)
				for (int i = lim + 1; i < dtable.Columns.Count; i++)
				{
					// Only the last purchase price is excluded here. In the other overload the
					// average price is excluded as well.
					if (tabNomChamps[i] != "DERNIERPXACHAT")
					{
						req = objTrtBD.ReqVerifValMax(tabNomChamps[i], tabTaillChamps[i]);                            
						if (!bd.doREQ_ACT(req))
						{
							throw (new System.Exception("Impossible de regrouper les enregistrements"));
						}
					}
				}

				//insertion des enregistrements qui restent dans ftn
				req = objTrtBD.ReqCopieNouvEnr(sNomTableDest, dtable.Columns.Count, tabNomChamps, lim + 1, posdepart);

				//on enregistre les enregistrements de la table d'import où les lettres cles sont distinctes dans la table sNomTableDest
				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de regrouper les enregistrements"));
				}


				//calcul du nb d'enregistrements concernés
				req = "SELECT * FROM " + sNomTableSrc;
				// iNbEnreg counts the import table, iNbKo the grouped rows actually copied. The
				// gap between them is the number of rows merged or dropped.
				int iNbEnreg = bd.doREQ_SEL_DT(req, sNomTableSrc).Rows.Count;

				//calcul du nb d'enregistrements concernés
				req = "SELECT * FROM Tmp";
				int iNbKo = bd.doREQ_SEL_DT(req, "Tmp").Rows.Count;


                string sMsg = iNbEnrExist + " enregistrement(s) trouvé(s) dans le fichier mais déjà présents dans la table." + sTexteRempl + "\n" +
	                    iNbEnreg + " enregistrement(s) correct(s) récupérés(s) => " + iNbKo + " enregistrement(s) importé(s) après regroupement par lettre-clés"+sTextNbTot+".";
				//si des enregistrements existent à l'identique la requête renvoie des résultats
				MessageBox.Show(sMsg, "Importation du fichier '" + sNomTableDest + "'");
			}
		}

		/// <summary>
		/// Permet de regrouper les enregistrements de la table spécifiée lorsque les enregistrements possèdent le même finess, la même période, la même année et la même lettre cles
		/// </summary>
		/// <param name="sPathApp">chemin de l'application</param>
		/// <param name="sNomTableSrc">Nom de la table d'import</param>
		/// <param name="sNomTableDest">Nom de la table où enregistrer le résultat</param>
		/// <param name="sNomTableRef">Nom de la table de référence</param>
		/// <param name="sNomRef">Nom du fichier de référence</param>
		/// <param name="sNomLog">nom du fichier log</param>
		/// <param name="iPosNomRef">position du champ contenant les noms ou références dans le fichier ref</param>
		/// <param name="iPosTaillRef">position du champ contenant la taille des lettres clés</param>
		/// <param name="posdepart">index à partir duquel on copie la table source</param>
		/// <param name="lim">index du champ lettre clés dans le fichier ref</param>
		/// /// <param name="sFiness">Finess</param>
		/// /// <param name="sPeriode">période</param>
		/// /// <param name="sAnnee">Annee</param>
		/// /// <param name="sTypeImport">type d'import a effetuer</param>
		public void GroupTable(string sPathApp, string sNomTableSrc, string sNomTableDest, string sNomTableRef, string sNomRef, string sNomLog, int iPosNomRef, int iPosTaillRef, int posdepart, int lim, string sFiness, string sPeriode, string sAnnee, string sTypeImport, string sTypePeriode)
		{
			// Création de l'objet format pour lire le fichier ref
			FICHSUP.Format.FormatHandler objCFmt = new FICHSUP.Format.FormatHandler();
			FICHSUP.metier.CFonctions objetCFonctions = new FICHSUP.metier.CFonctions();
			FICHSUP.BDD.DatabaseProcessor objTrtBD = new FICHSUP.BDD.DatabaseProcessor();

			DataTable dtableNb;
			//Finess et periode et Annee
			string NomFichParamFiness = "FINESS";
			string NomFichParamPeriode = "Periode";
			string NomFichParamAnnee = "Annee";

            //on calcule la date du bon de versement
            string[] dtBonVers = objetCFonctions.TrPeriodeToDate(sPeriode, sAnnee, null);

            // Escaping is done after TrPeriodeToDate, so the date conversion receives the raw
            // values and only the SQL text receives the doubled quotes.
            sFiness = EchappeSql(sFiness);
            sPeriode = EchappeSql(sPeriode);
            sAnnee = EchappeSql(sAnnee);

			//requetes
			string req;

			//CHARGEMENT BASE DE DONNEES ACCESS
			//On récupère les données du fichier à partir de la base de données
			//Accès à la BD communes
			string ChaineRepert = sPathApp + System.Configuration.ConfigurationSettings.AppSettings["bd"];

			string ChaineBD = "provider = Microsoft.Jet.OLEDB.4.0;Data Source=" + ChaineRepert;

			QUATEVIA.API.PP.UTILS.BD.AccesBD bd = new QUATEVIA.API.PP.UTILS.BD.AccesBD(ChaineBD);



			//on vérifie que le tableau a des enregistrements
			req = "SELECT * FROM " + sNomTableSrc;

			DataTable dtable = bd.doREQ_SEL_DT(req, sNomTableSrc);
			if (dtable == null)
			{
				throw new System.NullReferenceException("impossible de regrouper les enregistrements");
			}

			//on importe le format du fichier
			DataTable dtRefFmt = objCFmt.ReadXmlToDatatable(sNomRef, sNomTableRef);
			if (dtRefFmt == null)
			{
				throw new System.NullReferenceException("impossible de récupérer le format du fichier " + sNomTableRef);

			}



			//recupération du nb d'entrées de la table de format du fichier en param
			int iNbChamps = dtRefFmt.Rows.Count;
			//on charge les champs du format de la table
			//on recupère les noms des champs du format du fichier selon le type choisi
			string[] tabNomChamps = objTrtBD.RecupListNomChamps(dtRefFmt, iPosNomRef);

			//on recupère les tailles des champs du format de la table
			//on recupère les noms des champs du format du fichier selon le type choisi
			int[] tabTaillChamps = objTrtBD.RecupListTailleChamps(dtRefFmt, iPosTaillRef);			

			//on supprime la table temporaire si elle existe et on la recréé (table temporaire)
			bd.doREQ_ACT("DROP TABLE Tmp");

			if (sNomTableDest == "ftn")
			{
				//insertion des lignes
                req = "SELECT Distinct FINESS, TYPFIC, ANNEE, PERIODE, FINAUTO, TYPMAT, trim(tmpftn.VALFTN) as VALFTN, trim(tmpftn.VALFTR) as VALFTR, trim(tmpftn.NBFTN) as NBFTN, trim(tmpftn.NBFTR) as NBFTR INTO Tmp FROM " + sNomTableSrc;

				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de traiter les enregistrements"));
				}

                //on ne réintegre pas les enregistrements des périodes + récentes en présence de l'option "Conserver les données déjà présentes"
                //on réintègre uniq les données des périodes anterieures  
                //on supprime ce qu'il y a dans la table temporaire si sa periode est plus récente que dans la table principale
                if (sTypeImport != "ImportRemplace")
                {
                    // Three import modes are used. "ImportRemplace" touches nothing in the main
                    // table here. "ImportAjoutTous" deletes the matching existing rows so the
                    // imported ones replace them. Any other mode removes the matching rows from
                    // Tmp so the existing data is kept.
                    if (sTypeImport == "ImportAjoutTous")
                    {

                        // The delete is restricted to the configured FINESS, period and year, and
                        // it matches on the key code and on PERIODE. Rows of other establishments
                        // or periods that share a key code stay untouched.
                        req = "DELETE m.* FROM " + sNomTableDest + " m, Tmp t WHERE m." + NomFichParamFiness + "='" + sFiness + "'"
                        + " AND m." + NomFichParamPeriode + "='" + sPeriode + "'"
                        + " AND m." + NomFichParamAnnee + "='" + sAnnee + "'"
                        + " AND m." + tabNomChamps[lim] + " =t." + tabNomChamps[lim] + ""
                        + " AND m.PERIODE=t.PERIODE ";

                        string req1 = req;
                        // For this table the column just before the key code is part of the
                        // identity, so both columns must match for a row to count as the same
                        // record.
                        req = req1 + " AND m." + tabNomChamps[lim - 1] + " = t." + tabNomChamps[lim - 1] + "";


                        if (!bd.doREQ_ACT(req))
                        {
                            throw (new System.Exception("Impossible de supprimer les enregistrements"));
                        }
                    }
                    else
                    {//on ajoute tout ce qu'il y a en le périmètre de ce qu'il y a déjà

                        req = "DELETE t.* FROM Tmp t," + sNomTableDest + " m WHERE  t." + tabNomChamps[lim] + " = m." + tabNomChamps[lim] + ""
                            + " AND t." + NomFichParamFiness + "='" + sFiness + "'"
                            + " AND t." + NomFichParamPeriode + "='" + sPeriode + "'"
                            + " AND t." + NomFichParamAnnee + "='" + sAnnee + "'"
                            + " AND t.PERIODE=m.PERIODE";
                            

                        string req1 = req;
                        req = req1 + " AND t." + tabNomChamps[lim - 1] + " = m." + tabNomChamps[lim - 1] + "";

                        if (!bd.doREQ_ACT(req))
                        {
                            throw (new System.Exception("Impossible de supprimer les enregistrements"));
                        }
                    }
                    
                }

				// Key codes that still appear more than once in Tmp are only reported in the log.
				// For this table the rows are copied as they are, not summed.
				req = "SELECT " + tabNomChamps[lim] + ",Count(Tmp." + tabNomChamps[lim] + ") AS Nb FROM Tmp GROUP BY Tmp." + tabNomChamps[lim] + " HAVING Count(Tmp." + tabNomChamps[lim] + ")>1";
				DataTable dtableregrpt = bd.doREQ_SEL_DT(req, "Tmp");
				//s'il existe des enregistrements ayant les memes lettres clés
				if (dtableregrpt.Rows.Count > 0)
				{
					//on écrit les données du log

					EcritFichierLog(sNomLog, false, true, "");
					EcritFichierLog(sNomLog, false, true, "ATTENTION : Plusieurs lettre-clés identiques ont été trouvées dans le fichier " + sNomTableDest + " importé. ");
					EcritFichierLog(sNomLog, false, true, "");
					EcritFichierLog(sNomLog, false, true, "La règle suivante a été appliquée :");
					EcritFichierLog(sNomLog, false, true, "- les enregistrements n'ont pas été regroupés");
					EcritFichierLog(sNomLog, false, true, "");
					EcritFichierLog(sNomLog, false, true, "Voici la liste des lettre-clées concernées :");
					for (int iCpt = 0; iCpt < dtableregrpt.Rows.Count; iCpt++)
					{
						EcritFichierLog(sNomLog, false, true, "- Lettre-clé : " + dtableregrpt.Rows[iCpt][0] + ", nb d'occurences trouvées : " + dtableregrpt.Rows[iCpt][1]);
					}

					req = objTrtBD.ReqCopieNouvEnr(sNomTableDest, dtable.Columns.Count, tabNomChamps, lim + 1, posdepart);
					//on enregistre les enregistrements de la table d'import où les lettres cles sont distinctes dans la table sNomTableDest
					if (!bd.doREQ_ACT(req))
					{
						throw (new System.Exception("Impossible de regrouper les enregistrements"));
					}

				}
                else
                {
                    //on enregistre les enregistrements de la table d'import où les lettres cles sont distinctes dans la table sNomTableDest
                    req = objTrtBD.ReqCopieNouvEnr(sNomTableDest, dtable.Columns.Count, tabNomChamps, lim + 1, posdepart);
                    if (!bd.doREQ_ACT(req))
                    {
                        throw (new System.Exception("Impossible de regrouper les enregistrements"));
                    }
                }

                // The count is taken from Tmp before it is recreated, so it reports the rows
                // copied by this import.
                EcritFichierLog(sNomLog, false, true, " => " + bd.doREQ_SEL_DT("SELECT * FROM Tmp", "Tmp").Rows.Count + " enregistrement(s) importé(s) après regroupement par lettre-clés");
			}
			else
			{
                //pour les tables d'ajout, si finess et periode et annee sont a blanc
                //on ne permet pas d'ajouter des enr a blanc car on verifiera l'unicité a l'interface pour le saisie manuelle 
                if (sNomTableDest == "mon")
                {
                    // Lines with a zero unit count are removed before grouping. Format(...,'0')
                    // rounds the value, so any count that rounds to 0 is dropped as well.
                    if (!bd.doREQ_ACT(" delete from tmpmon where format(NBUCDTOT,'0')='0'"))
                    {
                        throw (new System.Exception("Impossible de regrouper les enregistrements"));
                    }
                }
                if (sNomTableDest == "dmi")
                {
                    if (!bd.doREQ_ACT(" delete from tmpdmi where format(NBLPPPOSES,'0')='0' "))
                    {
                        throw (new System.Exception("Impossible de regrouper les enregistrements"));
                    }
                }

				// ReqRegrpt builds Tmp from the import table, grouped by key code. The Nb column
				// it produces is read below as the number of source rows merged into each group.
				req = objTrtBD.ReqRegrpt(tabNomChamps, iNbChamps, sNomTableSrc, posdepart, lim);
				//insertion des lignes regroupées avec la reqDestinée à regrouper les enregistrements s'ils ont les memes lettres cles
				//sinon à les concatener
				//par défaut, on ne concatene pas, on insert tout (erreur s'ils existent deja)

				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de regrouper les enregistrements"));
				}

				req = "SELECT * FROM Tmp";
				dtableNb = bd.doREQ_SEL_DT(req, "Tmp");
				// An empty Tmp means every imported row was filtered out. The method then logs
				// this and returns before any delete or copy, so the main table is left as it was.
				if (dtableNb.Rows.Count == 0)
				{
					string sTitreImport = this.EcritTitreLog("Regroupement des lettres clés du fichier '" + sNomTableDest + "'");
					this.EcritFichierLog(sNomLog, false, true, sTitreImport + System.Environment.NewLine + "=> Aucun enregistrement n'a été importé, aucun regroupement est possible.");
					//on sort de la fonction
					return;
				}

				// Rows with Nb > 1 are the key codes that were merged. AffLogRgrt lists them after
				// the insert step only if something is left to import.
				req = "SELECT * FROM Tmp WHERE Nb > 1";
				dtableNb = bd.doREQ_SEL_DT(req, "Tmp");

				//s'il y a des doublons vrais (ayant les mêmes autres champs), ou vide ayant le même contenu) et des faux (entre cles)
				//Doublons vrais + Réels (nvs) : pas de message
				//Doublons vrais + faux : regroupés, message
				//Doublons vrais : message
				//si il existe des enregistrements 
				string[] tabListFic = { "ftn", "atu" };
				//requetes
				req = "SELECT DISTINCT " + sNomTableDest + ".NOBS FROM Tmp," + sNomTableDest + " WHERE Tmp." + NomFichParamAnnee + " =" +
					sNomTableDest + "." + NomFichParamAnnee + "" + " AND Tmp." + NomFichParamPeriode + " =" + sNomTableDest + "." + NomFichParamPeriode + "" + " AND Tmp." + NomFichParamFiness + " = " +
					sNomTableDest + "." + NomFichParamFiness + "" + " AND Tmp." + tabNomChamps[lim] + " = " + sNomTableDest + "." + tabNomChamps[lim] + "";
				if (objetCFonctions.bCompListe(sNomTableDest, tabListFic))
				{
					req = req + " AND Tmp." + tabNomChamps[lim-1] + " = " + sNomTableDest + "." + tabNomChamps[lim-1] + "";
				}
				DataTable tabExisterenregistrement = bd.doREQ_SEL_DT(req, sNomTableDest);

				int iNbEnrExist = tabExisterenregistrement.Rows.Count;

				string sTexteRempl = "";
				string sTextNbTot = "";
				//on vérifie que les enregistrement ne sont pas des doublons (on n'affiche de message que si ce ne sont pas des doublons et des réels (nvs)
				//==> il faut les vérifier en même temps

                if (sTypeImport != "ImportRemplace")
                {
                    if (sTypeImport == "ImportAjoutTous")
                    {
                        sTexteRempl = "Ces enregistrements ont été remplacés.";
                        // With "Mois" only the same period is replaced. Otherwise every existing
                        // period up to the selected one is matched. CInt makes "3" and "03"
                        // compare equal, where a text comparison would not.
                        if (sTypePeriode == "Mois")
                        {
                            req = "DELETE m.* FROM " + sNomTableDest + " m, Tmp t WHERE m." + NomFichParamFiness + "='" + sFiness + "'" +
                           " AND cint(m." + NomFichParamPeriode + ")=cint('" + sPeriode + "')" +
                           " AND m." + NomFichParamAnnee + "='" + sAnnee + "' AND m." + tabNomChamps[lim] +
                           " =t." + tabNomChamps[lim] + " AND m.PERIODE=t.PERIODE ";
                        }
                        else
                        {
                            // A cumulative import carries earlier periods again, so matching
                            // existing rows of earlier periods of the same year are deleted too.
                            // This avoids storing them twice.
                            req = "DELETE m.* FROM " + sNomTableDest + " m, Tmp t WHERE m." + NomFichParamFiness + "='" + sFiness + "'" +
                           " AND cint(m." + NomFichParamPeriode + ")<=cint('" + sPeriode + "')" +
                           " AND m." + NomFichParamAnnee + "='" + sAnnee + "' AND m." + tabNomChamps[lim] +
                           " =t." + tabNomChamps[lim] + " AND m.PERIODE=t.PERIODE ";
                        }
                        if (objetCFonctions.bCompListe(sNomTableDest, tabListFic))
                        {
                            req = req + " AND t." + tabNomChamps[lim - 1] + " = m." + tabNomChamps[lim - 1] + "";
                        }

                        //on supprime d'abord les enregistrements existant à l'identique dans ftn
                        //suppression des doublons vrais dans ftn (meme finess pmsi annee enreg has)
                        if (!bd.doREQ_ACT(req))
                        {
                            throw (new System.Exception("Impossible de supprimer les enregistrements"));
                        }
                    }
                    else
                    {
                        sTexteRempl = "Ces enregistrements ont été conservés.";
                        sTextNbTot = " et suppression des doublons";
                        //on supprime les enregistrements dans la table temporaire pour ne pas les ajouter
                        if (sTypePeriode == "Mois")
                        {
                            req = "DELETE t.* FROM Tmp t," + sNomTableDest + " m WHERE  t." + tabNomChamps[lim] + " = m." + tabNomChamps[lim] + ""
                                + " AND m." + NomFichParamFiness + "='" + sFiness + "' AND cint(m." + NomFichParamPeriode + ")=cint('" + sPeriode + "')"
                                + " AND m." + NomFichParamAnnee + "='" + sAnnee + "' AND m.PERIODE=t.PERIODE";
                        }
                        else
                        {
                            req = "DELETE t.* FROM Tmp t," + sNomTableDest + " m WHERE t." + tabNomChamps[lim] + " = m." + tabNomChamps[lim] + ""
                                + " AND m." + NomFichParamFiness + "='" + sFiness + "' AND cint(m." + NomFichParamPeriode + ")<=cint('" + sPeriode + "')"
                                + " AND m." + NomFichParamAnnee + "='" + sAnnee + "' AND m.PERIODE=t.PERIODE";
                        }
                                    

                                    
                        if (objetCFonctions.bCompListe(sNomTableDest, tabListFic))
                        {
                            req = req + " AND t." + tabNomChamps[lim - 1] + " = m." + tabNomChamps[lim - 1] + "";
                        }

                        if (!bd.doREQ_ACT(req))
                        {
                            throw (new System.Exception("Impossible de supprimer les enregistrements"));
                        }
                    }
                }
                



				//on vérifie s'il existe des doublons faux dans ftn (meme entree critère)
				for (int i = lim + 1; i < dtable.Columns.Count; i++)
				{
					// Every summed column after the key code is passed to ReqVerifValMax with its
					// declared field size. The last purchase price and the average price are not
					// sums, so they are skipped.
					if ((tabNomChamps[i] != "DERNIERPXACHAT") && (tabNomChamps[i] != "PRIXMOYEN"))
					{
						req = objTrtBD.ReqVerifValMax(tabNomChamps[i], tabTaillChamps[i]);
						if (!bd.doREQ_ACT(req))
						{
							throw (new System.Exception("Impossible de regrouper les enregistrements"));
						}
					}
				}

				//calcul du nb d'enregistrements concernés
				req = "SELECT * FROM Tmp";
				int iNbKo = bd.doREQ_SEL_DT(req, "Tmp").Rows.Count;
				// The grouping notice is written only when merged key codes exist and at least one
				// row survived the conflict handling. Otherwise there would be nothing imported to
				// warn about.
				if ((dtableNb.Rows.Count > 0) && (iNbKo > 0))
				{
					this.AffLogRgrt(sNomLog, sNomTableDest, dtableNb, lim, iNbChamps);
				}

				//insertion des enregistrements qui restent
				req = objTrtBD.ReqCopieNouvEnr(sNomTableDest, dtable.Columns.Count, tabNomChamps, lim + 1, posdepart);

				//on enregistre les enregistrements de la table d'import où les lettres cles sont distinctes dans la table sNomTableDest
				if (!bd.doREQ_ACT(req))
				{
					throw (new System.Exception("Impossible de regrouper les enregistrements"));
				}

				//calcul du nb d'enregistrements concernés total de la table d'import
				req = "SELECT * FROM " + sNomTableSrc;
				int iNbEnreg = bd.doREQ_SEL_DT(req, sNomTableSrc).Rows.Count;

                string sMsg;
                // With nothing left in Tmp, the counts of existing rows would be misleading, so
                // only the zero result is reported.
                if (iNbKo > 0)
                {
                    sMsg = iNbEnrExist + " enregistrement(s) trouvé(s) dans le fichier mais déjà présents dans la table." + sTexteRempl + "\n" +
                         iNbEnreg + " enregistrement(s) correct(s) récupérés(s) => " + iNbKo + " enregistrement(s) importé(s) après regroupement par lettre-clés" + sTextNbTot + ".";
                }
                else
                {
                    sMsg =  " => " + iNbKo + " enregistrement(s) importé(s) après regroupement par lettre-clés" + sTextNbTot + ".";
                }

				//si des enregistrements existent à l'identique la requête renvoie des résultats
				MessageBox.Show(sMsg, "Importation du fichier '" + sNomTableDest + "'");

                //on écrit le message dans le journal
                EcritFichierLog(sNomLog, false, true, sMsg);

			}
		}

		/// <summary>
		/// Permet de vérifier les paramètres associés au fichier spécifié lorsque toutes les périodes sont admises
		/// </summary>
		/// <param name="sPathApp">Chemin de l'application</param>
		/// <param name="sFicIn">Nom du fichier d'origine</param>
		/// <param name="sFicOut">Nom du fichier de sortie</param>
		/// <param name="sFicLog">Nom du fichier Log</param>
		/// <param name="sNomProduit">Nom du produit pour le log</param>
		/// <param name="bAffCart">Affichage du cartouche dans le log</param>
		/// <param name="sTypeFic">Type de fichier à tester</param>
		/// <param name="bAppendFicOut">fichier ecrase si false ou filemode.Append si true</param>
		/// <param name="iNbLu">Nombre d'enregistrements lus</param>
		/// <param name="iNbOK">Nombre d'enregistrements corrects</param>
		/// <param name="iNbKO">Nombre d'enregistrements erronés</param>
		/// <returns></returns>
		public void CompPeriodeParamVsFic(string sPathApp, string sFicIn, string sFicOut, string sFicLog, string sNomProduit, bool bAffCart, string sTypeFic, bool bAppendFicOut, out int iNbLu, out int iNbOK, out int iNbKO)
		{
			//création des objets locaux
			FICHSUP.metier.CFonctions objCFonctions = new FICHSUP.metier.CFonctions();
			//recup finess et periode
			string NomFichParamFiness = "FINESS";
			string NomFichParamPeriode = "Periode";
			string NomFichParamAnnee = "Annee";
			string ligne = "";

			string sTxtKo = "";
			//on cree un objet format pour acceder a la DB du format
			FICHSUP.BDD.DatabaseProcessor objCTrtBD = new FICHSUP.BDD.DatabaseProcessor();

			//on initialise les compteurs
			iNbLu = 0;
			iNbOK = 0;
			iNbKO = 0;

			//creation d'un tableau de chaine contenant ce qu'il ne faut pas selectionner

			string[] tab = { "200701", "200702" };
			string sFinessParam = objCTrtBD.RechBDDParamByNom(sPathApp, NomFichParamFiness);
			string sPeriodeParam = objCTrtBD.RechBDDParamByNom(sPathApp, NomFichParamPeriode);
			string sAnneeParam = objCTrtBD.RechBDDParamByNom(sPathApp, NomFichParamAnnee);

			StreamReader srFic = new StreamReader(sFicIn, System.Text.Encoding.Default);
			StreamWriter swOutPut = new StreamWriter(sFicOut, bAppendFicOut, System.Text.Encoding.Default);

			try
			{

				while ((ligne = srFic.ReadLine()) != null)
				{
					iNbLu = iNbLu + 1;
					try
					{
						// Each line is read as fixed positions: characters 0-8 are the FINESS,
						// 9-11 the file type and 12-17 the period as YYYYMM. A line shorter than
						// 18 characters makes Substring throw, and the inner catch counts that
						// line as erroneous instead of stopping the whole file.
						if (ligne.Substring(0, 9) != sFinessParam)
						{
							iNbKO = iNbKO + 1;
							sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
							sTxtKo = sTxtKo + "  [Finess incorrect-> Finess attendu : " + sFinessParam + ", Finess trouvé : " + ligne.Substring(0, 9) + "]\n";
						}
						else if (ligne.Substring(9, 3) != sTypeFic)
						{
							iNbKO = iNbKO + 1;
							sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
							sTxtKo = sTxtKo + "  [Type de fichier incorrect-> Type de fichier attendu : " + sTypeFic + ", Type de fichier trouvé : " + ligne.Substring(9, 3) + "]\n";
						}
						else if (Convert.ToInt64(ligne.Substring(12, 6)) > Convert.ToInt64(sAnneeParam + sPeriodeParam))
						{
							iNbKO = iNbKO + 1;
							sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
							sTxtKo = sTxtKo + "  [Enregistrement hors période-> Période maximum attendue : " + sPeriodeParam+"/" +sAnneeParam + ", Période trouvée : " + ligne.Substring(16, 2)+"/" +ligne.Substring(12, 4)+ "]\n";
						}
						else if (objCFonctions.bCompListe(ligne.Substring(12, 6), tab))
						{
							iNbKO = iNbKO + 1;
							sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
							sTxtKo = sTxtKo + "  [Période M1 ou M2-> Vous ne pouvez pas importer de données M1 et M2, veuillez les enregistrer dans la période en cours pour qu'ils soient pris en compte.\n";
						}
						else
						{
							iNbOK = iNbOK + 1;
							//ecriture dans le fichier
							swOutPut.WriteLine(ligne);
						}

					}
					catch (Exception er)
					{
						iNbKO = iNbKO + 1;
						sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
						sTxtKo = sTxtKo + "  [Enregistrement erroné " + er.Message + "]";
					}

				}

			}
			catch
			{
				throw new Exception("Erreur lors de la vérification des paramètres du fichier suivant : " + sFicIn);
			}
			finally
			{
				srFic.Close();
				swOutPut.Close();
			}

			//on ecrit les entetes (titre + nb enrg )
			string sTxtLog = "";
			//Titre
			sTxtLog = sTxtLog + EcritTitreLog("Vérification des paramètres de configuration (FINESS, Type de fichier et détection des \"hors période\"");
			//Résultat
			sTxtLog = sTxtLog + EcritResultLog(iNbLu, iNbOK, iNbKO);

			//on ecrit les enregistrements incorrects s'il y en a
			if (iNbKO > 0)
				sTxtLog = sTxtLog + sTxtKo + System.Environment.NewLine;

			//on écrit le fichier log
			EcritFichierLog(sPathApp,sNomProduit,sFicLog, bAffCart, false, true, sTxtLog);
		}


        /// <summary>
        /// Permet de vérifier les paramètres associés au fichier spécifié lorsque toutes les périodes sont admises
        /// </summary>
        /// <param name="sPathApp">Chemin de l'application</param>
        /// <param name="sFicIn">Nom du fichier d'origine</param>
        /// <param name="sFicOut">Nom du fichier de sortie</param>
        /// <param name="sFicLog">Nom du fichier Log</param>
        /// <param name="sNomProduit">Nom du produit pour le log</param>
        /// <param name="bAffCart">Affichage du cartouche dans le log</param>
        /// <param name="sTypeFic">Type de fichier à tester</param>
        /// <param name="bAppendFicOut">fichier ecrase si false ou filemode.Append si true</param>
        /// <param name="iNbLu">Nombre d'enregistrements lus</param>
        /// <param name="iNbOK">Nombre d'enregistrements corrects</param>
        /// <param name="iNbKO">Nombre d'enregistrements erronés</param>
        /// <returns></returns>
        public void CompPeriodeParamVsFic(string sPathApp, string sFicIn, string sFicOut, string sFicLog, string sNomProduit, bool bAffCart, string sTypeFic, bool bAppendFicOut, out int iNbLu, out int iNbOK, out int iNbKO,  string sFiness, string sPeriode, string sAnnee, string sTypePeriode)
        {
            //création des objets locaux
            FICHSUP.metier.CFonctions objCFonctions = new FICHSUP.metier.CFonctions();
            string ligne = "";
            string sTxtKo = "";
            //on cree un objet format pour acceder a la DB du format
            FICHSUP.BDD.DatabaseProcessor objCTrtBD = new FICHSUP.BDD.DatabaseProcessor();

            //on initialise les compteurs
            iNbLu = 0;
            iNbOK = 0;
            iNbKO = 0;

            //creation d'un tableau de chaine contenant ce qu'il ne faut pas selectionner
            string[] tab = { "200701", "200702" };


            StreamReader srFic = new StreamReader(sFicIn, System.Text.Encoding.Default);
            StreamWriter swOutPut = new StreamWriter(sFicOut, bAppendFicOut, System.Text.Encoding.Default);
                                                            
            try
            {                             

                while ((ligne = srFic.ReadLine()) != null)
                {
                    iNbLu = iNbLu + 1;
                    try
                    {
                        if (ligne.Substring(0, 9) != sFiness)
                        {
                            iNbKO = iNbKO + 1;
                            sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
                            sTxtKo = sTxtKo + "  [Finess incorrect-> Finess attendu : " + sFiness + ", Finess trouvé : " + ligne.Substring(0, 9) + "]\n";
                        }
                        else if (ligne.Substring(9, 3) != sTypeFic)
                        {
                            iNbKO = iNbKO + 1;
                            sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
                            sTxtKo = sTxtKo + "  [Type de fichier incorrect-> Type de fichier attendu : " + sTypeFic + ", Type de fichier trouvé : " + ligne.Substring(9, 3) + "]\n";
                        }
                        else if ((sTypePeriode == "Periode") && (Convert.ToInt64(ligne.Substring(12, 6)) > Convert.ToInt64(sAnnee + sPeriode)))
                        {
                            iNbKO = iNbKO + 1;
                            sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
                            sTxtKo = sTxtKo + "  [Enregistrement hors période-> Période maximum attendue : " + sPeriode + "/" + sAnnee + ", Période trouvée : " + ligne.Substring(16, 2) + "/" + ligne.Substring(12, 4) + "]\n";
                        }
                        else if ((sTypePeriode != "Periode") && (Convert.ToInt64(ligne.Substring(12, 6)) != Convert.ToInt64(sAnnee + sPeriode)))
                        {
                            iNbKO = iNbKO + 1;
                            sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
                            sTxtKo = sTxtKo + "  [Enregistrement hors période-> Période maximum attendue : " + sPeriode + "/" + sAnnee + ", Période trouvée : " + ligne.Substring(16, 2) + "/" + ligne.Substring(12, 4) + "]\n";
                        }
                        else if (objCFonctions.bCompListe(ligne.Substring(12, 6), tab))
                        {
                            iNbKO = iNbKO + 1;
                            sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
                            sTxtKo = sTxtKo + "  [Période M1 ou M2-> Vous ne pouvez pas importer de données M1 et M2, veuillez les enregistrer dans la période en cours pour qu'ils soient pris en compte.\n";
                        }
                        else
                        {
                            iNbOK = iNbOK + 1;
                            //ecriture dans le fichier
                            swOutPut.WriteLine(ligne);
                        }

                    }
                    catch (Exception er)
                    {
                        iNbKO = iNbKO + 1;
                        sTxtKo = sTxtKo + "[Ligne " + iNbLu + "][" + ligne + "]" + System.Environment.NewLine;
                        sTxtKo = sTxtKo + "  [Enregistrement erroné " + er.Message + "]";
                    }
                }


            }
            catch
            {
                throw new Exception("Erreur lors de la vérification des paramètres du fichier suivant : " + sFicIn);
            }
            finally
            {
                srFic.Close();
                swOutPut.Close();
            }

            //on ecrit les entetes (titre + nb enrg )
            string sTxtLog = "";
            //Titre
            sTxtLog = sTxtLog + EcritTitreLog("*** Vérification des paramètres de configuration (FINESS, Type de fichier et détection des \"hors période\") ***");
            //Résultat
            sTxtLog = sTxtLog + EcritResultLog(iNbLu, iNbOK, iNbKO);

            //on ecrit les enregistrements incorrects s'il y en a
            if (iNbKO > 0)
                sTxtLog = sTxtLog + sTxtKo + System.Environment.NewLine;

            //on écrit le fichier log
            EcritFichierLog(sPathApp, sNomProduit, sFicLog, bAffCart, false, true, sTxtLog);
        }



		/// <summary>
		/// Permet de récupérer les infos de format d'1 fichier dans la DB forlat
		/// </summary>
		/// <param name="sFic">fichier concerné</param>
		/// <param name="sNomRef">DB du format</param>
		/// <param name="sNomTable">nom de la table dans la DB du format</param>
		/// <param name="sPKey">Primary Key</param>
		/// <returns></returns>
		public DataRow RechInfosFormat(string sFic, string sNomRef, string sNomTable, string sPKey)
		{
			//on cree un objet format pour acceder a la DB du format
			FICHSUP.Format.FormatHandler objCFmt = new FICHSUP.Format.FormatHandler();

			//on cree un dataTable a partir du format
			DataTable newDtRef;

			//on importe le format
			DataTable dtRefFmt = objCFmt.ReadXmlToDatatable(sNomRef, sNomTable);
			
			newDtRef = dtRefFmt;

			//on recherche l'occurence correspondant au fichier declaré dans le fichier de config
			DataColumn[] colonnePrim = new DataColumn[1];
			// The key column is set as the primary key because Rows.Find searches only on the
			// primary key. Note that newDtRef and dtRefFmt are the same table object.
			colonnePrim[0] = dtRefFmt.Columns[sPKey];
			newDtRef.PrimaryKey = colonnePrim;

			// A missing row throws, so callers never receive null.
			DataRow info = newDtRef.Rows.Find(sFic);
			if (info == null)
			{
				throw new System.NullReferenceException("Le fichier " + sFic + " n'existe pas.");
			}
			else
			{
				return info;
			}

		}

		/// <summary>
		/// Fonction permettant de vérifier si la saisie en cours n'a pas déjà son homologue dans la table (Fusionne test doublon et test existe)
		/// </summary>
		/// <param name="sConnectString"></param>
		/// <param name="sNomTable"></param>
		/// <param name="sCondition"></param>
		/// <param name="sNomTableCfg"></param>
		/// <param name="NumEnr"></param>
		/// <param name="sListChampsUnique"></param>
		/// <param name="sListVal"></param>
		public void TestUnicite(string sConnectString, string[] sListChampsUnique, string[] sListVal, string sNomTable, string sNomTableCfg, string sCondition, string NumEnr)
		{
			
			QUATEVIA.API.PP.UTILS.BD.AccesBD bd = new QUATEVIA.API.PP.UTILS.BD.AccesBD(sConnectString);
			string req = "";

			// On vérifie que le nb de champs que l'on suppose unique est identique aux valeurs pour ces champs
			if (sListChampsUnique.Length != sListVal.Length)
			{
				throw new Exception("Les champs cités sont incohérents avec les valeurs données");
			}

			//requete
			req = req + "SELECT " + sNomTable + ".* FROM " + sNomTable;

            //on ajoute la table de parametre si elle est fournie pour la condition
			if (sNomTableCfg != null) { req = req + "," + sNomTableCfg; }

            //on ajoute la condition
			req = req + sCondition;

            //on ajoute is la valeur des critères est differente de Nocode
			for (int iIndex = 0; iIndex < sListChampsUnique.Length; iIndex++)
			{
				// "NoCode" marks a field with no uniqueness constraint, so it is left out of the
				// WHERE clause. When the first value is "NoCode", the table allows only one record
				// at all.
				if (sListChampsUnique[iIndex] != "NoCode")
					req = req + " AND ["+ sListChampsUnique[iIndex]+"] = '" + EchappeSql(sListVal[iIndex]) + "'";
			}

			DataTable dtable = bd.doREQ_SEL_DT(req,sNomTable);
			if (dtable == null)
			{
				throw new System.NullReferenceException("Table " + sNomTable + " invalide");
			}

			string sMess = "";
			if (dtable.Rows.Count == 1)
			{
                //si l'enregistrement n'existe pas
                if (dtable.Rows[0]["NOBS"].ToString() != NumEnr)
                {                    
                    if (sListVal[0] == "NoCode")
                    {
                        sMess = "Un seul enregistrement doit être saisi pour ce fichier.";
                        throw new Exception(sMess);
                    }
                    else
                    {
                        if (sNomTable == "atu")
                        {
                            sMess = "Un enregistrement est déjà saisi pour cette lettre-clé et cet établissement.";
                            throw new Exception(sMess);
                        }
                        else
                        {
                            sMess = "Un enregistrement est déjà saisi pour cette lettre-clé.";
                            throw new Exception(sMess);
                        }
                    }
                }
			}
			else if (dtable.Rows.Count > 1)
			{
				sMess = "Vous avez plus d'un enregistrement avec cette combinaison de clés, vous devez les regrouper avant d'en saisir de nouvelles.";
				throw new Exception(sMess);
			}
			
		}
	}
}
