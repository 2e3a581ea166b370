using System;
using System.IO;
using System.Configuration; 
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;
using System.Globalization;
using FICHSUP.metier;
using FICHSUP.Fichiers; 
using FICHSUP.Format;
using QUATEVIA.API.PP.UTILS.BD;

namespace FICHSUP.BDD
{
	/// <summary>
	/// Classe de traitements de données en base
	/// </summary>
	public class DatabaseProcessor
	{
		private string _PathApplication; //chemin de l'exécutable
		
		public DatabaseProcessor()
		{
			//find path application exe
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			_PathApplication = fi.DirectoryName;	
		}

		/// <summary>
		/// Double les apostrophes d'une valeur insérée dans une chaîne SQL
		/// </summary>
		/// <param name="sVal">valeur à protéger</param>
		/// <returns>la valeur protégée</returns>
		private static string EchapperQuotes(string sVal)
		{
			if(sVal==null)
				return sVal;
			return sVal.Replace("'","''");
		}

		public void MAJChampsNull(string sPathApp,string sNomTable,string sNomRefFmt,string sNomTableFmt,int postaille,string sKey)
		{
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			string sQuery;
			FormatHandler formatXml = new FormatHandler();
			CFonctions fonct = new CFonctions();

			//----------Controles ----
			if(sPathApp=="" || sPathApp==null)
				throw(new ConfigurationException("Erreur de configuration : Chemin de l'application introuvable"));
			if(sNomTable==null || sNomTable=="")
				throw(new NullReferenceException("Nom de table invalide"));
			if(sNomTableFmt==null || sNomTableFmt=="")
				throw(new NullReferenceException("Nom de table invalide")); 
			if(File.Exists(sNomRefFmt)==false)
				throw(new FileNotFoundException("Fichier introuvable",sNomRefFmt));
			if(postaille<0)
				throw(new ArgumentException("Champ invalide")); 
			//-------------------------
			DataTable dtChampsRef = formatXml.ReadXmlToDatatable(sNomRefFmt,sNomTableFmt);
			if(dtChampsRef==null)
				throw(new NullReferenceException("Impossible d'interpréter le fichier "+sNomRefFmt));
                
			sQuery = "SELECT * FROM "+ sNomTable;
			DataTable dt = BD.doREQ_SEL_DT(sQuery,sNomTable);
			if(dt==null)
				throw(new NullReferenceException("Impossible d'accéder à la table "+sNomTable));
                
			foreach(DataColumn col in dt.Columns)
			{
				if(col.DataType.FullName=="System.String")
				{
					sQuery = "UPDATE "+sNomTable+" SET "+col.ColumnName+" = STRING$("+dtChampsRef.Rows[col.Ordinal][postaille].ToString()+",' ') WHERE "+col.ColumnName+" IS NULL";
					if(!BD.doREQ_ACT(sQuery))
						throw(new Exception("Impossible de modifier la table "+sNomTable));
				}
				if(col.DataType.FullName=="System.Int32")
				{
					if( col.ColumnName != sKey || sKey == null)
					{
						sQuery = "UPDATE "+sNomTable+" SET "+col.ColumnName+" = 0 WHERE "+col.ColumnName+" IS NULL";
						if(!BD.doREQ_ACT(sQuery))
							throw(new Exception("Impossible de modifier la table "+sNomTable));
					}
				}
			}
		}

		/// <summary>
		/// copie une donnée en base
		/// </summary>
		/// <param name="sPathApp">path racine de l'application</param>
		/// <param name="sVar">nom du champ</param>
		/// <param name="sData">valeur</param>
		public void CopieDataToBDD(string sPathApp,string sVar,string sData)
		{
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			string sQuery;
                
			sQuery = "UPDATE Config SET "+sVar+" = '"+EchapperQuotes(sData)+"'";

			if(!BD.doREQ_ACT(sQuery))
				throw(new Exception("La copie des paramètres dans la base de données a échoué."));
		}

		/// <summary>
		/// Récupération d'un paramètre en base
		/// </summary>
		/// <param name="sPathApp">path racine de l'application</param>
		/// <param name="sNom">nom du champ à rechercher</param>
		/// <returns></returns>
		public string RechBDDParamByNom(string sPathApp,string sNom)
		{
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			DataTable dtChampsRef = BD.doREQ_SEL_DT("SELECT "+sNom+" FROM Config","Config");
			if(dtChampsRef==null)
				throw(new Exception("Impossible de récupérer le paramètre '"+sNom+"' demandé"));
			if(dtChampsRef.Rows.Count==1)
				return dtChampsRef.Rows[0][0].ToString();
			else throw(new Exception("Il existe pas ou plusieurs occurences de '"+sNom+"'"));
		}

		/// <summary>
		/// Récupération d'un paramètre en base
		/// </summary>
		/// <param name="sNom">nom du champ à recupérer</param>
		/// <returns></returns>
		public string RechBDDParamByNom(string sNom)
		{
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			string sFolderExe = fi.DirectoryName;	
			string fileName=sFolderExe+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			DataTable dtChampsRef = BD.doREQ_SEL_DT("SELECT "+sNom+" FROM Config","Config");
			if(dtChampsRef==null)
				throw(new Exception("Impossible de récupérer le paramètre '"+sNom+"' demandé"));
			if(dtChampsRef.Rows.Count==1)
				return dtChampsRef.Rows[0][0].ToString();
			else throw(new Exception("Il existe pas ou plusieurs occurences de '"+sNom+"'"));
		}

		/// <summary>
		/// copie une donnée en base
		/// </summary>
		/// <param name="sVar">nom du champ</param>
		/// <param name="sData">valeur</param>		
		public void CopieDataToBDD(string sVar,string sData)
		{
			FileInfo fi = new FileInfo(Application.ExecutablePath);
			string sFolderExe = fi.DirectoryName;	
			string fileName=sFolderExe+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			string sQuery;
                
			sQuery = "UPDATE Config SET "+sVar+" = '"+EchapperQuotes(sData)+"'";

			if(!BD.doREQ_ACT(sQuery))
				throw(new Exception("La copie des paramètres dans la base de données a échoué."));
		}
		
