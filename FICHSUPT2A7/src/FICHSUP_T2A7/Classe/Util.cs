/*
 * Serves as a shared helper for a Windows Forms front end. It shows database and general errors in
 * message boxes, and styles and sizes DataGrid columns. It binds reference lists, read from XML
 * files or SQL queries, to combo boxes and checked list boxes. It saves and restores a
 * semicolon-joined list of chosen files through a DatabaseProcessor, checks a record's uniqueness
 * with a built SELECT, and converts amounts between comma-decimal text and digit strings with
 * implied decimals. The constructor captures the executable's folder, which ChargementLstFic,
 * SaisieValide and SauvListFicCfg combine with configured paths. ChargementLstFic must fill the
 * list before ChargementValListe re-checks saved entries, because checking searches the items
 * already present.
 */
using System;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using QUATEVIA.API.PP.UTILS.BD;
using QUATEVIA.API.PP.UTILS;
using QUATEVIA.API.PP.UTILS.DESIGN;
using FICHSUP.BDD;
using FICHSUP.Format;

namespace FICHSUP_T2A7.Classe
{
	/// <summary>
	/// Description résumée de Util.
	/// </summary>
	public class Util
	{
        /// <summary>
        /// Folder of the running executable, as given by FileInfo.DirectoryName without a trailing
        /// separator. Paths read from configuration are appended to it directly, so each of them
        /// needs its own leading separator to form a valid path.
        /// </summary>
        public string _PathApplication;
        /// <summary>
        /// Parameter store used by ChargementValListe to read the saved file list and by
        /// SauvListFicCfg to write it, both keyed by the name ListFicSTC or ListFicNonSTC.
        /// </summary>
        private DatabaseProcessor _oBD;
        /// <summary>
        /// Query runner shared by Load2ComboBox, LoadRefBDFichSup and LoadRefBDFichSupTest; each
        /// call runs a SELECT and reads only the first table of the returned DataSet.
        /// </summary>
        private AccesBD _oAccesBD; 

        /// <summary>
        /// Constructeur
        /// </summary>
        public Util( )
        {
            // Application.ExecutablePath is the full path of the running program. FileInfo is used
            // here only to strip the file name and keep the folder.
            System.IO.FileInfo fi = new System.IO.FileInfo(System.Windows.Forms.Application.ExecutablePath);
            _PathApplication = fi.DirectoryName;
            _oBD = new DatabaseProcessor();
            _oAccesBD = new AccesBD();
        }

        /// <summary>
        /// Affiche un message adapté à une erreur de base de données
        /// </summary>
        /// <param name="ex">erreur SQL</param>
        public void ExceptionBD(SqlException ex)
        {
            // Every failure while choosing or showing the message is swallowed, so this handler
            // never throws from inside a caller's own catch block.
            try
            {
                string sMessage;
                switch (ex.Number)
                {
                    case 547:
                        // Error 547 shares one number for both operations, so the server text is
                        // searched for the case-sensitive word UPDATE to pick the wording. A
                        // message containing "The UPDATE statement conflicted" gives the modify
                        // text; any other text, such as a DELETE conflict, gives the delete text.
                        if (ex.Message.IndexOf("UPDATE") > -1)
                        {
                            sMessage = "Impossible de modifier, car cet enregistrement est utilisé.";
                        }
                        else
                        {
                            sMessage = "Impossible de supprimer, car cet enregistrement est utilisé.";
                        }
                        break;
                    case 2627:
                        sMessage = "Impossible de créer, car cet enregistrement existe déjà.";
                        break;
                    // Any other error number shows the raw server message unchanged.
                    default:
                        sMessage = ex.Message;
                        break;
                }
                MessageBox.Show(sMessage);
            }
            catch { }
        }

        /// <summary>
        /// Affiche le message d'une erreur
        /// </summary>
        /// <param name="ex">erreur</param>
        public void Exception(System.Exception ex)
        {
            // There is no guard here, so a null exception raises a NullReferenceException in the
            // caller.
            MessageBox.Show(ex.Message);
        }

