namespace PSServicio
{
    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "Servicios", Namespace = "Testing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Servicios : int
    {
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Todos = 0,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TAE = 1,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pago_de_Servicio = 2,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tarjeta_Bancaria = 3,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Factura_Electronica = 4,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fidelizacion = 5,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Transfer = 6,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Remesas = 7,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SaldoViaje = 8,
    }
    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "listas", Namespace = "Testing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum listas : int
    {
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        grupos = 0,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        regiones = 1,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        perfiles = 2,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        usuarios = 3,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        servicios = 4,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        monedas = 5,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        productos = 6,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        reglas = 7,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        proveedores = 8,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        categorias_comercio = 9,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        usuairo_Mayoriosta = 10,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        servidores = 11,
    }
    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "Accion", Namespace = "Testing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Accion : int
    {
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Acumular = 0,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Canjear = 1,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Transferir = 2,
    }
    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "Opcion", Namespace = "Testing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Opcion : int
    {
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dia = 0,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Semana = 1,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mes = 2,
    }
    /// <remarks/>
    [System.Runtime.Serialization.DataContractAttribute(Name = "Carriers", Namespace = "Testing")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Carriers : int
    {
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Todos = 0,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Telcel = 1,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Movistar = 2,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ATT = 3,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unefon = 4,

        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virgin = 5,
    }
}