		/// <summary>
		/// génère un schema.ini avec la description du fichier fmt
		/// </summary>
		/// <param name="sPathApplication">chemin de l'application</param>
		/// <param name="tListTables">nom des fichiers (hors extension)</param>
		/// <param name="tListFic">liste des fichiers</param>
		/// <param name="tListFicFmt">liste des fichiers de format</param>
		/// <param name="sRepWks">répertoire destination des fichiers</param>
		/// <param name="sep">séparateur contenu dans le fichier</param>
		private void ImportFileToBase(string sPathApplication,string connectString,string[] tListTables, 
			string[] tListFic,string[] tListFicFmt,string[] tNomTableFicFmt, string sRepWks,string sep,bool bNumAuto)
		{
			AccesBD BD = new AccesBD(connectString);
			string sNomTable,sNomFic,sNomFicWks,sNomFicFmt,sNomTableFic;

			CFichierXml fichXml = new CFichierXml();
			//creation du schema.ini de chaque fichier

			//------Controles------
			if(sRepWks=="" ||sRepWks==null)
				throw(new ArgumentException("Répertoire inexistant ou invalide",sRepWks));
			if(Directory.Exists(sRepWks)==false)
				throw(new ArgumentException("Répertoire introuvable",sRepWks));
			if(tListTables==null)
				throw(new NullReferenceException("Création de tables impossible")); 
			if(tListFic==null)
				throw(new NullReferenceException("Aucune référence de fichiers n'existe.Importation impossible." )); 
			if(tListFicFmt==null)
				throw(new NullReferenceException("Aucune référence de fichiers n'existe.Importation impossible." ));
			if(tNomTableFicFmt==null)
				throw(new NullReferenceException("Création de tables impossible")); 
            
			foreach(string sTable in tListTables)
			{
				if(sTable=="" || sTable==null)
					throw(new ArgumentException("Un des fichiers de la liste est invalide",sTable+".fmt"));
			}
			foreach(string sFichier in tListFic)
			{
				if(sFichier=="" || sFichier == null)
					throw(new ArgumentException("Un des fichiers de la liste est invalide",sFichier));

				if(File.Exists(sFichier)==false)
					throw(new ArgumentException("Fichier introuvable",sFichier));
			}
			foreach(string sFormat in tListFicFmt)
			{
				if(sFormat=="" || sFormat == null)
					throw(new ArgumentException("Un des fichiers de la liste est invalide",sFormat));

				if(File.Exists(sFormat)==false)
					throw(new ArgumentException("Fichier introuvable",sFormat));
			}
			//-------------------------
			try
			{
				for( int i=0;i< tListTables.Length;i++)
				{
					sNomTable = tListTables[i] ;//-- nom de la table
					sNomFic = tListFic[i];
					sNomFicFmt = tListFicFmt[i];
					sNomTableFic = tNomTableFicFmt[i];
                
					if(fichXml.PathFicIsXml(sNomFicFmt))
						XmlToSchemaIni(sPathApplication,sNomFic,sep,sNomFicFmt,sNomTableFic);
					else
						SchemaIni(sPathApplication,sNomFic,sep,sNomFicFmt);
                
					sNomFicWks = sNomFic.Substring(sNomFic.LastIndexOf("\\")+1,sNomFic.Length-sNomFic.LastIndexOf("\\")-1);
					//-------copie du fichier dans la base
					sNomFicWks=sPathApplication+ConfigurationSettings.AppSettings["bdwks"]+"\\"+sNomFicWks;
					if(!File.Exists(sNomFicWks))
						File.Copy(sNomFic,sNomFicWks);
					if(BD.ImporterFichier(sNomFicWks,sNomTable,1)==false)
						throw(new Exception("Erreur lors de l'importation du fichier "+sNomFic));
					if(bNumAuto)
					{
						BD.doREQ_ACT("ALTER TABLE "+sNomTable+" ADD COLUMN NOBS COUNTER");
						BD.doREQ_ACT("ALTER TABLE "+sNomTable+" ADD PRIMARY KEY(NOBS)");
					}
				}
			}
			catch(ArgumentException)
			{
				throw(new Exception("Chaine de connection invalide"));
			}
			catch(NullReferenceException)
			{
				throw(new Exception("Aucune référence n'existe pour cet liste"));
			}
		}			

		/// <summary>
		/// génère un schema.ini avec la description du fichier fmt
		/// </summary>
		/// <param name="sPathApplication">chemin de l'application</param>
		/// <param name="sNomFic">fichier 1</param>
		/// <param name="sep">séparateur</param>
		/// <param name="sFicFmt">fichier de format</param>
		public void  SchemaIni(string sPathApplication,string sNomFic,string sep,string sFicFmt)
		{
			string sData;
			string sNomSchemaIni = sPathApplication + ConfigurationSettings.AppSettings["Schema"];
			string sNomDataFic = sNomFic.Substring(sNomFic.LastIndexOf("\\")+1,sNomFic.Length-sNomFic.LastIndexOf("\\")-1);

			//------Controles------
			if(sNomFic=="" || sNomFic==null)
				throw(new ArgumentException("Fichier inexistant ou invalide",sNomFic));
			if(File.Exists(sNomFic)==false)
				throw(new ArgumentException("Fichier introuvable",sNomFic));
				
			//lecture du fichier 
			FileStream objfstreamToLire = new FileStream(sNomFic, FileMode.Open);
			StreamReader objreaderToLire = new StreamReader(objfstreamToLire, System.Text.Encoding.Default);
			//lecture du fichier fmt
			FileStream objfstreamFormat = new FileStream(sFicFmt, FileMode.Open);
			StreamReader objreaderFormat = new StreamReader(objfstreamFormat, System.Text.Encoding.Default);

			//ecriture du schéma
			StreamWriter objwriterSchemaIni = new StreamWriter(sNomSchemaIni,false, System.Text.Encoding.Default);
			try
			{
				//creation du shema
				objwriterSchemaIni.WriteLine("["+sNomDataFic +"]");
				objwriterSchemaIni.WriteLine("ColNameHeader=False");//li nom des colonnes
				if(sep!=null)
					objwriterSchemaIni.WriteLine("Format=Delimited("+sep+")");
				else
					objwriterSchemaIni.WriteLine("Format=FixedLength");
				objwriterSchemaIni.WriteLine("MaxScanRows=10");
				objwriterSchemaIni.WriteLine("CharacterSet=ANSI");
                
				//lecture de la ligne - fr;14;8;Char - le champ "Char" n'existe pas obligatoirement...
				string colType;
				int j=0;
				do
				{
					sData = objreaderFormat.ReadLine();
					if(sData!=null)
					{
						string[] sFr = sData.Split(';');
						//traitement sur les données 
						if(sFr.Length==4)
							colType = sFr[3];
						else
							colType = "Char";
						j++;
						objwriterSchemaIni.WriteLine("col"+j+"="+sFr[0]+" "+colType+" Width "+sFr[2]);
					}
				}while(sData!=null); 
								
				
				//------Controles------
				if(File.Exists(sNomSchemaIni)==false)
					throw(new Exception("Erreur dans la création du fichier schema"));
			}
			catch
			{
				throw(new Exception("Erreur de copie de fichier"));
			}
			finally
			{
				objreaderToLire.Close();
				objreaderFormat.Close();
				objwriterSchemaIni.Close();	
			}									
		}

