/*
 * Declares two enums whose members carry Description attributes, giving display labels for
 * grid-view edit modes and data persistence targets.
 */
using System.ComponentModel;

namespace AlbeTro
{
    public enum EnumGridViewEditMode
    {
        [Description("Normal Edit Mode")]
        InEdit = 0,
        [Description("Dialog Edit Mode")]
        DialogEdit,
        [Description("PropertyGrid Edit Mode")]
        PropertyGridEdit,
    }
    
    public enum EnumGridViewPersistMode
    {
        [Description("Sql Server Persist Mode")]
        SqlServerType = 0,
        [Description("Xml File Persist Mode")]
        XmlType ,
        [Description("Excel Persist Mode")]
        ExcelType ,
        [Description("Access Persist Mode")]
        AccessType ,
    }
}
