/*
 * Wraps an XML file as a CFichier: the constructor and Ouvrir create an XmlTextReader on the
 * combined folder and name path, with external resource resolution turned off, and Lire loads that
 * reader into a DataSet. The reader can be used once: Lire, FicIsXml and the XmlSource getter all
 * close it, so Ouvrir must run again before another read, which XmlSource does itself.
 * DecrypteurXml works apart from that reader: it parses a reference file and returns one
 * CFichierXml per recorded element, whose Index, NomElem, Attributs, Type and Conteneur describe
 * that element's place in the tree.
 */
using System;
using System.Xml;
using System.IO;
using System.Data;
using System.Windows.Forms;
using FICHSUP.metier;

namespace FICHSUP.Fichiers
{
    public class CFichierXml : CFichier
    {
        #region attributs
        /// <summary>
        /// Reader on RepNom; stays null when the file was missing at construction, and is closed
        /// and replaced by each Ouvrir.
        /// </summary>
        private XmlTextReader xtr;
        /// <summary>
        /// For entries built by DecrypteurXml: nesting depth of the element, 0 for the first
        /// recorded one; -1 until set.
        /// </summary>
        private int iIndex;
        private string sNomElem;
        /// <summary>
        /// Attribute names of the element joined with ";", for example "id;code"; empty string when
        /// it has none.
        /// </summary>
        private string sAttributs;
        /// <summary>
        /// "Base", "Table" or "Champ" followed by the depth; null means not classified yet, which
        /// DecrypteurXml tests before writing "Table".
        /// </summary>
        private string sType;
        /// <summary>
        /// Name of the parent element, "" for the first element; DecrypteurXml reads null as
        /// "parent not found yet" and stops climbing at the first parent whose value is not null.
        /// </summary>
        private string sConteneur;
        #endregion
        #region Accesseurs
        public int Index
        {
            get { return iIndex; }
            set { iIndex = value; }
        }
        public string NomElem
        {
            get { return sNomElem; }
            set { sNomElem = value; }
        }
        public string Attributs
        {
            get { return sAttributs; }
            set { sAttributs = value; }
        }
        public string Type
        {
            get { return sType; }
            set { sType = value; }
        }
        public string Conteneur
        {
            get { return sConteneur; }
            set { sConteneur = value; }
        }
        public XmlTextReader XmlSource
        {
            get
            {
                //verif que le flux est bien du xml
                if (!FicIsXml(this.xtr))
                {
                    throw new NullReferenceException("Aucune donnée n'a pu être récupérée du fichier Xml");
                }
                //FicIsXml a lu puis fermé le flux : il est rouvert au début du fichier
                this.Ouvrir();
                return xtr;

            }
        }
        #endregion
        #region constructeurs
        public CFichierXml()
        {
            this.xtr = null;
            this.Index = -1;
            this.NomElem = null;
            this.Attributs = null;
            this.Type = null;
            this.Conteneur = null;
        }
        /// <summary>
        /// The reader is created here only if the file exists; otherwise xtr stays null until an
        /// Ouvrir finds the file.
        /// </summary>
        public CFichierXml(string sNom, string sChemin)
            : base(sNom, sChemin)
        {
            this.Index = -1;
            this.NomElem = null;
            this.Attributs = null;
            this.Type = null;
            this.Conteneur = null;
            this.typfic = LstTypeFic.Xml;
            if (Exist(this.RepNom) == true)
            {
                this.xtr = new XmlTextReader(this.RepNom);
                this.xtr.XmlResolver = null;
            }
        }
        #endregion
        #region Méthodes
        /// <summary>
        /// ouvre un flux xml(Lecture seule)
        /// </summary>
        public override void Ouvrir()
        {
            // Does nothing when the file is absent, leaving the previous reader in place;
            // otherwise the old reader is closed first so repeated calls do not keep several
            // handles open on the file.
            if (Exist(this.RepNom))
            {
                Fermer();
                this.xtr = new XmlTextReader(this.RepNom);
                this.xtr.XmlResolver = null;
            }
        }
        public override void Fermer()
        {
            if (xtr != null)
                xtr.Close();
        }
        /// <summary>
        /// Lit le contenu d'un fichier xml
        /// </summary>
        /// <returns>le DataSet lu depuis le flux xml</returns>
        public override object Lire()
        {
            // ReadXml consumes the reader from its current position and the finally block closes
            // it, so a second Lire needs Ouvrir first. Parse errors come back as an XmlException
            // with the parser message appended.
            DataSet DS = new DataSet();
            try
            {
                DS.ReadXml(this.xtr);
                if (DS == null)
                {
                    throw new NullReferenceException("Aucune donnée n'a pu être récupérée du fichier Xml");
                }
                return DS;
            }
            catch (XmlException e)
            {
                throw new XmlException("Ce fichier n'est pas au format xml attendu" + e.Message);
            }
            finally
            { 
                xtr.Close(); 
            }
            
        }
        /// <summary>
        /// vérifie si le flux est bien du xml
        /// On évite les exceptions remontées lors d'un .Read sur le flux
        /// </summary>
        /// <param name="sFic"> référence du fichier xml</param>
        /// <returns> </returns>
        public bool FicIsXml(object sFic)
        {
            // Reads only the first node, so it shows that the start of the stream parses, not the
            // whole document. A reader passed in is closed afterwards even when the result is
            // true; anything that is not an XmlTextReader, null included, gives false.
            XmlTextReader myXtr = null;
            try
            {
                if (sFic is XmlTextReader)
                {
                    myXtr = (XmlTextReader)sFic;
                    if (myXtr.Read())
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (XmlException)
            {
                throw new XmlException("Ce fichier n'est pas au format xml attendu");
            }
            catch (Exception e)
            {
                Exception f = new Exception("Le fichier n'est pas au format Xml attendu.", e);
                throw f;
            }
            finally
            {
                if (myXtr != null)
                    myXtr.Close();
            }
        }
        /// <summary>
        /// Vérifie qu'un fichier est bien au format Xml
        /// </summary>
        /// <param name="sFic">chemin absolu du fichier à vérifier</param>
        /// <returns>true si le fichier est bien au format Xml, false dans le cas contraire</returns>
        public bool PathFicIsXml(string sFic)
        {
            // Same single-node check on a path with its own reader: a parse error gives false,
            // while any other failure, such as the file not being readable, is rethrown wrapped.
            XmlTextReader myXtr = new XmlTextReader(sFic);
            myXtr.XmlResolver = null;
            try
            {
                myXtr.Read();
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
            catch (Exception e)
            {
                Exception f = new Exception("Le fichier n'est pas au format Xml attendu.", e);
                throw f;
            }
            finally
            {
                if (myXtr != null)
                    myXtr.Close();
            }
        }
        /// <summary>
        /// lit un fichier xml de référence du fichier d'importation
        /// </summary>
        /// <param name="sNomRef">nom du fichier xml</param>
        /// <param name="nblg">le nb de lignes contenues dans le fichier</param>
        /// <returns>un tableau de CFichierXml contenant les infos de chaque ligne lue</returns>
        public CFichierXml[] DecrypteurXml(string sNomRef, int nblg)
        {
            // Returns null for an empty name, a count under 1, or any exception while parsing; the
            // last includes recording more than nblg elements, since the array has exactly nblg
            // slots.
            if (sNomRef == null || sNomRef == "")
            {
                
                return null;
            }
            else if (nblg < 1)
            {
                return null;
            }
            else
            {

                StreamReader TXBD = new StreamReader(sNomRef, System.Text.Encoding.Default);
                XmlTextReader xmlfich = new XmlTextReader(TXBD);
                xmlfich.XmlResolver = null;


                // nbcm is the current depth, i the number of entries recorded so far.
                int nbcm = 0;
                int i = 0;
                CFichierXml[] FXmlRef = new CFichierXml[nblg];


                int la;
                bool bRemonte;
                // fin1 is set while inside an element whose name repeats the one just closed; its
                // whole content is skipped until its end tag, kept in nomliste, so only the first
                // of a run of same-named siblings is described.
                bool fin1 = false;
                string nomliste = "";
                string elemfin = "";

                try
                {
                    while (xmlfich.Read())
                    {
                        switch (xmlfich.NodeType)
                        {
                            case XmlNodeType.Element:
                                if ((xmlfich.Name != "") && (!fin1))
                                {
                                    // A start tag named like the last closed element begins skip
                                    // mode instead of a new entry.
                                    if (xmlfich.Name == elemfin)
                                    {
                                        fin1 = true;
                                        nomliste = elemfin;
                                    }
                                    else
                                    {
                                        // New entry: depth taken from nbcm, attribute names
                                        // gathered by moving across the attributes.
                                        FXmlRef[i] = new CFichierXml();
                                        FXmlRef[i].Index = nbcm;
                                        FXmlRef[i].NomElem = xmlfich.Name;
                                        int j = 0;
                                        FXmlRef[i].Attributs = "";
                                        while (xmlfich.MoveToNextAttribute())
                                        {
                                            if (j != 0)
                                            {
                                                FXmlRef[i].Attributs += ";";
                                            }
                                            FXmlRef[i].Attributs += xmlfich.Name;
                                            j += 1;
                                        }
                                        if (nbcm == 0)
                                        {
                                            //si 1er Element on recupère le nom de la base
                                            FXmlRef[i].Type = "Base" + FXmlRef[i].Index;
                                            FXmlRef[i].Conteneur = "";
                                        }
                                        nbcm += 1;
                                        i += 1;
                                    }
                                }
                                break;
                            case XmlNodeType.Text:
                                if (!fin1)
                                {
                                    // Text marks the last recorded element as a field, then the
                                    // loop climbs: kres scans earlier entries until one sits one
                                    // level shallower, and an unclassified element on the way
                                    // becomes "Table". For root A (0), B (1), C (2) with text, i
                                    // is 3: C becomes Champ2 under B, then B gets A and Table1,
                                    // and A's "" container ends the loop.
                                    FXmlRef[i - 1].Type = "Champ" + FXmlRef[i - 1].Index;
                                    int kres = 1;
                                    la = 1;
                                    bRemonte = true;
                                    while (bRemonte)
                                    {
                                        if (FXmlRef[i - la - kres].Index == FXmlRef[i - la].Index - 1)
                                        {
                                            // The container is the parent's element name.
                                            FXmlRef[i - la].Conteneur = FXmlRef[i - la - kres].NomElem;
                                            if (FXmlRef[i - la].Type == null)
                                            {
                                                FXmlRef[i - la].Type = "Table" + FXmlRef[i - la].Index;
                                            }
                                            if (FXmlRef[i - la - kres].Conteneur != null)
                                            {
                                                bRemonte = false;
                                            }
                                            else
                                            {
                                                la += 1;
                                                kres = 1;
                                            }
                                        }
                                        else
                                        {
                                            kres += 1;
                                        }
                                    }
                                }
                                break;
                            case XmlNodeType.EndElement:
                                if (xmlfich.Name != "")
                                {
                                    // The end tag of the skipped element leaves skip mode without
                                    // changing nbcm, since its start tag was never counted.
                                    if (nomliste == xmlfich.Name && fin1)
                                    {
                                        fin1 = false;
                                    }
                                    else if (!fin1)
                                    {
                                        // Depth goes down on each closing tag of a recorded
                                        // element, so Index holds the nesting level of the next
                                        // start tag.
                                        nbcm--;
                                    }
                                    // Every named end tag, skipped or not, becomes elemfin, the
                                    // name the next start tag is compared with.
                                    elemfin = xmlfich.Name;
                                }
                                break;
                            case XmlNodeType.Attribute:
                                break;
                        }
                    }
                    xmlfich.Close();

                    return FXmlRef;

                }
                catch (Exception)
                {
                    xmlfich.Close();
                    return null;
                }
            }
        }
        #endregion
    }
}