		/// <summary>
		/// génère un schema.ini avec la description du fichier fmt
		/// </summary>
		/// <param name="sPathApplication">chemin de l'application</param>
		/// <param name="sNomFic">fichier 1</param>
		/// <param name="sep">séparateur</param>
		/// <param name="sFicFmtXml">fichier de format</param>
		public void  XmlToSchemaIni(string sPathApplication,string sNomFic,string sep,string sFicFmtXml,string sNomTable)
		{
			string sNomSchemaIni = sPathApplication + ConfigurationSettings.AppSettings["Schema"];
			string sNomDataFic = sNomFic.Substring(sNomFic.LastIndexOf("\\")+1,sNomFic.Length-sNomFic.LastIndexOf("\\")-1);

			//------Controles------
			if(sNomFic=="" || sNomFic==null)
				throw(new ArgumentException("Fichier inexistant ou invalide",sNomFic));
			if(File.Exists(sNomFic)==false)
				throw(new ArgumentException("Fichier introuvable",sNomFic));
				
			//lecture du fichier 
			FileStream objfstreamToLire = new FileStream(sNomFic, FileMode.Open);
			StreamReader objreaderToLire = new StreamReader(objfstreamToLire, System.Text.Encoding.Default);

			//lecture du fichier fmt
			FormatHandler conFmt = new FormatHandler();
			DataTable dtChampsRef = conFmt.ReadXmlToDatatable(sFicFmtXml,sNomTable);

			//ecriture du schéma
			StreamWriter objwriterSchemaIni = new StreamWriter(sNomSchemaIni,false, System.Text.Encoding.Default);
			try
			{
				//creation du shema
				objwriterSchemaIni.WriteLine("["+sNomDataFic +"]");
				objwriterSchemaIni.WriteLine("ColNameHeader=False");//li nom des colonnes
				if(sep!=null)
					objwriterSchemaIni.WriteLine("Format=Delimited("+sep+")");
				else
					objwriterSchemaIni.WriteLine("Format=FixedLength");
				objwriterSchemaIni.WriteLine("MaxScanRows=10");
				objwriterSchemaIni.WriteLine("CharacterSet=ANSI");
                
				int j=0;
				//lecture de la ligne
				foreach(DataRow fr in dtChampsRef.Rows )
				{
					j++;
					objwriterSchemaIni.WriteLine("col"+j+"="+fr["libdd"].ToString()+" "+fr["type"].ToString()+" Width "+fr["taille"].ToString());
				}
				
				//------Controles------
				if(File.Exists(sNomSchemaIni)==false)
					throw(new Exception("Erreur dans la création du fichier schema"));
			}
			catch
			{
				throw(new Exception("Erreur de copie de fichier"));
			}
			finally
			{
				objreaderToLire.Close();
				objwriterSchemaIni.Close();	
			}									
		}
		/// <summary>
		/// Importation d'un fichier de données dans la base access
		/// </summary>
		/// <param name="sPathApplication">chemin de l'application</param>
		/// <param name="tChamps">nom des champs</param>
		/// <param name="tFic">fichier de données</param>
		/// <param name="tFicFmt">fichier de format</param>
		/// <param name="tNomTables">nom des tables temporaire</param>
		/// <param name="sep">separateur</param>
		public void ImportFicBDD(string sPathApplication,string[] tChamps,string[] tFic,
			string[] tFicFmt,string[] tNomTables,string sep)
		{
			string fileName,sRepWks;
			fileName = sPathApplication + ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			sRepWks= sPathApplication + ConfigurationSettings.AppSettings["bdwks"];
			
			//------Controles------
			CFonctions fonct = new CFonctions();

			foreach(string sFichier in tFic)
			{
				if(File.Exists(sFichier)==false)
					throw(new ArgumentException("Fichier introuvable",sFichier));
			}

			foreach(string sFormat in tFicFmt)
			{
				if(File.Exists(sFormat)==false)
					throw(new ArgumentException("Fichier introuvable",sFormat));
			}

			if(tNomTables==null)
				throw(new NullReferenceException("Création de tables impossible"));
			//-------------------------
			
			fonct.ReinitDir(sRepWks);

			ImportFileToBase(sPathApplication,connectString,tChamps,tFic,tFicFmt,tNomTables,
				sRepWks,sep,false);
			
			//Suppression du dossier
			if(fonct.DeleteFolder(sRepWks)==false)
				throw(new Exception("Impossible de supprimer le dossier"));
		}

		/// <summary>
		/// Génère la requête de regroupement pour calculs en base
		/// </summary>
		/// <param name="TableNames">liste des champs de la table</param>
		/// <param name="iNbEnr">nombre de champs dans la table</param>
		/// <param name="sNomTable">nom de la table</param>
		/// <param name="posdepart">position du premier champ à prendre en compte (hors champs constants)</param>
		/// <param name="lim">dernière position du dernier champ à prendre en compte (hors champs constants)</param>
		/// <returns></returns>
		public string ReqRegrpt(string[] TableNames,int iNbEnr,string sNomTable,int  posdepart,int lim)
		{
			string sQuelque;//selection du select
			int i;
			sQuelque = "SELECT ";
			//Premiere partie du select : SUM(W4_1ACT.NBREJ) AS sNBREJ, ......
			for(i=posdepart;i<iNbEnr;i++)
			{
				if(i>posdepart)
					sQuelque+=",";

				if(i<=lim)//taille du champs avant PRIXMOYEN
				{
					//condition sur les sommes
					sQuelque += TableNames[i];//SUM(W4_1ACT.NBREJ) AS sNBREJ
				}
				else
				{
					if(TableNames[i]=="DERNIERPXACHAT")
						sQuelque +="format(MIN("+TableNames[i]+"),'0') AS s"+TableNames[i];
					else if(TableNames[i]=="PRIXMOYEN" && iNbEnr>7)
						sQuelque +="format(SUM("+TableNames[i]+"*"+TableNames[i+2]+")/SUM("+TableNames[i+2]+"),'0') AS s"+TableNames[i];
					else if(TableNames[i]=="PRIXMOYEN" && iNbEnr==7)
						sQuelque +="format(SUM("+TableNames[i]+"*"+TableNames[i+1]+")/SUM("+TableNames[i+1]+"),'0') AS s"+TableNames[i];
					else
						sQuelque +="SUM("+TableNames[i]+") AS s"+TableNames[i];
				}
			}
			sQuelque +=",Count(*) AS Nb";
			sQuelque = sQuelque + " INTO Tmp FROM "+sNomTable+ " GROUP BY ";

			//Premiere partie du select : W4_1ACT.FINESS,W4_1ACT.FINESS_GEO,W4_1ACT.IPP,W4_1ACT.NOSEQUENCE,W4_1ACT.NOFORMAT
			for(i=posdepart;i<=lim;i++)
			{
				if(i>posdepart)
					sQuelque+=",";
				sQuelque +=TableNames[i];
			}
			return sQuelque;
		}

		/// <summary>
		/// Vérifie les valeurs maximum en base
		/// </summary>
		/// <param name="TableName">nom de la table</param>
		/// <param name="TableSize">taille en base</param>
		/// <returns></returns>
		public string ReqVerifValMax(string TableName,int TableSize)
		{
			string Req;
			char c;
			c = '9';
			Req = "UPDATE tmp ";
			Req += "SET s"+TableName+" = "+c.ToString().PadRight(TableSize,c);
			Req += " WHERE ";
			Req += "s"+TableName+" > "+c.ToString().PadRight(TableSize,c);
            return Req;
		}
		
