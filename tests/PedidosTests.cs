/*
 * Exercises the orders service against a shared database. Most tests seed rows with
 * BaseDatos.Ejecuta, call a WS_PedidosPS method directly with a JSON string, and parse the JSON
 * reply with J. Each checks the reply's Codigo ("0" on success, "1" when a request is refused) and
 * the rows left behind, read through BaseDatos.Valor. One test instead posts a SOAP envelope
 * through Soap, which first opens the host once per process through AbreHost. Another runs the
 * service inside a separate AppDomain whose configuration swaps the connection string, and reads
 * its results back from that domain's data slots. Articulo, Cliente and Repartidor delete their
 * rows before inserting, so reruns replace them, while Pedido adds a new order on every call.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// The orders service WS_PedidosPS, as the host creates it (new WS_PedidosPS()) and through the running host over HTTP.
// Codes of this part start with PED (articles), PC (clients), PR (repartidores), PU (users).
public class PedidosTests
{
    /// <summary>
    /// Base address shared by AbreHost, which opens the host there, and Soap, which appends the
    /// service file name to it.
    /// </summary>
    const string UrlHost = "http://127.0.0.1:8081/";
    /// <summary>
    /// The lock and the flag together make AbreHost open the services at most once per process,
    /// even when tests run concurrently.
    /// </summary>
    static readonly object candado = new object();
    static bool bAbierto;

    /// <summary>
    /// xUnit builds a new class instance for every test, so each test gets its own service object,
    /// called in-process rather than through the HTTP host.
    /// </summary>
    readonly WS_PedidosPS ws = new WS_PedidosPS();

    /// <summary>
    /// Service replies are JSON strings; J parses an object reply so fields such as Codigo can be
    /// read, while the Estados and Ciudades replies are parsed as arrays instead.
    /// </summary>
    static JObject J(string json) { return JObject.Parse(json); }
    /// <summary>
    /// Anonymous objects become the JSON request body, so property names such as COD_CLI or
    /// indexInicio must match the names the service reads.
    /// </summary>
    static string Json(object o) { return JsonConvert.SerializeObject(o); }

    /// <summary>
    /// Recreates an article with one PZA unit of equivalence 1 at the given net and tax-inclusive
    /// prices. Stock 25, whole-unit flag 1 and image name cod + ".png" are exactly what
    /// ArticuloConPrecioConYSinImpuestos asserts back. Deleting from both tables first keeps the
    /// helper repeatable.
    /// </summary>
    static void Articulo(string cod, string des, decimal pre, decimal preIva, int imp)
    {
        BaseDatos.Ejecuta("DELETE FROM tblCatArticulos WHERE COD1_ART='" + cod + "'", "DELETE FROM tblUndCosPreArt WHERE COD1_ART='" + cod + "'",
            "INSERT INTO tblCatArticulos (COD1_ART,DES1_ART,COD_IMP,EXI_ACT,ENTERO,IMAGEN) VALUES ('" + cod + "','" + des + "'," + imp + ",25,1,'" + cod + ".png')",
            "INSERT INTO tblUndCosPreArt (COD1_ART,COD_UND,EQV_UND,PRE_UND,PRE_IVA) VALUES ('" + cod + "','PZA',1," + pre + "," + preIva + ")");
    }

    /// <summary>
    /// Replaces a client with fixed street, number, colony and postal code fields, which
    /// ConsultaPedidosRepartidor expects joined into its Direccion field. The phone is "5550"
    /// followed by the code's length, so "PC1" gets "55503".
    /// </summary>
    static void Cliente(string cod, string nom, string mail)
    {
        BaseDatos.Ejecuta("DELETE FROM tblCatClientes WHERE COD_CLI='" + cod + "'",
            "INSERT INTO tblCatClientes (COD_CLI,NOM_CLI,CALL_NUM,NUM_EXT,COL_CLI,COP_CLI,TEL1_CLI,MAIL_CLI) VALUES ('" + cod + "','" + nom + "','Av. Juarez','12','Centro','06000','5550" + cod.Length + "','" + mail + "')");
    }

    /// <summary>
    /// Inserts an order header with total 150 for the given client, repartidor and status, and
    /// returns the auto-increment folio as a string through LAST_INSERT_ID in the same batch.
    /// Nothing is deleted, so every call adds a new folio; the ordering assertions rely on later
    /// calls getting higher folios.
    /// </summary>
    static string Pedido(string cli, string rep, int sts)
    {
        return BaseDatos.Valor("INSERT INTO tblGralPedidos (COD_CLI,COD_REP,COD_STS,TOT_PED) VALUES ('" + cli + "','" + rep + "'," + sts + ",150); SELECT LAST_INSERT_ID();");
    }

    /// <summary>
    /// Recreates a user with the given password and a repartidor linked to it through COD_USU. The
    /// names are built as "Usuario " + usu and "Repartidor " + rep, which LoginRepartidorCorrecto
    /// checks.
    /// </summary>
    static void Repartidor(string rep, string usu, string pas)
    {
        BaseDatos.Ejecuta("DELETE FROM tblRepartidores WHERE COD_REP='" + rep + "'", "DELETE FROM tblUsuarios WHERE COD_USU='" + usu + "'",
            "INSERT INTO tblUsuarios (COD_USU,NOM_USU,PAS_USU) VALUES ('" + usu + "','Usuario " + usu + "','" + pas + "')",
            "INSERT INTO tblRepartidores (COD_REP,NOM_REP,COD_USU) VALUES ('" + rep + "','Repartidor " + rep + "','" + usu + "')");
    }

    // The host's services and the PS Servicios stand-in, opened once in this process on the test ports.
    static void AbreHost()
    {
        // The check and the flag assignment both happen under one lock, so a second caller waits
        // for the first and then returns without opening the services again.
        lock (candado)
        {
            if (bAbierto) return;
            HiloAparte.Ejecuta(() =>
            {
                PSServiciosServer.PSServicios.Abre("http://127.0.0.1:8091/PSServicios.svc");
                Programa.Abre(UrlHost);
            });
            bAbierto = true;
        }
    }

    static string Soap(string operacion, string cuerpo)
    {
        // Every SOAP call makes sure the host is running first; after the first call this is only
        // the flag check.
        AbreHost();
        using (WebClient wc = new WebClient())
        {
            // UTF-8 is used both for the request body and for decoding the reply, matching the
            // charset declared in Content-Type.
            wc.Encoding = System.Text.Encoding.UTF8;
            wc.Headers["Content-Type"] = "text/xml; charset=utf-8";
            // The SOAPAction must be the quoted contract namespace, interface name and operation,
            // or the service cannot dispatch the request.
            wc.Headers["SOAPAction"] = "\"http://tempuri.org/IWS_PedidosPS/" + operacion + "\"";
            // Builds a SOAP 1.1 envelope by hand: the operation element, in the service namespace,
            // wraps the parameters passed in cuerpo, for example "<json>...</json>" for
            // BuscaTransaccion.
            string xml = wc.UploadString(UrlHost + "WS_PedidosPS.svc", "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operacion +
                " xmlns=\"http://tempuri.org/\">" + cuerpo + "</" + operacion + "></s:Body></s:Envelope>");
            // The reply wraps the return value in an element named operation + "Result". Its text
            // is the service's JSON string, so callers parse it with J just as they do with direct
            // calls.
            return XDocument.Parse(xml).Descendants(XName.Get(operacion + "Result", "http://tempuri.org/")).First().Value;
        }
    }

    [Fact]
    public void ArticuloConPrecioConYSinImpuestos()
    {
        // Tax 616 is recreated at 16 %, so the article's net price of 10 yields 11.6 with tax.
        BaseDatos.Ejecuta("DELETE FROM tblImpuestos WHERE COD_IMP=616", "INSERT INTO tblImpuestos (COD_IMP,DES_IMP,POR_IMP) VALUES (616,'IVA PED',16)");
        Articulo("PEDA1", "PED JABON LIQUIDO", 10, 11.6m, 616);
        // The search text is part of the description, not the code, and indexes 0 to 9 ask for the
        // first page; exactly one match is expected.
        JObject r = J(ws.Articulo(Json(new { articulo = "JABON LIQ", indexInicio = 0, indexFinal = 9 })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal(1, (int)r["TotalArticulosEncontrados"]);
        JToken a = r["Articulos"][0];
        Assert.Equal("PEDA1", (string)a["Codigo"]);
        Assert.Equal(11.6m, decimal.Parse((string)a["Precio"]));   // 10 + 16 % IVA
        // PrecioArt is the net price and PrecioNormal the non-offer price with tax; with no offer
        // present, PrecioNormal equals Precio.
        Assert.Equal(10m, decimal.Parse((string)a["PrecioArt"]));
        Assert.Equal(11.6m, decimal.Parse((string)a["PrecioNormal"]));
        Assert.Equal("PZA", (string)a["Unidad"]);
        // Stock, whole-unit flag and image come straight from the values the Articulo helper
        // writes.
        Assert.Equal(25m, decimal.Parse((string)a["Existencia"]));
        Assert.Equal("1", (string)a["Entero"]);
        Assert.Equal("PEDA1.png", (string)a["Imagen"]);
    }

    [Fact]
    public void ValidarDaEmpresaYAjustes()
    {
        // Only the RFC is set here. The other asserted settings (stock and price display,
        // terminal, and the delivery charge as a two-decimal string) come from configuration rows
        // this test does not write.
        BaseDatos.Ejecuta("UPDATE tblEmpresa SET RFC_EMP='EMP010101AAA' WHERE COD_EMPRESA=1");
        JObject r = J(ws.Validar());
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("EMP010101AAA", (string)r["DatosEmpresa"]["RFC"]);
        Assert.Equal(1, (int)r["Existencia"]);
        Assert.Equal(0, (int)r["MostrarPrecio"]);
        Assert.Equal("T001", (string)r["Terminal"]);
        Assert.Equal("30.00", (string)r["CargoXEntrega"]);
    }

    [Fact]
    public void BuscaClientePorCodigo()
    {
        Cliente("PC1", "Ana Perez", "ana@correo.mx");
        // The lookup key here is the client code; BuscaClientePorCorreo covers the lookup by mail.
        JObject r = J(ws.BuscaCliente(Json(new { COD_CLI = "PC1" })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("Ana Perez", (string)r["DatosCliente"]["NOM_CLI"]);
        Assert.Equal("Av. Juarez", (string)r["DatosCliente"]["CALL_NUM"]);
    }

    [Fact]
    public void GuardaClienteDaDeAltaConElSiguienteNumeroYActualiza()
    {
        // Seeding a client with code 900 means the next assigned number must exceed 900, which the
        // assertion below checks.
        BaseDatos.Ejecuta("DELETE FROM tblCatClientes WHERE COD_CLI='900'", "INSERT INTO tblCatClientes (COD_CLI,NOM_CLI) VALUES ('900','Ultimo')");
        // No COD_CLI is sent, so the call creates a client and returns its assigned code inside
        // DatosCliente.
        JObject r = J(ws.GuardaCliente(Json(new { NOM_CLI = "Luis Gomez", MAIL_CLI = "luis@correo.mx" })));
        Assert.Equal("0", (string)r["Codigo"]);
        string cod = (string)r["DatosCliente"]["COD_CLI"];
        Assert.True(int.Parse(cod) > 900);
        // Sending the returned code back makes the same method update that row instead of
        // inserting one; the new name and phone are then read straight from the table.
        r = J(ws.GuardaCliente(Json(new { COD_CLI = cod, NOM_CLI = "Luis Gomez Ruiz", TEL1_CLI = "5551234" })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("Luis Gomez Ruiz", BaseDatos.Valor("SELECT NOM_CLI FROM tblCatClientes WHERE COD_CLI='" + cod + "'"));
        Assert.Equal("5551234", BaseDatos.Valor("SELECT TEL1_CLI FROM tblCatClientes WHERE COD_CLI='" + cod + "'"));
    }

    [Fact]
    public void GuardaClientesCuentaLosGuardados()
    {
        BaseDatos.Ejecuta("DELETE FROM tblCatClientes WHERE COD_CLI IN ('PC51','PC52','PC53')");
        // The third client has no NOM_CLI and is expected to be skipped while the other two are
        // saved. The reply still carries Codigo "0" and reports the count as "2 de 3".
        JObject r = J(ws.GuardaClientes(Json(new object[] {
            new { COD_CLI = "PC51", NOM_CLI = "Uno" }, new { COD_CLI = "PC52", NOM_CLI = "Dos" }, new { COD_CLI = "PC53" } })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("Se guardaron 2 de 3 clientes", (string)r["Mensaje"]);
        // The table count confirms the skipped client left no row.
        Assert.Equal("2", BaseDatos.Valor("SELECT COUNT(*) FROM tblCatClientes WHERE COD_CLI IN ('PC51','PC52','PC53')"));
    }

    [Fact]
    public void GeneraPedidoConClienteNuevo()
    {
        // The client is deleted first, so GeneraPedido must create it from the order's Cliente
        // block.
        BaseDatos.Ejecuta("DELETE FROM tblCatClientes WHERE COD_CLI='PC6'");
        // One line of 3 pieces at 11.6 with tax (10 net), against a total of 34.8, which is 3 ×
        // 11.6; the change amount CAM_PED of 50 is stored as given.
        JObject r = J(ws.GeneraPedido(Json(new {
            Total = 34.8m, CAM_PED = 50m, Notas = "Tocar el timbre", FormaPago = "EFECTIVO", TipoPedido = "DOMICILIO",
            Cliente = new { COD_CLI = "PC6", NOM_CLI = "Rosa Diaz" },
            Articulos = new[] { new { Codigo = "PEDA1", Unidad = "PZA", Cantidad = 3m, Precio = 11.6m, PrecioArt = 10m } } })));
        Assert.Equal("0", (string)r["Codigo"]);
        string folio = (string)r["Folio"];
        // CONCAT_WS reads the header back as one value; decimal columns return with four decimals,
        // and a new order gets status 1.
        Assert.Equal("PC6|1|34.8000|50.0000|Tocar el timbre|EFECTIVO|DOMICILIO", BaseDatos.Valor(
            "SELECT CONCAT_WS('|',COD_CLI,COD_STS,TOT_PED,CAM_PED,NOT_PED,FOR_PAG,TIP_PED) FROM tblGralPedidos WHERE FOL_PED=" + folio));
        // The line is numbered 1 and keeps the quantity, the price with tax and the net price sent
        // in Articulos.
        Assert.Equal("PEDA1|PZA|3.0000|11.6000|10.0000", BaseDatos.Valor(
            "SELECT CONCAT_WS('|',COD1_ART,COD_UND,CAN_REN,PRE_UND,PRE_ART) FROM tblRenPedidos WHERE FOL_PED=" + folio + " AND NUM_REN=1"));
        Assert.Equal("Rosa Diaz", BaseDatos.Valor("SELECT NOM_CLI FROM tblCatClientes WHERE COD_CLI='PC6'"));
    }

    // Through the running host over HTTP, which asks the PS Servicios stand-in
    [Fact]
    public void BuscaTransaccionPorElHost()
    {
        // The request JSON travels as the text of a json element. The reply is the JSON string
        // inside BuscaTransaccionResult, whose authorization and amount come from the PSServicios
        // service opened by AbreHost, not from rows this test writes.
        JObject r = J(Soap("BuscaTransaccion", "<json>" + Json(new { NUM_TERMINAL = "T001", NUM_TRANSAC = "1001" }) + "</json>"));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("A83412", (string)r["AUTORIZACION"]);
        Assert.Equal("250.00", (string)r["IMPORTE"]);
    }

    [Fact]
    public void ConsultaPedidosDelClienteMasRecientePrimero()
    {
        // Tax code 0 and equal prices keep the article at 50.
        Articulo("PEDA8", "PED CAFE", 50, 50, 0);
        Cliente("PC8", "Mario Ruiz", "mario@correo.mx");
        // f1 has status 1 and f2 status 2; f2 is created later, so it has the higher folio.
        string f1 = Pedido("PC8", "", 1), f2 = Pedido("PC8", "", 2);
        // Only f1 gets a line, 3 pieces of PEDA8, which Partidas returns together with the article
        // description.
        BaseDatos.Ejecuta("INSERT INTO tblRenPedidos (FOL_PED,NUM_REN,COD1_ART,COD_UND,CAN_REN,PRE_UND) VALUES (" + f1 + ",1,'PEDA8','PZA',3,50)");
        JObject r = J(ws.ConsultaPedidos(Json(new { CodCliente = "PC8" })));
        Assert.Equal("0", (string)r["Codigo"]);
        // The client query lists folios newest first, so f2 precedes f1, and status 2 is described
        // as "En camino".
        Assert.Equal(new[] { f2, f1 }, r["Folios"].Select(f => (string)f["Folio"]));
        Assert.Equal("En camino", (string)r["Folios"][0]["DesEstatus"]);
        Assert.Equal("mario@correo.mx", (string)r["Folios"][1]["MailCli"]);
        JToken p = r["Folios"][1]["Partidas"][0];
        Assert.Equal("PED CAFE", (string)p["Descripcion"]);
        Assert.Equal(3m, decimal.Parse((string)p["Cantidad"]));
    }

    [Fact]
    public void ConsultaPedidosRepartidorSoloRegistradosYEnCamino()
    {
        Cliente("PC9", "Eva Solis", "");
        // Four orders for the same repartidor with statuses 1 to 4; only the first two must come
        // back.
        string f1 = Pedido("PC9", "PR9", 1), f2 = Pedido("PC9", "PR9", 2);
        Pedido("PC9", "PR9", 3);
        Pedido("PC9", "PR9", 4);
        JObject r = J(ws.ConsultaPedidosRepartidor(Json(new { CodRepartidor = "PR9" })));
        Assert.Equal("0", (string)r["Codigo"]);
        // Unlike the client query, these folios come back in ascending order.
        Assert.Equal(new[] { f1, f2 }, r["Folios"].Select(f => (string)f["Folio"]));
        // The address joins the client's street and number, then colony, then postal code,
        // separated by commas.
        Assert.Equal("Av. Juarez 12, Centro, 06000", (string)r["Folios"][0]["Direccion"]);
        Assert.Equal("Eva Solis", (string)r["Folios"][0]["NomCliente"]);
    }

    [Fact]
    public void ActualizaReferenciaYRepartidor()
    {
        // Client PC10 and repartidor PR10 are not seeded; the update only touches the order
        // header.
        string f = Pedido("PC10", "", 1);
        // Field mapping checked below: numeroAutorizado goes to REF_PED, Tipo to TIP_REF and
        // CodRepartidor to COD_REP.
        JObject r = J(ws.ActualizaReferencia(Json(new { folio = f, numeroAutorizado = "AUT-77", CodRepartidor = "PR10", Tipo = 2 })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("AUT-77|2|PR10", BaseDatos.Valor("SELECT CONCAT_WS('|',REF_PED,TIP_REF,COD_REP) FROM tblGralPedidos WHERE FOL_PED=" + f));
    }

    [Fact]
    public void ConsultaReferenciaDelPedido()
    {
        string f = Pedido("PC11", "", 1);
        BaseDatos.Ejecuta("UPDATE tblGralPedidos SET REF_PED='REF-11' WHERE FOL_PED=" + f);
        // ConsultaReferencia takes the bare folio rather than a JSON object.
        JObject r = J(ws.ConsultaReferencia(f));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("REF-11", (string)r["referencia"]);
        // A folio with no order yields Codigo "1".
        Assert.Equal("1", (string)J(ws.ConsultaReferencia("999999"))["Codigo"]);
    }

    [Fact]
    public void ActualizaEstatusDelPedido()
    {
        string f = Pedido("PC12", "", 1);
        // IdEstatus is sent as a string and stored as COD_STS 3.
        JObject r = J(ws.ActualizaEstatus(Json(new { Folio = f, IdEstatus = "3" })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("3", BaseDatos.Valor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=" + f));
    }

    [Fact]
    public void CancelaPedidoRegistrado()
    {
        string f = Pedido("PC13", "", 1);
        // Cancelling a status 1 order succeeds and sets the status to 4.
        Assert.Equal("0", (string)J(ws.CancelaPedido(Json(new { Folio = f })))["Codigo"]);
        Assert.Equal("4", BaseDatos.Valor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=" + f));
    }

    [Fact]
    public void LoginRepartidorCorrecto()
    {
        Repartidor("PR14", "PU14", "clave14");
        // The password is compared against the linked user's PAS_USU, and the reply carries names
        // from both the user and repartidor tables.
        JObject r = J(ws.LoginRepartidor(Json(new { CodRepartidor = "PR14", Password = "clave14" })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("PU14", (string)r["Repartidor"]["CodigoUsuario"]);
        Assert.Equal("Usuario PU14", (string)r["Repartidor"]["NombreUsuario"]);
        Assert.Equal("Repartidor PR14", (string)r["Repartidor"]["NombreRepartidor"]);
    }

    [Fact]
    public void EstadosYCiudades()
    {
        // Rows are deleted first so the inserts do not collide. The inserts list no columns and
        // rely on column order: state code and name, then city code, name and state code.
        BaseDatos.Ejecuta("DELETE FROM tblEstados WHERE COD_EDO=915", "DELETE FROM tblCiudades WHERE COD_CIU=9151",
            "INSERT INTO tblEstados VALUES (915,'Jalisco')", "INSERT INTO tblCiudades VALUES (9151,'Guadalajara',915)");
        // Contains is used because both tables hold other rows as well.
        Assert.Contains(JArray.Parse(ws.Estados()), e => (int)e["COD_EDO"] == 915 && (string)e["NOM_EDO"] == "Jalisco");
        Assert.Contains(JArray.Parse(ws.Ciudades()), c => (string)c["NOM_CIU"] == "Guadalajara" && (int)c["COD_EDO"] == 915);
    }

    [Fact]
    public void ArticuloPaginaYTotalDeEncontrados()
    {
        // Five articles at price 1 and tax 0, whose descriptions run from E down to A.
        for (int i = 1; i <= 5; i++)
            Articulo("PEDPAG" + i, "PEDPAGINA " + (char)('F' - i), 1, 1, 0);   // descriptions E..A: order by description is 5,4,3,2,1
        // In this trace indexInicio and indexFinal are zero-based and inclusive: sorted by
        // description the codes are 5,4,3,2,1, and positions 1 to 2 are PEDPAG4 and PEDPAG3.
        JObject r = J(ws.Articulo(Json(new { articulo = "PEDPAG", indexInicio = 1, indexFinal = 2 })));
        Assert.Equal("0", (string)r["Codigo"]);
        // The total counts all five matches, not only the returned page.
        Assert.Equal(5, (int)r["TotalArticulosEncontrados"]);
        Assert.Equal(new[] { "PEDPAG4", "PEDPAG3" }, r["Articulos"].Select(a => (string)a["Codigo"]));
        // A search with no match returns Codigo "1".
        Assert.Equal("1", (string)J(ws.Articulo(Json(new { articulo = "PEDNOEXISTE", indexInicio = 0, indexFinal = 9 })))["Codigo"]);
    }

    [Fact]
    public void ArticuloConPrecioDeOferta()
    {
        Articulo("PEDOF1", "PED GALLETAS", 10, 10, 0);
        // The offer is cleared from all three tables first. It is then made active every weekday,
        // all day, over a wide date range, and linked to the article and its PZA unit.
        BaseDatos.Ejecuta("DELETE FROM tblOfertas WHERE CVE_OFR='PEDOF'", "DELETE FROM tblListaDeOfertas WHERE CVE_OFR='PEDOF'", "DELETE FROM tblOfertasUni WHERE CVE_OFR='PEDOF'",
            "INSERT INTO tblOfertas (CVE_OFR,FOR_OFR,FEC_INI,FEC_FIN,HORA_INI,HORA_FIN,ACT_LUN,ACT_MAR,ACT_MIE,ACT_JUE,ACT_VIE,ACT_SAB,ACT_DOM) " +
            "VALUES ('PEDOF','PL*0.9','2000-01-01','2099-12-31','00:00:00','23:59:59',1,1,1,1,1,1,1)",
            "INSERT INTO tblListaDeOfertas VALUES ('PEDOF','PEDOF1')", "INSERT INTO tblOfertasUni VALUES ('PEDOF','PZA',0)");
        // Tax 0 makes the prices with and without tax equal, so the offer gives 9 while
        // PrecioNormal keeps the list price of 10.
        JToken a = J(ws.Articulo(Json(new { articulo = "PEDOF1", indexInicio = 0, indexFinal = 0 })))["Articulos"][0];
        Assert.Equal(9m, decimal.Parse((string)a["Precio"]));          // PL*0.9 = 10 * 0.9
        Assert.Equal(10m, decimal.Parse((string)a["PrecioNormal"]));
    }

    [Fact]
    public void BuscaClientePorCorreo()
    {
        Cliente("PCM", "Sara Lopez", "sara@correo.mx");
        // The lookup is by mail only; the reply returns the matching client code.
        JObject r = J(ws.BuscaCliente(Json(new { MAIL_CLI = "sara@correo.mx" })));
        Assert.Equal("0", (string)r["Codigo"]);
        Assert.Equal("PCM", (string)r["DatosCliente"]["COD_CLI"]);
    }

    [Fact]
    public void PedidoConUnaPartidaQueNoSeGuardaNoSeGenera()
    {
        string antes = BaseDatos.Valor("SELECT COUNT(*) FROM tblGralPedidos");
        // Both lines use PEDA1; only the second line's unit is too long.
        JObject r = J(ws.GeneraPedido(Json(new { Total = 20m, Cliente = new { COD_CLI = "PC1", NOM_CLI = "Ana" }, Articulos = new[] {
            new { Codigo = "PEDA1", Unidad = "PZA", Cantidad = 1m, Precio = 10m, PrecioArt = 10m },
            new { Codigo = "PEDA1", Unidad = "PAQUETE DE 12", Cantidad = 1m, Precio = 10m, PrecioArt = 10m } } })));   // unidad más larga que la columna
        Assert.Equal("1", (string)r["Codigo"]);
        // The header count is unchanged and no line is left without its header, so the test
        // expects the failing second line to leave neither the first line nor the header behind.
        Assert.Equal(antes, BaseDatos.Valor("SELECT COUNT(*) FROM tblGralPedidos"));
        Assert.Equal("0", BaseDatos.Valor("SELECT COUNT(*) FROM tblRenPedidos R LEFT JOIN tblGralPedidos P ON P.FOL_PED=R.FOL_PED WHERE P.FOL_PED IS NULL"));
    }

    // El servicio con la base configurada como DSN de ODBC (connStringMySQL = DSN=ps), en un dominio con esa configuración
    [Fact]
    public void ValidarYBuscaClientePorDsn()
    {
        Cliente("PCD", "Dora Diaz", "dora@correo.mx");
        BaseDatos.Ejecuta("UPDATE tblEmpresa SET RFC_EMP='DSN010101AAA' WHERE COD_EMPRESA=1");
        // Copies this process's configuration file to a temp file, replacing the configured
        // connection string text with the DSN.
        string config = Path.Combine(Path.GetTempPath(), "PedidosDsn.config");
        File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace(BaseDatos.Cadena, "DSN=ps"));
        // The new domain loads the same assemblies from the base directory but reads the temp
        // configuration, so the service there connects through the DSN while this domain keeps its
        // own settings.
        AppDomain dominio = AppDomain.CreateDomain("Dsn", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
        try
        {
            // DoCallBack runs ConsultasPorDsn inside the new domain; results come back only
            // through the SetData and GetData slots, as strings.
            dominio.DoCallBack(ConsultasPorDsn);
            // Checks that the new domain really used the DSN before trusting the two replies.
            Assert.Equal("DSN=ps", (string)dominio.GetData("cadena"));
            Assert.Equal("DSN010101AAA", (string)J((string)dominio.GetData("Validar"))["DatosEmpresa"]["RFC"]);
            Assert.Equal("Dora Diaz", (string)J((string)dominio.GetData("BuscaCliente"))["DatosCliente"]["NOM_CLI"]);
        }
        finally
        {
            // Unloading in finally releases the domain even when an assertion fails.
            AppDomain.Unload(dominio);
        }
    }

    /// <summary>
    /// Static, so the cross-domain callback carries no test instance. It stores the Validar reply,
    /// the database class's connection string and a lookup by mail in the domain's data slots,
    /// under the names the test reads.
    /// </summary>
    static void ConsultasPorDsn()
    {
        WS_PedidosPS servicio = new WS_PedidosPS();
        AppDomain.CurrentDomain.SetData("Validar", servicio.Validar());
        AppDomain.CurrentDomain.SetData("cadena", clsBaseDatos.cxnBD);
        AppDomain.CurrentDomain.SetData("BuscaCliente", servicio.BuscaCliente(Json(new { MAIL_CLI = "dora@correo.mx" })));
    }

    [Fact]
    public void PedidoSinArticulosNoSeGenera()
    {
        string antes = BaseDatos.Valor("SELECT COUNT(*) FROM tblGralPedidos");
        // An empty Articulos array is refused with Codigo "1", and no header is written.
        JObject r = J(ws.GeneraPedido(Json(new { Total = 10m, Cliente = new { COD_CLI = "PC1", NOM_CLI = "Ana" }, Articulos = new object[0] })));
        Assert.Equal("1", (string)r["Codigo"]);
        Assert.Equal(antes, BaseDatos.Valor("SELECT COUNT(*) FROM tblGralPedidos"));
    }

    [Fact]
    public void LoginRepartidorConClaveEquivocada()
    {
        Repartidor("PR15", "PU15", "clave15");
        // A wrong password gives Codigo "1" and a JSON null Repartidor rather than a missing
        // field.
        JObject r = J(ws.LoginRepartidor(Json(new { CodRepartidor = "PR15", Password = "otra" })));
        Assert.Equal("1", (string)r["Codigo"]);
        Assert.Equal(JTokenType.Null, r["Repartidor"].Type);
    }

    [Fact]
    public void CancelarPedidoEntregadoNoSePuede()
    {
        // A status 3 order cannot be cancelled, and its status stays 3.
        string f = Pedido("PC16", "", 3);
        Assert.Equal("1", (string)J(ws.CancelaPedido(Json(new { Folio = f })))["Codigo"]);
        Assert.Equal("3", BaseDatos.Valor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=" + f));
    }

    [Fact]
    public void EstatusDesconocidoNoSeAplica()
    {
        string f = Pedido("PC17", "", 1);
        // Status 9 is refused, and the order keeps status 1.
        Assert.Equal("1", (string)J(ws.ActualizaEstatus(Json(new { Folio = f, IdEstatus = "9" })))["Codigo"]);
        Assert.Equal("1", BaseDatos.Valor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=" + f));
    }
}
