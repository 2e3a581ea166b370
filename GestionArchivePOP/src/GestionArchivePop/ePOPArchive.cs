/*
 * Builds, checks, reads and re-exports zip archives holding data, an XML description and two hash
 * manifests. Callers queue paths with ajoutFichier and set the string fields. construitArchive
 * zips the files into data.zip, has genereDesc write desc.xml and desc.mnf, hashes data.zip into
 * data.mnf, and zips all four into ArchiveFilePath. verifieArchive checks both hashes, and
 * recupereInfosArchive reloads the fields from desc.xml. genereFichierePMSI combines these to
 * rewrite a basket, splitting large data. All methods stage files under the same fixed names in
 * the system temp folder.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Xml;
using ControlIntegrite = UtilPOP.ControlIntegrite;

namespace GestionArchivePop
{
public class ePOPArchive
{
	private  string finess;
  private  string annee;
	private  string applicationGeneratrice;
	private  string signatureApplicationGeneratrice;
	private  string champPMSI;
	private  string statut;
	private  string applicationCible ;
	private  string periode ;
	private  string typeArchive;
	private  string archiveFilePath;
	private  string nbPartiesArchive;
	private  string numeroArchive;
  private  string archiveID;
  private  string signaturePOP;
  private  string datafileName;
  private string commentaire;
	/// <summary>
	/// Paths queued by ajoutFichier, kept in call order with duplicates; nothing is checked until
	/// construitArchive tests each one with File.Exists.
	/// </summary>
	private System.Collections.ArrayList aListeFichiers;

	public string Finess
	{
		get
		{
			return finess;
		}
		set
		{
			finess = value;
		}
	}

	public string Annee
	{
		get
		{
			return annee;
		}
		set
		{
			annee = value;
		}
	}

	public string ApplicationGeneratrice
	{
		get
		{
			return applicationGeneratrice;
		}
		set
		{
			applicationGeneratrice = value;
		}
	}

	public string SignatureApplicationGeneratrice
	{
		get
		{
			return signatureApplicationGeneratrice;
		}
		set
		{
			signatureApplicationGeneratrice = value;
		}
	}

	public string ChampPMSI
	{
		get
		{
			return champPMSI;
		}
		set
		{
			champPMSI = value;
		}
	}

	public string Statut
	{
		get
		{
			return statut;
		}
		set
		{
			statut = value;
		}
	}

	public string ApplicationCible
	{
		get
		{
			return applicationCible;
		}
		set
		{
			applicationCible = value;
		}
	}

	public string Periode
	{
		get
		{
			return periode;
		}
		set
		{
			periode = value;
		}
	}

	public string TypeArchive
	{
		get
		{
			return typeArchive;
		}
		set
		{
			typeArchive = value;
		}
	}

	public string ArchiveFilePath
	{
		get
		{
			return archiveFilePath;
		}
		set
		{
			archiveFilePath = value;
		}
	}

	public string NbPartiesArchive
	{
		get
		{
			return nbPartiesArchive;
		}
		set
		{
			nbPartiesArchive = value;
		}
	}

	public string NumeroArchive
	{
		get
		{
			return numeroArchive;
		}
		set
		{
			numeroArchive = value;
		}
	}

  public string ArchiveID
  {
    get
    {
      return archiveID;
    }
    set
    {
      archiveID = value;
    }
  }

  public string SignaturePOP
  {
    get
    {
      return signaturePOP;
    }
    set
    {
      signaturePOP = value;
    }
  }

  public string DatafileName
  {
    get
    {
      return datafileName;
    }
    set
    {
      datafileName = value;
    }
  }

public string Commentaire
{
get
{
return commentaire;
}
set
{
commentaire = value;
}

    }

	/// <summary>
	/// Only the file list is created here; the string fields stay null until they are set or
	/// razArchive empties them.
	/// </summary>
	public ePOPArchive()
	{
		this.aListeFichiers = new System.Collections.ArrayList();
	}
	
	public void  ajoutFichier(string sFilePath)
	{
		aListeFichiers.Add(sFilePath);
	}
	
	/// <summary>
	/// Sets each field to an empty string rather than null, so an element missing from a later
	/// desc.xml leaves its field empty.
	/// </summary>
	public void  razArchive()
	{

		aListeFichiers.Clear();
		
		Annee = "";
		ApplicationCible = "";
		ApplicationGeneratrice = "";
		ArchiveFilePath = "";
		ChampPMSI = "";
		Statut = "";
		SignaturePOP = "";
    Finess = "";
    NbPartiesArchive = "";
    NumeroArchive = "";
    Periode = "";
    SignatureApplicationGeneratrice = "";
    TypeArchive = "";
    ArchiveID = "";
    DatafileName = "";
    Commentaire = "";
	}
	
	/// <summary>
	/// Writes each field as one CDATA element under an ArchivePOP root, in the order that
	/// recupereInfosArchive's checks follow. It then stores the hash of the finished file in
	/// sFileManifesteDesc. Any exception closes the writer and returns false, leaving cleanup of
	/// partial files to the caller's temp collection.
	/// </summary>
	public  bool genereDesc(string sFileDesc, string sFileManifesteDesc)
	{
		//*** Génération du fichier de description
		XmlWriter XFile = null;
		try
		{
			XFile = new XmlTextWriter(sFileDesc, System.Text.Encoding.Default);
			
			XFile.WriteStartDocument(true);
			
			XFile.WriteStartElement("ArchivePOP");
			
			XFile.WriteStartElement("Finess");
			XFile.WriteCData(Finess);
			XFile.WriteEndElement();

			XFile.WriteStartElement("Annee");
			XFile.WriteCData(Annee);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("TypeArchive");
			XFile.WriteCData(TypeArchive);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("ApplicationCible");
			XFile.WriteCData(ApplicationCible);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("ApplicationGeneratrice");
			XFile.WriteCData(ApplicationGeneratrice);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("SignatureApplicationGeneratrice");
			XFile.WriteCData(SignatureApplicationGeneratrice);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("Periode");
			XFile.WriteCData(Periode);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("ChampPMSI");
			XFile.WriteCData(ChampPMSI);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("Statut");
			XFile.WriteCData(Statut);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("NbPartiesArchive");
			XFile.WriteCData(NbPartiesArchive);
			XFile.WriteEndElement();
			
			XFile.WriteStartElement("NumeroArchive");
			XFile.WriteCData(NumeroArchive);
			XFile.WriteEndElement();

      XFile.WriteStartElement("ArchiveID");
      XFile.WriteCData(ArchiveID);
      XFile.WriteEndElement();

      XFile.WriteStartElement("SignaturePOP");
      XFile.WriteCData(SignaturePOP);
      XFile.WriteEndElement();

      XFile.WriteStartElement("DatafileName");
      XFile.WriteCData(DatafileName);
      XFile.WriteEndElement();

			XFile.WriteStartElement("Commentaire");
			XFile.WriteCData(Commentaire);
			XFile.WriteEndElement();

			// WriteEndDocument also closes the still-open ArchivePOP root element.
			XFile.WriteEndDocument();

			XFile.Flush();
			XFile.Close();
			
			// The hash is taken only after Close, so it covers the complete file on disk;
			// verifieArchive compares desc.xml against it.
			StreamWriter m_fich = new StreamWriter(sFileManifesteDesc, false);
			m_fich.Write(ControlIntegrite.CalculHashFile(sFileDesc));
			m_fich.Close();
		}
		catch
		{
			if (XFile != null)
				XFile.Close();
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Any failure, including an exception from the zip helper, deletes the staged files and
	/// returns false, so the caller gets no partial output.
	/// </summary>
	public  bool construitArchive()
	{
		//*** Archivage de la liste des fichiers
		TempFileCollection tmpOnErrSupp = new TempFileCollection(Path.GetTempPath(), false);
		
		string tmpOnZip;
		string tmpOnZip2;
		string tmpOnDesc;
		string tmpOnIdFile;
		string tmpOnIdManiDesc;
		string strConcatFilesArchive;
		int i;
		StreamWriter vStreamW;
		try
		{
			
			tmpOnZip = tmpOnErrSupp.TempDir + "data.zip";
			tmpOnZip2 = tmpOnErrSupp.TempDir + "data2.zip";
			tmpOnDesc = tmpOnErrSupp.TempDir + "desc.xml";
			tmpOnIdFile = tmpOnErrSupp.TempDir + "data.mnf";
			tmpOnIdManiDesc = tmpOnErrSupp.TempDir + "desc.mnf";
			// Clears leftovers from an earlier run under the same names. File.Delete does not
			// throw for an absent file, so this fails only when a file cannot be removed.
			try
			{
				File.Delete(tmpOnZip);
				File.Delete(tmpOnDesc);
				File.Delete(tmpOnIdFile);
				File.Delete(tmpOnIdManiDesc);
			}
			catch
			{
				tmpOnErrSupp.Delete();
				return false;
			}
			
			// With keepFile set to false, tmpOnErrSupp.Delete removes these four files on the
			// success path and on every failure path.
			tmpOnErrSupp.AddFile(tmpOnZip, false);
			tmpOnErrSupp.AddFile(tmpOnDesc, false);
			tmpOnErrSupp.AddFile(tmpOnIdFile, false);
			tmpOnErrSupp.AddFile(tmpOnIdManiDesc, false);
			
			strConcatFilesArchive = "";
			i = 0;
			// Builds the semicolon-separated list of quoted paths the zip helper takes; for
			// example a.rsa and b.ium give "a.rsa";"b.ium". i only marks the first entry, so it
			// stops at 1.
			foreach(string sElemCrt in aListeFichiers)
			{
				if (File.Exists(sElemCrt) == false)
				{
					tmpOnErrSupp.Delete();
					return false;
				}
				
				if (i == 0)
				{
          strConcatFilesArchive = strConcatFilesArchive + "\"" + sElemCrt + "\"";
          i++;
				}else{
					strConcatFilesArchive = strConcatFilesArchive + ";\"" + sElemCrt + "\"";
				}
			}
			
			// The files are zipped into data2.zip, and that zip then becomes the single entry of
			// data.zip.
			commun.QUATEVIAZipLib64.ArchiverFichiers(strConcatFilesArchive, tmpOnZip2);
			commun.QUATEVIAZipLib64.ArchiverFichiers(tmpOnZip2, tmpOnZip);
			
			//*** génère le fichier description
			if (!genereDesc(tmpOnDesc, tmpOnIdManiDesc))
			{
				tmpOnErrSupp.Delete();
				return false;
			}
			
			//*** génère le fichier contenant l'empreinte du fichier Arvhive
			vStreamW = new StreamWriter(tmpOnIdFile, false);
      // data.mnf holds the hash of the finished data.zip, which verifieArchive checks after
      // unpacking.
      vStreamW.Write(ControlIntegrite.CalculHashFile(tmpOnZip));
			vStreamW.Close();

			// The output holds exactly the four entries that verifieArchive requires.
			commun.QUATEVIAZipLib64.ArchiverFichiers("\"" + tmpOnZip + "\";\"" + tmpOnIdFile + "\";\"" + tmpOnDesc + "\";\"" + tmpOnIdManiDesc + "\"", ArchiveFilePath);

			tmpOnErrSupp.Delete();
		}
		catch
		{
			tmpOnErrSupp.Delete();
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Unzips sFile into the temp folder and fills the fields from its desc.xml. No hash is checked
	/// here; verifieArchive does that.
	/// </summary>
	public  bool recupereInfosArchive(string sFile)
	{
		XmlTextReader vReader = null;
		
		//*** RAZ
		razArchive();
		
		//*** dezip le fichier et récupère le fichier de description
		TempFileCollection tmpOnErrSupp = new TempFileCollection(Path.GetTempPath(), false);
		string tmpOnZip = tmpOnErrSupp.TempDir + "data.zip";
		string tmpOnDesc = tmpOnErrSupp.TempDir + "desc.xml";
		string tmpOnIdFile = tmpOnErrSupp.TempDir + "data.mnf";
		string tmpOnIdDesc = tmpOnErrSupp.TempDir + "desc.mnf";

    tmpOnErrSupp.AddFile(tmpOnZip, false);
    tmpOnErrSupp.AddFile(tmpOnDesc, false);
    tmpOnErrSupp.AddFile(tmpOnIdFile, false);
    tmpOnErrSupp.AddFile(tmpOnIdDesc, false);
    
    // Removing a stale desc.xml means an archive without one makes the first Read throw, so the
    // catch returns false instead of loading old values.
    if (File.Exists(tmpOnDesc) == true)
    {
      File.Delete(tmpOnDesc);
    }

		commun.QUATEVIAZipLib64.DezipperDossier(sFile, tmpOnErrSupp.TempDir);
		
		//*** récupère le contenu du fichier desc

		vReader = new XmlTextReader(tmpOnDesc);
		// A null resolver stops the reader from fetching any external resource the document refers
		// to.
		vReader.XmlResolver = null;
		try
		{
			// The checks are separate ifs in the order genereDesc writes, and that writer adds no
			// whitespace. After one ReadElementString the reader already sits on the next element,
			// and a later check reads it in the same pass. An element reached this way is only
			// read if its check comes later in the list.
			while (vReader.Read())
			{
				if (vReader.Name.Equals("Finess"))
				{
					Finess = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("Annee"))
				{
					Annee = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("TypeArchive"))
				{
					TypeArchive = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("ApplicationCible"))
				{
					ApplicationCible = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("ApplicationGeneratrice"))
				{
					ApplicationGeneratrice = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("SignatureApplicationGeneratrice"))
				{
					SignatureApplicationGeneratrice = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("Periode"))
				{
					Periode = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("ChampPMSI"))
				{
					ChampPMSI = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("Statut"))
				{
					Statut = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("NbPartiesArchive"))
				{
					NbPartiesArchive = vReader.ReadElementString();
				}
				
				if (vReader.Name.Equals("NumeroArchive"))
				{
					NumeroArchive = vReader.ReadElementString();
				}

            if (vReader.Name.Equals("ArchiveID"))
            {
              ArchiveID = vReader.ReadElementString();
            }

            if (vReader.Name.Equals("SignaturePOP"))
            {
              SignaturePOP = vReader.ReadElementString();
            }

            if (vReader.Name.Equals("DatafileName"))
            {
              DatafileName = vReader.ReadElementString();
            }

            if (vReader.Name.Equals("Commentaire"))
            {
              Commentaire = vReader.ReadElementString();
            }

			}
        }
		catch
        {
        vReader.Close();
        tmpOnErrSupp.Delete();
        return false;
        }

        vReader.Close();
        tmpOnErrSupp.Delete();
		return true;
	}
	
	/// <summary>
	/// Returns true only when the file exists, unpacks to all four expected entries, and both
	/// data.zip and desc.xml match the hashes stored beside them.
	/// </summary>
	public  bool verifieArchive(string sFileArchivePop)
	{
		if (File.Exists(sFileArchivePop) == false)
		{
			return false;
		}
		
		//*** Dezip et test de la signature
		TempFileCollection tmpOnErrSupp = new TempFileCollection(Path.GetTempPath(), false);
		string tmpZip = tmpOnErrSupp.TempDir + "data.zip";
		string tmpDesc = tmpOnErrSupp.TempDir + "desc.xml";
		string tmpManifestFile = tmpOnErrSupp.TempDir + "data.mnf";
		string tmpManifestDesc = tmpOnErrSupp.TempDir + "desc.mnf";
        
    tmpOnErrSupp.AddFile(tmpZip, false);
	tmpOnErrSupp.AddFile(tmpDesc, false);
	tmpOnErrSupp.AddFile(tmpManifestFile, false);
	tmpOnErrSupp.AddFile(tmpManifestDesc, false);
        
    // Deleting first ensures the existence checks below see only what this archive contained, not
    // files left by an earlier call.
    try
    {
    File.Delete(tmpZip);
	File.Delete(tmpDesc);
	File.Delete(tmpManifestFile);
	File.Delete(tmpManifestDesc);
    }
    catch
    {
       tmpOnErrSupp.Delete();
       return false;
    }
		//*** dezip le fichier et verifie l'intégrité
		commun.QUATEVIAZipLib64.DezipperDossier(sFileArchivePop, tmpOnErrSupp.TempDir);
		
		//*** Vérification présence des 4 fichiers
			if ((File.Exists(tmpZip) == false ) || (File.Exists(tmpManifestFile) == false) || (File.Exists(tmpDesc) == false) || (File.Exists(tmpManifestDesc) == false))
			{
				tmpOnErrSupp.Delete();
				return false;
			}

		if (ControlIntegrite.VerifieIntegrite(tmpZip, tmpManifestFile) == false)
		{
			tmpOnErrSupp.Delete();
			return false;
		}
		
		if (ControlIntegrite.VerifieIntegrite(tmpDesc, tmpManifestDesc) == false)
		{
			tmpOnErrSupp.Delete();
			return false;
		}

      tmpOnErrSupp.Delete();
        return true;
	}
	
	/// <summary>
	/// Rewrites a basket archive with a new signature: it reads the fields, unpacks the basket
	/// again, then writes one .pop.zip or, for a large basket, one archive per data part. In the
	/// single case, data.zip and data.mnf are reused unchanged.
	/// </summary>
	public  bool genereFichierePMSI(string sFileArchivePanier, string sFileArchiveExportPop, string sSignaturePOP, bool bExportPop, string sRepertoireEnvoi)
	{
		int i;
		StreamWriter vStreamW;
		
		//*** Raz
		razArchive();
		
		//*** Lit le fichier panier
		if (!recupereInfosArchive(sFileArchivePanier))
			return false;
		
		//*** Dezip et test de la signature
		TempFileCollection tmpOnErrSupp = new TempFileCollection(Path.GetTempPath(), false);
		string tmpZip = tmpOnErrSupp.TempDir + "data.zip";
		string tmpDesc = tmpOnErrSupp.TempDir + "desc.xml";
		string tmpManifestFile = tmpOnErrSupp.TempDir + "data.mnf";
		string tmpManifestDesc = tmpOnErrSupp.TempDir + "desc.mnf";
		
		tmpOnErrSupp.AddFile(tmpZip, false);
		tmpOnErrSupp.AddFile(tmpDesc, false);
		tmpOnErrSupp.AddFile(tmpManifestFile, false);
		tmpOnErrSupp.AddFile(tmpManifestDesc, false);

    try
    {
		File.Delete(tmpZip);
		File.Delete(tmpDesc);
		File.Delete(tmpManifestFile);
		File.Delete(tmpManifestDesc);
    }
    catch
    {
      tmpOnErrSupp.Delete();
      return false;
    }

		//*** dezip le fichier
		commun.QUATEVIAZipLib64.DezipperDossier(sFileArchivePanier, tmpOnErrSupp.TempDir);
		
		// Assigned after the read, so the new signature replaces the basket's one in each desc.xml
		// generated below.
		signaturePOP = sSignaturePOP;
		
		FileInfo infoFichier = new FileInfo(sFileArchivePanier);
		
		// The size tested is the whole basket file, not data.zip. A 6,000,000-byte basket is split
		// unless bExportPop is true, while a 4,000,000-byte one always gives a single output.
		if (infoFichier.Length < 5120000 || bExportPop == true)
		{
			//*** Archive < 5 Mo
      try
      {
          System.IO.File.Delete(tmpDesc);
		      File.Delete(tmpManifestDesc);
      }
      catch
      {
          tmpOnErrSupp.Delete();
          return false;
      }

			// The rewritten description declares one part, number 0, named Data.zip. The archive
			// is written to sFileArchiveExportPop with .pop.zip appended.
			nbPartiesArchive = "1";
			numeroArchive = "0";
			datafileName = "Data.zip";

			//*** génère le fichier descriptif
			if (!genereDesc(tmpDesc, tmpManifestDesc))
			{
				tmpOnErrSupp.Delete();
				return false;
			}
			
			//*** archive le fichier de sortie
			commun.QUATEVIAZipLib64.ArchiverFichiers("\"" + tmpZip + "\";\"" + tmpManifestFile + "\";\"" + tmpDesc + "\";\"" + tmpManifestDesc + "\"", sFileArchiveExportPop + ".pop.zip");
			
			tmpOnErrSupp.Delete();
		}
		else
		{
			//*** Archive > 5 Mo -> Découpage
      //*** décompose l'archive
      if (System.IO.Directory.Exists(sRepertoireEnvoi + "tmp\\") == true)
      {
          // The tmp folder is recreated empty because every file later found in it counts as a
          // part. An empty sRepertoireEnvoi puts it under the current directory.
          Directory.Delete(sRepertoireEnvoi + "tmp\\", true);
      }

      if (System.IO.Directory.Exists(sRepertoireEnvoi + "tmp\\") == false)
      {
          Directory.CreateDirectory(sRepertoireEnvoi + "tmp\\");
      }

      // Cuts data.zip using 5120000 as the piece size, writing the pieces into the tmp folder.
      commun.QUATEVIAZipLib64.DecouperFichier(tmpZip, sRepertoireEnvoi + "tmp\\", 5120000);

      DirectoryInfo di = new DirectoryInfo(sRepertoireEnvoi + "tmp\\");
      // parts in name order, the numbering of the archives (the file system returns them in any order)
      FileInfo[] tParties = di.GetFiles();
      Array.Sort(tParties, (a, b) => string.CompareOrdinal(a.Name, b.Name));
      int NumberFiles = tParties.Length;

      // For example, three part files give NbPartiesArchive "3" and outputs ending .0.pop.zip,
      // .1.pop.zip and .2.pop.zip.
      nbPartiesArchive = Convert.ToString(NumberFiles);
			
			//*** génère les archives
			for (i = 0; i < NumberFiles; i++)
			{
				// Each pass rewrites desc.xml, desc.mnf and data.mnf in place, so each output
				// carries its own part number, part file name and part hash.
				numeroArchive = Convert.ToString(i);
        try
        {
          System.IO.File.Delete(tmpDesc);
				  File.Delete(tmpManifestDesc);
        }
        catch
        {
            tmpOnErrSupp.Delete();
            return false;
        }
		  			
				datafileName = tParties[i].Name;
				
				//*** génère le fichier descriptif
				if (!genereDesc(tmpDesc, tmpManifestDesc))
				{
					tmpOnErrSupp.Delete();
					return false;
				}
				
				vStreamW = new StreamWriter(tmpManifestFile, false);
        // data.mnf now holds the hash of this part rather than of the whole data.zip.
        vStreamW.Write(ControlIntegrite.CalculHashFile(tParties[i].FullName));
        vStreamW.Close();

				commun.QUATEVIAZipLib64.ArchiverFichiers("\"" + tParties[i].FullName + "\";\"" + tmpManifestFile + "\";\"" + tmpDesc + "\";\"" + tmpManifestDesc + "\"", sFileArchiveExportPop + "." + Convert.ToString(i) + ".pop.zip");
			}
			
            // Removes the part files once every numbered archive is written, then the staged temp
            // files.
            if (System.IO.Directory.Exists(sRepertoireEnvoi + "tmp\\") == true)
            {
                Directory.Delete(sRepertoireEnvoi + "tmp\\", true);
            }
            tmpOnErrSupp.Delete();
        }
		
		return true;
    }
	
}
}