		/// <summary>
		/// Vérifie les valeurs minimum en base
		/// </summary>
		/// <param name="TableName">nom de la table</param>
		/// <param name="TableSize">taille en base</param>
		/// <returns></returns>
		public string ReqVerifValMin(string TableName,int TableSize)
		{
			string Req;
			char c;
			c = '0';
			Req = " UPDATE tmp ";
			Req += "SET s"+TableName+" = "+c.ToString().PadRight(TableSize,c);
			Req += " WHERE ";
			Req += "s"+TableName+" < "+c.ToString().PadRight(TableSize,c);
            return Req;
		}

		/// <summary>
		/// copie en base des nouveaux enregistrements
		/// </summary>
		/// <param name="sNomTable">table à copier</param>
		/// <param name="iNbChamps">nombre de champs à copier</param>
		/// <param name="TableNames">nom des champs de la table</param>
		/// <param name="lim">dernière position de champ (hors selection dans la requete)</param>
		/// <param name="posdepart">premiere position de champ (hors selection dans la requete)</param>
		/// <returns></returns>
		public string ReqCopieNouvEnr(string sNomTable,int iNbChamps,string[] TableNames,int lim,int posdepart)
		{
			string sQuery;
			int i;
			try
			{
				//report des restes dans 
				sQuery = "INSERT INTO "+sNomTable+" SELECT ";
				for(i=posdepart;i<iNbChamps;i++)
				{
					if(i>posdepart)
						sQuery+=",";
					if(i<lim)
						sQuery += TableNames[i];
					else if(sNomTable=="ftn")
						sQuery += TableNames[i];
					else
						sQuery +="s"+TableNames[i]+" AS "+TableNames[i];
				}
				sQuery+=" FROM Tmp";
			}
			catch
			{
				throw;
			}					
			return sQuery;
		}

		/// <summary>
		/// Extrait les informations d'un tableau ne contenant que des chaines concernant les filtres à appliquer
		/// dans le select
		/// </summary>
		/// <param name="Champ">tableau de champ - format : nombre de elements,nomchamp,operande('aucun'||'string'||'int'),condition('aucun'||'exact'||'commence'||'contient'||'finit'),valeur</param>
		/// <returns></returns>
		public string[] QuelsChampsRech(string[] Champ)
		{
			string[] sNomPhase;
			string sql;
			string sTypeChamps,sCondVal1,sCondVal2,sCondVal3;
			int pos;
			sql="";
			sTypeChamps="";
			sCondVal1="";
			sCondVal2="";
			sCondVal3="";

			pos= 0;

			//Nombre d'élements invalides
			if(Champ.Length != 4*Convert.ToInt64(Champ[0])+1) return null;
			for(int i=0;i<Convert.ToInt64(Champ[0]);i++)
			{
				if(Champ[4*i+4]!="")//si valeur non vide --> on prend le champ en compte
				{
					//séparateur des conditions : une valeur saisie sur une ligne ne le contient pas
					if(pos!=0) sql+="\n";
	
					switch (Champ[4*i+2])
					{
						case "aucun":
							break;
						case "string":
							sTypeChamps="'";
							break;
						case "int":
							sTypeChamps="";
							break;
						default:
							return null;
					}
					switch (Champ[4*i+3])
					{
						case "aucun":
							break;
						case "exact":
							sCondVal1=" = ";
							sCondVal2="";
							sCondVal3="";
							break;
						case "commence":
							sCondVal1=" LIKE ";
							sCondVal2="";
							sCondVal3="%";
							break;
						case "finit":
							sCondVal1=" LIKE ";
							sCondVal2="%";
							sCondVal3="";
							break;
						case "contient":
							sCondVal1=" LIKE ";
							sCondVal2="%";
							sCondVal3="%";
							break;
						default:
							return null;
					}
					string sValeur = Champ[4*i+4].ToUpper().TrimStart().TrimEnd();
					if(sTypeChamps=="")
					{
						long lValeur;
						if(!long.TryParse(sValeur,NumberStyles.AllowLeadingSign,CultureInfo.InvariantCulture,out lValeur))
							return null;
					}
					sql +=Champ[4*i+1]+sCondVal1+sTypeChamps+sCondVal2+EchapperQuotes(sValeur)+sCondVal3+sTypeChamps;
					pos ++;
				} 
			}
			string[] sDelimStr = {"\n"};
			sNomPhase = sql.Split(sDelimStr,StringSplitOptions.None);
			if(pos == 0)
				return null;
			
			return sNomPhase;
		}

		/// <summary>
		/// Fonction de création d'une requête à partir d'un tableau contenant la liste de chaque condition à filtrer
		/// </summary>
		/// <param name="sNomTable">nom de table en base</param>
		/// <param name="TypReq">normalement à "Ext" car il s'agit d'extraction</param>
		/// <param name="filtre">filtre à appliquer (soit "AND" soit "OR")</param>
		/// <param name="ResQuelChps">Condition au filtre</param>
		/// <returns></returns>
		public string CreaSQL(string sNomTable,string TypReq,string filtre,string[] ResQuelChps)
		{
			CFonctions fonct = new CFonctions();
			
			string[] tFiltreOk ={"AND","OR"};
			string sSQL;
			int i;//boucle

			//------Controles---------
			if(ResQuelChps.Length>1)//Si il y'a plusieurs champs a prendre en compte
			{
				if(filtre=="" || fonct.bCompListe(filtre,tFiltreOk)==false)//test d'invalidit
					return null;
			}
			if(sNomTable=="" || sNomTable==null)
				return null;
			//-------------------------

			//création de la requête
			sSQL="";
			if(TypReq == "Ext")//Si la requête est une requête d'extraction, on rajoute le select * from etc.
				sSQL = " SELECT * FROM "+sNomTable;
			
			//Si il y'a des champs pris en compte, on rajoutes les filtres
			if(ResQuelChps.Length > 0)
			{
				if(TypReq == "Ext")
					sSQL+= " WHERE ";
				for(i=0 ; i<ResQuelChps.Length ; i++)
				{
					sSQL+=ResQuelChps[i];
					if(i != ResQuelChps.Length-1)
						sSQL+=" "+filtre+" ";
				}
			}
			return sSQL;
		}

