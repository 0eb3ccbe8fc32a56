/*
 * Declares the client-side WCF contract the program uses to call a remote request/reply service. A
 * channel or generated client built on this interface turns each method call into a SOAP request
 * that carries the method's Action header, then returns when the message tagged with the matching
 * ReplyAction arrives. Every operation appears twice, once as a blocking method and once as an
 * Async method returning a Task, and each pair shares one Action and ReplyAction, so WCF treats
 * the two as one operation on the wire. Nearly every reply is a plain string whose format the
 * service decides; the exceptions are one DataTable, one byte array and one bool. The interface
 * holds no state and imposes no call order of its own.
 */
namespace PSServicio {
    /// <summary>
    /// GeneratedCode marks the interface as tool output, so hand edits are lost when the reference
    /// is rebuilt from the service's metadata. ServiceContract's ConfigurationName is the value a
    /// client endpoint's contract setting must give exactly, including the PSServicio prefix. If it
    /// differs, the channel factory cannot find the endpoint and throws when it is created, before
    /// any call is made.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="PSServicio.IPSServicios")]
    public interface IPSServicios {
        
        /// <summary>
        /// Sends three strings in the order pais, cp, tipoAsentamiento. The Action is set
        /// explicitly, so renaming the method leaves the Action header unchanged. It would still
        /// change the default operation name, which WCF uses for the request and reply wrapper
        /// elements, and the service has to recognise those names.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaAsentamiento", ReplyAction="http://tempuri.org/IPSServicios/BuscaAsentamientoResponse")]
        string BuscaAsentamiento(
                    string pais, 
                    string cp, 
                    string tipoAsentamiento);
        
        /// <summary>
        /// Carries the same Action and ReplyAction as the blocking method above. WCF pairs a
        /// Task-returning method whose name ends in Async with the synchronous method of the same
        /// base name, and it rejects the contract when the paired actions differ. SOAP faults and
        /// transport errors surface through the returned Task, not as a return value.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaAsentamiento", ReplyAction="http://tempuri.org/IPSServicios/BuscaAsentamientoResponse")]
        System.Threading.Tasks.Task<string> BuscaAsentamientoAsync(string pais, string cp, string tipoAsentamiento);

        /// <summary>
        /// Takes no parameters, so the request body is only the empty operation wrapper. Any
        /// narrowing of the result must be done on the returned string by the caller.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/Paises", ReplyAction="http://tempuri.org/IPSServicios/PaisesResponse")]
        string Paises();
        
        /// <summary>
        /// Returns Task&lt;string&gt;; awaiting it gives the same string the blocking Paises call
        /// would return for the same service state.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/Paises", ReplyAction="http://tempuri.org/IPSServicios/PaisesResponse")]
        System.Threading.Tasks.Task<string> PaisesAsync();

        /// <summary>
        /// Begins a group of lookups whose parameter lists grow one name at a time. This one takes
        /// only pais, BuscaMunicipio adds estado, BuscaCiudad adds municipio and BuscaCP adds
        /// ciudad, always in that order.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaEstados", ReplyAction="http://tempuri.org/IPSServicios/BuscaEstadosResponse")]
        string BuscaEstados(string pais);
        
        /// <summary>
        /// The contract declares no CancellationToken, so an awaiting caller cannot cancel this
        /// call through the signature. The wait ends with the reply, a fault, or the binding's send
        /// timeout.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaEstados", ReplyAction="http://tempuri.org/IPSServicios/BuscaEstadosResponse")]
        System.Threading.Tasks.Task<string> BuscaEstadosAsync(string pais);

        /// <summary>
        /// Sends pais first and estado second, the same order and names BuscaEstados already uses
        /// for its single parameter.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaMunicipio", ReplyAction="http://tempuri.org/IPSServicios/BuscaMunicipioResponse")]
        string BuscaMunicipio(string pais, string estado);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaMunicipio", ReplyAction="http://tempuri.org/IPSServicios/BuscaMunicipioResponse")]
        System.Threading.Tasks.Task<string> BuscaMunicipioAsync(string pais, string estado);

        /// <summary>
        /// Takes the three location strings in hierarchy order: pais, estado, municipio. Because
        /// all three are strings, swapping two of them compiles and is sent as given.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaCiudad", ReplyAction="http://tempuri.org/IPSServicios/BuscaCiudadResponse")]
        string BuscaCiudad(string pais, string estado, string municipio);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaCiudad", ReplyAction="http://tempuri.org/IPSServicios/BuscaCiudadResponse")]
        System.Threading.Tasks.Task<string> BuscaCiudadAsync(string pais, string estado, string municipio);

        /// <summary>
        /// Takes the full four-level chain of strings. The proxy matches arguments by position
        /// only, so passing ciudad where municipio belongs sends the wrong values with no local
        /// error.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaCP", ReplyAction="http://tempuri.org/IPSServicios/BuscaCPResponse")]
        string BuscaCP(
                    string pais, 
                    string estado, 
                    string municipio, 
                    string ciudad);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaCP", ReplyAction="http://tempuri.org/IPSServicios/BuscaCPResponse")]
        System.Threading.Tasks.Task<string> BuscaCPAsync(string pais, string estado, string municipio, string ciudad);

        /// <summary>
        /// A parameterless operation whose name is used exactly as written, in both the Action and
        /// the default wrapper element name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/finc", ReplyAction="http://tempuri.org/IPSServicios/fincResponse")]
        string finc();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/finc", ReplyAction="http://tempuri.org/IPSServicios/fincResponse")]
        System.Threading.Tasks.Task<string> fincAsync();
        
