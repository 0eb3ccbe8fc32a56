namespace BrireTro.Tablas {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Tablas", Namespace="Tablas")]
    public enum Tablas : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monedas = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pais = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormaPago = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsoCFDi = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsoCFDi40 = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClaveUnidad = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RegimenFiscal = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RegimenFiscal40 = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TipoFactor = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TipoFactor40 = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TipoRelacion = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TipoRelacion40 = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TipoComprobante = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MetodoPago = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aduana = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Estados = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TipoPermisoSCT = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurAutoSAT = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RegistroISTMO = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SectorCOFEPRIS = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FormaFarmaceutica = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CondicionesEspeciales = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DocumentoAduanero = 22,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Tablas", Namespace="TablasImpuesto")]
    public enum Tablas1 : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Retenciones = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Traslados = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Todos = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BusquedaTablas", Namespace="BusquedaTablas")]
    public enum BusquedaTablas : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Localidad = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Municipio = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Colonia = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FiguraTransporte = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CP = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParteTransporte = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Remolque = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="Tablas.IBrireTro")]
    public interface IBrireTro {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Lista", ReplyAction="http://tempuri.org/IBrireTro/ListaResponse")]
        string Lista(BrireTro.Tablas.Tablas tabla);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Valida", ReplyAction="http://tempuri.org/IBrireTro/ValidaResponse")]
        string Valida(string codigo, BrireTro.Tablas.Tablas tabla);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaTotalCFDI", ReplyAction="http://tempuri.org/IBrireTro/ValidaTotalCFDIResponse")]
        string ValidaTotalCFDI(string tipo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaPedimentoCFDI", ReplyAction="http://tempuri.org/IBrireTro/ValidaPedimentoCFDIResponse")]
        string ValidaPedimentoCFDI(string patente, string aduana, string validacion, string añoCurso, string consecutivoAduana);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaAduanaCFDI", ReplyAction="http://tempuri.org/IBrireTro/ValidaAduanaCFDIResponse")]
        string ValidaAduanaCFDI(int aduana);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/DivisionesProdServ", ReplyAction="http://tempuri.org/IBrireTro/DivisionesProdServResponse")]
        string DivisionesProdServ();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/SubDivisionesProdServ", ReplyAction="http://tempuri.org/IBrireTro/SubDivisionesProdServResponse")]
        string SubDivisionesProdServ(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ClaveProdServ", ReplyAction="http://tempuri.org/IBrireTro/ClaveProdServResponse")]
        string ClaveProdServ(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Divisiones", ReplyAction="http://tempuri.org/IBrireTro/DivisionesResponse")]
        string Divisiones(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Grupos", ReplyAction="http://tempuri.org/IBrireTro/GruposResponse")]
        string Grupos(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Clases", ReplyAction="http://tempuri.org/IBrireTro/ClasesResponse")]
        string Clases(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Productos", ReplyAction="http://tempuri.org/IBrireTro/ProductosResponse")]
        string Productos(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaClaveProdServ", ReplyAction="http://tempuri.org/IBrireTro/ValidaClaveProdServResponse")]
        string ValidaClaveProdServ(string id);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/BusquedaCadena", ReplyAction="http://tempuri.org/IBrireTro/BusquedaCadenaResponse")]
        string BusquedaCadena(string palabra);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaRegistroPago", ReplyAction="http://tempuri.org/IBrireTro/ValidaRegistroPagoResponse")]
        string ValidaRegistroPago(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/RegresTipoCadenaPago", ReplyAction="http://tempuri.org/IBrireTro/RegresTipoCadenaPagoResponse")]
        string RegresTipoCadenaPago();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ListaImpuestos", ReplyAction="http://tempuri.org/IBrireTro/ListaImpuestosResponse")]
        string ListaImpuestos(BrireTro.Tablas.Tablas1 impuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ListaImpuestos40", ReplyAction="http://tempuri.org/IBrireTro/ListaImpuestos40Response")]
        string ListaImpuestos40(BrireTro.Tablas.Tablas1 impuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaServidor", ReplyAction="http://tempuri.org/IBrireTro/ValidaServidorResponse")]
        string ValidaServidor(string url, string idUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/Busqueda", ReplyAction="http://tempuri.org/IBrireTro/BusquedaResponse")]
        string Busqueda(BrireTro.Tablas.BusquedaTablas tabla, string dato);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/BuscaSubTipoRem", ReplyAction="http://tempuri.org/IBrireTro/BuscaSubTipoRemResponse")]
        string BuscaSubTipoRem(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/DescTipoPermiso", ReplyAction="http://tempuri.org/IBrireTro/DescTipoPermisoResponse")]
        string DescTipoPermiso(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/BusquedaDesc", ReplyAction="http://tempuri.org/IBrireTro/BusquedaDescResponse")]
        string BusquedaDesc(BrireTro.Tablas.BusquedaTablas tabla, string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/eSQL", ReplyAction="http://tempuri.org/IBrireTro/eSQLResponse")]
        bool eSQL(string cadena);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/GetTabla", ReplyAction="http://tempuri.org/IBrireTro/GetTablaResponse")]
        BrireTro.Datos.dtDatos GetTabla(string sentencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/sSQL", ReplyAction="http://tempuri.org/IBrireTro/sSQLResponse")]
        string sSQL(string sentencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/BuscaDescId", ReplyAction="http://tempuri.org/IBrireTro/BuscaDescIdResponse")]
        string BuscaDescId(BrireTro.Tablas.BusquedaTablas tabla, string id, string dato);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBrireTro/ValidaClaveProducto", ReplyAction="http://tempuri.org/IBrireTro/ValidaClaveProductoResponse")]
        bool ValidaClaveProducto(string id);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBrireTro/BuscaPartePorte", ReplyAction = "http://tempuri.org/IBrireTro/BuscaPartePorteResponse")]
        string BuscaPartePorte(string id);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBrireTro/BuscaFiguraTrans", ReplyAction = "http://tempuri.org/IBrireTro/BuscaFiguraTransResponse")]
        string BuscaFiguraTrans(string id);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBrireTro/BuscaSCT", ReplyAction = "http://tempuri.org/IBrireTro/BuscaSCTResponse")]
        string BuscaSCT(string id);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBrireTro/BuscaAutoSAT", ReplyAction = "http://tempuri.org/IBrireTro/BuscaAutoSATResponse")]
        string BuscaAutoSAT(string id);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBrireTro/BuscaRemolque", ReplyAction = "http://tempuri.org/IBrireTro/BuscaRemolqueResponse")]
        string BuscaRemolque(string id);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IBrireTro/VersionCFDI", ReplyAction = "http://tempuri.org/IBrireTro/VersionCFDIResponse")]
        string VersionCFDI(string idUsuario);
    }
}