		/// <summary>
		/// Agrégation des RPA en base
		/// </summary>
		/// <param name="sPathApp">chemin de l'application</param>
		/// <param name="sNomTableSrc">champ de la base rpa en cours</param>
		public void AgregRPA(string sPathApp,string sNomTableSrc)
		{
			CFonctions fonct = new CFonctions();
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			string sQuery;
			//recherche des params  trim rpindic
			string sNomChampPeriode="Periode";
			string sNomChampAnnee="Annee";
			string sPeriode = RechBDDParamByNom(sPathApp,sNomChampPeriode);
			string sAnnee = RechBDDParamByNom(sPathApp,sNomChampAnnee);

			//etablissement des dates de débuts et fin de la période
			string[] sDateDebFin = fonct.TrPeriodeToDate(sPeriode,sAnnee,null);
			
			//---------------------------------
			//  Agrégation de la table en cours
			//---------------------------------
			//suppression des fichiers temporaires
			sQuery ="DROP TABLE TMP0";
			BD.doREQ_ACT(sQuery);
			sQuery ="DROP TABLE TMP1";
			BD.doREQ_ACT(sQuery);
			sQuery ="DROP TABLE TMP2";
			BD.doREQ_ACT(sQuery);
			sQuery ="DROP TABLE TMPT";
			BD.doREQ_ACT(sQuery);
            
			//creation de tables de travaux pour faciliter les calculs
			sQuery = 
				"SELECT "+sNomTableSrc+".FINESSJUR, "+sNomTableSrc+".FINESSGEO, "+sNomTableSrc+".NOSECTEUR, "+sNomTableSrc+".LIEUACT, "+sNomTableSrc+".NATURACT, "+sNomTableSrc+".CATPROFINT, "+sNomTableSrc+".INACTIVLIB,"
				+ sNomTableSrc +".IPP, Count(*) AS NbEnr INTO TMP0 FROM "+sNomTableSrc+" GROUP BY "+sNomTableSrc+".FINESSJUR, "+sNomTableSrc+".FINESSGEO, "+sNomTableSrc+".NOSECTEUR, "+sNomTableSrc+".LIEUACT, "+sNomTableSrc+".NATURACT, "+sNomTableSrc+".CATPROFINT, "+sNomTableSrc+".INACTIVLIB,"
				+ sNomTableSrc +".IPP";
			if(BD.doREQ_ACT(sQuery)==false)
				throw(new Exception("Impossible de transformer le fichier rpa"));
            
			sQuery = "SELECT TMP0.FINESSJUR, TMP0.FINESSGEO, TMP0.NOSECTEUR, TMP0.LIEUACT, TMP0.NATURACT, TMP0.CATPROFINT, Sum(TMP0.NbEnr) AS NBActL, Count(*) AS NbPatL INTO TMP1 FROM TMP0 WHERE TMP0.INACTIVLIB='L' GROUP BY TMP0.FINESSJUR, TMP0.FINESSGEO, TMP0.NOSECTEUR, TMP0.LIEUACT, TMP0.NATURACT, TMP0.CATPROFINT";
			if(BD.doREQ_ACT(sQuery)==false)
				throw(new Exception("Impossible de transformer le fichier rpa"));
           
			sQuery = "SELECT TMP0.FINESSJUR, TMP0.FINESSGEO, TMP0.NOSECTEUR, TMP0.LIEUACT, TMP0.NATURACT, TMP0.CATPROFINT, Sum(TMP0.NbEnr) AS NBActNOL, Count(*) AS NbPAtNOL INTO TMP2 FROM TMP0 WHERE TMP0.INACTIVLIB<>'L' GROUP BY TMP0.FINESSJUR, TMP0.FINESSGEO, TMP0.NOSECTEUR, TMP0.LIEUACT, TMP0.NATURACT, TMP0.CATPROFINT";
			if(BD.doREQ_ACT(sQuery)==false)
				throw(new Exception("Impossible de transformer le fichier rpa"));
            
			//création de la table définitive d'agrégation
			sQuery = "SELECT DISTINCT NULL AS NOBS,TMP0.FINESSJUR, TMP0.FINESSGEO, 'A01' AS NOFORMAT, '"+sDateDebFin[0]+"' AS DATEDEBUT, '"+sDateDebFin[1]+"' AS DATEFIN, TMP0.NOSECTEUR, TMP0.LIEUACT, TMP0.NATURACT, TMP0.CATPROFINT, TMP2.NBActNOL, TMP1.NBActL, TMP2.NbPAtNOL, TMP1.NbPatL INTO TMPT FROM (TMP0 LEFT JOIN TMP1 ON (TMP0.CATPROFINT = TMP1.CATPROFINT) AND (TMP0.NATURACT = TMP1.NATURACT) AND (TMP0.LIEUACT = TMP1.LIEUACT) AND (TMP0.NOSECTEUR = TMP1.NOSECTEUR) AND (TMP0.FINESSGEO = TMP1.FINESSGEO) AND (TMP0.FINESSJUR = TMP1.FINESSJUR)) LEFT JOIN TMP2 ON (TMP0.CATPROFINT = TMP2.CATPROFINT) AND (TMP0.NATURACT = TMP2.NATURACT) AND (TMP0.LIEUACT = TMP2.LIEUACT) AND (TMP0.NOSECTEUR = TMP2.NOSECTEUR) AND (TMP0.FINESSGEO = TMP2.FINESSGEO) AND (TMP0.FINESSJUR = TMP2.FINESSJUR)";
			if(BD.doREQ_ACT(sQuery)==false)
				throw(new Exception("Impossible de transformer le fichier rpa"));
            
			//suppression des fichiers temporaires
			sQuery ="DROP TABLE TMP0";
			BD.doREQ_ACT(sQuery);
			sQuery ="DROP TABLE TMP1";
			BD.doREQ_ACT(sQuery);
			sQuery ="DROP TABLE TMP2";
			BD.doREQ_ACT(sQuery);
		}

		/// <summary>
		/// Insertion d'enregistrement pour la gestion des OQN complémentaires
		/// </summary>
		/// <param name="connectString">chaine de connection aux données</param>
		/// <param name="sNomTable">nom de la table</param>
		/// <param name="rIn">ligne d'ajout</param>
		/// <param name="posPeriode">position du champs periode</param>
		/// <param name="posAnnee">position du champs annee</param>
		/// <param name="sPeriode">valeur de la periode</param>
		/// <param name="sAnnee">valeur de l'année</param>
		public void InsertionEnrPeriodePrecedente(string connectString,string sNomTable,DataRow rIn,int posPeriode,int posAnnee,string sPeriode,string sAnnee)
		{
			//on supprime le champs NOBS
			int iPosStartChamps=1;
			string[] sListChamps = new string[rIn.ItemArray.Length-1];
			string[] sListVal = new string[rIn.ItemArray.Length-1];
			for(int i=iPosStartChamps;i<rIn.ItemArray.Length;i++)
			{
				sListChamps[i-iPosStartChamps]=rIn.Table.Columns[i].ToString();
				sListVal[i-iPosStartChamps]=rIn.ItemArray[i].ToString();
			}
			//affectation des nouvelles valeurs
			sListVal[posPeriode-iPosStartChamps]=sPeriode;
			sListVal[posAnnee-iPosStartChamps]=sAnnee;

			//insertion
			InsertEnrInBDD(connectString,sNomTable,sListChamps,sListVal);			
		}