        /// <summary>
        /// The single string is typed only as string, so the proxy neither builds nor checks any
        /// document structure. Whatever markup the caller puts in it is escaped as text inside the
        /// request element, and the service decides what shape it must have.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaComercio", ReplyAction="http://tempuri.org/IPSServicios/GuardaComercioResponse")]
        string GuardaComercio(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaComercio", ReplyAction="http://tempuri.org/IPSServicios/GuardaComercioResponse")]
        System.Threading.Tasks.Task<string> GuardaComercioAsync(string xmlUsuario);
        
        /// <summary>
        /// Takes Id before id_Usuario. DespliegaComercio below takes the user id first, so each
        /// signature needs to be checked separately instead of copying arguments from one call to
        /// the other.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaComercio", ReplyAction="http://tempuri.org/IPSServicios/EliminaComercioResponse")]
        string EliminaComercio(string Id, string id_Usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaComercio", ReplyAction="http://tempuri.org/IPSServicios/EliminaComercioResponse")]
        System.Threading.Tasks.Task<string> EliminaComercioAsync(string Id, string id_Usuario);
        
        /// <summary>
        /// Takes id_Usuario first and id second, the reverse of EliminaComercio's order.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaComercio", ReplyAction="http://tempuri.org/IPSServicios/DespliegaComercioResponse")]
        string DespliegaComercio(string id_Usuario, string id);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaComercio", ReplyAction="http://tempuri.org/IPSServicios/DespliegaComercioResponse")]
        System.Threading.Tasks.Task<string> DespliegaComercioAsync(string id_Usuario, string id);

        /// <summary>
        /// Takes only cp, with no pais argument, unlike BuscaAsentamiento and
        /// BuscaTipoAsentamiento, which both send pais before cp.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaEstadosCP", ReplyAction="http://tempuri.org/IPSServicios/BuscaEstadosCPResponse")]
        string BuscaEstadosCP(string cp);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaEstadosCP", ReplyAction="http://tempuri.org/IPSServicios/BuscaEstadosCPResponse")]
        System.Threading.Tasks.Task<string> BuscaEstadosCPAsync(string cp);
        
        /// <summary>
        /// The method name and the last segment of its Action match character for character,
        /// including the capital A in the middle. WCF compares actions as exact strings, so the
        /// name must stay as written to reach this operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuarioMAyorista", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioMAyoristaResponse")]
        string ValidaUsuarioMAyorista(string codigo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuarioMAyorista", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioMAyoristaResponse")]
        System.Threading.Tasks.Task<string> ValidaUsuarioMAyoristaAsync(string codigo);
        
        /// <summary>
        /// Takes one id_Usuario string and returns a string. Its partner GuardaPuntosIniciales
        /// below sends the same user id with an int.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaPuntosIniciales", ReplyAction="http://tempuri.org/IPSServicios/DespliegaPuntosInicialesResponse")]
        string DespliegaPuntosIniciales(string id_Usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaPuntosIniciales", ReplyAction="http://tempuri.org/IPSServicios/DespliegaPuntosInicialesResponse")]
        System.Threading.Tasks.Task<string> DespliegaPuntosInicialesAsync(string id_Usuario);
        
        /// <summary>
        /// puntos is an int, a value type, so it is always sent and cannot be left out. A caller
        /// that never sets it sends 0, and the value is limited to the 32-bit signed range.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaPuntosIniciales", ReplyAction="http://tempuri.org/IPSServicios/GuardaPuntosInicialesResponse")]
        string GuardaPuntosIniciales(string id_Usuario, int puntos);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaPuntosIniciales", ReplyAction="http://tempuri.org/IPSServicios/GuardaPuntosInicialesResponse")]
        System.Threading.Tasks.Task<string> GuardaPuntosInicialesAsync(string id_Usuario, int puntos);
        
        /// <summary>
        /// Mixes two strings with a Servicios value declared elsewhere in this namespace. Parameter
        /// names become element names in the default message format, so idusuario here and
        /// id_Usuario elsewhere are different elements and each must keep its own spelling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaCondicionesComerciales", ReplyAction="http://tempuri.org/IPSServicios/DespliegaCondicionesComercialesResponse")]
        string DespliegaCondicionesComerciales(string idusuario, string proveedor, Servicios servicio);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaCondicionesComerciales", ReplyAction="http://tempuri.org/IPSServicios/DespliegaCondicionesComercialesResponse")]
        System.Threading.Tasks.Task<string> DespliegaCondicionesComercialesAsync(string idusuario, string proveedor, Servicios servicio);
        
        /// <summary>
        /// The only operation that returns a DataTable. Its schema and rows are serialized into the
        /// reply and rebuilt as a new DataTable on the client, so changes made to it locally are
        /// not sent back.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/pruebaBD", ReplyAction="http://tempuri.org/IPSServicios/pruebaBDResponse")]
        System.Data.DataTable pruebaBD(string sentencia);
        
        /// <summary>
        /// Awaiting gives the rebuilt DataTable; nothing is filled in before the whole reply has
        /// been received and deserialized.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/pruebaBD", ReplyAction="http://tempuri.org/IPSServicios/pruebaBDResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> pruebaBDAsync(string sentencia);
        
        /// <summary>
        /// Sends six arguments: three identifying strings, a service string, the int valor, and an
        /// Accion value declared elsewhere in this namespace. valor is a value type and is always
        /// sent, with 0 as its default.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/canje", ReplyAction="http://tempuri.org/IPSServicios/canjeResponse")]
        string canje(string idusuario, string idUsuarioDestino, string consumo, string servicio, int valor, Accion accion);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/canje", ReplyAction="http://tempuri.org/IPSServicios/canjeResponse")]
        System.Threading.Tasks.Task<string> canjeAsync(string idusuario, string idUsuarioDestino, string consumo, string servicio, int valor, Accion accion);
        
        /// <summary>
        /// Sends one string parameter under the element name xmlUsuario, the same name
        /// GuardaComercio and several other save operations use.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CargaSVE", ReplyAction="http://tempuri.org/IPSServicios/CargaSVEResponse")]
        string CargaSVE(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CargaSVE", ReplyAction="http://tempuri.org/IPSServicios/CargaSVEResponse")]
        System.Threading.Tasks.Task<string> CargaSVEAsync(string xmlUsuario);
        
        /// <summary>
        /// Has the same single-string signature as CargaSVE but its own Action, so swapping the two
        /// method calls sends the request to the other service operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TrasferenciaSVE", ReplyAction="http://tempuri.org/IPSServicios/TrasferenciaSVEResponse")]
        string TrasferenciaSVE(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TrasferenciaSVE", ReplyAction="http://tempuri.org/IPSServicios/TrasferenciaSVEResponse")]
        System.Threading.Tasks.Task<string> TrasferenciaSVEAsync(string xmlUsuario);
        
        /// <summary>
        /// Takes idusuario in lower case, matching CargarFolios' sibling FoliosRestantes. The
        /// element name differs from operations that use idUsuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoRestantesSVE", ReplyAction="http://tempuri.org/IPSServicios/SaldoRestantesSVEResponse")]
        string SaldoRestantesSVE(string idusuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoRestantesSVE", ReplyAction="http://tempuri.org/IPSServicios/SaldoRestantesSVEResponse")]
        System.Threading.Tasks.Task<string> SaldoRestantesSVEAsync(string idusuario);
        
        /// <summary>
        /// Takes Mes and Year as strings, an Opcion value, and then idUsuario. The proxy does not
        /// check that the month and year parse as numbers; for example "13" is sent unchanged.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosSVEGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosSVEGraficaResponse")]
        string HistoricosSVEGrafica(string Mes, string Year, Opcion Opciones, string idUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosSVEGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosSVEGraficaResponse")]
        System.Threading.Tasks.Task<string> HistoricosSVEGraficaAsync(string Mes, string Year, Opcion Opciones, string idUsuario);
        
        /// <summary>
        /// Puts idUsuario first and the del/al range after it. The Grid operations further down put
        /// the range first and the client id last, so argument order is not uniform across the
        /// reporting calls.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosSVEGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricosSVEGridResponse")]
        string HistoricosSVEGrid(string idUsuario, string del, string al);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosSVEGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricosSVEGridResponse")]
        System.Threading.Tasks.Task<string> HistoricosSVEGridAsync(string idUsuario, string del, string al);
        
        /// <summary>
        /// Takes one idusuario string. ConsultarComprasEmisores below has the same shape but its
        /// own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ConsultarComprasSVE", ReplyAction="http://tempuri.org/IPSServicios/ConsultarComprasSVEResponse")]
        string ConsultarComprasSVE(string idusuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ConsultarComprasSVE", ReplyAction="http://tempuri.org/IPSServicios/ConsultarComprasSVEResponse")]
        System.Threading.Tasks.Task<string> ConsultarComprasSVEAsync(string idusuario);
        
        /// <summary>
        /// Sends a single string under the element name xmlProducto, not xmlUsuario, and the
        /// service expects that name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaTokenPDV", ReplyAction="http://tempuri.org/IPSServicios/GuardaTokenPDVResponse")]
        string GuardaTokenPDV(string xmlProducto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaTokenPDV", ReplyAction="http://tempuri.org/IPSServicios/GuardaTokenPDVResponse")]
        System.Threading.Tasks.Task<string> GuardaTokenPDVAsync(string xmlProducto);
        
        /// <summary>
        /// Takes one string named xml. ValidaAppTest has an identical signature, and only the
        /// Action tells the two apart on the wire.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaApp", ReplyAction="http://tempuri.org/IPSServicios/ValidaAppResponse")]
        string ValidaApp(string xml);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaApp", ReplyAction="http://tempuri.org/IPSServicios/ValidaAppResponse")]
        System.Threading.Tasks.Task<string> ValidaAppAsync(string xml);
        
        /// <summary>
        /// Its parameter list is the same as ValidaApp's but its Action is different, so the
        /// service treats it as a separate operation even though the client sends the same data.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaAppTest", ReplyAction="http://tempuri.org/IPSServicios/ValidaAppTestResponse")]
        string ValidaAppTest(string xml);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaAppTest", ReplyAction="http://tempuri.org/IPSServicios/ValidaAppTestResponse")]
        System.Threading.Tasks.Task<string> ValidaAppTestAsync(string xml);
        
        /// <summary>
        /// The upper-case parameter names NUM_TERMINAL and NUM_TRANSAC are sent as element names
        /// exactly as spelled. Changing their case changes the message the service receives.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaPeticion", ReplyAction="http://tempuri.org/IPSServicios/BuscaPeticionResponse")]
        string BuscaPeticion(string NUM_TERMINAL, string NUM_TRANSAC);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaPeticion", ReplyAction="http://tempuri.org/IPSServicios/BuscaPeticionResponse")]
        System.Threading.Tasks.Task<string> BuscaPeticionAsync(string NUM_TERMINAL, string NUM_TRANSAC);
        
        /// <summary>
        /// One string argument under the element name xmlUsuario; the reply is a string whose
        /// content the service defines.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RegistraPago", ReplyAction="http://tempuri.org/IPSServicios/RegistraPagoResponse")]
        string RegistraPago(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RegistraPago", ReplyAction="http://tempuri.org/IPSServicios/RegistraPagoResponse")]
        System.Threading.Tasks.Task<string> RegistraPagoAsync(string xmlUsuario);
        
        /// <summary>
        /// Takes a single string named xml, the same element name that ValidaApp and
        /// TransaccionConsumos use.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListadoProductoRenta", ReplyAction="http://tempuri.org/IPSServicios/ListadoProductoRentaResponse")]
        string ListadoProductoRenta(string xml);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListadoProductoRenta", ReplyAction="http://tempuri.org/IPSServicios/ListadoProductoRentaResponse")]
        System.Threading.Tasks.Task<string> ListadoProductoRentaAsync(string xml);
        
        /// <summary>
        /// Parameterless; the request carries only the operation wrapper element.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ProductosSinCertificado", ReplyAction="http://tempuri.org/IPSServicios/ProductosSinCertificadoResponse")]
        string ProductosSinCertificado();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ProductosSinCertificado", ReplyAction="http://tempuri.org/IPSServicios/ProductosSinCertificadoResponse")]
        System.Threading.Tasks.Task<string> ProductosSinCertificadoAsync();
        
        /// <summary>
        /// Takes one rfc string. BuscaCliente and RazonSocial use the same parameter name, each
        /// with its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/VersionFE", ReplyAction="http://tempuri.org/IPSServicios/VersionFEResponse")]
        string VersionFE(string rfc);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/VersionFE", ReplyAction="http://tempuri.org/IPSServicios/VersionFEResponse")]
        System.Threading.Tasks.Task<string> VersionFEAsync(string rfc);
        
        /// <summary>
        /// Sends one string named xml. The two operations below take ids instead of a document.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionConsumos", ReplyAction="http://tempuri.org/IPSServicios/TransaccionConsumosResponse")]
        string TransaccionConsumos(string xml);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionConsumos", ReplyAction="http://tempuri.org/IPSServicios/TransaccionConsumosResponse")]
        System.Threading.Tasks.Task<string> TransaccionConsumosAsync(string xml);
        
        /// <summary>
        /// Takes idUsuario and idConsumo in that order. LimitarTransaccionConsumos uses the
        /// identical signature, so only the method chosen decides which Action is sent.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoTransaccionConsumos", ReplyAction="http://tempuri.org/IPSServicios/SaldoTransaccionConsumosResponse")]
        string SaldoTransaccionConsumos(string idUsuario, string idConsumo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoTransaccionConsumos", ReplyAction="http://tempuri.org/IPSServicios/SaldoTransaccionConsumosResponse")]
        System.Threading.Tasks.Task<string> SaldoTransaccionConsumosAsync(string idUsuario, string idConsumo);
        
        /// <summary>
        /// Same two strings in the same order as SaldoTransaccionConsumos, sent under a different
        /// Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/LimitarTransaccionConsumos", ReplyAction="http://tempuri.org/IPSServicios/LimitarTransaccionConsumosResponse")]
        string LimitarTransaccionConsumos(string idUsuario, string idConsumo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/LimitarTransaccionConsumos", ReplyAction="http://tempuri.org/IPSServicios/LimitarTransaccionConsumosResponse")]
        System.Threading.Tasks.Task<string> LimitarTransaccionConsumosAsync(string idUsuario, string idConsumo);
        
        /// <summary>
        /// Names its first parameter usuario rather than idUsuario, and its second Id_Consumo with
        /// that capitalization. Both names are sent on the wire as written.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuarioConsumo", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioConsumoResponse")]
        string ValidaUsuarioConsumo(string usuario, string Id_Consumo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuarioConsumo", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioConsumoResponse")]
        System.Threading.Tasks.Task<string> ValidaUsuarioConsumoAsync(string usuario, string Id_Consumo);
        
        /// <summary>
        /// Parameterless. Its reply string is produced entirely by the service.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposEmails", ReplyAction="http://tempuri.org/IPSServicios/TiposEmailsResponse")]
        string TiposEmails();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposEmails", ReplyAction="http://tempuri.org/IPSServicios/TiposEmailsResponse")]
        System.Threading.Tasks.Task<string> TiposEmailsAsync();
        
        /// <summary>
        /// Parameterless, with the same shape as TiposEmails but its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposTelefonos", ReplyAction="http://tempuri.org/IPSServicios/TiposTelefonosResponse")]
        string TiposTelefonos();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposTelefonos", ReplyAction="http://tempuri.org/IPSServicios/TiposTelefonosResponse")]
        System.Threading.Tasks.Task<string> TiposTelefonosAsync();
        
        /// <summary>
        /// Sends usuario and then password as ordinary string parameters with the request.
        /// SaldoHijos and ConsultarHijos take the same pair in the same order.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposNegocios", ReplyAction="http://tempuri.org/IPSServicios/TiposNegociosResponse")]
        string TiposNegocios(string usuario, string password);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposNegocios", ReplyAction="http://tempuri.org/IPSServicios/TiposNegociosResponse")]
        System.Threading.Tasks.Task<string> TiposNegociosAsync(string usuario, string password);
        
        /// <summary>
        /// Parameterless. Its output relates to CatalogoEstados, which takes an int country id
        /// rather than the string pais used by the Busca operations.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CatalogoPaises", ReplyAction="http://tempuri.org/IPSServicios/CatalogoPaisesResponse")]
        string CatalogoPaises();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CatalogoPaises", ReplyAction="http://tempuri.org/IPSServicios/CatalogoPaisesResponse")]
        System.Threading.Tasks.Task<string> CatalogoPaisesAsync();
        
        /// <summary>
        /// idPais is an int, so it cannot be null and is sent as 0 when left at its default. The
        /// string pais values used by BuscaEstados cannot be passed here without conversion.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CatalogoEstados", ReplyAction="http://tempuri.org/IPSServicios/CatalogoEstadosResponse")]
        string CatalogoEstados(int idPais);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CatalogoEstados", ReplyAction="http://tempuri.org/IPSServicios/CatalogoEstadosResponse")]
        System.Threading.Tasks.Task<string> CatalogoEstadosAsync(int idPais);
        
        /// <summary>
        /// Takes an int idEstado and goes straight from state to cities, without the municipio
        /// level that BuscaCiudad requires.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CatalogoCiudades", ReplyAction="http://tempuri.org/IPSServicios/CatalogoCiudadesResponse")]
        string CatalogoCiudades(int idEstado);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CatalogoCiudades", ReplyAction="http://tempuri.org/IPSServicios/CatalogoCiudadesResponse")]
        System.Threading.Tasks.Task<string> CatalogoCiudadesAsync(int idEstado);
        
        /// <summary>
        /// Sends the usuario/password pair only. SaldoHijo below adds a third string for a single
        /// hijo.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoHijos", ReplyAction="http://tempuri.org/IPSServicios/SaldoHijosResponse")]
        string SaldoHijos(string usuario, string password);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoHijos", ReplyAction="http://tempuri.org/IPSServicios/SaldoHijosResponse")]
        System.Threading.Tasks.Task<string> SaldoHijosAsync(string usuario, string password);
        
        /// <summary>
        /// Adds hijo after the same usuario and password pair. InfoGeneralUsuario has the identical
        /// three-string signature under a different Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoHijo", ReplyAction="http://tempuri.org/IPSServicios/SaldoHijoResponse")]
        string SaldoHijo(string usuario, string password, string hijo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoHijo", ReplyAction="http://tempuri.org/IPSServicios/SaldoHijoResponse")]
        System.Threading.Tasks.Task<string> SaldoHijoAsync(string usuario, string password, string hijo);
        
        /// <summary>
        /// Same two credential strings as SaldoHijos, but a separate Action and reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ConsultarHijos", ReplyAction="http://tempuri.org/IPSServicios/ConsultarHijosResponse")]
        string ConsultarHijos(string usuario, string password);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ConsultarHijos", ReplyAction="http://tempuri.org/IPSServicios/ConsultarHijosResponse")]
        System.Threading.Tasks.Task<string> ConsultarHijosAsync(string usuario, string password);
        
        /// <summary>
        /// Signature matches SaldoHijo exactly, so a mistaken method choice still compiles and
        /// reaches a different service operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/InfoGeneralUsuario", ReplyAction="http://tempuri.org/IPSServicios/InfoGeneralUsuarioResponse")]
        string InfoGeneralUsuario(string usuario, string password, string hijo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/InfoGeneralUsuario", ReplyAction="http://tempuri.org/IPSServicios/InfoGeneralUsuarioResponse")]
        System.Threading.Tasks.Task<string> InfoGeneralUsuarioAsync(string usuario, string password, string hijo);
        
        /// <summary>
        /// monto is a decimal, which keeps base-ten amounts exact. For example, 150.25 is sent as
        /// 150.25 rather than as a binary approximation, as a double would be. It is a value type
        /// and is always sent, with 0 as its default.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TrasferenciaSaldoAHijo", ReplyAction="http://tempuri.org/IPSServicios/TrasferenciaSaldoAHijoResponse")]
        string TrasferenciaSaldoAHijo(string usuario, string password, string hijo, decimal monto);
        
        /// <summary>
        /// Awaiting completes once the reply arrives; the decimal travels as a number in the
        /// request and no rounding happens on the client.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TrasferenciaSaldoAHijo", ReplyAction="http://tempuri.org/IPSServicios/TrasferenciaSaldoAHijoResponse")]
        System.Threading.Tasks.Task<string> TrasferenciaSaldoAHijoAsync(string usuario, string password, string hijo, decimal monto);
        
        /// <summary>
        /// Parameterless. TiposDescargas below is also parameterless but has its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaDescargas", ReplyAction="http://tempuri.org/IPSServicios/DespliegaDescargasResponse")]
        string DespliegaDescargas();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaDescargas", ReplyAction="http://tempuri.org/IPSServicios/DespliegaDescargasResponse")]
        System.Threading.Tasks.Task<string> DespliegaDescargasAsync();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposDescargas", ReplyAction="http://tempuri.org/IPSServicios/TiposDescargasResponse")]
        string TiposDescargas();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TiposDescargas", ReplyAction="http://tempuri.org/IPSServicios/TiposDescargasResponse")]
        System.Threading.Tasks.Task<string> TiposDescargasAsync();
        
        /// <summary>
        /// The id is a string here, so the proxy accepts any text and sends it unchanged, without
        /// checking that it is numeric.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/IncrementaDescargas", ReplyAction="http://tempuri.org/IPSServicios/IncrementaDescargasResponse")]
        string IncrementaDescargas(string idDescarga);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/IncrementaDescargas", ReplyAction="http://tempuri.org/IPSServicios/IncrementaDescargasResponse")]
        System.Threading.Tasks.Task<string> IncrementaDescargasAsync(string idDescarga);
        
        /// <summary>
        /// Sends one string under the element name nombreAC, spelled exactly as shown.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RegresaDependencias", ReplyAction="http://tempuri.org/IPSServicios/RegresaDependenciasResponse")]
        string RegresaDependencias(string nombreAC);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RegresaDependencias", ReplyAction="http://tempuri.org/IPSServicios/RegresaDependenciasResponse")]
        System.Threading.Tasks.Task<string> RegresaDependenciasAsync(string nombreAC);
        
        /// <summary>
        /// The parameter holds text named json inside a SOAP string element. The serializer escapes
        /// it as needed and the proxy never parses it, so malformed content only shows up in the
        /// service's reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ActualizaCantDep", ReplyAction="http://tempuri.org/IPSServicios/ActualizaCantDepResponse")]
        string ActualizaCantDep(string json);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ActualizaCantDep", ReplyAction="http://tempuri.org/IPSServicios/ActualizaCantDepResponse")]
        System.Threading.Tasks.Task<string> ActualizaCantDepAsync(string json);
        
        /// <summary>
        /// Takes usuario and clave. Several login-style operations below use the same two names in
        /// the same order, each with its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuario", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioResponse")]
        string ValidaUsuario(string usuario, string clave);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuario", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioResponse")]
        System.Threading.Tasks.Task<string> ValidaUsuarioAsync(string usuario, string clave);
        
        /// <summary>
        /// Same usuario and clave pair as ValidaUsuario, sent under a separate Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuarioAdministracion", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioAdministracionResponse")]
        string ValidaUsuarioAdministracion(string usuario, string clave);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidaUsuarioAdministracion", ReplyAction="http://tempuri.org/IPSServicios/ValidaUsuarioAdministracionResponse")]
        System.Threading.Tasks.Task<string> ValidaUsuarioAdministracionAsync(string usuario, string clave);
        
        /// <summary>
        /// Takes one rfc string; BuscaClienteRazon below searches by a razonSocial string instead.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaCliente", ReplyAction="http://tempuri.org/IPSServicios/BuscaClienteResponse")]
        string BuscaCliente(string rfc);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaCliente", ReplyAction="http://tempuri.org/IPSServicios/BuscaClienteResponse")]
        System.Threading.Tasks.Task<string> BuscaClienteAsync(string rfc);
        
        /// <summary>
        /// One string under the element name razonSocial, with a lower-case first letter.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaClienteRazon", ReplyAction="http://tempuri.org/IPSServicios/BuscaClienteRazonResponse")]
        string BuscaClienteRazon(string razonSocial);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaClienteRazon", ReplyAction="http://tempuri.org/IPSServicios/BuscaClienteRazonResponse")]
        System.Threading.Tasks.Task<string> BuscaClienteRazonAsync(string razonSocial);
        
        /// <summary>
        /// Sixteen positional strings, starting with the usuario and clave pair and ending with
        /// CorreoFacturas. Every argument has the same type, so swapping NumExterior and
        /// NumInterior, for example, compiles cleanly and sends both values in the wrong elements.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaClientes", ReplyAction="http://tempuri.org/IPSServicios/GuardaClientesResponse")]
        string GuardaClientes(
                    string usuario, 
                    string clave, 
                    string RFC, 
                    string Nombre, 
                    string RazonSocial, 
                    string Calle, 
                    string NumExterior, 
                    string NumInterior, 
                    string CodigoPostal, 
                    string TipoAsentamiento, 
                    string Asentamiento, 
                    string Ciudad, 
                    string Municipio, 
                    string Estado, 
                    string Pais, 
                    string CorreoFacturas);
        
        /// <summary>
        /// Its parameter list has to match the blocking GuardaClientes exactly in count, order and
        /// names, because both methods describe the same wire operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaClientes", ReplyAction="http://tempuri.org/IPSServicios/GuardaClientesResponse")]
        System.Threading.Tasks.Task<string> GuardaClientesAsync(
                    string usuario, 
                    string clave, 
                    string RFC, 
                    string Nombre, 
                    string RazonSocial, 
                    string Calle, 
                    string NumExterior, 
                    string NumInterior, 
                    string CodigoPostal, 
                    string TipoAsentamiento, 
                    string Asentamiento, 
                    string Ciudad, 
                    string Municipio, 
                    string Estado, 
                    string Pais, 
                    string CorreoFacturas);
        
        /// <summary>
        /// Sends usuario and clave and returns a string. Nothing in this contract keeps a login
        /// result for later calls; other operations take their own ids or credentials as arguments.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/Login", ReplyAction="http://tempuri.org/IPSServicios/LoginResponse")]
        string Login(string usuario, string clave);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/Login", ReplyAction="http://tempuri.org/IPSServicios/LoginResponse")]
        System.Threading.Tasks.Task<string> LoginAsync(string usuario, string clave);
        
        /// <summary>
        /// Same signature as Login but a separate Action, so the service can handle the two
        /// differently.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/LoginPortal", ReplyAction="http://tempuri.org/IPSServicios/LoginPortalResponse")]
        string LoginPortal(string usuario, string clave);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/LoginPortal", ReplyAction="http://tempuri.org/IPSServicios/LoginPortalResponse")]
        System.Threading.Tasks.Task<string> LoginPortalAsync(string usuario, string clave);
        
        /// <summary>
        /// Sends a single string under the element name xmlUsuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaUsuario", ReplyAction="http://tempuri.org/IPSServicios/GuardaUsuarioResponse")]
        string GuardaUsuario(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaUsuario", ReplyAction="http://tempuri.org/IPSServicios/GuardaUsuarioResponse")]
        System.Threading.Tasks.Task<string> GuardaUsuarioAsync(string xmlUsuario);
        
        /// <summary>
        /// Adds Codigo_Usuario after the xmlUsuario string, keeping that capitalization and
        /// underscore in the element name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaPermisosUsuario", ReplyAction="http://tempuri.org/IPSServicios/GuardaPermisosUsuarioResponse")]
        string GuardaPermisosUsuario(string xmlUsuario, string Codigo_Usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaPermisosUsuario", ReplyAction="http://tempuri.org/IPSServicios/GuardaPermisosUsuarioResponse")]
        System.Threading.Tasks.Task<string> GuardaPermisosUsuarioAsync(string xmlUsuario, string Codigo_Usuario);
        
        /// <summary>
        /// Takes usuario, not an id parameter name, so the element sent is usuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaUsuarioResponse")]
        string DespliegaUsuario(string usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaUsuarioResponse")]
        System.Threading.Tasks.Task<string> DespliegaUsuarioAsync(string usuario);
        
        /// <summary>
        /// Same one-string signature as DespliegaUsuario, with its own Action and reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaPermisosUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaPermisosUsuarioResponse")]
        string DespliegaPermisosUsuario(string usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaPermisosUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaPermisosUsuarioResponse")]
        System.Threading.Tasks.Task<string> DespliegaPermisosUsuarioAsync(string usuario);
        
        /// <summary>
        /// One usuario string; the returned string is the only result the caller receives.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaUsuario", ReplyAction="http://tempuri.org/IPSServicios/EliminaUsuarioResponse")]
        string EliminaUsuario(string usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaUsuario", ReplyAction="http://tempuri.org/IPSServicios/EliminaUsuarioResponse")]
        System.Threading.Tasks.Task<string> EliminaUsuarioAsync(string usuario);
        
        /// <summary>
        /// Ten positional strings, including posicion and numRegistros. Paging values therefore
        /// travel as text, for example "0" and "20", and the proxy never checks them as numbers.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListaUsuario", ReplyAction="http://tempuri.org/IPSServicios/ListaUsuarioResponse")]
        string ListaUsuario(
                    string idGrupo, 
                    string idRegion, 
                    string estatus, 
                    string posicion, 
                    string numRegistros, 
                    string nombre, 
                    string idServicio, 
                    string perfil, 
                    string rfc, 
                    string idUsuario);
        
        /// <summary>
        /// Must keep the same ten parameters in the same order as the blocking ListaUsuario,
        /// because the pair is one operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListaUsuario", ReplyAction="http://tempuri.org/IPSServicios/ListaUsuarioResponse")]
        System.Threading.Tasks.Task<string> ListaUsuarioAsync(
                    string idGrupo, 
                    string idRegion, 
                    string estatus, 
                    string posicion, 
                    string numRegistros, 
                    string nombre, 
                    string idServicio, 
                    string perfil, 
                    string rfc, 
                    string idUsuario);
        
        /// <summary>
        /// Takes idUsuario, Codigo_Grupo and idBusqueda. All three are strings, so an argument in
        /// the wrong position is not caught locally.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListaUsuarioPadre", ReplyAction="http://tempuri.org/IPSServicios/ListaUsuarioPadreResponse")]
        string ListaUsuarioPadre(string idUsuario, string Codigo_Grupo, string idBusqueda);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListaUsuarioPadre", ReplyAction="http://tempuri.org/IPSServicios/ListaUsuarioPadreResponse")]
        System.Threading.Tasks.Task<string> ListaUsuarioPadreAsync(string idUsuario, string Codigo_Grupo, string idBusqueda);
        
        /// <summary>
        /// One idUsuario string. pathHijo below takes the child id before the user id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListaUsuarioHijos", ReplyAction="http://tempuri.org/IPSServicios/ListaUsuarioHijosResponse")]
        string ListaUsuarioHijos(string idUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ListaUsuarioHijos", ReplyAction="http://tempuri.org/IPSServicios/ListaUsuarioHijosResponse")]
        System.Threading.Tasks.Task<string> ListaUsuarioHijosAsync(string idUsuario);
        
        /// <summary>
        /// Puts idHijo first and idUsuario second, the reverse of many operations that lead with
        /// the user id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/pathHijo", ReplyAction="http://tempuri.org/IPSServicios/pathHijoResponse")]
        string pathHijo(string idHijo, string idUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/pathHijo", ReplyAction="http://tempuri.org/IPSServicios/pathHijoResponse")]
        System.Threading.Tasks.Task<string> pathHijoAsync(string idHijo, string idUsuario);
        
        /// <summary>
        /// Takes one idRegion string. GuardaRegion pairs the same id with a description.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaRegion", ReplyAction="http://tempuri.org/IPSServicios/EliminaRegionResponse")]
        string EliminaRegion(string idRegion);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaRegion", ReplyAction="http://tempuri.org/IPSServicios/EliminaRegionResponse")]
        System.Threading.Tasks.Task<string> EliminaRegionAsync(string idRegion);
        
        /// <summary>
        /// Sends idRegion and then descripcionRegion as two strings.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaRegion", ReplyAction="http://tempuri.org/IPSServicios/GuardaRegionResponse")]
        string GuardaRegion(string idRegion, string descripcionRegion);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaRegion", ReplyAction="http://tempuri.org/IPSServicios/GuardaRegionResponse")]
        System.Threading.Tasks.Task<string> GuardaRegionAsync(string idRegion, string descripcionRegion);
        
        /// <summary>
        /// One idGrupo string, with the same shape as EliminaRegion.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaGrupo", ReplyAction="http://tempuri.org/IPSServicios/EliminaGrupoResponse")]
        string EliminaGrupo(string idGrupo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaGrupo", ReplyAction="http://tempuri.org/IPSServicios/EliminaGrupoResponse")]
        System.Threading.Tasks.Task<string> EliminaGrupoAsync(string idGrupo);
        
        /// <summary>
        /// Sends idGrupo and descripcionGrupo, mirroring GuardaRegion's two-string layout.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaGrupo", ReplyAction="http://tempuri.org/IPSServicios/GuardaGrupoResponse")]
        string GuardaGrupo(string idGrupo, string descripcionGrupo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaGrupo", ReplyAction="http://tempuri.org/IPSServicios/GuardaGrupoResponse")]
        System.Threading.Tasks.Task<string> GuardaGrupoAsync(string idGrupo, string descripcionGrupo);
        
        /// <summary>
        /// Takes one idProveedor string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaProveedor", ReplyAction="http://tempuri.org/IPSServicios/EliminaProveedorResponse")]
        string EliminaProveedor(string idProveedor);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaProveedor", ReplyAction="http://tempuri.org/IPSServicios/EliminaProveedorResponse")]
        System.Threading.Tasks.Task<string> EliminaProveedorAsync(string idProveedor);
        
        /// <summary>
        /// The first parameter's name, as spelled here, becomes the element name the service reads.
        /// It therefore differs from idProveedor in EliminaProveedor and DespliegaDatosProveedor.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaProveedor", ReplyAction="http://tempuri.org/IPSServicios/GuardaProveedorResponse")]
        string GuardaProveedor(string idProvvedor, string xml);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaProveedor", ReplyAction="http://tempuri.org/IPSServicios/GuardaProveedorResponse")]
        System.Threading.Tasks.Task<string> GuardaProveedorAsync(string idProvvedor, string xml);
        
        /// <summary>
        /// One idProveedor string; the reply is a string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaDatosProveedor", ReplyAction="http://tempuri.org/IPSServicios/DespliegaDatosProveedorResponse")]
        string DespliegaDatosProveedor(string idProveedor);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaDatosProveedor", ReplyAction="http://tempuri.org/IPSServicios/DespliegaDatosProveedorResponse")]
        System.Threading.Tasks.Task<string> DespliegaDatosProveedorAsync(string idProveedor);
        
        /// <summary>
        /// Pairs an xmlUsuario string with a Servicios value declared elsewhere in this namespace.
        /// The serialized form of that value must match what the service defines.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaServicio", ReplyAction="http://tempuri.org/IPSServicios/GuardaServicioResponse")]
        string GuardaServicio(string xmlUsuario, Servicios Servicio);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaServicio", ReplyAction="http://tempuri.org/IPSServicios/GuardaServicioResponse")]
        System.Threading.Tasks.Task<string> GuardaServicioAsync(string xmlUsuario, Servicios Servicio);
        
        /// <summary>
        /// Takes idusuario in lower case with a Servicios value, the same pairing that
        /// DespliegaCondicionesComerciales begins with.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaServicioUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaServicioUsuarioResponse")]
        string DespliegaServicioUsuario(string idusuario, Servicios Servicio);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaServicioUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaServicioUsuarioResponse")]
        System.Threading.Tasks.Task<string> DespliegaServicioUsuarioAsync(string idusuario, Servicios Servicio);
        
        /// <summary>
        /// The operation name in both the method and the Action is used exactly as written, so any
        /// rename stops this operation from being reached.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaSucuarsal", ReplyAction="http://tempuri.org/IPSServicios/EliminaSucuarsalResponse")]
        string EliminaSucuarsal(string Id_Sucursal);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaSucuarsal", ReplyAction="http://tempuri.org/IPSServicios/EliminaSucuarsalResponse")]
        System.Threading.Tasks.Task<string> EliminaSucuarsalAsync(string Id_Sucursal);
        
        /// <summary>
        /// Takes one Id_Terminal string. GuardaTerminal below sends a whole string document
        /// instead.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaTerminal", ReplyAction="http://tempuri.org/IPSServicios/EliminaTerminalResponse")]
        string EliminaTerminal(string Id_Terminal);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaTerminal", ReplyAction="http://tempuri.org/IPSServicios/EliminaTerminalResponse")]
        System.Threading.Tasks.Task<string> EliminaTerminalAsync(string Id_Terminal);
        
        /// <summary>
        /// One string under the element name xmlTerminal.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaTerminal", ReplyAction="http://tempuri.org/IPSServicios/GuardaTerminalResponse")]
        string GuardaTerminal(string xmlTerminal);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaTerminal", ReplyAction="http://tempuri.org/IPSServicios/GuardaTerminalResponse")]
        System.Threading.Tasks.Task<string> GuardaTerminalAsync(string xmlTerminal);
        
        /// <summary>
        /// One string under the element name xmlSucursal.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaSucursal", ReplyAction="http://tempuri.org/IPSServicios/GuardaSucursalResponse")]
        string GuardaSucursal(string xmlSucursal);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaSucursal", ReplyAction="http://tempuri.org/IPSServicios/GuardaSucursalResponse")]
        System.Threading.Tasks.Task<string> GuardaSucursalAsync(string xmlSucursal);
        
        /// <summary>
        /// Parameterless; the request carries only the operation wrapper.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaPeriodo", ReplyAction="http://tempuri.org/IPSServicios/DespliegaPeriodoResponse")]
        string DespliegaPeriodo();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaPeriodo", ReplyAction="http://tempuri.org/IPSServicios/DespliegaPeriodoResponse")]
        System.Threading.Tasks.Task<string> DespliegaPeriodoAsync();
        
        /// <summary>
        /// Parameterless. Its reply is a string, while SaldoToken and related operations take
        /// application ids as int.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaAplicaciones", ReplyAction="http://tempuri.org/IPSServicios/DespliegaAplicacionesResponse")]
        string DespliegaAplicaciones();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaAplicaciones", ReplyAction="http://tempuri.org/IPSServicios/DespliegaAplicacionesResponse")]
        System.Threading.Tasks.Task<string> DespliegaAplicacionesAsync();
        
        /// <summary>
        /// Parameterless, with its own Action and reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaTiposConsumo", ReplyAction="http://tempuri.org/IPSServicios/DespliegaTiposConsumoResponse")]
        string DespliegaTiposConsumo();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaTiposConsumo", ReplyAction="http://tempuri.org/IPSServicios/DespliegaTiposConsumoResponse")]
        System.Threading.Tasks.Task<string> DespliegaTiposConsumoAsync();
        
        /// <summary>
        /// Sends one string named xmlUsuario even though the operation concerns products. The
        /// element name, not the method name, is what the service reads for the argument.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaProducto", ReplyAction="http://tempuri.org/IPSServicios/GuardaProductoResponse")]
        string GuardaProducto(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaProducto", ReplyAction="http://tempuri.org/IPSServicios/GuardaProductoResponse")]
        System.Threading.Tasks.Task<string> GuardaProductoAsync(string xmlUsuario);
        
        /// <summary>
        /// One idProducto string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaProducto", ReplyAction="http://tempuri.org/IPSServicios/EliminaProductoResponse")]
        string EliminaProducto(string idProducto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaProducto", ReplyAction="http://tempuri.org/IPSServicios/EliminaProductoResponse")]
        System.Threading.Tasks.Task<string> EliminaProductoAsync(string idProducto);
        
        /// <summary>
        /// Same single idProducto string as EliminaProducto, under a different Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProducto", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductoResponse")]
        string DespliegaProducto(string idProducto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProducto", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductoResponse")]
        System.Threading.Tasks.Task<string> DespliegaProductoAsync(string idProducto);
        
        /// <summary>
        /// One string under the element name xmlProducto, as GuardaTokenPDV also uses.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaProductoUsuario", ReplyAction="http://tempuri.org/IPSServicios/GuardaProductoUsuarioResponse")]
        string GuardaProductoUsuario(string xmlProducto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaProductoUsuario", ReplyAction="http://tempuri.org/IPSServicios/GuardaProductoUsuarioResponse")]
        System.Threading.Tasks.Task<string> GuardaProductoUsuarioAsync(string xmlProducto);
        
        /// <summary>
        /// Takes Id_Usuario. DespliegaProductos further down has the identical signature, and the
        /// two differ only by Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProductosUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductosUsuarioResponse")]
        string DespliegaProductosUsuario(string Id_Usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProductosUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductosUsuarioResponse")]
        System.Threading.Tasks.Task<string> DespliegaProductosUsuarioAsync(string Id_Usuario);
        
        /// <summary>
        /// Three strings: Id_Usuario, Id_Consumo and Id_Aplicacion. The application id is a string
        /// here, whereas SaldoToken and TransaccionAC take it as an int.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProductoUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductoUsuarioResponse")]
        string DespliegaProductoUsuario(string Id_Usuario, string Id_Consumo, string Id_Aplicacion);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProductoUsuario", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductoUsuarioResponse")]
        System.Threading.Tasks.Task<string> DespliegaProductoUsuarioAsync(string Id_Usuario, string Id_Consumo, string Id_Aplicacion);
        
        /// <summary>
        /// Same three-string layout as DespliegaProductoUsuario, except that the middle argument is
        /// Id_Producto rather than Id_Consumo.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DesasignaProductoUsuario", ReplyAction="http://tempuri.org/IPSServicios/DesasignaProductoUsuarioResponse")]
        string DesasignaProductoUsuario(string Id_Usuario, string Id_Producto, string Id_Aplicacion);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DesasignaProductoUsuario", ReplyAction="http://tempuri.org/IPSServicios/DesasignaProductoUsuarioResponse")]
        System.Threading.Tasks.Task<string> DesasignaProductoUsuarioAsync(string Id_Usuario, string Id_Producto, string Id_Aplicacion);
        
        /// <summary>
        /// idAplicacion and cantidad are ints and always sent, with 0 by default. codigoUsuario
        /// between them is the only string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ApruebaPaquetesTransaccion", ReplyAction="http://tempuri.org/IPSServicios/ApruebaPaquetesTransaccionResponse")]
        string ApruebaPaquetesTransaccion(int idAplicacion, string codigoUsuario, int cantidad);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ApruebaPaquetesTransaccion", ReplyAction="http://tempuri.org/IPSServicios/ApruebaPaquetesTransaccionResponse")]
        System.Threading.Tasks.Task<string> ApruebaPaquetesTransaccionAsync(int idAplicacion, string codigoUsuario, int cantidad);
        
        /// <summary>
        /// Takes two ints around a string. idProducto is an int here, while EliminaProducto and
        /// DespliegaProducto take product ids as strings.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoToken", ReplyAction="http://tempuri.org/IPSServicios/SaldoTokenResponse")]
        string SaldoToken(int idAplicacion, string codigoUsuario, int idProducto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/SaldoToken", ReplyAction="http://tempuri.org/IPSServicios/SaldoTokenResponse")]
        System.Threading.Tasks.Task<string> SaldoTokenAsync(int idAplicacion, string codigoUsuario, int idProducto);
        
        /// <summary>
        /// Adds archivo as a string after the three numeric and user arguments, so any content
        /// passed in it must already be text.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionAC", ReplyAction="http://tempuri.org/IPSServicios/TransaccionACResponse")]
        string TransaccionAC(int idAplicacion, string codigoUsuario, int cantidad, string archivo);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionAC", ReplyAction="http://tempuri.org/IPSServicios/TransaccionACResponse")]
        System.Threading.Tasks.Task<string> TransaccionACAsync(int idAplicacion, string codigoUsuario, int cantidad, string archivo);
        
        /// <summary>
        /// One string under the element name xmlUsuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaTablaComerciales", ReplyAction="http://tempuri.org/IPSServicios/GuardaTablaComercialesResponse")]
        string GuardaTablaComerciales(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaTablaComerciales", ReplyAction="http://tempuri.org/IPSServicios/GuardaTablaComercialesResponse")]
        System.Threading.Tasks.Task<string> GuardaTablaComercialesAsync(string xmlUsuario);
        
        /// <summary>
        /// One Id_Tabla string. DespliegaComerciales below takes the same argument.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaComerciales", ReplyAction="http://tempuri.org/IPSServicios/EliminaComercialesResponse")]
        string EliminaComerciales(string Id_Tabla);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaComerciales", ReplyAction="http://tempuri.org/IPSServicios/EliminaComercialesResponse")]
        System.Threading.Tasks.Task<string> EliminaComercialesAsync(string Id_Tabla);
        
        /// <summary>
        /// Same single Id_Tabla string as EliminaComerciales, under a different Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaComerciales", ReplyAction="http://tempuri.org/IPSServicios/DespliegaComercialesResponse")]
        string DespliegaComerciales(string Id_Tabla);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaComerciales", ReplyAction="http://tempuri.org/IPSServicios/DespliegaComercialesResponse")]
        System.Threading.Tasks.Task<string> DespliegaComercialesAsync(string Id_Tabla);
        
        /// <summary>
        /// One string named xmlUsuario. TrasferenciaTokens below has the same shape.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CargaTokens", ReplyAction="http://tempuri.org/IPSServicios/CargaTokensResponse")]
        string CargaTokens(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CargaTokens", ReplyAction="http://tempuri.org/IPSServicios/CargaTokensResponse")]
        System.Threading.Tasks.Task<string> CargaTokensAsync(string xmlUsuario);
        
        /// <summary>
        /// Same one-string signature as CargaTokens, sent under its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TrasferenciaTokens", ReplyAction="http://tempuri.org/IPSServicios/TrasferenciaTokensResponse")]
        string TrasferenciaTokens(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TrasferenciaTokens", ReplyAction="http://tempuri.org/IPSServicios/TrasferenciaTokensResponse")]
        System.Threading.Tasks.Task<string> TrasferenciaTokensAsync(string xmlUsuario);
        
        /// <summary>
        /// Starts a group of four reporting operations with the identical signature Id_Cliente,
        /// Del, Al, id_Producto. Only the Action tells them apart, so choosing the wrong method
        /// still compiles.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesCompras", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesComprasResponse")]
        string TransaccionesCompras(string Id_Cliente, string Del, string Al, string id_Producto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesCompras", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesComprasResponse")]
        System.Threading.Tasks.Task<string> TransaccionesComprasAsync(string Id_Cliente, string Del, string Al, string id_Producto);
        
        /// <summary>
        /// Same four strings in the same order as TransaccionesCompras.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesSaldos", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesSaldosResponse")]
        string TransaccionesSaldos(string Id_Cliente, string Del, string Al, string id_Producto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesSaldos", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesSaldosResponse")]
        System.Threading.Tasks.Task<string> TransaccionesSaldosAsync(string Id_Cliente, string Del, string Al, string id_Producto);
        
        /// <summary>
        /// Same four-string signature again; the date range is sent as text in Del and Al.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesProductos", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesProductosResponse")]
        string TransaccionesProductos(string Id_Cliente, string Del, string Al, string id_Producto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesProductos", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesProductosResponse")]
        System.Threading.Tasks.Task<string> TransaccionesProductosAsync(string Id_Cliente, string Del, string Al, string id_Producto);
        
        /// <summary>
        /// Last of the four operations that share one signature; the method name and Action are
        /// used exactly as written.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesTranferrencia", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesTranferrenciaResponse")]
        string TransaccionesTranferrencia(string Id_Cliente, string Del, string Al, string id_Producto);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TransaccionesTranferrencia", ReplyAction="http://tempuri.org/IPSServicios/TransaccionesTranferrenciaResponse")]
        System.Threading.Tasks.Task<string> TransaccionesTranferrenciaAsync(string Id_Cliente, string Del, string Al, string id_Producto);
        
        /// <summary>
        /// Same Id_Usuario signature as DespliegaProductosUsuario, reached through a different
        /// Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProductos", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductosResponse")]
        string DespliegaProductos(string Id_Usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProductos", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProductosResponse")]
        System.Threading.Tasks.Task<string> DespliegaProductosAsync(string Id_Usuario);
        
        /// <summary>
        /// Parameterless; the reply string is defined by the service.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaDestinos", ReplyAction="http://tempuri.org/IPSServicios/DespliegaDestinosResponse")]
        string DespliegaDestinos();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaDestinos", ReplyAction="http://tempuri.org/IPSServicios/DespliegaDestinosResponse")]
        System.Threading.Tasks.Task<string> DespliegaDestinosAsync();
        
        /// <summary>
        /// One string under the element name xmlUsuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaAviso", ReplyAction="http://tempuri.org/IPSServicios/GuardaAvisoResponse")]
        string GuardaAviso(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/GuardaAviso", ReplyAction="http://tempuri.org/IPSServicios/GuardaAvisoResponse")]
        System.Threading.Tasks.Task<string> GuardaAvisoAsync(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaAviso", ReplyAction="http://tempuri.org/IPSServicios/EliminaAvisoResponse")]
        string EliminaAviso(string IdAviso);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/EliminaAviso", ReplyAction="http://tempuri.org/IPSServicios/EliminaAvisoResponse")]
        System.Threading.Tasks.Task<string> EliminaAvisoAsync(string IdAviso);
        
        /// <summary>
        /// Parameterless, unlike EliminaAviso, so it carries no id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaAviso", ReplyAction="http://tempuri.org/IPSServicios/DespliegaAvisoResponse")]
        string DespliegaAviso();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaAviso", ReplyAction="http://tempuri.org/IPSServicios/DespliegaAvisoResponse")]
        System.Threading.Tasks.Task<string> DespliegaAvisoAsync();
        
        /// <summary>
        /// Same shape as the other Grafica operations: Mes and Year strings, an Opcion value, then
        /// a client id, here named IdCliente.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RecargasHistoricosGrafica", ReplyAction="http://tempuri.org/IPSServicios/RecargasHistoricosGraficaResponse")]
        string RecargasHistoricosGrafica(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RecargasHistoricosGrafica", ReplyAction="http://tempuri.org/IPSServicios/RecargasHistoricosGraficaResponse")]
        System.Threading.Tasks.Task<string> RecargasHistoricosGraficaAsync(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        /// <summary>
        /// Takes the range first and the client id last, with a Carriers value declared elsewhere
        /// in this namespace in the third position. posicion and numRegistros travel as strings.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RecargaHistoricoGrid", ReplyAction="http://tempuri.org/IPSServicios/RecargaHistoricoGridResponse")]
        string RecargaHistoricoGrid(string Del, string Al, Carriers Carrier, string posicion, string numRegistros, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RecargaHistoricoGrid", ReplyAction="http://tempuri.org/IPSServicios/RecargaHistoricoGridResponse")]
        System.Threading.Tasks.Task<string> RecargaHistoricoGridAsync(string Del, string Al, Carriers Carrier, string posicion, string numRegistros, string IdCliente);
        
        /// <summary>
        /// One string under the element name xmlUsuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/AgregarComercio", ReplyAction="http://tempuri.org/IPSServicios/AgregarComercioResponse")]
        string AgregarComercio(string xmlUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/AgregarComercio", ReplyAction="http://tempuri.org/IPSServicios/AgregarComercioResponse")]
        System.Threading.Tasks.Task<string> AgregarComercioAsync(string xmlUsuario);
        
        /// <summary>
        /// A separate operation from EliminaComercio, with its own Action and a Token string as its
        /// first argument instead of an Id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ElimanaComercio", ReplyAction="http://tempuri.org/IPSServicios/ElimanaComercioResponse")]
        string ElimanaComercio(string Token, string Id_Usuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ElimanaComercio", ReplyAction="http://tempuri.org/IPSServicios/ElimanaComercioResponse")]
        System.Threading.Tasks.Task<string> ElimanaComercioAsync(string Token, string Id_Usuario);
        
        /// <summary>
        /// Same Mes, Year, Opcion, IdCliente layout as RecargasHistoricosGrafica.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosPDSGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosPDSGraficaResponse")]
        string HistoricosPDSGrafica(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosPDSGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosPDSGraficaResponse")]
        System.Threading.Tasks.Task<string> HistoricosPDSGraficaAsync(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        /// <summary>
        /// Carrier is a plain string here, while RecargaHistoricoGrid takes a Carriers value. The
        /// two grids cannot share an argument list.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoPDSGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoPDSGridResponse")]
        string HistoricoPDSGrid(string Del, string Al, string Carrier, string posicion, string numRegistros, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoPDSGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoPDSGridResponse")]
        System.Threading.Tasks.Task<string> HistoricoPDSGridAsync(string Del, string Al, string Carrier, string posicion, string numRegistros, string IdCliente);
        
        /// <summary>
        /// Follows the common Grafica shape: two date-part strings, an Opcion and IdCliente.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosTCGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosTCGraficaResponse")]
        string HistoricosTCGrafica(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosTCGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosTCGraficaResponse")]
        System.Threading.Tasks.Task<string> HistoricosTCGraficaAsync(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        /// <summary>
        /// Five strings with no carrier argument: range, paging pair, then IdCliente.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoTCGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoTCGridResponse")]
        string HistoricoTCGrid(string Del, string Al, string posicion, string numRegistros, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoTCGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoTCGridResponse")]
        System.Threading.Tasks.Task<string> HistoricoTCGridAsync(string Del, string Al, string posicion, string numRegistros, string IdCliente);
        
        /// <summary>
        /// Same Grafica parameter list once more, under its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosTranferGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosTranferGraficaResponse")]
        string HistoricosTranferGrafica(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricosTranferGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricosTranferGraficaResponse")]
        System.Threading.Tasks.Task<string> HistoricosTranferGraficaAsync(string Mes, string Year, Opcion Opciones, string IdCliente);
        
        /// <summary>
        /// Same five-string layout as HistoricoTCGrid.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoTranferGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoTranferGridResponse")]
        string HistoricoTranferGrid(string Del, string Al, string posicion, string numRegistros, string IdCliente);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoTranferGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoTranferGridResponse")]
        System.Threading.Tasks.Task<string> HistoricoTranferGridAsync(string Del, string Al, string posicion, string numRegistros, string IdCliente);
        
        /// <summary>
        /// Grafica shape, but the last element is named idUsuario rather than IdCliente.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoSFEGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricoSFEGraficaResponse")]
        string HistoricoSFEGrafica(string Mes, string Year, Opcion Opciones, string idUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoSFEGrafica", ReplyAction="http://tempuri.org/IPSServicios/HistoricoSFEGraficaResponse")]
        System.Threading.Tasks.Task<string> HistoricoSFEGraficaAsync(string Mes, string Year, Opcion Opciones, string idUsuario);
        
        /// <summary>
        /// Puts idUsuario first, then del, al and the paging pair. This is the opposite placement
        /// to HistoricoTCGrid, which ends with the client id.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoSFEGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoSFEGridResponse")]
        string HistoricoSFEGrid(string idUsuario, string del, string al, string posicion, string numRegistros);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/HistoricoSFEGrid", ReplyAction="http://tempuri.org/IPSServicios/HistoricoSFEGridResponse")]
        System.Threading.Tasks.Task<string> HistoricoSFEGridAsync(string idUsuario, string del, string al, string posicion, string numRegistros);
        
        /// <summary>
        /// Returns the whole file as a byte array in one reply, so it is held fully in memory and
        /// bound by the binding's message and array size limits. Under a text encoding the bytes
        /// are base64-encoded, so a 300 KB file is roughly 400 KB on the wire.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ObtenerPDF", ReplyAction="http://tempuri.org/IPSServicios/ObtenerPDFResponse")]
        byte[] ObtenerPDF(string idUsuario, string UUID);
        
        /// <summary>
        /// The Task completes only after the full array has been received and decoded. No partial
        /// content is available before then.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ObtenerPDF", ReplyAction="http://tempuri.org/IPSServicios/ObtenerPDFResponse")]
        System.Threading.Tasks.Task<byte[]> ObtenerPDFAsync(string idUsuario, string UUID);
        
        /// <summary>
        /// Takes the same idUsuario and UUID pair as ObtenerPDF but returns a string rather than
        /// bytes.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ObtenerCFDi", ReplyAction="http://tempuri.org/IPSServicios/ObtenerCFDiResponse")]
        string ObtenerCFDi(string idUsuario, string UUID);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ObtenerCFDi", ReplyAction="http://tempuri.org/IPSServicios/ObtenerCFDiResponse")]
        System.Threading.Tasks.Task<string> ObtenerCFDiAsync(string idUsuario, string UUID);
        
        /// <summary>
        /// Estatus is a bool value type, so false is always sent as a real value and cannot mean
        /// that the argument was left out.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ActualizarEstatusCFDi", ReplyAction="http://tempuri.org/IPSServicios/ActualizarEstatusCFDiResponse")]
        string ActualizarEstatusCFDi(string idUsuario, string UUID, bool Estatus);
        
        /// <summary>
        /// Carries the same bool argument as the blocking call; awaiting gives the service's string
        /// reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ActualizarEstatusCFDi", ReplyAction="http://tempuri.org/IPSServicios/ActualizarEstatusCFDiResponse")]
        System.Threading.Tasks.Task<string> ActualizarEstatusCFDiAsync(string idUsuario, string UUID, bool Estatus);
        
        /// <summary>
        /// One idUsuario string; the reply is a string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaClientesFE", ReplyAction="http://tempuri.org/IPSServicios/DespliegaClientesFEResponse")]
        string DespliegaClientesFE(string idUsuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaClientesFE", ReplyAction="http://tempuri.org/IPSServicios/DespliegaClientesFEResponse")]
        System.Threading.Tasks.Task<string> DespliegaClientesFEAsync(string idUsuario);
        
        /// <summary>
        /// Cantidad is an int and always sent, with 0 by default. The destination is given by a
        /// user id here, while TranferirFolios identifies it by rfcDestino.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CargarFolios", ReplyAction="http://tempuri.org/IPSServicios/CargarFoliosResponse")]
        string CargarFolios(string idUsuario, string idDestinoUsuario, int Cantidad);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/CargarFolios", ReplyAction="http://tempuri.org/IPSServicios/CargarFoliosResponse")]
        System.Threading.Tasks.Task<string> CargarFoliosAsync(string idUsuario, string idDestinoUsuario, int Cantidad);
        
        /// <summary>
        /// Takes idusuario in lower case, so the element name differs from idUsuario in
        /// CargarFolios.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/FoliosRestantes", ReplyAction="http://tempuri.org/IPSServicios/FoliosRestantesResponse")]
        string FoliosRestantes(string idusuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/FoliosRestantes", ReplyAction="http://tempuri.org/IPSServicios/FoliosRestantesResponse")]
        System.Threading.Tasks.Task<string> FoliosRestantesAsync(string idusuario);
        
        /// <summary>
        /// Four arguments: two user ids, a destination rfc string and an int Cantidad. Only the
        /// last is a value type, so only it is always present.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TranferirFolios", ReplyAction="http://tempuri.org/IPSServicios/TranferirFoliosResponse")]
        string TranferirFolios(string idUsuario, string idOrigenUsuario, string rfcDestino, int Cantidad);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/TranferirFolios", ReplyAction="http://tempuri.org/IPSServicios/TranferirFoliosResponse")]
        System.Threading.Tasks.Task<string> TranferirFoliosAsync(string idUsuario, string idOrigenUsuario, string rfcDestino, int Cantidad);
        
        /// <summary>
        /// One rfc string, the same element name that BuscaCliente and VersionFE use.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RazonSocial", ReplyAction="http://tempuri.org/IPSServicios/RazonSocialResponse")]
        string RazonSocial(string rfc);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/RazonSocial", ReplyAction="http://tempuri.org/IPSServicios/RazonSocialResponse")]
        System.Threading.Tasks.Task<string> RazonSocialAsync(string rfc);
        
        /// <summary>
        /// Same single idusuario string as ConsultarComprasSVE, under a different Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ConsultarComprasEmisores", ReplyAction="http://tempuri.org/IPSServicios/ConsultarComprasEmisoresResponse")]
        string ConsultarComprasEmisores(string idusuario);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ConsultarComprasEmisores", ReplyAction="http://tempuri.org/IPSServicios/ConsultarComprasEmisoresResponse")]
        System.Threading.Tasks.Task<string> ConsultarComprasEmisoresAsync(string idusuario);
        
        /// <summary>
        /// Same usuario and clave pair as Login and LoginPortal, sent under its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/LoginFidelizacion", ReplyAction="http://tempuri.org/IPSServicios/LoginFidelizacionResponse")]
        string LoginFidelizacion(string usuario, string clave);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/LoginFidelizacion", ReplyAction="http://tempuri.org/IPSServicios/LoginFidelizacionResponse")]
        System.Threading.Tasks.Task<string> LoginFidelizacionAsync(string usuario, string clave);
        
        /// <summary>
        /// Takes only a Servicios value and no user id, unlike DespliegaServicioUsuario.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaServicioUsuariosFidelizacion", ReplyAction="http://tempuri.org/IPSServicios/DespliegaServicioUsuariosFidelizacionResponse")]
        string DespliegaServicioUsuariosFidelizacion(Servicios Servicio);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaServicioUsuariosFidelizacion", ReplyAction="http://tempuri.org/IPSServicios/DespliegaServicioUsuariosFidelizacionResponse")]
        System.Threading.Tasks.Task<string> DespliegaServicioUsuariosFidelizacionAsync(Servicios Servicio);
        
        /// <summary>
        /// The only operation that returns a bool. A false reply is a normal result, while a
        /// service fault is thrown as an exception instead of becoming false.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidacionPassword", ReplyAction="http://tempuri.org/IPSServicios/ValidacionPasswordResponse")]
        bool ValidacionPassword(string Password);
        
        /// <summary>
        /// The Task's bool is false only when the service replies false. Faults surface when the
        /// Task is awaited.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/ValidacionPassword", ReplyAction="http://tempuri.org/IPSServicios/ValidacionPasswordResponse")]
        System.Threading.Tasks.Task<bool> ValidacionPasswordAsync(string Password);
        
        /// <summary>
        /// Parameterless; the reply string is defined by the service.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaFormatos", ReplyAction="http://tempuri.org/IPSServicios/DespliegaFormatosResponse")]
        string DespliegaFormatos();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaFormatos", ReplyAction="http://tempuri.org/IPSServicios/DespliegaFormatosResponse")]
        System.Threading.Tasks.Task<string> DespliegaFormatosAsync();
        
        /// <summary>
        /// Parameterless, with the same shape as DespliegaFormatos but its own Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaEstatus", ReplyAction="http://tempuri.org/IPSServicios/DespliegaEstatusResponse")]
        string DespliegaEstatus();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaEstatus", ReplyAction="http://tempuri.org/IPSServicios/DespliegaEstatusResponse")]
        System.Threading.Tasks.Task<string> DespliegaEstatusAsync();
        
        /// <summary>
        /// Takes a value of the type listas declared elsewhere in this namespace. Its serialized
        /// form has to match what the service defines for that parameter.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaLista", ReplyAction="http://tempuri.org/IPSServicios/DespliegaListaResponse")]
        string DespliegaLista(listas lista);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaLista", ReplyAction="http://tempuri.org/IPSServicios/DespliegaListaResponse")]
        System.Threading.Tasks.Task<string> DespliegaListaAsync(listas lista);
        
        /// <summary>
        /// Takes only a Servicios value, the same parameter DespliegaServicioUsuariosFidelizacion
        /// takes, under a separate Action.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProveedor", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProveedorResponse")]
        string DespliegaProveedor(Servicios Servicio);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/DespliegaProveedor", ReplyAction="http://tempuri.org/IPSServicios/DespliegaProveedorResponse")]
        System.Threading.Tasks.Task<string> DespliegaProveedorAsync(Servicios Servicio);
        
        /// <summary>
        /// Sends pais and cp, the first two arguments of BuscaAsentamiento without
        /// tipoAsentamiento. The parameter order matches that operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaTipoAsentamiento", ReplyAction="http://tempuri.org/IPSServicios/BuscaTipoAsentamientoResponse")]
        string BuscaTipoAsentamiento(string pais, string cp);
        
        /// <summary>
        /// Last Task-returning counterpart. Like every Async method here, it must keep the same
        /// Action, ReplyAction and parameters as its blocking partner.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPSServicios/BuscaTipoAsentamiento", ReplyAction="http://tempuri.org/IPSServicios/BuscaTipoAsentamientoResponse")]
        System.Threading.Tasks.Task<string> BuscaTipoAsentamientoAsync(string pais, string cp);
    }
}
