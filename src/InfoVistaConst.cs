using System;

namespace AlbeTro
{
    /// <summary>
    /// Shared names for file-type filters, XML element names and UI sizes; every member is static,
    /// so the instance constructor has no effect.
    /// </summary>
    public class InfoVistaConst
    {
        public InfoVistaConst()
        {
        }

        #region 常量定义

        ///<summary>
        ///站点的网址
        ///</summary>
        public static readonly string WebSite = "www.mapvendor.example";

        ///<summary>
        ///InfoVista XML文档
        ///</summary>
        public static readonly string InfoVistaXmlFileName = "FenreLin.xml";

        ///<summary>
        ///视图编号
        ///</summary>
        public static readonly string InfoVistaViewTypeId = "InfoVistaViewTypeId";

        ///<summary>
        ///视图编号
        ///</summary>
        public static readonly string InfoVistaViewTypeClosed = "InfoVistaViewTypeClosed";

        ///<summary>
        ///分隔符
        ///</summary>
        public static readonly string Separator = "\t, ~!@#$%^&*-_+=|'\":;<.\\/";

        ///<summary>
        ///SubItems分隔符
        ///</summary>
        public static readonly char ColumnSeparator = '|';

        ///<summary>
        ///按钮的高度
        ///</summary>
        public static readonly int ButtonHeight = 32;

        ///<summary>
        ///按钮的字体高度
        ///</summary>
        public static readonly int ButtonFontSize = 9;

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string NormalType = "*.*";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string PropertyGridType = "*.pgt";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string TxtType = "*.txt";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string AccountType = "*.account";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string HtmlType = "*.htm";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string RssType = "*.rss";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string OpmlType = "*.opml";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ImageBmpType = "*.bmp";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ImageJpegType = "*.jpeg";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ImageJpgType = "*.jpg";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ImageGifType = "*.gif";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ImagePngType = "*.png";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string AccessType = "*.mdb";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ExcelType = "*.xls";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string WordType = "*.doc";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string XmlDataBaseType = "*.xml";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string AccessDataBaseType = "*.access";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string ExcelDataBaseType = "*.excel";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string SqlDataBaseType = "*.sql";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string MemberDataBaseType = "*.member";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string LibraryType = "*.lib";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string PkmType = "*.pkm";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string SqlServerType = "*.mssql";

        ///<summary>
        ///文件类型
        ///</summary>
        public static readonly string SmsType = "*.sms";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string FenreLin = "FenreLin";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string InfoVista = "InfoVista";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Folder = "Folder";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Recordset = "Recordset";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Fields = "Fields";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Field = "Field";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Name = "Name";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Table = "Table";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Type = "Type";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Id = "Id";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string KsId = "KsId";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Time = "Time";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string ColumnList = "ColumnList";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string ColumnTypeList = "ColumnTypeList";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string ColumnWidthList = "ColumnWidthList";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string PreviewColumn = "PreviewColumn";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Self = "Self";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string NullValue = "";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Misc = "Misc";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string TextBoxColumnType = "TBC";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string CheckBoxColumnType = "CHK";

        /// <summary>
        /// The three-letter column-type codes are the tokens written to and read from the data
        /// file, so changing one leaves existing files unreadable.
        /// </summary>
        public static readonly string ButtonColumnType = "BTN";

        public static readonly string LinkColumnType = "LNK";

        public static readonly string ComboBoxColumnType = "CBO";

        public static readonly string ImageColumnType = "IMG";

        public static readonly string CalendarColumnType = "CAL";

        /// <summary>
        /// "Item" and "File" are element names, kept in the same namespace as the column-type
        /// codes.
        /// </summary>
        public static readonly string ItemName = "Item";

        /// <summary>
        /// File shares its name with System.IO.File, so code that uses both must qualify one of
        /// them.
        /// </summary>
        public static readonly string File = "File";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Column = "Col";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Size = "Size";

        ///<summary>
        ///树型结构XML节点
        ///</summary>
        public static readonly string Path = "Path";

        #endregion
    }
}
