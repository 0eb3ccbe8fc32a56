/*
 * Serves a home-delivery ordering app over WCF. Each public operation reads its request from a
 * JSON string through the cls* request classes, reads or writes the database through its own new
 * clsBaseDatos, and returns a JSON-serialized response. That response has Codigo "0" on success or
 * "1" on failure, with the text in Mensaje. Ciudades and Estados instead return the raw table, and
 * BuscaTransaccion passes on whatever the PS Servicios service answers. The SQL uses MySQL syntax
 * (LIMIT offset,count, IFNULL, LAST_INSERT_ID), and the values that follow a statement fill @p0,
 * @p1, ... in that order. GuardaCliente, GuardaClientes and GeneraPedido all save clients through
 * one shared routine, which serializes new-client inserts with a static lock; both order queries
 * load order lines through another shared helper.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PS_ControlPrecios;
using PSServicio;

/// <summary>
/// Servicio de pedidos a domicilio de la aplicación: artículos con precio, clientes, pedidos y repartidores
/// </summary>
public class WS_PedidosPS : IWS_PedidosPS
{
    /// <summary>
    /// Searches the catalog for articles whose code or description contains the text, and returns
    /// the total match count plus one page of those articles, each priced for the public customer.
    /// </summary>
    public string Articulo(string json)
    {
        clsArticuloSolicitad solicitud = new clsArticuloSolicitad(json);
        clsRespuesta respuesta = new clsRespuesta();
        // The list is created before any check, so even an error response serializes Articulos as
        // an empty list rather than null.
        respuesta.Articulos = new List<clsArticulo>();

        // A null or empty search text is refused before the database is touched.
        if (string.IsNullOrEmpty(solicitud.articulo))
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "Indique el artículo a buscar";
            return JsonConvert.SerializeObject(respuesta);
        }

        clsBaseDatos d = new clsBaseDatos();
        // The text is wrapped in % on both sides so LIKE matches it anywhere; for example, "ab"
        // also finds "xaby".
        string sBusqueda = "%" + solicitud.articulo + "%";
        // The count and the page share this filter and the same @p0 value, so
        // TotalArticulosEncontrados counts the same rows the page is cut from.
        string sFiltro = " FROM tblCatArticulos WHERE COD1_ART LIKE @p0 OR DES1_ART LIKE @p0";
        string sTotal = d.stringValor("SELECT COUNT(*)" + sFiltro + ";", sBusqueda);
        // An empty result from stringValor is taken as zero; any other text must parse as an
        // integer, or Convert.ToInt32 throws.
        respuesta.TotalArticulosEncontrados = sTotal == "" ? 0 : Convert.ToInt32(sTotal);
        if (respuesta.TotalArticulosEncontrados == 0)
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "No se encontraron artículos con: " + solicitud.articulo;
            return JsonConvert.SerializeObject(respuesta);
        }

        // Solo la pagina pedida: renglones indexInicio a indexFinal (base 0, inclusive)
        int iRenglones = Math.Max(0, solicitud.indexFinal - solicitud.indexInicio + 1);
        // Rows are ordered by description, then code. For example, indexInicio 20 and indexFinal
        // 29 give 10 rows and LIMIT 20,10. An indexFinal below indexInicio gives 0 rows: an empty
        // page that still reports Codigo "0" and the full total.
        DataTable dtArticulos = d.datatableBD("SELECT COD1_ART,DES1_ART,EXI_ACT,ENTERO,IMAGEN" + sFiltro + " ORDER BY DES1_ART,COD1_ART LIMIT " + solicitud.indexInicio + "," + iRenglones + ";", sBusqueda);
        foreach (DataRow r in dtArticulos.Rows)
        {
            clsArticulo articulo = new clsArticulo();
            articulo.Codigo = r["COD1_ART"].ToString();
            articulo.Descripcion = r["DES1_ART"].ToString();
            articulo.Existencia = r["EXI_ACT"].ToString();
            articulo.Entero = r["ENTERO"].ToString();
            articulo.Imagen = r["IMAGEN"].ToString();

            // Precio al publico, lista 1, una unidad, con ofertas
            DevuelvePrecios mPrecios = new DevuelvePrecios();
            string sCliente = "PUBLIC";
            // A new DevuelvePrecios and a fresh sCliente are built for each article, since the
            // customer code goes in by ref. A result of 0 is taken as success.
            if (mPrecios.DevuelvePrecio(clsBaseDatos.cxnBD, ref sCliente, articulo.Codigo, 1, "", 1, 0, false, true) == 0)
            {
                articulo.Precio = Convert.ToString(mPrecios.PrecioConImpuestos);
                articulo.PrecioNormal = Convert.ToString(mPrecios.PrecioAntesDeOferta);
                articulo.PrecioArt = Convert.ToString(mPrecios.PrecioSinImpuestos);
                articulo.Unidad = mPrecios.UnidadActual;
            }
            else
            {
                // When pricing fails, the article is still listed, with zero prices and an empty
                // unit.
                articulo.Precio = "0";
                articulo.PrecioNormal = "0";
                articulo.PrecioArt = "0";
                articulo.Unidad = "";
            }
            respuesta.Articulos.Add(articulo);
        }
        // This is reached whenever the count was nonzero, even if the requested page came back
        // empty.
        respuesta.Codigo = "0";
        respuesta.Mensaje = "";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Lets the app check the database connection and fetch the company data and display settings
    /// from the configuration.
    /// </summary>
    public string Validar()
    {
        clsRespuestaValida respuesta = new clsRespuestaValida();
        clsBaseDatos d = new clsBaseDatos();

        // A TestConexion answer of "N" is taken as no connection, and the method stops before
        // running any query.
        if (d.TestConexion() == "N")
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "No hay conexión con la base de datos";
            return JsonConvert.SerializeObject(respuesta);
        }

        DataTable dtEmpresa = d.datatableBD("SELECT NOM_EMP,DOM_EMP,COL_EMP,NUM_EXT,NUM_INT,COP_EMP,RFC_EMP FROM tblEmpresa WHERE COD_EMPRESA=1;");
        // With no company row 1, DatosEmpresa stays null, but the answer is still Codigo "0".
        if (dtEmpresa.Rows.Count > 0)
        {
            DataRow r = dtEmpresa.Rows[0];
            respuesta.DatosEmpresa = new clsEmpresa();
            respuesta.DatosEmpresa.Nombre = r["NOM_EMP"].ToString();
            respuesta.DatosEmpresa.Domicilio = r["DOM_EMP"].ToString();
            respuesta.DatosEmpresa.Colonia = r["COL_EMP"].ToString();
            respuesta.DatosEmpresa.Numero = r["NUM_EXT"].ToString();
            respuesta.DatosEmpresa.NumeroInt = r["NUM_INT"].ToString();
            respuesta.DatosEmpresa.CP = r["COP_EMP"].ToString();
            respuesta.DatosEmpresa.RFC = r["RFC_EMP"].ToString();
        }
        // A missing Existencia or MostrarPrecio setting yields 0, because Convert.ToInt32 maps a
        // null string to 0; a non-numeric value throws FormatException. The other three settings
        // are passed on as text and are null when missing.
        respuesta.Existencia = Convert.ToInt32(ConfigurationSettings.AppSettings["Existencia"]);
        respuesta.MostrarPrecio = Convert.ToInt32(ConfigurationSettings.AppSettings["MostrarPrecio"]);
        respuesta.Terminal = ConfigurationSettings.AppSettings["Terminal"];
        respuesta.CargoXEntrega = ConfigurationSettings.AppSettings["CargoXEntrega"];
        respuesta.Imagen = ConfigurationSettings.AppSettings["Imagen"];
        respuesta.Codigo = "0";
        respuesta.Mensaje = "";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Looks a client up by the first identifier the request fills in, following the priority order
    /// below.
    /// </summary>
    public string BuscaCliente(string json)
    {
        clsCliente cliente = new clsCliente(json);
        clsRespuestaCliente respuesta = new clsRespuestaCliente();
        clsBaseDatos d = new clsBaseDatos();

        // Por codigo, si no por correo, si no por telefono
        string[,] campos = { { "COD_CLI", cliente.COD_CLI }, { "MAIL_CLI", cliente.MAIL_CLI }, { "TEL1_CLI", cliente.TEL1_CLI } };
        // The loop ends at the first hit. For example, with COD_CLI empty and MAIL_CLI set, the
        // code is skipped and the mail is searched; the phone is tried only if the mail finds
        // nothing. A code that is given but unknown also falls through to the mail.
        for (int i = 0; i < campos.GetLength(0) && respuesta.DatosCliente == null; i++)
        {
            // Empty fields are skipped rather than searched as an empty value.
            if (!string.IsNullOrEmpty(campos[i, 1]))
                respuesta.DatosCliente = ClienteDeBD(d, campos[i, 0] + "=@p0", campos[i, 1]);
        }

        // All three fields empty and no field matching both give "Cliente no encontrado".
        if (respuesta.DatosCliente == null)
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "Cliente no encontrado";
        }
        else
        {
            respuesta.Codigo = "0";
            respuesta.Mensaje = "";
        }
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Inserts or updates one client and, on success, returns the row as stored.
    /// </summary>
    public string GuardaCliente(string json)
    {
        clsCliente cliente = new clsCliente(json);
        clsRespuestaCliente respuesta = new clsRespuestaCliente();
        clsBaseDatos d = new clsBaseDatos();
        string sMensaje = "";

        if (GuardaClienteEnBD(d, cliente, ref sMensaje))
        {
            respuesta.Codigo = "0";
            // The row is read back by COD_CLI after the save. For a new client without a code,
            // GuardaClienteEnBD has already written the assigned code into cliente, so this finds
            // the new row.
            respuesta.DatosCliente = ClienteDeBD(d, "COD_CLI=@p0", cliente.COD_CLI);
        }
        else
            respuesta.Codigo = "1";
        // The message from GuardaClienteEnBD is sent whether the save succeeded or not, for
        // example "Falta el nombre del cliente".
        respuesta.Mensaje = sMensaje;
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Saves each element of a JSON array as a client and reports how many succeeded; one failure
    /// does not stop the rest.
    /// </summary>
    public string GuardaClientes(string json)
    {
        clsRespuestaClientes respuesta = new clsRespuestaClientes();
        clsBaseDatos d = new clsBaseDatos();
        string sMensaje = "";
        int iGuardados = 0, iClientes = 0;

        // JArray.Parse throws if the body is not a JSON array, so a single object is not accepted.
        foreach (JToken t in JArray.Parse(json))
        {
            iClientes++;
            // sMensaje is overwritten by every client and never returned; only the counts reach
            // the answer.
            if (GuardaClienteEnBD(d, new clsCliente(t.ToString()), ref sMensaje))
                iGuardados++;
        }

        // For example, 3 clients with 2 saved give Codigo "0" and "Se guardaron 2 de 3 clientes",
        // while an empty array gives Codigo "1" and "No se recibieron clientes".
        respuesta.Codigo = iGuardados > 0 ? "0" : "1";
        respuesta.Mensaje = iClientes == 0 ? "No se recibieron clientes" : "Se guardaron " + iGuardados + " de " + iClientes + " clientes";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Stores an order header and its lines, saving the client first when needed, and returns the
    /// new folio.
    /// </summary>
    public string GeneraPedido(string json)
    {
        clsSolicitaPedidos pedido = new clsSolicitaPedidos(json);
        clsRespuestaPedido respuesta = new clsRespuestaPedido();
        clsBaseDatos d = new clsBaseDatos();
        string sMensaje = "";

        // Codigo is preset to failure so every early return below reports "1"; only the end of the
        // method sets "0".
        respuesta.Codigo = "1";
        if (pedido.Articulos == null || pedido.Articulos.Count == 0)
        {
            respuesta.Mensaje = "El pedido no tiene artículos";
            return JsonConvert.SerializeObject(respuesta);
        }
        if (pedido.Cliente == null)
        {
            respuesta.Mensaje = "El pedido no tiene cliente";
            return JsonConvert.SerializeObject(respuesta);
        }

        // El cliente nuevo o desconocido se guarda primero
        if (string.IsNullOrEmpty(pedido.Cliente.COD_CLI) || ClienteDeBD(d, "COD_CLI=@p0", pedido.Cliente.COD_CLI) == null)
        {
            // Saving also fills pedido.Cliente.COD_CLI when it was empty, and the header insert
            // below relies on that. A client whose code is found is not updated here.
            if (!GuardaClienteEnBD(d, pedido.Cliente, ref sMensaje))
            {
                respuesta.Mensaje = sMensaje;
                return JsonConvert.SerializeObject(respuesta);
            }
        }

        // The header gets today's date as yyyyMMdd and the time as HH:mm:ss, status 1, no delivery
        // person and TIP_REF 0. The same command then returns LAST_INSERT_ID(), which MySQL keeps
        // per connection, so it is this insert's folio.
        string sFolio = d.stringValor("INSERT INTO tblGralPedidos (FEC_PED,HORA_PED,COD_CLI,COD_REP,COD_STS,TOT_PED,CAM_PED,NOT_PED,FOR_PAG,TIP_PED,REF_PED,TIP_REF) VALUES ('" +
                                      DateTime.Now.ToString("yyyyMMdd") + "','" + DateTime.Now.ToString("HH:mm:ss") + "',@p0,'',1," +
                                      pedido.Total + "," + pedido.CAM_PED + ",@p1,@p2,@p3,'',0); SELECT LAST_INSERT_ID();",
                                      pedido.Cliente.COD_CLI, pedido.Notas, pedido.FormaPago, pedido.TipoPedido);
        // An empty or "0" result is taken as a failed insert.
        if (sFolio == "" || sFolio == "0")
        {
            respuesta.Mensaje = "No se pudo guardar el pedido";
            return JsonConvert.SerializeObject(respuesta);
        }

        // Lines are numbered from 1 in list order, and PartidasDelPedido reads them back sorted by
        // this NUM_REN.
        for (int i = 0; i < pedido.Articulos.Count; i++)
        {
            clsArticulos a = pedido.Articulos[i];
            if (!d.ejecuta("INSERT INTO tblRenPedidos (FOL_PED,NUM_REN,COD1_ART,COD_UND,CAN_REN,PRE_UND,PRE_ART) VALUES (" + sFolio + "," + (i + 1) + ",@p0,@p1," +
                           a.Cantidad + "," + a.Precio + "," + a.PrecioArt + ");", a.Codigo, a.Unidad))
            {
                // Sin todas sus partidas el pedido no queda guardado
                d.ejecuta("DELETE FROM tblRenPedidos WHERE FOL_PED=" + sFolio + ";");
                // The header is deleted after its lines, so the folio leaves no lines behind; the
                // client saved above is kept.
                d.ejecuta("DELETE FROM tblGralPedidos WHERE FOL_PED=" + sFolio + ";");
                respuesta.Mensaje = "No se pudo guardar el artículo " + a.Codigo;
                return JsonConvert.SerializeObject(respuesta);
            }
        }

        respuesta.Codigo = "0";
        respuesta.Mensaje = "Pedido generado";
        respuesta.Folio = sFolio;
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Forwards a terminal and transaction number to the PS Servicios service and returns its
    /// answer unchanged.
    /// </summary>
    public string BuscaTransaccion(string json)
    {
        clsBuscaTransasccion transaccion = new clsBuscaTransasccion(json);

        // El servidor PS Servicios, por el endpoint cliente de IPSServicios de la configuracion
        ChannelFactory<IPSServicios> fabrica = null;
        try
        {
            // The name "*" makes WCF use the first client endpoint for IPSServicios in the
            // configuration, so the address and binding both come from config.
            fabrica = new ChannelFactory<IPSServicios>("*");
            IPSServicios servicio = fabrica.CreateChannel();
            string sRespuesta = servicio.BuscaPeticion(transaccion.NUM_TERMINAL, transaccion.NUM_TRANSAC);
            // The factory is closed only after the answer has arrived; a failure anywhere before
            // that jumps to the catch.
            fabrica.Close();
            return sRespuesta;
        }
        catch (Exception ex)
        {
            // Abort is used rather than Close because a factory left faulted by the error can
            // throw on Close, while Abort tears it down at once.
            if (fabrica != null) fabrica.Abort();
            clsRespuestaNormal respuesta = new clsRespuestaNormal();
            respuesta.Codigo = "1";
            respuesta.Mensaje = "No hay comunicación con PS Servicios: " + ex.Message;
            return JsonConvert.SerializeObject(respuesta);
        }
    }

    /// <summary>
    /// Lists every order of one client, newest folio first, each with its lines.
    /// </summary>
    public string ConsultaPedidos(string json)
    {
        clsBuscaPedidos busqueda = new clsBuscaPedidos(json);
        clsRespuestaBusquedaPedido respuesta = new clsRespuestaBusquedaPedido();
        clsBaseDatos d = new clsBaseDatos();
        respuesta.Folios = new List<clsFoliosPedidos>();

        // Without CodCliente no query runs, and the answer is Codigo "1" with "El cliente no tiene
        // pedidos".
        if (!string.IsNullOrEmpty(busqueda.CodCliente))
        {
            // The LEFT JOINs keep orders whose status or client row is missing; those columns come
            // back as DBNull, which ToString turns into empty strings.
            DataTable dtPedidos = d.datatableBD("SELECT P.FOL_PED,P.REF_PED,P.COD_STS,E.DES_STS,P.TOT_PED,C.MAIL_CLI,C.NOM_CLI,P.COD_CLI FROM tblGralPedidos P " +
                                                "LEFT JOIN tblEstatusPedidos E ON E.COD_STS=P.COD_STS LEFT JOIN tblCatClientes C ON C.COD_CLI=P.COD_CLI " +
                                                "WHERE P.COD_CLI=@p0 ORDER BY P.FOL_PED DESC;", busqueda.CodCliente);
            foreach (DataRow r in dtPedidos.Rows)
            {
                clsFoliosPedidos folio = new clsFoliosPedidos();
                folio.Folio = r["FOL_PED"].ToString();
                folio.FolioAdicional = r["REF_PED"].ToString();
                folio.IdEstatus = r["COD_STS"].ToString();
                folio.DesEstatus = r["DES_STS"].ToString();
                folio.Total = r["TOT_PED"].ToString();
                folio.MailCli = r["MAIL_CLI"].ToString();
                folio.NombreCli = r["NOM_CLI"].ToString();
                folio.CodigoCli = r["COD_CLI"].ToString();
                // One more query runs per order to load its lines.
                folio.Partidas = PartidasDelPedido(d, folio.Folio);
                respuesta.Folios.Add(folio);
            }
        }

        // Codigo depends only on whether any order was found.
        respuesta.Codigo = respuesta.Folios.Count > 0 ? "0" : "1";
        respuesta.Mensaje = respuesta.Folios.Count > 0 ? "" : "El cliente no tiene pedidos";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Lists the orders one delivery person still has to deliver, oldest folio first, each with a
    /// one-line client address.
    /// </summary>
    public string ConsultaPedidosRepartidor(string json)
    {
        clsBuscaPedidos busqueda = new clsBuscaPedidos(json);
        clsRespuestaBusquedaRepartidor respuesta = new clsRespuestaBusquedaRepartidor();
        clsBaseDatos d = new clsBaseDatos();
        respuesta.Folios = new List<clsFoliosPedidosRepartidor>();

        if (!string.IsNullOrEmpty(busqueda.CodRepartidor))
        {
            // Pedidos registrados o en camino asignados al repartidor
            DataTable dtPedidos = d.datatableBD("SELECT P.FOL_PED,P.COD_CLI,C.NOM_CLI,C.CALL_NUM,C.NUM_EXT,C.NUM_INT,C.COL_CLI,C.COP_CLI,P.COD_STS,E.DES_STS,P.TOT_PED FROM tblGralPedidos P " +
                                                "LEFT JOIN tblEstatusPedidos E ON E.COD_STS=P.COD_STS LEFT JOIN tblCatClientes C ON C.COD_CLI=P.COD_CLI " +
                                                "WHERE P.COD_REP=@p0 AND P.COD_STS IN (1,2) ORDER BY P.FOL_PED;", busqueda.CodRepartidor);
            foreach (DataRow r in dtPedidos.Rows)
            {
                clsFoliosPedidosRepartidor folio = new clsFoliosPedidosRepartidor();
                folio.Folio = r["FOL_PED"].ToString();
                folio.CodCliente = r["COD_CLI"].ToString();
                folio.NomCliente = r["NOM_CLI"].ToString();
                // Street, outer number and inner number are joined and trimmed, then colony and
                // postal code are appended. For example, "A", "12" and "" give "A 12 ", trimmed to
                // "A 12", and with colony "B" and code "100" the result is "A 12, B, 100".
                folio.Direccion = (r["CALL_NUM"] + " " + r["NUM_EXT"] + " " + r["NUM_INT"]).Trim() + ", " + r["COL_CLI"] + ", " + r["COP_CLI"];
                folio.IdEstatus = r["COD_STS"].ToString();
                folio.DesEstatus = r["DES_STS"].ToString();
                folio.Total = r["TOT_PED"].ToString();
                // Lines are read the same way as in ConsultaPedidos.
                folio.Partidas = PartidasDelPedido(d, folio.Folio);
                respuesta.Folios.Add(folio);
            }
        }

        respuesta.Codigo = respuesta.Folios.Count > 0 ? "0" : "1";
        respuesta.Mensaje = respuesta.Folios.Count > 0 ? "" : "El repartidor no tiene pedidos pendientes";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Stores the payment reference of an order and, if one is given, assigns its delivery person.
    /// </summary>
    public string ActualizaReferencia(string json)
    {
        clsActualizaReferencia referencia = new clsActualizaReferencia(json);
        clsRespuestaNormal respuesta = new clsRespuestaNormal();
        clsBaseDatos d = new clsBaseDatos();

        // An empty COD_STS result is taken to mean there is no such folio.
        if (d.stringValor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=@p0;", referencia.folio) == "")
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "No existe el pedido " + referencia.folio;
            return JsonConvert.SerializeObject(respuesta);
        }

        // COD_REP is changed only when CodRepartidor has a value. Otherwise @p1 is still passed
        // but does not appear in the statement, and the folio stays at @p2 either way.
        string sRepartidor = string.IsNullOrEmpty(referencia.CodRepartidor) ? "" : ",COD_REP=@p1";
        d.ejecuta("UPDATE tblGralPedidos SET REF_PED=@p0,TIP_REF=" + referencia.Tipo + sRepartidor + " WHERE FOL_PED=@p2;",
                  referencia.numeroAutorizado, referencia.CodRepartidor, referencia.folio);
        respuesta.Codigo = "0";
        respuesta.Mensaje = "Referencia actualizada";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Sets any existing status on an existing order; unlike CancelaPedido, it does not look at the
    /// order's current status.
    /// </summary>
    public string ActualizaEstatus(string json)
    {
        clsFoliosPedidos folio = new clsFoliosPedidos(json);
        clsRespuestaNormal respuesta = new clsRespuestaNormal();
        clsBaseDatos d = new clsBaseDatos();

        respuesta.Codigo = "1";
        // The status is checked before the order, so a request with both wrong reports the status.
        if (d.stringValor("SELECT DES_STS FROM tblEstatusPedidos WHERE COD_STS=@p0;", folio.IdEstatus) == "")
            respuesta.Mensaje = "No existe el estatus " + folio.IdEstatus;
        else if (d.stringValor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=@p0;", folio.Folio) == "")
            respuesta.Mensaje = "No existe el pedido " + folio.Folio;
        else
        {
            d.ejecuta("UPDATE tblGralPedidos SET COD_STS=@p0 WHERE FOL_PED=@p1;", folio.IdEstatus, folio.Folio);
            respuesta.Codigo = "0";
            respuesta.Mensaje = "Estatus actualizado";
        }
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Marks an order as cancelled (status 4) unless it is already delivered (3) or already
    /// cancelled.
    /// </summary>
    public string CancelaPedido(string json)
    {
        clsFoliosPedidos folio = new clsFoliosPedidos(json);
        clsRespuestaNormal respuesta = new clsRespuestaNormal();
        clsBaseDatos d = new clsBaseDatos();

        respuesta.Codigo = "1";
        string sEstatus = d.stringValor("SELECT COD_STS FROM tblGralPedidos WHERE FOL_PED=@p0;", folio.Folio);
        // For example, an order in status 1 or 2 is set to 4, while one in 3 or 4 is refused with
        // Codigo "1".
        if (sEstatus == "")
            respuesta.Mensaje = "No existe el pedido " + folio.Folio;
        else if (sEstatus == "3")
            respuesta.Mensaje = "El pedido ya fue entregado";
        else if (sEstatus == "4")
            respuesta.Mensaje = "El pedido ya está cancelado";
        else
        {
            d.ejecuta("UPDATE tblGralPedidos SET COD_STS=4 WHERE FOL_PED=@p0;", folio.Folio);
            respuesta.Codigo = "0";
            respuesta.Mensaje = "Pedido cancelado";
        }
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Checks a delivery person's code and password and returns their user and name.
    /// </summary>
    public string LoginRepartidor(string json)
    {
        clsBuscaPedidos busqueda = new clsBuscaPedidos(json);
        clsRespuestaBusquedaRepartidor respuesta = new clsRespuestaBusquedaRepartidor();
        clsBaseDatos d = new clsBaseDatos();

        // Because of the INNER JOIN, a delivery person with no matching tblUsuarios row is treated
        // as unknown.
        DataTable dtRepartidor = d.datatableBD("SELECT R.COD_REP,R.NOM_REP,U.COD_USU,U.NOM_USU,U.PAS_USU FROM tblRepartidores R INNER JOIN tblUsuarios U ON U.COD_USU=R.COD_USU " +
                                               "WHERE R.COD_REP=@p0;", busqueda.CodRepartidor);
        // The stored password is compared as plain text with ordinary, case-sensitive string
        // comparison. An unknown code and a wrong password give the same message.
        if (dtRepartidor.Rows.Count == 0 || dtRepartidor.Rows[0]["PAS_USU"].ToString() != busqueda.Password)
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "Repartidor o contraseña incorrectos";
            return JsonConvert.SerializeObject(respuesta);
        }

        DataRow r = dtRepartidor.Rows[0];
        respuesta.Repartidor = new clsRepartidor();
        respuesta.Repartidor.CodigoUsuario = r["COD_USU"].ToString();
        respuesta.Repartidor.NombreUsuario = r["NOM_USU"].ToString();
        respuesta.Repartidor.CodigoRepartidor = r["COD_REP"].ToString();
        respuesta.Repartidor.NombreRepartidor = r["NOM_REP"].ToString();
        respuesta.Codigo = "0";
        respuesta.Mensaje = "";
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Takes the folio itself rather than JSON, and returns the order's REF_PED.
    /// </summary>
    public string ConsultaReferencia(string FOL_PED)
    {
        clsRespuestaReferencia respuesta = new clsRespuestaReferencia();
        clsBaseDatos d = new clsBaseDatos();

        DataTable dtPedido = d.datatableBD("SELECT REF_PED FROM tblGralPedidos WHERE FOL_PED=@p0;", FOL_PED);
        // No row means no such folio. A row whose REF_PED is null returns an empty referencia with
        // Codigo "0".
        if (dtPedido.Rows.Count == 0)
        {
            respuesta.Codigo = "1";
            respuesta.Mensaje = "No existe el pedido " + FOL_PED;
        }
        else
        {
            respuesta.Codigo = "0";
            respuesta.Mensaje = "";
            respuesta.referencia = dtPedido.Rows[0]["REF_PED"].ToString();
        }
        return JsonConvert.SerializeObject(respuesta);
    }

    /// <summary>
    /// Returns the cities table, ordered by state and then name, serialized directly by Json.NET as
    /// an array of row objects without Codigo or Mensaje.
    /// </summary>
    public string Ciudades()
    {
        clsBaseDatos d = new clsBaseDatos();
        return JsonConvert.SerializeObject(d.datatableBD("SELECT COD_CIU,NOM_CIU,COD_EDO FROM tblCiudades ORDER BY COD_EDO,NOM_CIU;"));
    }

    /// <summary>
    /// Works the same way as Ciudades, for the states table.
    /// </summary>
    public string Estados()
    {
        clsBaseDatos d = new clsBaseDatos();
        return JsonConvert.SerializeObject(d.datatableBD("SELECT COD_EDO,NOM_EDO FROM tblEstados ORDER BY COD_EDO;"));
    }

    // Metodos privados
    private static readonly object oAltaDeClientes = new object();

    private static clsCliente ClienteDeBD(clsBaseDatos d, string sCondicion, string sValor)
    {
        DataTable dtCliente = d.datatableBD("SELECT COD_CLI,NOM_CLI,CALL_NUM,COL_CLI,TEL1_CLI,RFC_CLI,NUM_EXT,NUM_INT,COP_CLI,MAIL_CLI FROM tblCatClientes WHERE " + sCondicion + ";", sValor);
        if (dtCliente.Rows.Count == 0) return null;

        DataRow r = dtCliente.Rows[0];
        clsCliente cliente = new clsCliente();
        cliente.COD_CLI = r["COD_CLI"].ToString();
        cliente.NOM_CLI = r["NOM_CLI"].ToString();
        cliente.CALL_NUM = r["CALL_NUM"].ToString();
        cliente.COL_CLI = r["COL_CLI"].ToString();
        cliente.TEL1_CLI = r["TEL1_CLI"].ToString();
        cliente.RFC_CLI = r["RFC_CLI"].ToString();
        cliente.NUM_EXT = r["NUM_EXT"].ToString();
        cliente.NUM_INT = r["NUM_INT"].ToString();
        cliente.COP_CLI = r["COP_CLI"].ToString();
        cliente.MAIL_CLI = r["MAIL_CLI"].ToString();
        return cliente;
    }

    /// <summary>
    /// Validates the name, then updates or inserts, always sets sMensaje, and returns whether the
    /// statement succeeded. For a new client without a code, it writes the assigned code into c,
    /// which callers read afterwards.
    /// </summary>
    private static bool GuardaClienteEnBD(clsBaseDatos d, clsCliente c, ref string sMensaje)
    {
        // Actualiza el cliente si su codigo existe; si no, lo da de alta (con el codigo dado o el siguiente numero)
        if (string.IsNullOrEmpty(c.NOM_CLI))
        {
            sMensaje = "Falta el nombre del cliente";
            return false;
        }

        bool bGuardado;
        // A code that is given but not found takes the insert path and keeps that code.
        if (!string.IsNullOrEmpty(c.COD_CLI) && ClienteDeBD(d, "COD_CLI=@p0", c.COD_CLI) != null)
        {
            // Parameters go in column order, with the code last as @p9.
            bGuardado = d.ejecuta("UPDATE tblCatClientes SET NOM_CLI=@p0,CALL_NUM=@p1,COL_CLI=@p2,TEL1_CLI=@p3,RFC_CLI=@p4,NUM_EXT=@p5,NUM_INT=@p6,COP_CLI=@p7,MAIL_CLI=@p8 WHERE COD_CLI=@p9;",
                                  c.NOM_CLI, c.CALL_NUM, c.COL_CLI, c.TEL1_CLI, c.RFC_CLI, c.NUM_EXT, c.NUM_INT, c.COP_CLI, c.MAIL_CLI, c.COD_CLI);
        }
        else
        {
            // Una alta a la vez: el siguiente codigo se lee y se inserta sin que otra solicitud tome el mismo
            lock (oAltaDeClientes)
            {
                // The next code is one past the largest code read as a number. For example, codes
                // "7", "12" and "A" cast to 7, 12 and 0, giving 13; an empty table gives 1 through
                // IFNULL. The lock is static, so it covers every instance in this process but not
                // other processes using the same database.
                if (string.IsNullOrEmpty(c.COD_CLI))
                    c.COD_CLI = d.stringValor("SELECT IFNULL(MAX(CAST(COD_CLI AS UNSIGNED)),0)+1 FROM tblCatClientes;");
                bGuardado = d.ejecuta("INSERT INTO tblCatClientes (COD_CLI,NOM_CLI,CALL_NUM,COL_CLI,TEL1_CLI,RFC_CLI,NUM_EXT,NUM_INT,COP_CLI,MAIL_CLI) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9);",
                                      c.COD_CLI, c.NOM_CLI, c.CALL_NUM, c.COL_CLI, c.TEL1_CLI, c.RFC_CLI, c.NUM_EXT, c.NUM_INT, c.COP_CLI, c.MAIL_CLI);
            }
        }
        // The failure message carries the code, which for a new client is the one just assigned.
        sMensaje = bGuardado ? "Cliente guardado" : "No se pudo guardar el cliente " + c.COD_CLI;
        return bGuardado;
    }

    /// <summary>
    /// Loads an order's lines in NUM_REN order. The LEFT JOIN keeps lines whose article is no
    /// longer in the catalog, giving them an empty description and image.
    /// </summary>
    private static List<clsFoliosPedidosPartidas> PartidasDelPedido(clsBaseDatos d, string sFolio)
    {
        List<clsFoliosPedidosPartidas> partidas = new List<clsFoliosPedidosPartidas>();
        DataTable dtPartidas = d.datatableBD("SELECT R.CAN_REN,R.COD1_ART,A.DES1_ART,R.COD_UND,R.PRE_UND,A.IMAGEN FROM tblRenPedidos R LEFT JOIN tblCatArticulos A ON A.COD1_ART=R.COD1_ART " +
                                             "WHERE R.FOL_PED=" + sFolio + " ORDER BY R.NUM_REN;");
        foreach (DataRow r in dtPartidas.Rows)
        {
            clsFoliosPedidosPartidas partida = new clsFoliosPedidosPartidas();
            partida.Cantidad = r["CAN_REN"].ToString();
            partida.Codigo = r["COD1_ART"].ToString();
            partida.Descripcion = r["DES1_ART"].ToString();
            partida.Unidad = r["COD_UND"].ToString();
            partida.Precio = r["PRE_UND"].ToString();
            partida.Imagen = r["IMAGEN"].ToString();
            partidas.Add(partida);
        }
        return partidas;
    }
}
