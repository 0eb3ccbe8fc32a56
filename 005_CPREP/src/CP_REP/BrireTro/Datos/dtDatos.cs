namespace BrireTro.Datos {
    
    
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class dtDatos : System.Data.DataSet {
    }
}