        #region Remplissages des DataGrid
        /// <summary>
        /// Remplit les DataGrids
        /// </summary>
        /// <param name="NomDataGrid">nom du dGrid</param>
        /// <param name="NomDataSet">>nom du Dset</param>
        /// <param name="Columns">colonnes a utiliser</param>
        /// <param name="LibColumns">libelle des colonnes</param>
         public void RemplirDataGrid(DataGrid NomDataGrid, DataSet NomDataSet, string[] Columns, string[] LibColumns)
        {
            // The grid binds to the DefaultView of the first table only. A style is still built
            // for every table, and each style carries the same column list.
            try
            {
                //On spécifie la source de données du DataGrid
                NomDataGrid.DataSource = NomDataSet.Tables[0].DefaultView;
                // A style takes effect only when its MappingName equals the bound table's name.
                // The DataGrid style collection rejects a second style with an existing mapping
                // name, so calling this twice on one grid without clearing TableStyles fails on
                // Add.
                foreach (DataTable table in NomDataSet.Tables)
                {
                    //On créé un style de table
                    DataGridTableStyle TableStyle = new DataGridTableStyle();
                    TableStyle.MappingName = table.TableName;
                    TableStyle.AlternatingBackColor = Color.Lavender;
                    TableStyle.BackColor = Color.WhiteSmoke;
                    TableStyle.GridLineColor = System.Drawing.Color.Black;
                    TableStyle.HeaderBackColor = System.Drawing.Color.LightSteelBlue;
                    TableStyle.RowHeadersVisible = false;
                    // The font's last argument is a fixed character-set byte passed straight to
                    // the Font constructor.
                    TableStyle.HeaderFont = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(177)));
                    TableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
                    TableStyle.ReadOnly = true;

                    //On créé un style pour chaque colonne
                    int NumCols = 0;
                    // Columns and LibColumns are read in parallel by position. For example,
                    // Columns {"code","libelle"} with LibColumns {"Code","Libellé"} gives two
                    // columns with those headers. If LibColumns is shorter than Columns, an
                    // IndexOutOfRangeException is thrown.
                    foreach (String numcol in Columns)
                    {
                        DataGridTextBoxColumn ColumnStyle = new DataGridTextBoxColumn();
                        ColumnStyle.MappingName = numcol;
                        ColumnStyle.HeaderText = LibColumns[NumCols];
                        TableStyle.GridColumnStyles.Add(ColumnStyle);
                        NumCols++;
                    }
                    //On ajoute le style du tableau
                    NomDataGrid.TableStyles.Add(TableStyle);

                    // These grid settings run on every pass of the table loop, but they always
                    // receive the same values, so the result matches setting them once.
                    NomDataGrid.FlatMode = true;
                    NomDataGrid.CaptionVisible = false;
                    // DataMember stays empty because DataSource is already a single DataView, not
                    // a DataSet that would need a table name.
                    NomDataGrid.DataMember = "";
                    NomDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
                    NomDataGrid.Location = new System.Drawing.Point(0, 0);
                    NomDataGrid.ReadOnly = true;
                }
            }
            catch { throw; }
            
        }
       /// <summary>
        /// Ajoute une colonne texte à la première table du DataSet
        /// </summary>
        /// <param name="NomDataSet">nom du Dset</param>
        /// <param name="IndexColumn">index de la colonne</param>
        /// <param name="NomColumn">nom de la colonne</param>
        /// <param name="ValeurColumn">valeur par défaut de la colonne</param>
        public void AjoutColumn(DataSet NomDataSet, int IndexColumn, string NomColumn, string ValeurColumn)
        {
            // Appends a string column to the first table of the DataSet. IndexColumn is not used
            // to place the column, which is always added after the existing ones.
            try
            {
                DataColumn dataColumn = new DataColumn();
                // Type.GetType("System.String") resolves to the same type as typeof(string).
                dataColumn.DataType = System.Type.GetType("System.String");
                dataColumn.Caption = NomColumn;
                dataColumn.ColumnName = NomColumn;
                // The DefaultValue fills this column in rows added later when no value is given
                // for it.
                dataColumn.DefaultValue = ValeurColumn; 
               
                // Only the first table is changed, whatever other tables the DataSet holds.
                DataTable table  = NomDataSet.Tables[0];
                table.Columns.Add(dataColumn);
               for(int i =0; i<=table.Rows.Count-1;i++)
                    {
                     table.Rows[i].ItemArray[IndexColumn]= ValeurColumn;
                    }
               } 
            catch { throw; }            
        }

       
        #endregion
        #region AutoResize
                    /// <summary>
                    /// Ajuste la largeur des colonnes du DataGrid à leur contenu
                    /// </summary>
                    /// <param name="oDataGrid"></param>
                    /// <param name="NbColumnAjoute"></param>
                public void DataGridColumnAutoResize(
                    ref QUATEVIADataGrid oDataGrid, 
                    int NbColumnAjoute) 
                {
                    // Sizes each styled, visible column of a QUATEVIADataGrid to the wider of its
                    // header text and its longest cell text. The width comes from measuring text
                    // with the grid's own Graphics. NbColumnAjoute is not read by this overload.
                    try
                    {
                        System.Data.DataTable dt;

                        // The type test is an exact match, so a class derived from DataTable,
                        // DataView or DataSet, such as a typed DataSet, falls through to the
                        // exception below.
                        if (oDataGrid.DataSource.GetType() == typeof(System.Data.DataTable))
                        {
                            dt = (System.Data.DataTable)oDataGrid.DataSource;
                        }
                        else if (oDataGrid.DataSource.GetType() == typeof(System.Data.DataView))
                        {
                            System.Data.DataView dv;
                            dv = (System.Data.DataView)oDataGrid.DataSource;
                            dt = dv.Table;
                        }
                        else if (oDataGrid.DataSource.GetType() == typeof(System.Data.DataSet))
                        {
                            System.Data.DataSet ds;
                            ds = (System.Data.DataSet)oDataGrid.DataSource;
                            // For a DataSet source, the grid's DataMember is used as the table
                            // name.
                            dt = ds.Tables[oDataGrid.DataMember];
                        }
                        else { throw new Exception("DataGridColumnAutoResize : la source de données pour n'est pas valide."); }

                        // The table name selects the grid's table style. If no style has this
                        // MappingName, the later TableStyles lookups fail.
                        string tableName = dt.TableName;
                        Graphics grfx = oDataGrid.CreateGraphics();
                        int gridCol = 0;
                        int tableCol = 0;
                        int columnsWithWidth = 0;
                        // All three arrays are sized by the table's column count, not by the
                        // number of styled columns.
                        int[] gridindex = new int[dt.Columns.Count];
                        int[] tableindex = new int[dt.Columns.Count];
                        float[] colwidth = new float[dt.Columns.Count];

                        // gridCol counts every table column, while tableCol counts only columns
                        // that have a style. For example, table columns A,B,C with styles for A
                        // and C, both wider than zero, give gridindex {0,2}, tableindex {0,1} and
                        // columnsWithWidth 2.
                        foreach (DataColumn dc in dt.Columns)
                        {
                            if (oDataGrid.TableStyles[tableName].GridColumnStyles.Contains(dc.ColumnName))
                            {
                                // The style column is read by position tableCol, so this relies on
                                // the style listing its columns in the same order as the table.
                                if (oDataGrid.TableStyles[tableName].GridColumnStyles[tableCol].Width > 0)
                                {
                                    gridindex[columnsWithWidth] = gridCol;
                                    tableindex[columnsWithWidth] = tableCol;
                                    columnsWithWidth++;
                                }

                                tableCol++;
                            }

                            gridCol++;
                        }

                        // mesure header
                        Font f = oDataGrid.TableStyles[tableName].HeaderFont;
                        {
                            columnsWithWidth = 0;
                            // Each slot starts with its header width plus 2 pixels of padding,
                            // measured in the header font. The data pass below can only widen it.
                            foreach (int i in tableindex)
                            {
                                SizeF sz = grfx.MeasureString(oDataGrid.TableStyles[tableName].GridColumnStyles[i].HeaderText, f);
                                colwidth[columnsWithWidth] = sz.Width + 2;
                                columnsWithWidth++;
                            }
                            // mesure données
                            foreach (DataRow dr in dt.Rows)
                            {
                                columnsWithWidth = 0;
                                if (dr.RowState != DataRowState.Deleted && dr[0] != System.DBNull.Value)
                                {
                                    // Cell widths are indexed by the value's position in
                                    // ItemArray, which is the table's column order, and measured
                                    // in the grid's body font.
                                    foreach (object o in dr.ItemArray)
                                    {
                                        string csData = o.ToString();
                                        Font drawFont = oDataGrid.Font;
                                        SizeF sz = grfx.MeasureString(csData, drawFont);
                                        float newWidth = sz.Width + 2;
                                        if (colwidth[columnsWithWidth] < newWidth)
                                        {
                                            colwidth[columnsWithWidth] = newWidth;
                                        }

                                        columnsWithWidth++;
                                        gridCol++;
                                    }
                                }
                            }

                            columnsWithWidth = 0;
                            foreach (int i in tableindex)
                            {
                                // Convert.ToInt32 on a float rounds to the nearest integer, with
                                // halves going to the even neighbour. For example, 87.6 becomes 88
                                // and 86.5 becomes 86.
                                oDataGrid.TableStyles[tableName].GridColumnStyles[i].Width = Convert.ToInt32(colwidth[columnsWithWidth]);
                                columnsWithWidth++;
                            }
                            // Releases the Graphics obtained from CreateGraphics once the widths
                            // are applied.
                            grfx.Dispose();
                        }
                    }
                    catch{throw;};


                    }
                

                    /// <summary>
                    /// Sizes columns like the QUATEVIADataGrid overload, but for a standard
                    /// DataGrid. Before applying the widths, it moves the last NbColumnAjoute
                    /// measured widths to the front of the array.
                    /// </summary>
                    public void DataGridColumnAutoResize(
                        ref System.Windows.Forms.DataGrid oDataGrid, 
                        int NbColumnAjoute) 
                    {
                        try
                        {
                            System.Data.DataTable dt;

                            // The source type must match exactly; the same three types are
                            // accepted here as in the other overload.
                            if (oDataGrid.DataSource.GetType() == typeof(System.Data.DataTable))
                            {
                                dt = (System.Data.DataTable)oDataGrid.DataSource;
                            }
                            else if (oDataGrid.DataSource.GetType() == typeof(System.Data.DataView))
                            {
                                System.Data.DataView dv;
                                dv = (System.Data.DataView)oDataGrid.DataSource;
                                dt = dv.Table;
                            }
                            else if (oDataGrid.DataSource.GetType() == typeof(System.Data.DataSet))
                            {
                                System.Data.DataSet ds;
                                ds = (System.Data.DataSet)oDataGrid.DataSource;
                                dt = ds.Tables[oDataGrid.DataMember];
                            }
                            else { throw new Exception("DataGridColumnAutoResize : la source de données pour n'est pas valide."); }

                            string tableName = dt.TableName;
                            Graphics grfx = oDataGrid.CreateGraphics();
                            int gridCol = 0;
                            int tableCol = 0;
                            int columnsWithWidth = 0;
                            int[] gridindex = new int[dt.Columns.Count];
                            int[] tableindex = new int[dt.Columns.Count];
                            float[] colwidth = new float[dt.Columns.Count];
                            // Snapshot buffer for the rotation below. It is needed because
                            // colwidth is overwritten in place while its old values are still
                            // being read.
                            float[] antcolwidth = new float[dt.Columns.Count];

                            foreach (System.Data.DataColumn dc in dt.Columns)
                            {
                                // Uses the same pairing of table and style positions as the other
                                // overload: styled columns are counted in table order, and only
                                // widths above zero are recorded.
                                if (oDataGrid.TableStyles[tableName].GridColumnStyles.Contains(dc.ColumnName))
                                {
                                    if (oDataGrid.TableStyles[tableName].GridColumnStyles[tableCol].Width > 0)
                                    {
                                        gridindex[columnsWithWidth] = gridCol;
                                        tableindex[columnsWithWidth] = tableCol;
                                        columnsWithWidth++;
                                    }
                                    tableCol++;
                                }
                                gridCol++;
                            }


                            // mesure header
                            Font f = oDataGrid.TableStyles[tableName].HeaderFont;
                            {
                                columnsWithWidth = 0;
                                // Header widths seed the slots, padded by 2 pixels, using the
                                // style's header font.
                                foreach (int i in tableindex)
                                {
                                    SizeF sz = grfx.MeasureString(oDataGrid.TableStyles[tableName].GridColumnStyles[i].HeaderText, f);
                                    colwidth[columnsWithWidth] = sz.Width + 2;
                                    columnsWithWidth++;
                                }
                                // mesure données
                                foreach (System.Data.DataRow dr in dt.Rows)
                                {
                                    columnsWithWidth = 0;
                                    if (dr.RowState != System.Data.DataRowState.Deleted && dr[0] != System.DBNull.Value)
                                    {
                                        foreach (object o in dr.ItemArray)
                                        {
                                            string csData = o.ToString();
                                            Font drawFont = oDataGrid.Font;
                                            SizeF sz = grfx.MeasureString(csData, drawFont);
                                            float newWidth = sz.Width + 2;
                                            if (colwidth[columnsWithWidth] < newWidth)
                                            {
                                                colwidth[columnsWithWidth] = newWidth;
                                            }
                                            columnsWithWidth++;
                                            gridCol++;
                                        }
                                    }
                                }


                                // Rotates right by NbColumnAjoute, so widths measured in table
                                // order line up with a style that lists the appended columns
                                // first. For example, {a,b,c,d,e} with NbColumnAjoute 2 becomes
                                // {d,e,a,b,c}. With 0, the first loop does not run and the array
                                // is unchanged. A value above the array length gives a negative
                                // index and throws.
                                colwidth.CopyTo(antcolwidth, 0);
                                int g = 0;
                                for (gridCol = colwidth.Length - (NbColumnAjoute); gridCol <= colwidth.Length - 1; gridCol++) 
                                {
                                    colwidth[g] = antcolwidth[gridCol];
                                    g++;
                                }
                                // The remaining widths are shifted right by NbColumnAjoute,
                                // filling the slots after the ones moved to the front.
                                g = NbColumnAjoute;
                                for (gridCol = 0; gridCol <= colwidth.Length - NbColumnAjoute - 1; gridCol++) 
                                {
                                    colwidth[g] = antcolwidth[gridCol]; 
                                    g++;
                                }
                 
                                columnsWithWidth = 0;
                                // Widths are applied in slot order to the style columns recorded
                                // in tableindex.
                                foreach (int i in tableindex)
                                {
                                    oDataGrid.TableStyles[tableName].GridColumnStyles[i].Width =  Convert.ToInt32(colwidth[columnsWithWidth]);
                                    columnsWithWidth++;
                                }
                                grfx.Dispose();
                                  
                            }

                        }
                            catch{throw;};
                }
        #endregion
        #region Remplissages des ComboBox
                /// <summary>
                /// double les apostrophes d'une chaine pour une requete SQL
                /// </summary>
                /// <param name="chaine"></param>
                /// <returns></returns>
                public string SQLChangeQuote(string chaine)
                {
                    // Doubles every single quote so the value can sit inside a quoted SQL literal;
                    // for example, O'Neil becomes O''Neil. A null value is returned unchanged.
                    if (chaine != null)
                    {
                        return chaine.Replace("'", "''");
                    }
                    return chaine;
                }


                /// <summary>
                /// Charge les references sur un controle
                /// </summary>
                ///<param name="obj">NomComboBox,CheckedList</param>
                ///<param name="sChRef">chemin reference</param>
                ///<param name="sNomTable">nom de la table de reference</param>
                ///<param name="DfltVwVal">1er champ cbx</param>
                ///<param name="DfltVwDisp">2eme champ cbx</param>
                ///<param name="DfltVw">tri (fixe 'fichier' ou ...)</param>
                ///<param name="bConcat">concatener les 2 champs pr affichage</param>
                public object LoadRefNewVersionFichSup(object obj, string sChRef, string sNomTable, string DfltVwVal, string DfltVwDisp, string DfltVw, bool bConcat)
                {
                    // Every failure is caught and turned into a null return. This covers an
                    // unreadable file, a missing table or an unsupported control type, so callers
                    // must check for null.
                    try
                    {
                        FormatHandler o = new FormatHandler();
                        DataSet PDS;
                        DataTable PDT;

                        // Retourne le dataset lu dans le fichier xml
                        PDS = o.ReadXmlToDataset(sChRef);
                        // A null DataSet is turned into an exception, which the catch below then
                        // converts into a null return.
                        if (PDS == null)
                        {
                            throw new System.NullReferenceException("Le fichier xml retourne une valeur nulle");
                        }

                        // retourne le datatable inséré dans le dataset
                        PDT = PDS.Tables[sNomTable];
                        // The DataTableCollection indexer returns null for an unknown table name;
                        // the check catches that case.
                        if (PDT == null)
                        {
                            throw new System.NullReferenceException("La table de référence retourne une valeur nulle");
                        }
                        
                        // DfltVw is a sort expression on the DefaultView, which the combo bindings
                        // display. The CheckedListBox branch reads Rows directly, so the sort does
                        // not apply there.
                        if (DfltVw != null)
                        {
                           PDT.DefaultView.Sort = DfltVw;
                        }
                        
                        // Permet de concatener les noms de rubrique du datatable
                        // Utilisation particuliere pour le controle combo
                        if (bConcat)
                        {
                            DataColumn dataColumn = new DataColumn(DfltVwVal + DfltVwDisp, System.Type.GetType("System.String"));
                            PDT.Columns.Add(dataColumn);
                            foreach (DataRow row in PDT.Rows)
                            {
                                row[DfltVwVal + DfltVwDisp] = row[DfltVwVal].ToString() + " : " + row[DfltVwDisp].ToString();
                            }
                        }

                        // Dispatch compares the runtime type's full name as a string, so a
                        // subclass of any listed control falls through to the unsupported-type
                        // exception.
                        switch (obj.GetType().ToString())
                        {
                            case "System.Windows.Forms.ComboBox":
                                ComboBox oComboBox;
                                oComboBox = (ComboBox)obj;
                                // DataSource is assigned before ValueMember and DisplayMember, so
                                // both members are resolved against the table's columns.
                                oComboBox.DataSource = PDT;
                                oComboBox.ValueMember = DfltVwVal;
                                if (bConcat)
                                {
                                    oComboBox.DisplayMember = DfltVwVal + DfltVwDisp;
                                }
                                else
                                {
                                    oComboBox.DisplayMember = DfltVwDisp;
                                }
                                if (oComboBox == null)
                                {
                                    throw new System.NullReferenceException("La liste des références est vide.");
                                }
                                return oComboBox;
                            
                            case "QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox": 
                                QUATEVIAComboBox oQUATEVIAComboBox;
                                oQUATEVIAComboBox = (QUATEVIAComboBox)obj;
                                oQUATEVIAComboBox.DataSource = PDT;
                                oQUATEVIAComboBox.ValueMember = DfltVwVal;
                                if (bConcat)
                                {
                                    oQUATEVIAComboBox.DisplayMember = DfltVwVal + DfltVwDisp;
                                }
                                else
                                {
                                    oQUATEVIAComboBox.DisplayMember = DfltVwDisp;
                                }
                                if (oQUATEVIAComboBox == null)
                                {
                                    throw new System.NullReferenceException("La liste des références est vide.");
                                }

                                return oQUATEVIAComboBox;

                            case "System.Windows.Forms.CheckedListBox":
                                CheckedListBox oCheckedListBox;                                
                                oCheckedListBox = (CheckedListBox)obj;
                                // Items are built from the second and first columns by position,
                                // for example "libelle - extension" when the XML table has those
                                // two columns in that order. DfltVwVal, DfltVwDisp and the sort
                                // are not used here. Existing items are kept, so each call
                                // appends.
                                for (int i = 0; i < PDT.Rows.Count; i++)
                                {
                                    oCheckedListBox.Items.Add(PDT.Rows[i].ItemArray[1].ToString() + " - " + PDT.Rows[i].ItemArray[0].ToString());
                                }
                                if (oCheckedListBox == null)
                                {
                                    throw new System.NullReferenceException("La liste des références est vide.");
                                }
                                return oCheckedListBox;

                            // For a DataTable argument, only its type is used; the loaded
                            // reference table is returned in its place.
                            case "System.Data.DataTable":
                                return PDT;
                                
                        }

                    // Reached when no case matches; the catch below turns this into a null return.
                    throw new System.Exception("Ce type de contrôle n'est pas pris en charge");
                    }
                    catch 
                    {
                        return null;
                    }

                }                
                #region Obsolète
                /// <summary>
                /// Charge les références de la base de données sur les combobox
                /// </summary>
                /// <param name="CbxCode"></param>
                /// <param name="CbxLibelle"></param>
                /// <param name="sRequete"></param>
                /// <param name="Code"></param>
                /// <param name="Libelle"></param>
                public void Load2ComboBox(
                    ref QUATEVIAComboBox CbxCode, 
                    ref QUATEVIAComboBox CbxLibelle, 
                    string sRequete, 
                    string Code, 
                    string Libelle)
                {
                    // Binds two combos to one query result: the first shows the code and the
                    // second shows the label. Both use the same DataTable and ValueMember. On the
                    // same form they share one currency position, so choosing in one moves the
                    // other.
                    try
                    {
                        System.Data.DataSet oDataSet;
                        System.Data.DataTable oDataTable;

                        // The table name passed to the query runner does not matter here, since
                        // only Tables[0] is read afterwards.
                        oDataSet = this._oAccesBD.doREQ_SEL_DS(sRequete, "NomTable");
                        if (oDataSet == null)
                        {
                            throw new System.NullReferenceException("Le Dataset retourne une valeur nulle");
                        }

                        oDataTable = oDataSet.Tables[0];
                        if (oDataTable == null)
                        {
                            throw new System.NullReferenceException("La table de référence retourne une valeur nulle");
                        }
                        CbxCode.Sorted = true;
                        CbxCode.DataSource = oDataTable;
                        CbxCode.ValueMember = Code;
                        CbxCode.DisplayMember = Code; //Premiere comboBox affichage uniquement
                        CbxLibelle.DataSource = oDataTable;
                        // The label combo takes its ValueMember from the code combo, so both
                        // report the same key column as their value.
                        CbxLibelle.ValueMember = CbxCode.ValueMember;
                        CbxLibelle.DisplayMember = Libelle;//deuxieme comboBox affichage uniquement
                    }
                    catch { throw;}
                }
                /// <summary>
                /// ramene la reference sur un controle
                /// </summary>
                /// <param name="obj">objet a charger</param>
                /// <param name="sRequete">requete</param>
                /// <param name="Code">colonne code</param>
                /// <param name="Libelle">colonne libelle</param>
                public object LoadRefBDFichSup(object obj, string sRequete, string Code, string Libelle)
                    {
                        // Like the XML loader, but the reference table comes from running
                        // sRequete. Any failure ends in a null return.
                        try
                        {
                            System.Data.DataSet oDataSet;
                            System.Data.DataTable oDataTable;

                            oDataSet = _oAccesBD.doREQ_SEL_DS(sRequete, "NomTable");
                            if (oDataSet == null)
                            {
                                throw new System.NullReferenceException("Le Dataset retourne une valeur nulle");
                            }

                            oDataTable = oDataSet.Tables[0];
                            if (oDataTable == null)
                            {
                                throw new System.NullReferenceException("La table de référence retourne une valeur nulle");
                            }
                            // The search is case-sensitive. A query containing "ORDER BY" in
                            // capitals still gets its view re-sorted by Code, while one with
                            // lowercase "order by" keeps its own order. A null Code leaves the
                            // view unsorted.
                            if (sRequete.IndexOf("order by") == -1 && Code != null)
                            {
                               oDataTable.DefaultView.Sort = Code;
                            }
                            // There is no case for a plain ComboBox here, so passing one yields
                            // null through the catch.
                            switch (obj.GetType().ToString())
                            {
                                case "QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox":
                                    QUATEVIAComboBox oQUATEVIAComboBox;
                                    oQUATEVIAComboBox = (QUATEVIAComboBox)obj;
                                    oQUATEVIAComboBox.DataSource = oDataTable;
                                    oQUATEVIAComboBox.ValueMember = Code;
                                    oQUATEVIAComboBox.DisplayMember = Libelle;
                                    if (oQUATEVIAComboBox == null)
                                    {
                                        throw new System.NullReferenceException("La liste des références est vide.");
                                    }

                                    return oQUATEVIAComboBox;

                                case "System.Windows.Forms.CheckedListBox":
                                    CheckedListBox oCheckedListBox;    
                                    oCheckedListBox = (CheckedListBox)obj;
                                    for(int i=0 ; i< oDataTable.Rows.Count; i++)
                                    {
                                        // Items read columns 1 and 0 by position, so the query
                                        // must select at least two columns; with only one, the
                                        // indexer throws and null is returned.
                                        oCheckedListBox.Items.Add(oDataTable.Rows[i].ItemArray[1].ToString()+" - "+oDataTable.Rows[i].ItemArray[0].ToString());
                                    }
                                    if (oCheckedListBox == null)
                                    {
                                        throw new System.NullReferenceException("La liste des références est vide.");
                                    }
                                    return oCheckedListBox;
                            
                                case "System.Data.DataTable":
                                    return oDataTable;
                            }
                            throw new System.Exception("Ce type de contrôle n'est pas pris en charge");
                        }
                        catch
                        {
                            return null;
                        }
                }
                #endregion
                #region Pbtest_debug
                /// <summary>
                /// Behaves like LoadRefBDFichSup, except that the QUATEVIAComboBox branch returns
                /// the bound DataTable instead of the combo.
                /// </summary>
                public object LoadRefBDFichSupTest(object obj, string sRequete, string Code, string Libelle)
                    {
                        try
                        {
                            System.Data.DataSet oDataSet;
                            System.Data.DataTable oDataTable;

                            oDataSet = _oAccesBD.doREQ_SEL_DS(sRequete, "NomTable");
                            if (oDataSet == null)
                            {
                                throw new System.NullReferenceException("Le Dataset retourne une valeur nulle");
                            }

                            oDataTable = oDataSet.Tables[0];
                            if (oDataTable == null)
                            {
                                throw new System.NullReferenceException("La table de référence retourne une valeur nulle");
                            }
                            // The lowercase "order by" test decides whether Code becomes the
                            // view's sort key, as in LoadRefBDFichSup.
                            if (sRequete.IndexOf("order by") == -1 && Code != null)
                            {
                                oDataTable.DefaultView.Sort = Code;
                            }
                            switch (obj.GetType().ToString())
                            {
                                case "QUATEVIA.API.PP.UTILS.DESIGN.QUATEVIAComboBox":
                                    QUATEVIAComboBox oQUATEVIAComboBox;
                                    oQUATEVIAComboBox = (QUATEVIAComboBox)obj;
                                    oQUATEVIAComboBox.DataSource = oDataTable;
                                    oQUATEVIAComboBox.ValueMember = Code;
                                    oQUATEVIAComboBox.DisplayMember = Libelle;
                                    if (oQUATEVIAComboBox == null)
                                    {
                                        throw new System.NullReferenceException("La liste des références est vide.");
                                    }

                                    return oDataTable;

                                case "System.Windows.Forms.CheckedListBox":
                                    CheckedListBox oCheckedListBox;
                                    oCheckedListBox = (CheckedListBox)obj;
                                    for (int i = 0; i < oDataTable.Rows.Count; i++)
                                    {
                                        oCheckedListBox.Items.Add(oDataTable.Rows[i].ItemArray[1].ToString() + " - " + oDataTable.Rows[i].ItemArray[0].ToString());
                                    }
                                    if (oCheckedListBox == null)
                                    {
                                        throw new System.NullReferenceException("La liste des références est vide.");
                                    }
                                    return oCheckedListBox;

                                case "System.Data.DataTable":
                                    return oDataTable;
                            }
                            throw new System.Exception("Ce type de contrôle n'est pas pris en charge");
                        }
                        catch
                        {
                            return null;
                        }
                    }
                #endregion
        #endregion
        #region Chargement Liste Fichiers,plus Validation listes fichier au ChBx
                /// <summary>
                /// Fills the checked list with the file reference list for STC or non-STC mode,
                /// then re-checks the entries saved for that mode. Each reference path is a
                /// configuration value appended to the executable folder. The XML table "fichier"
                /// supplies the items.
                /// </summary>
                public void ChargementLstFic(ref CheckedListBox NomCheckedListBox, bool bSTC)
                {
                    try
                    {
                        // A missing configuration key gives null, so the path becomes just the
                        // folder. Reading it then fails, the loader returns null, and the check
                        // below raises an exception.
                        string PathRefLstFicSTC = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicSTC"];
                        string PathRefLstFicNonSTC = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["RefLstFicNonSTC"];
                        
                        string sFiltre = "fichier";
                        string sValeur = "extension";
                        string sAffiche = "libelle";
                        if (bSTC == false)
                        {
                            // The ref parameter is replaced with the loader's result. That result
                            // is the same list box, or null after any failure.
                            NomCheckedListBox = (CheckedListBox)LoadRefNewVersionFichSup(NomCheckedListBox, PathRefLstFicNonSTC, sFiltre,sValeur, sAffiche, null, false);
                        }
                        else
                        {
                            NomCheckedListBox = (CheckedListBox)LoadRefNewVersionFichSup(NomCheckedListBox, PathRefLstFicSTC, sFiltre,sValeur, sAffiche, null, false);
                        }
                    
                        // Turns the loader's silent null into an exception the caller sees.
                        if (NomCheckedListBox == null)
                        {
                            throw new System.NullReferenceException("Impossible de fournir la liste des fichiers.");
                        }
                        // Checking runs after the items exist, since ChargementValListe searches
                        // the current item texts.
                        ChargementValListe(ref NomCheckedListBox, bSTC);
                    }
                    catch{throw;}
                
                }

                /// <summary>
                /// Recuperationd de la list des fichiers selectionné dans la base pour les recocher dans la liste
                /// </summary>
                /// <param name="NomCheckedListBox"></param>
                /// <param name="bSTC"></param>
                public void ChargementValListe(
                    ref CheckedListBox NomCheckedListBox, 
                    bool bSTC)
                {
                    // Reads the saved list for the mode and checks each matching item. Items
                    // already checked stay checked, because nothing is unchecked first.
                    try
                    {
                        string sNomBDD;
                        //On coche les éléments de la liste contenu dans la base
                        if (bSTC == false)
                        {
                            // These parameter names match the ones SauvListFicCfg writes, so a
                            // list saved in one mode is read back in the same mode.
                            sNomBDD = "ListFicNonSTC";
                        }
                        else
                        {
                            sNomBDD = "ListFicSTC";
                        }
                        
                        string sMaListeFichexml = this._oBD.RechBDDParamByNom(sNomBDD);
                        // A null or empty saved value leaves the list exactly as loaded.
                        if (sMaListeFichexml == "" || sMaListeFichexml == null) { return; }
                      
                        // Splits the stored value on semicolons; for example, "ABC;DEF" gives two
                        // entries to look up.
                        string[] Fichier = sMaListeFichexml.Split(';');
                        foreach (string aFichier in Fichier)
                        {
                            // un fichier absent de la liste de référence n'est pas coché
                            int iIndex = NomCheckedListBox.FindString(aFichier, -1);
                            if (iIndex != -1)
                                NomCheckedListBox.SetItemChecked(iIndex, true);
                        }
                    }
                    catch { throw; }
                
                }

                /// <summary>
                /// Joins the given names with semicolons and stores the result under the mode's
                /// parameter name, where ChargementValListe reads it. For example, {"A","B","C"}
                /// gives "A;B;C" and an empty array gives "".
                /// </summary>
                public void SauvListFicCfg(string[] sList, bool bSTC)
                {
                    try
                    {
                        DatabaseProcessor _oBD = new DatabaseProcessor();
                        string sMaListeFichexml = "";
                        foreach (string aFichier in sList)
                        {
                            // The separator is added only once the text is non-empty, so a leading
                            // empty name adds nothing; for example, {"","B"} gives "B".
                            if (sMaListeFichexml != "")
                            {
                                sMaListeFichexml += ";";
                            }
                            sMaListeFichexml += aFichier;
                        }
                        string sNomBDD;
                        if (bSTC == true)
                        {
                            sNomBDD = "ListFicSTC";
                        }
                        else
                        {
                            sNomBDD = "ListFicNonSTC";
                        }
                        // The instance field is used here; the executable folder, parameter name
                        // and joined list are passed together.
                        this._oBD.CopieDataToBDD(_PathApplication, sNomBDD, sMaListeFichexml);

                    }
                    catch { throw; }

                }
        #endregion
        #region Recuperation des infos d'un fichier utilisé pour Validation des saisies
                /// <summary>
                /// retourne les infos d'un fichier
                /// </summary>
                /// <param name="sFic"></param>
                /// <returns></returns>
                public System.Data.DataRow RechInfosFormat(string sFic, string sNomRef, string sNomTable, string sPKey)
                {
                    // Loads a reference table, makes sPKey its primary key, and looks up the row
                    // whose key equals sFic. Any failure returns null, including a missing row, a
                    // missing column or duplicate keys that make the PrimaryKey assignment throw.
                    // Callers cannot tell these cases apart.
                    try
                    {
                        FormatHandler o = new FormatHandler();
                        DataTable tab = o.ReadXmlToDatatable(sNomRef, sNomTable);
                        DataColumn[] nCol = new DataColumn[1];
                        nCol[0] = tab.Columns[sPKey];
                        tab.PrimaryKey = nCol;

                        // Rows.Find works only after PrimaryKey is set, which is why the key is
                        // assigned first.
                        DataRow Row = tab.Rows.Find(sFic);
                        if (Row == null)
                        {
                            throw new System.NullReferenceException("Le fichier " + sFic + " n'existe pas.");
                        }
                        else { return Row; }
                    }
                    catch { return null; }
                }
        #endregion
        #region Validation des saisies
                /// <summary>
                /// Test si le couple est unique on gere plusieurs champs testés dans la methode
                /// passant en Param le tt sauf le nom de la Table qui ne sert que pour les msg d erreur 
                /// </summary>
                /// <param name="sListChampsUnique"></param>
                /// <param name="sListVal"></param>
                /// <param name="sNomTable"></param>
                /// <param name="sCondition"></param>
                /// <param name="NumEnr"></param>
                public void TestUnicite(
                    string[] sListChampsUnique, 
                    string[] sListVal, 
                    string sNomTable, 
                    string sNomTableCfg,
                    string sCondition, 
                    string NumEnr
                    )
                {
                    // Rejects a record whose key fields match an existing row. The match counts
                    // only if that row is not the record being edited, which is recognised by its
                    // NOBS value.
                    try
                    {
                        AccesBD o = new AccesBD();
                        string sReq = "";
                        // Fields and values are paired by index, so both arrays must have the same
                        // length.
                        if (sListChampsUnique.Length != sListVal.Length)
                        {
                            throw new System.Exception("Les champs cités sont incohérents avec les valeurs données");
                        }
                        // sCondition is appended as-is and each field then adds " AND ...", so
                        // sCondition must open a WHERE clause. For example, table "t", condition "
                        // WHERE 1=1", fields {"code"} and values {"A'B"} give "SELECT t.* FROM t
                        // WHERE 1=1 AND [code] = 'A''B'".
                        sReq += "SELECT " + sNomTable + ".* FROM " + sNomTable;
                        if (sNomTableCfg != null)
                        {
                            sReq += "," + sNomTableCfg;
                        }
                        sReq += sCondition;
                        for (int i = 0; i < sListChampsUnique.Length; i++)
                        {
                            // A field named "NoCode" adds no filter, so only sCondition limits the
                            // rows.
                            if (sListChampsUnique[i] != "NoCode")
                            {
                                sReq += " AND [" + sListChampsUnique[i] + "] = '" + SQLChangeQuote(sListVal[i]) + "'";
                            }
                         
                        }
                       // Zero rows means the values are free and the method returns without error.
                       DataTable dt = o.doREQ_SEL_DT(sReq, sNomTable);
                        if (dt == null)
                        {
                            throw new System.NullReferenceException("Table " + sNomTable + " invalide");
                        }
                        else if (dt.Rows.Count == 1)
                        {
                            // One match passes only when its NOBS equals NumEnr, meaning the same
                            // record is being saved again. The comparison is on text, so "5" and
                            // "05" differ.
                            if (dt.Rows[0]["NOBS"].ToString() != NumEnr)
                            {
                                string msg;

                                // This check reads the first value, not the first field name, when
                                // choosing the single-record message.
                                if (sListVal[0] == "NoCode")
                                {
                                    msg = "Un seul enregistrement doit être saisi pour ce fichier.";
                                    throw new System.Exception(msg);
                                }

                                // The table named "atu" gets its own duplicate message; any other
                                // table gets the generic one.
                                if (sNomTable == "atu")
                                {
                                    msg = "Un enregistrement est déjà saisi pour cette lettre-clé et cet établissement.";
                                    throw new System.Exception(msg);
                                }
                                msg = "Un enregistrement est déjà saisi pour cette lettre-clé.";
                                throw new System.Exception(msg);
                            }
                        }
                        else if (dt.Rows.Count > 1)
                        {
                            // More than one match is always rejected, whatever NumEnr is.
                            throw new System.Exception("Vous avez plus d'un enregistrement avec cette combinaison de clés, vous devez les regrouper avant d'en saisir de nouvelles.");
                        }
                    }
                    catch { throw ;}
                }

                /// <summary>
                /// Valide l'enregistrement saisi
                /// </summary>
                /// <param name="Dir"></param>
                /// <param name="Enr"></param>
                public void SaisieValide(string Dir, string Enr)
                {
                    // Validates a record's format against the reference folder, which is the
                    // "repref" configuration value appended to the executable folder. A rejected
                    // record throws with the validator's own MsgErr text.
                    try
                    {               
                        string sRepertoireRef = _PathApplication + System.Configuration.ConfigurationSettings.AppSettings["repref"];
                        CCtrlFmtFic o = new CCtrlFmtFic(Dir);
                        if (o.ValidFmtEnr(Enr, sRepertoireRef) == false)
                        {
                            throw new System.Exception(o.MsgErr);
                        }
                    }
                    catch{throw;}
                }
        #endregion
        #region Montant 0,00
                    /// <summary>Montant Number(3) 0 --> 0,01
                    /// 
                    /// </summary>
                    /// <param name="sMontant"></param>
                    /// <returns></returns>
                    public string Montant(string sMontant) 
                    {
                        // Turns comma-decimal text into digits with two implied decimals. For
                        // example, "12,5" gives "1250", "12" gives "1200", and "0" or "" gives
                        // "0". PadRight never shortens, so "12,345" gives "12345". A null input
                        // throws inside the try and returns "".
                        try
                        {
                            string sReturnMontant;
                                if (sMontant == "0" || sMontant == "") { sReturnMontant = "0"; }
                                else
                                {
                                    sReturnMontant = sMontant;
                                    // Only the first comma splits the integer part from the
                                    // decimals; the decimals are padded on the right to two
                                    // digits.
                                    int i = sReturnMontant.IndexOf(",");
                                    if (i != -1)
                                    {
                                        sReturnMontant = sMontant.Substring(0, i);
                                        sReturnMontant += sMontant.Substring(i + 1, sMontant.Length - 1 - i).PadRight(2, '0');
                                    }
                                    else { sReturnMontant += "00"; }
                                }
                            return sReturnMontant;
                        }
                        catch {return "";}
                    }
                    /// <summary>Montant Number(3) o --> 0,0......
                    /// 
                    /// </summary>
                    /// <param name="sMontant"></param>
                    /// <param name="NbAVirgule"></param>
                    /// <returns></returns>
                    public string Montant(string sMontant,int NbAVirgule)
                    {
                        // Same conversion with NbAVirgule implied decimals. For example, "3,1"
                        // with 3 gives "3100" and "3" with 3 gives "3000".
                        try
                        {
                            string sReturnMontant;
                            if (sMontant == "0" || sMontant == "") { sReturnMontant = "0"; }
                            else
                            {
                                sReturnMontant = sMontant;
                                int i = sReturnMontant.IndexOf(",");
                                if (i != -1)
                                {
                                    sReturnMontant = sMontant.Substring(0, i);
                                    sReturnMontant += sMontant.Substring(i + 1, sMontant.Length - 1 - i).PadRight(NbAVirgule, '0');
                                }
                                else
                                {
                                    // Without a comma, NbAVirgule zeros are appended; a value of 0
                                    // or less appends none.
                                    for (int g =0;g < NbAVirgule;g++)
                                    {
                                        sReturnMontant += "0";
                                    }
                                }
                            }
                            return sReturnMontant;
                        }
                        catch {return "";}
                    }

                    /// <summary>
                    /// Montant 0,01 ---> 1
                    /// </summary>
                    /// <param name="sMontant"></param>
                    /// <returns></returns>
                    public string MaskMontant(string sMontant)
                    {
                        // Reverses Montant. The last two digits become the decimals after a comma,
                        // and the string is first left-padded to three characters. For example,
                        // "1250" gives "12,50", "5" gives "0,05" and "" gives "0,00". A null input
                        // returns null through the catch.
                        try
                        {
                            string sReturnMontant;
                            if (sMontant == "0") { sReturnMontant = "0"; }
                            else
                            {
                                // Padding to three characters keeps at least one integer digit
                                // before the comma.
                                sMontant = sMontant.PadLeft(3, '0');
                                sReturnMontant = sMontant.Substring(0, sMontant.Length - 2);
                                sReturnMontant = sReturnMontant + "," + sMontant.Substring(sMontant.Length - 2, 2);
                            }
                            return sReturnMontant;
                        }
                        catch { return sMontant; }
                    }
                    #region Montant Multi
                                /// <summary>
                                /// Montant 0,01 ---> 1
                                /// </summary>
                                /// <param name="sMontant"></param>
                                /// <returns></returns>
                                public string MaskMontant(string sMontant, int NbAVirgule)
                                {
                                    // Reverses the NbAVirgule form of Montant. For example, "5"
                                    // with 3 pads to "0005" and gives "0,005"; "12345" with 3
                                    // gives "12,345".
                                    try
                                    {
                                        string sReturnMontant;
                                        if (sMontant == "0") { sReturnMontant = "0"; }
                                        else
                                        {
                                            sMontant = sMontant.PadLeft(NbAVirgule + 1, '0');
                                            sReturnMontant = sMontant.Substring(0, sMontant.Length - NbAVirgule);
                                            sReturnMontant = sReturnMontant + "," + sMontant.Substring(sMontant.Length - NbAVirgule, NbAVirgule);
                                        }
                                        return sReturnMontant;
                                    }
                                    catch { return sMontant; }
                                }
                     #endregion
                #endregion
        #region Divers
                    #region Montant
                            /// <summary>
                            /// Controle la saisie d'un montant {0DFG}123,45 toljrs a droite avec virgule
                            /// </summary>
                            /// <param name="QUATEVIATextbox"></param>
                            /// <param name="e"></param>
                            public void Montant_KeyPress(
                                QUATEVIATextbox QUATEVIATextbox,
                                System.Windows.Forms.KeyPressEventArgs e)
                            {
                                // Handles key presses for amount entry so that only digits,
                                // backspace and a single comma get through. A typed dot is
                                // replayed as a comma, and Enter moves focus to the next control.
                                try
                                {
                                    // SendKeys queues a real comma keystroke. The dot itself is
                                    // then blocked by the non-digit test below, so the comma
                                    // arrives as a new KeyPress and is checked there.
                                    if (e.KeyChar == '.')
                                    {
                                        System.Windows.Forms.SendKeys.Send(",");
                                    }
                                    if (e.KeyChar == ',')
                                    {
                                        // A comma is refused when the text is empty or already has
                                        // a comma after its first character. The test looks at the
                                        // whole text, not the caret or selection.
                                        if (QUATEVIATextbox.Text.IndexOf(",") > 0 || QUATEVIATextbox.Text == "")
                                        {
                                            e.Handled = true;
                                        }
                                    }
                                    // Character 8 is backspace. Every other key that is not a
                                    // digit or a comma is swallowed, including the dot and Enter.
                                    if (!(Char.IsDigit(e.KeyChar)) && e.KeyChar != (char)8 && e.KeyChar != ',')
                                    {
                                        e.Handled = true;
                                    }
                                    // Character 13 is Enter. It is already marked handled above,
                                    // and a Tab keystroke is queued to move focus.
                                    if (e.KeyChar == (char)13)
                                    {
                                        System.Windows.Forms.SendKeys.Send("{TAB}");
                                    }
                                }
                                catch { throw; }
                            }
                            /// <summary>
                            /// controle la validité du montant num(15,3) vs saisie
                            /// </summary>
                            /// <param name="QUATEVIATextbox"></param>
                            public void MontantIsValid(QUATEVIATextbox QUATEVIATextbox)
                            {
                                // Warns when more than two digits follow the comma, for example
                                // "1,234", and then puts focus back in the box. The method neither
                                // throws nor cancels, so the caller's flow continues.
                                try
                                {
                                    int i = QUATEVIATextbox.Text.IndexOf(",");
                                    // The Substring takes everything after the first comma, and
                                    // its length is the number of decimals typed.
                                    if (i != -1 && QUATEVIATextbox.Text.Substring(i + 1, QUATEVIATextbox.Text.Length - 1 - i).Length > 2)
                                    {
                                        MessageBox.Show("Format du Montant est invalide, Veuillez saisire un montant au format 0,00", "Montant invalide", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                        QUATEVIATextbox.Select();
                                    }
                                }
                                catch { throw; }
                            }
                            /// <summary>
                            /// controle la validité du montant mutliCB vs saisie
                            /// </summary>
                            /// <param name="QUATEVIATextbox"></param>
                            public void MontantIsValid(QUATEVIATextbox QUATEVIATextbox,int NbAVirgule)
                            {
                                // Same check against NbAVirgule decimals. The format hint shows
                                // that many zeros, for example "0,000" for 3, so "1,2345" triggers
                                // the warning.
                                try
                                {
                                    string sValue = "";
                                    int i = QUATEVIATextbox.Text.IndexOf(",");
                                    if (i != -1 && QUATEVIATextbox.Text.Substring(i + 1, QUATEVIATextbox.Text.Length - 1 - i).Length > NbAVirgule)
                                    {
                                        for (int g = 0; g < NbAVirgule; g++)
                                        {
                                            sValue += "0";
                                        }
                                        MessageBox.Show("Format du Montant est invalide, Veuillez saisire un montant au format 0," + sValue, "Montant invalide", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                                        QUATEVIATextbox.Select();
                                    }
                                }
                                catch { throw; }
                            }
                          #endregion
                    #region Number
                            /// <summary>
                            /// permet de Contoller la saisie de chiffres uniquement
                            /// </summary>
                            /// <param name="e"></param>
                            public void Number_KeyPress(KeyPressEventArgs e)
                            {
                                // Char.IsNumber accepts every Unicode numeric character, not only
                                // the digits 0 to 9 that Char.IsDigit in Montant_KeyPress allows.
                                // Backspace (8) is also let through.
                                try
                                {
                                    if (!Char.IsNumber(e.KeyChar) && e.KeyChar != (char)8)
                                    {
                                        e.Handled = true;
                                    }
                                    // Enter is already swallowed by the test above; sending Tab
                                    // moves focus to the next control.
                                    if (e.KeyChar == (char)13)
                                    {
                                        System.Windows.Forms.SendKeys.Send("{TAB}");
                                    }
                                }
                                catch { throw; }
                            }
                    #endregion
                #endregion

    }
}