		/// <summary>
		/// Ajout de la reprise des  trimestre précedents dans les tables du trimestre en cours
		/// </summary>
		/// <param name="sPathApp">chemin de l'application</param>
		/// <param name="sNomTable">table du trimestre en cours</param>
		/// <param name="sListKeys">liste des champs clés pour les requêtes</param>
		/// <param name="sListExceptFic">liste des fichiers à exclure de la recherche</param>
		/// <param name="sFinessG">fientegeo en cours</param>
		/// <param name="sFinessJ">finessjur en cours</param>
		/// <param name="sTrimestre">trimestre en cours</param>
		/// <param name="sAnnee">annee en cours</param>
		/// <param name="sNomRef">fichier de reference champs de la table</param>
		/// <param name="sNomTableRef">nom de la table de fichier de reference des champs de la table</param>
		public void AjoutTrimPrec1(string sPathApp,string sNomTable,string[] sListKeys,string[] sListExceptFic,
			string sFinessG,string sFinessJ,string sTrimestre,string sAnnee,
			string sNomRef,string sNomTableRef)
		{
			CFonctions fonct = new CFonctions();
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			
			//trimestre precedent en cours
			string sTrimestrePrec = fonct.CalculTrimPrec(sTrimestre,sAnnee);
			string[] sDelimStr ={";"};
			string[] tPeriodeIfM1;
			string sTrimestreif1,sAnneeif1;
			string sReqIfm1;

			tPeriodeIfM1 = sTrimestrePrec.Split(sDelimStr,StringSplitOptions.None);

			sTrimestreif1 = tPeriodeIfM1[0];
			sAnneeif1 = tPeriodeIfM1[1];

			string[] sDateTrim = fonct.TrPeriodeToDate(sTrimestre,sAnnee,null);
			string[] sDateTrimifm1 = fonct.TrPeriodeToDate(sTrimestreif1,sAnneeif1,null);

			//exception traitement que pour les oqn et dip complémentaires
			if(sTrimestre == "0" || sTrimestre == "1")
				return;
			
			if(fonct.bCompListe(sNomTable,sListExceptFic))
				return;
			
			//suppression de la table de travail si elle existait
			BD.doREQ_ACT("DROP TABLE WksRep");

			//recopie des enregistrements potentiels dans la table de travail
			sReqIfm1 = "SELECT * INTO WksRep FROM "+sNomTable+" T1 WHERE FINESSGEO = '"+sFinessG+"'";
			sReqIfm1+= " AND FINESSJUR = '"+sFinessJ+"' AND DATEDEBUT = '"+sDateTrimifm1[0]+"'"; 
			sReqIfm1+= " AND DATEFIN = '"+sDateTrimifm1[1]+"'";
 
			foreach (string sChamp in sListKeys)
			{
				sReqIfm1+=" AND "+sChamp+" not in(SELECT "+sChamp+" FROM "+sNomTable+" T2 WHERE FINESSGEO = '"+sFinessG+"'";
				sReqIfm1+= " AND FINESSJUR = '"+sFinessJ+"' AND DATEDEBUT = '"+sDateTrim[0]+"'"; 
				sReqIfm1+= " AND DATEFIN = '"+sDateTrim[1]+"')";
			}
			
			if(!BD.doREQ_ACT(sReqIfm1))
				throw(new Exception("Erreur de report du trimestre précédent."));
			
			//controle sur le nombre d'enregistrements qui viendrait à s'ajouter à ceux de la table actuelle
			DataTable dtCtrl = BD.doREQ_SEL_DT("SELECT count(NOBS) FROM WksRep","WksRep");
			if(dtCtrl == null)
				throw(new Exception("Erreur de report du trimestre précédent."));
			if(Convert.ToInt64(dtCtrl.Rows[0][0].ToString()) > 0)
			{
				if(MessageBox.Show("Des enregistrements du trimestre précédent ont été trouvés, souhaitez-vous les importer dans le trimestre en cours?","",MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					//suppression du nBS
					if(!BD.doREQ_ACT("ALTER TABLE WksRep DROP COLUMN NOBS"))
						throw(new Exception("Erreur de report du trimestre précédent."));
				}
				else
				{
					BD.doREQ_ACT("DROP TABLE WksRep");
					return;
				}
			}			

			//mise à jour des dates de trimestre et année dans la nouvelle table
			if(!BD.doREQ_ACT("UPDATE WksRep set Trimestre = '"+sTrimestre+"', Annee = '"+sAnnee+"'"))
				throw(new Exception("Erreur de report du trimestre précédent."));
			
			
			//exécution de la première requête
			if(!BD.doREQ_ACT("INSERT INTO "+sNomTable+" SELECT * FROM WksRep"))
				throw(new Exception("Erreur de report du trimestre précédent."));

			//supression de la table de travail
			BD.doREQ_ACT("DROP TABLE WksRep");
		}
		

		/// <summary>
		/// Report des enregistrements du mois précédent dont les clés sont absentes du mois en cours
		/// </summary>
		/// <param name="sPathApp">chemin de l'application</param>
		/// <param name="sNomTable">table du fichier</param>
		/// <param name="sListKeys">liste des champs clés des enregistrements</param>
		/// <param name="sListExceptFic">liste des fichiers à exclure du report</param>
		/// <param name="sFiness">finess en cours</param>
		/// <param name="sPeriode">période (mois) en cours</param>
		/// <param name="sAnnee">annee en cours</param>
		/// <param name="sNomRef">fichier de reference champs de la table</param>
		/// <param name="sNomTableRef">nom de la table de fichier de reference des champs de la table</param>
		public void AjoutMoisPrec(string sPathApp,string sNomTable,string[] sListKeys,string[] sListExceptFic,
			string sFiness,string sPeriode,string sAnnee,string sNomRef,string sNomTableRef)
		{
			CFonctions fonct = new CFonctions();
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			AccesBD BD = new AccesBD(connectString);

			if(fonct.bCompListe(sNomTable,sListExceptFic))
				return;

			//mois precedent
			string[] tPeriodePrec = fonct.CalculMoisPrec(sPeriode,sAnnee).Split(';');

			//les valeurs sont comparées ici plutôt que dans la requête
			DataTable dt = BD.doREQ_SEL_DT("SELECT * FROM "+sNomTable,sNomTable);
			System.Collections.Hashtable htClesMois = new System.Collections.Hashtable();
			foreach(DataRow r in dt.Rows)
			{
				if(EstDeLaPeriode(r,sFiness,sPeriode,sAnnee))
					htClesMois[ValeursCles(r,sListKeys)] = r;
			}
			foreach(DataRow r in dt.Rows)
			{
				if(EstDeLaPeriode(r,sFiness,tPeriodePrec[0],tPeriodePrec[1]) && !htClesMois.ContainsKey(ValeursCles(r,sListKeys)))
					InsertionEnrPeriodePrecedente(connectString,sNomTable,r,dt.Columns.IndexOf("PERIODE"),dt.Columns.IndexOf("ANNEE"),sPeriode,sAnnee);
			}
		}

		private static bool EstDeLaPeriode(DataRow r,string sFiness,string sPeriode,string sAnnee)
		{
			return r["FINESS"].ToString()==sFiness && r["PERIODE"].ToString()==sPeriode && r["ANNEE"].ToString()==sAnnee;
		}

		private static string ValeursCles(DataRow r,string[] sListKeys)
		{
			string sCle = "";
			foreach(string sChamp in sListKeys)
				sCle += r[sChamp].ToString()+"\t";
			return sCle;
		}

		/// <summary>
		/// Execute une requête donnée
		/// </summary>
		/// <param name="sPathApp">chemin de l'application</param>
		/// <param name="sCmd">requête à executer</param>
		public void DoReq(string sPathApp,string sCmd)
		{
			string fileName=sPathApp+ConfigurationSettings.AppSettings["bd"];
			string connectString = "provider = Microsoft.Jet.OLEDB.4.0;Data Source="+fileName;
			
			AccesBD BD = new AccesBD(connectString);
			if(!BD.doREQ_ACT(sCmd))
				throw(new Exception("La copie des paramètres dans la base de données a échoué."));
		}
		
		/// <summary>
		/// Rechercher en base pour mettre à jour un enregistrement
		/// </summary>
		/// <param name="connectString">chaine de connection aux données</param>
		/// <param name="sNomTable">nom de la table en cours</param>
		/// <param name="NumEnr">valeur de la clé</param>
		/// <returns>ligne issue de la requête</returns>
		public DataRow ChgtMAJ(string connectString,string sNomTable,string NumEnr)
		{
			AccesBD BD = new AccesBD(connectString);
			//Vérif que la table à ouvrir est invalide
			if(sNomTable=="" || sNomTable==null)
				throw(new NullReferenceException("Impossible d'accéder à la table de données."));
			//Vérif que le N'ERREUR est invalide
			if(NumEnr=="" || NumEnr==null)
				throw(new NullReferenceException("Impossible d'accéder à l'enregistrement selectionné."));

            //controle si le numero est codé correctement
			string sReq;
			Regex r = new Regex(@"^[0-9]+$");
			if(!r.IsMatch(NumEnr))
				throw(new FormatException("Format incorrect"));
			//Recherche de l'enregistrement dans la table
			//SQL REQ
			sReq = "SELECT * FROM "+sNomTable+" WHERE NOBS = "+NumEnr;
			//recherve dans la table avec le num du fichier.Erreur
			DataTable dtable = BD.doREQ_SEL_DT(sReq,sNomTable);
			//La tableau recherchée n'a pas le format voulu
			if(dtable == null || dtable.Rows.Count != 1)
				throw(new Exception("la selection n'est pas unique"));
			DataRow row = SelectedRow(dtable,0);
			return row;
		}

		/// <summary>
		/// envoi une requête, ne retourne un résultat que si la requête comporte un resultat de 1 ligne
		/// </summary>
		/// <param name="sRequete">requête à executer</param>
		/// <param name="sNomTable">nom de la table</param>
		/// <returns>un enregistrement de la table</returns>
		public DataRow ChgtRow(string sRequete,string sNomTable)
		{
			AccesBD BD = new AccesBD();
			
			DataTable dtable = BD.doREQ_SEL_DT(sRequete,sNomTable);
			//La tableau recherchée n'a pas le format voulu
			if(dtable.Rows.Count != 1)
				throw(new Exception("la selection n'est pas unique"));
			DataRow row = SelectedRow(dtable,0);
			return row;
		}

		/// <summary>
		/// retourne un enregistrement selectionné
		/// </summary>
		/// <param name="dTable">table</param>
		/// <param name="iCurCell">numero de l'enregistrement en cours</param>
		/// <returns></returns>
		public DataRow SelectedRow(DataTable dTable,int iCurCell)
		{
			if(dTable==null)
				throw(new NullReferenceException("Impossible d'accéder à la table"));
			//Controle sur la table
			if(iCurCell < 0 || iCurCell >= dTable.Rows.Count)
				throw(new NullReferenceException("Enregistrement invalide"));
			return dTable.Rows[iCurCell];
		}
        
		/// <summary>
		/// insertion de données en base à partir d'un tableau de format fixe
		/// </summary>
		/// <param name="connectString">chaine de connection aux données</param>
		/// <param name="sNomTable">table d'insertion en base</param>
		/// <param name="sListChamps">liste des champs à modifier</param>
		/// <param name="sListVal">liste de valeurs</param>
		public void InsertEnrInBDD(string connectString,string sNomTable,string[] sListChamps,string[] sListVal)
		{
			AccesBD BD = new AccesBD(connectString);
			string sQuery="";

			//Contrle sur le nombre de champs envoyés --> invalide si la longueur n'est pas identiue
			if(sListChamps.Length!=sListVal.Length)
				throw(new Exception("Les champs cités sont incohérents avec les valeurs données"));
			//Update sur le nom des colonnes
			sQuery = "INSERT INTO "+sNomTable+" (";
			for(int i=0;i<sListChamps.Length;i++)
			{
				if(i>0)
					sQuery+=",";
				sQuery+=sListChamps[i];
			}
			sQuery+= ")";
			//Update sur les valeurs
			sQuery+="VALUES (";
			for(int i=0;i<sListChamps.Length;i++)
			{
				if(i>0)
					sQuery+=",";
				sQuery+="'"+EchapperQuotes(sListVal[i])+"'";
			}
			sQuery+= ")";

			if(!BD.doREQ_ACT(sQuery))
				throw(new Exception("Impossible d'insérer les données."));
		}
		
		/// <summary>
		/// Mise à jour d'un enregistrement à partir d'un tableau de format fixe
		/// </summary>
		/// <param name="connectString">chaine de connection aux données</param>
		/// <param name="sNomTable">table d'insertion en base</param>
		/// <param name="sListChamps">liste des champs à modifier</param>
		/// <param name="sListVal">liste de valeurs</param>
		/// <param name="sNomKey">nom du champ clé</param>
		/// <param name="sValKey">valeur du champ clé</param>
		public void UpdateEnrInBDD(string connectString,string sNomTable,string[] sListChamps,string[] sListVal,string sNomKey,string sValKey)
		{
			AccesBD BD = new AccesBD(connectString);
			string sQuery="";

			//Contrle sur le nombre de champs envoyés --> invalide si la longueur n'est pas identiue
			if(sListChamps.Length!=sListVal.Length)
				throw(new Exception("Les champs cités sont incohérents avec les valeurs données"));
			//Update sur le nom des colonnes
			sQuery = "UPDATE "+sNomTable+" SET ";
			for(int i=1;i<sListChamps.Length;i++)
			{
				if(i>1)
					sQuery+=",";
				sQuery+=sListChamps[i]+" = '"+EchapperQuotes(sListVal[i])+"'";
			}
			//Update sur les valeurs
			sQuery+=" WHERE "+sNomKey+" = "+sValKey;

			if(!BD.doREQ_ACT(sQuery))
				throw(new Exception("Impossible de modifier les données."));
		}

		/// <summary>
		/// DELETE
		/// </summary>
		/// <param name="connectString">chaine de connection aux données</param>
		/// <param name="sNomTable">table d'insertion en base</param>
		/// <param name="sNomKey">nom du champ clé</param>
		/// <param name="sValKey">valeur du champ clé</param>
		public void DeleteEnrInBDD(string connectString,string sNomTable,string sNomKey,string sValKey)
		{
			AccesBD BD = new AccesBD(connectString);
			string sQuery="";

			//Delete sur tous les champs de la table----
			sQuery = "DELETE FROM "+sNomTable;
			sQuery+=" WHERE "+sNomKey+" = "+sValKey;

			if(!BD.doREQ_ACT(sQuery))
				throw(new Exception("Impossible de supprimer les données."));
		}
		
		/// <summary>
		/// Remplissage d'une ligne de la bd à modifier
		/// </summary>
		/// <param name="r">ligne de format défini</param>
		/// <param name="Champs">valeurs à remplir dans la ligne</param>
		/// <returns>la ligne passée en paramètre une fois modifiée</returns>
		public DataRow Remplissage(DataRow r,string[] Champs)
		{
			int iTaille;
			if(r == null || Champs == null)
				throw(new NullReferenceException("Paramètres null"));
			//controles----
			iTaille = Champs.Length;
			//si ce n'est pas le bon format
			if(r.ItemArray.Length-1 != iTaille)
				throw(new ArgumentException("Impossible de remplir l'enregistrement"));
			//drows doivent contenir le nombre de colonnes
			for(int i=0;i<iTaille;i++)
			{
				Champs[i] = Champs[i].Trim();
				if(Champs[i]!="")
					r[i+1] = Champs[i]; //Valeurs remplies
			}
			return r;//Retour de la ligne modifiée
		}

		/// <summary>
		/// Récupération de la taille totale en fonction du format lors du parcours de la table du fichier DD
		/// </summary>
		/// <param name="dtable">table contenant les paramètres du format</param>
		/// <param name="sNomVar">position du champ taille dans la table de format</param>
		/// <returns>la somme des tailles</returns>
		public long RecupTailleTotale(DataTable dtable,string sNomVar)
		{
			long lres = 0;
			CFonctions fonct = new CFonctions();
			foreach(DataRow r in dtable.Rows)//récupération de la taille à ajouter
			{
				if(fonct.IsInteger(r[sNomVar].ToString()))
					lres+= Convert.ToInt64(r[sNomVar]);
			}
			return lres;
		}

		/// <summary>
		/// Récupération de la taille d'un champ
		/// </summary>
		/// <param name="dtable">format du fichier</param>
		/// <param name="sVarRef">variable de controle</param>
		/// <param name="sValRef">valeur variable de controle</param>
		/// <param name="sVarRes">variable de résultat</param>
		/// <returns>valeur du champ sVarRes trouvé</returns>
		public int RecupValNumChamp(DataTable dtable,string sVarRef,string sValRef,string sVarRes)
		{
			CFonctions fonct = new CFonctions();
			int ires=0;
			foreach(DataRow r in dtable.Rows)//récupération de la taille à ajouter
			{	
				if (r[sVarRef].ToString() == sValRef &&fonct.IsInteger(r[sVarRes].ToString()))
				{ 
					ires = Convert.ToInt32(r[sVarRes]);
					break;
				}

			}
			return ires;
		}

		/// <summary>
		/// Récupération de la valeur d'un champ texte
		/// </summary>
		/// <param name="dtable">format du fichier</param>
		/// <param name="sVarRef">variable de controle</param>
		/// <param name="sValRef">valeur variable de controle</param>
		/// <param name="sVarRes">variable de résultat</param>
		/// <returns>valeur du champ sVarRes trouvé</returns>
		public string RecupValTexteChamp(DataTable dtable,string sVarRef,string sValRef,string sVarRes)
		{
			string sRes="";
			foreach(DataRow r in dtable.Rows)//récupération de la taille à ajouter
			{	
				if (r[sVarRef].ToString() == sValRef)
				{ 
					sRes = r[sVarRes].ToString();
					break;
				}
			}
			return sRes;
		}

		/// <summary>
		/// Récupération de la position d'un champ
		/// </summary>
		/// <param name="dtable">format du fichier</param>
		/// <param name="sVarRef">variable de controle</param>
		/// <param name="sValRef">valeur variable de controle</param>
		/// <param name="sVarRes">variable de résultat</param>
		/// <returns>valeur du champ sVarRes trouvé</returns>
		public int RecupPositionChamp(DataTable dtable,string sVarRef,string sValRef,string sVarRes)
		{
			int ipos=0;
			CFonctions fonct = new CFonctions();
			foreach(DataRow r in dtable.Rows)//récupération de la taille à ajouter
			{	
				if (r[sVarRef].ToString() == sValRef)
					break;
				else
				{ 
					if(fonct.IsInteger(r[sVarRes].ToString()))
						ipos+=Convert.ToInt32(r[sVarRes]);
					else
						throw(new Exception("Impossible de calculer la position du champ "+sValRef));
				}
			}
			return ipos;
		}
		

		/// <summary>
		/// recherche l'index du tableau en cours
		/// </summary>
		/// <param name="dtable">datatable parcourue</param>
		/// <param name="iFiltLib">champ à filtrer</param>
		/// <param name="sNomChamp">nom à trouver</param>
		/// <returns>l'index trouvé</returns>
		public int RechIndexTable(DataTable dtable,int iFiltLib,string sNomChamp)
		{
			for(int i=0;i<dtable.Rows.Count;i++)
			{
				if(dtable.Rows[i][iFiltLib].ToString()==sNomChamp)
					return i;
			}
			throw(new Exception("Le champ que vous recherchez n'existe pas dans la table "+dtable.TableName));
		}

		/// <summary>
		/// Récupération de la liste des champs de la table
		/// </summary>
		/// <param name="dTable">format du fichier</param>
		/// <param name="iPosNomRef">position du champ référence</param>
		/// <returns>la liste des variables trouvées</returns>
		public string[] RecupListNomChamps(DataTable dTable,int iPosNomRef)
		{
			string[] sNomChps = new string[dTable.Rows.Count];
			for(int i=0;i<dTable.Rows.Count;i++)
			{   
				sNomChps[i] = dTable.Rows[i][iPosNomRef].ToString();
			}
			return sNomChps;
		}
		
		/// <summary>
		/// Récupération de la liste des tailles des champs de la table
		/// </summary>
		/// <param name="dtable">format du fichier</param>
		/// <param name="iPosTaillRef">position du champ taille</param>
		/// <returns>la liste des tailles des  variables trouvées</returns>
		public int[] RecupListTailleChamps(DataTable dtable,int iPosTaillRef)
		{
			CFonctions fonct = new CFonctions();
			int[] iTailChps = new int[dtable.Rows.Count];
			for(int i=0;i<dtable.Rows.Count;i++)
			{
				if(fonct.IsInteger(dtable.Rows[i][iPosTaillRef].ToString()))
					iTailChps[i] = Convert.ToInt32(dtable.Rows[i][iPosTaillRef].ToString());
				else
					throw(new Exception("Le champs"+dtable.Rows[i][iPosTaillRef].ToString()+" n'est pas un numérique."));
			}
			return iTailChps;
		}
	}
}
