/*
 * Defines JSON shapes and reads them with Newtonsoft.Json. Every class except clsClases pairs a
 * parameterless constructor with a string constructor. The string constructor deserializes the
 * JSON into a temporary instance of its own type and copies the properties across. An empty string
 * leaves every property at its default. The response classes carry Codigo and Mensaje plus a
 * payload. The payload can be articles (clsArticulo), company data (clsEmpresa), a client
 * (clsCliente), or order folios with their lines (clsFoliosPedidos, clsFoliosPedidosRepartidor,
 * clsFoliosPedidosPartidas). Other classes nest in the same way, for example clsSolicitaPedidos
 * holds a clsCliente and a list of clsArticulos.
 */
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


/// <summary>
/// Has no members beyond an empty constructor, so creating it has no effect.
/// </summary>
class clsClases
{
	public clsClases()
	{
		
	}
}
//para el JSON
class clsRespuesta
{
    /// <summary>
    /// Newtonsoft uses this parameterless constructor when it builds the temporary instance, so the
    /// string constructor does not call itself.
    /// </summary>
    public clsRespuesta() { }
    /// <summary>
    /// Only "" skips parsing. Newtonsoft matches property names without regard to case. Properties
    /// missing from the JSON stay null, or 0 for TotalArticulosEncontrados.
    /// </summary>
    public clsRespuesta(string json)
    {
        if (json != "")
        {
            clsRespuesta respuesta = JsonConvert.DeserializeObject<clsRespuesta>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
            // If the JSON has no Articulos key, this is null, not an empty list.
            Articulos = respuesta.Articulos;
            TotalArticulosEncontrados = respuesta.TotalArticulosEncontrados;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public int TotalArticulosEncontrados { get; set; }
    public List<clsArticulo> Articulos { get; set; }
}

class clsRespuestaValida
{
    public clsRespuestaValida() { }
    /// <summary>
    /// DatosEmpresa comes from a nested JSON object and is null when missing. Existencia and
    /// MostrarPrecio are ints, so they default to 0 when missing, and the other fields stay text.
    /// </summary>
    public clsRespuestaValida(string json)
    {
        if (json != "")
        {
            clsRespuestaValida respuesta = JsonConvert.DeserializeObject<clsRespuestaValida>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
            DatosEmpresa = respuesta.DatosEmpresa;
            Existencia = respuesta.Existencia;
            MostrarPrecio = respuesta.MostrarPrecio;
            Terminal = respuesta.Terminal;
            CargoXEntrega = respuesta.CargoXEntrega;
            Imagen = respuesta.Imagen;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public clsEmpresa DatosEmpresa { get; set; }
    public int Existencia { get; set; }
    public int MostrarPrecio { get; set; }
    public string Terminal { get; set; }
    public string CargoXEntrega { get; set; }
    public string Imagen { get; set; }
}

class clsRespuestaCliente
{
    public clsRespuestaCliente() { }
    /// <summary>
    /// Copies the nested client object into DatosCliente, along with the code and message.
    /// </summary>
    public clsRespuestaCliente(string json)
    {
        if (json != "")
        {
            clsRespuestaCliente respCliente = JsonConvert.DeserializeObject<clsRespuestaCliente>(json);
            Mensaje = respCliente.Mensaje;
            Codigo = respCliente.Codigo;
            DatosCliente = respCliente.DatosCliente;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public clsCliente DatosCliente { get; set; }
}

class clsBuscaTransasccion
{
    public clsBuscaTransasccion() { }
    /// <summary>
    /// Both fields are strings, so numeric JSON values come through as text.
    /// </summary>
    public clsBuscaTransasccion(string json)
    {
        if (json != "")
        {
            clsBuscaTransasccion transaccion = JsonConvert.DeserializeObject<clsBuscaTransasccion>(json);
            NUM_TERMINAL = transaccion.NUM_TERMINAL;
            NUM_TRANSAC = transaccion.NUM_TRANSAC;
        }
    }
    public string NUM_TERMINAL { get; set; }
    public string NUM_TRANSAC { get; set; }
}

class clsRespuestaBusquedaPedido
{
    public clsRespuestaBusquedaPedido() { }
    /// <summary>
    /// Folios holds clsFoliosPedidos items, each with its own Partidas list, so one parse fills the
    /// whole nested structure.
    /// </summary>
    public clsRespuestaBusquedaPedido(string json)
    {
        if (json != "")
        {
            clsRespuestaBusquedaPedido respuesta = JsonConvert.DeserializeObject<clsRespuestaBusquedaPedido>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
            Folios = respuesta.Folios;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public List<clsFoliosPedidos> Folios { get; set; }
}

class clsRespuestaNormal
{
    public clsRespuestaNormal() { }
    /// <summary>
    /// Carries only the code and message.
    /// </summary>
    public clsRespuestaNormal(string json)
    {
        if (json != "")
        {
            clsRespuestaNormal respuesta = JsonConvert.DeserializeObject<clsRespuestaNormal>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
}

class clsRespuestaReferencia
{
    public clsRespuestaReferencia() { }
    /// <summary>
    /// referencia is lower-case here, but matching ignores case, so a "Referencia" key fills it
    /// too.
    /// </summary>
    public clsRespuestaReferencia(string json)
    {
        if (json != "")
        {
            clsRespuestaReferencia respuesta = JsonConvert.DeserializeObject<clsRespuestaReferencia>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
            referencia = respuesta.referencia;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public string referencia { get; set; }
}

class clsRespuestaBusquedaRepartidor
{
    public clsRespuestaBusquedaRepartidor() { }
    /// <summary>
    /// Folios here are clsFoliosPedidosRepartidor items, which carry a client name and Direccion
    /// instead of a mail. Repartidor is filled from its own nested object.
    /// </summary>
    public clsRespuestaBusquedaRepartidor(string json)
    {
        if (json != "")
        {
            clsRespuestaBusquedaRepartidor respuesta = JsonConvert.DeserializeObject<clsRespuestaBusquedaRepartidor>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
            Folios = respuesta.Folios;
            Repartidor = respuesta.Repartidor;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public List<clsFoliosPedidosRepartidor> Folios { get; set; }
    public clsRepartidor Repartidor { get; set; }
}

class clsRespuestaPedido
{
    public clsRespuestaPedido() { }
    /// <summary>
    /// Folio is returned as text along with the code and message.
    /// </summary>
    public clsRespuestaPedido(string json)
    {
        if (json != "")
        {
            clsRespuestaPedido respuesta = JsonConvert.DeserializeObject<clsRespuestaPedido>(json);
            Mensaje = respuesta.Mensaje;
            Codigo = respuesta.Codigo;
            Folio = respuesta.Folio;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
    public string Folio { get; set; }
}

//Datod de la empresa
class clsEmpresa
{
    public clsEmpresa() { }
    /// <summary>
    /// All company fields are strings. So CP or Numero keep leading zeros only if they arrive as
    /// JSON strings.
    /// </summary>
    public clsEmpresa(string json)
    {
        if (json != "")
        {
            clsEmpresa empresa = JsonConvert.DeserializeObject<clsEmpresa>(json);
            Nombre = empresa.Nombre;
            Domicilio = empresa.Domicilio;
            Colonia = empresa.Colonia;
            Numero = empresa.Numero;
            NumeroInt = empresa.NumeroInt;
            CP = empresa.CP;
            RFC = empresa.RFC;
        }
    }
    public string Nombre { get; set; }
    public string Domicilio { get; set; }
    public string Colonia { get; set; }
    public string Numero { get; set; }
    public string NumeroInt { get; set; }
    public string CP { get; set; }
    public string RFC { get; set; }
}

//Articulos
class clsArticulo
{
    public clsArticulo() { }
    /// <summary>
    /// Prices, unit, stock and Entero are strings, so they pass through as text without parsing or
    /// formatting.
    /// </summary>
    public clsArticulo(string json)
    {
        if (json != "")
        {
            clsArticulo Articulo = JsonConvert.DeserializeObject<clsArticulo>(json);
            Precio = Articulo.Precio;
            Unidad = Articulo.Unidad;
            PrecioArt = Articulo.PrecioArt;
            PrecioNormal = Articulo.PrecioNormal;
            Existencia = Articulo.Existencia;
            Codigo = Articulo.Codigo;
            Descripcion = Articulo.Descripcion;
            Entero = Articulo.Entero;
            Imagen = Articulo.Imagen;
        }
    }
    public string Precio { get; set; }
    public string Unidad { get; set; }
    public string PrecioArt { get; set; }
    public string PrecioNormal { get; set; }
    public string Existencia { get; set; }
    public string Codigo { get; set; }
    public string Descripcion { get; set; }
    public string Entero { get; set; }
    public string Imagen { get; set; }
}
//Busqueda de Articulos
class clsArticuloSolicitad
{
    public clsArticuloSolicitad() { }
    /// <summary>
    /// indexInicio and indexFinal are ints that default to 0 when the JSON leaves them out.
    /// articulo is the only text field.
    /// </summary>
    public clsArticuloSolicitad(string json)
    {
        if (json != "")
        {
            clsArticuloSolicitad Articulo = JsonConvert.DeserializeObject<clsArticuloSolicitad>(json);
            articulo = Articulo.articulo;
            indexInicio = Articulo.indexInicio;
            indexFinal = Articulo.indexFinal;
        }
    }
    public string articulo { get; set; }
    public int indexInicio { get; set; }
    public int indexFinal { get; set; }
}
//Solicitud de Pedidos
class clsSolicitaPedidos
{
    public clsSolicitaPedidos() { }
    /// <summary>
    /// CAM_PED and Total are decimal, so they are read into a decimal without going through a
    /// double. Articulos holds clsArticulos items and Cliente a nested clsCliente.
    /// </summary>
    public clsSolicitaPedidos(string json)
    {
        if (json != "")
        {
            clsSolicitaPedidos solicitaPedidos = JsonConvert.DeserializeObject<clsSolicitaPedidos>(json);

            Total = solicitaPedidos.Total;
            Notas = solicitaPedidos.Notas;
            Articulos = solicitaPedidos.Articulos;
            Cliente = solicitaPedidos.Cliente;
            CAM_PED = solicitaPedidos.CAM_PED;
            FormaPago = solicitaPedidos.FormaPago;
            TipoPedido = solicitaPedidos.TipoPedido;
        }
    }
    public decimal CAM_PED { get; set; }
    public decimal Total { get; set; }
    public string Notas { get; set; }
    public string FormaPago { get; set; }
    public string TipoPedido { get; set; }
    public List<clsArticulos> Articulos { get; set; }
    public clsCliente Cliente { get; set; }
}

class clsArticulos
{
    public clsArticulos() { }
    /// <summary>
    /// In clsArticulo these are strings, but here Precio, PrecioArt and Cantidad are decimal. A
    /// value that is not a number in them makes deserialization throw.
    /// </summary>
    public clsArticulos(string json)
    {
        if (json != "")
        {
            clsArticulos articulos = JsonConvert.DeserializeObject<clsArticulos>(json);
            Precio = articulos.Precio;
            Unidad = articulos.Unidad;
            PrecioArt = articulos.PrecioArt;
            Codigo = articulos.Codigo;
            Cantidad = articulos.Cantidad;
        }
    }
    public decimal Precio { get; set; }
    public decimal PrecioArt { get; set; }
    public string Unidad { get; set; }
    public string Codigo { get; set; }
    public decimal Cantidad { get; set; }
}
//busqueda de pedidos
class clsBuscaPedidos
{
    public clsBuscaPedidos() { }
    /// <summary>
    /// All three values are strings, and any that is missing stays null, not "".
    /// </summary>
    public clsBuscaPedidos(string json)
    {
        if (json != "")
        {
            clsBuscaPedidos buscaPedidos = JsonConvert.DeserializeObject<clsBuscaPedidos>(json);
            CodCliente = buscaPedidos.CodCliente;
            CodRepartidor = buscaPedidos.CodRepartidor;
            Password = buscaPedidos.Password;
        }
    }
    public string CodCliente { get; set; }
    public string CodRepartidor { get; set; }
    public string Password { get; set; }
}

class clsFoliosPedidos
{
    public clsFoliosPedidos() { }
    /// <summary>
    /// Partidas holds the lines of this folio as clsFoliosPedidosPartidas. Total and IdEstatus are
    /// kept as text.
    /// </summary>
    public clsFoliosPedidos(string json)
    {
        if (json != "")
        {
            clsFoliosPedidos folios = JsonConvert.DeserializeObject<clsFoliosPedidos>(json);
            Folio = folios.Folio;
            FolioAdicional = folios.FolioAdicional;
            IdEstatus = folios.IdEstatus;
            DesEstatus = folios.DesEstatus;
            Total = folios.Total;
            MailCli = folios.MailCli;
            NombreCli = folios.NombreCli;
            CodigoCli = folios.CodigoCli;
            Partidas = folios.Partidas;
        }
    }
    public string Folio { get; set; }
    public string FolioAdicional { get; set; }
    public string IdEstatus { get; set; }
    public string DesEstatus { get; set; }
    public string Total { get; set; }
    public string MailCli{ get; set; }
    public string NombreCli{ get; set; }
    public string CodigoCli { get; set; }
    public List<clsFoliosPedidosPartidas> Partidas { get; set; }
}
class clsFoliosPedidosPartidas
{
    public clsFoliosPedidosPartidas() { }
    /// <summary>
    /// Each line field is a string, Cantidad and Precio included, so values arrive unconverted.
    /// </summary>
    public clsFoliosPedidosPartidas(string json)
    {
        if (json != "")
        {
            clsFoliosPedidosPartidas folios = JsonConvert.DeserializeObject<clsFoliosPedidosPartidas>(json);
            Cantidad = folios.Cantidad;
            Codigo = folios.Codigo;
            Descripcion = folios.Descripcion;
            Unidad = folios.Unidad;
            Precio = folios.Precio;
            Imagen = folios.Imagen;
        }
    }
    public string Cantidad { get; set; }
    public string Codigo { get; set; }
    public string Descripcion { get; set; }
    public string Unidad { get; set; }
    public string Precio { get; set; }
    public string Imagen { get; set; }
}

class clsFoliosPedidosRepartidor
{
    public clsFoliosPedidosRepartidor() { }
    /// <summary>
    /// Uses the same line type as clsFoliosPedidos but adds the client code, NomCliente and
    /// Direccion.
    /// </summary>
    public clsFoliosPedidosRepartidor(string json)
    {
        if (json != "")
        {
            clsFoliosPedidosRepartidor folios = JsonConvert.DeserializeObject<clsFoliosPedidosRepartidor>(json);
            Folio = folios.Folio;
            IdEstatus = folios.IdEstatus;
            DesEstatus = folios.DesEstatus;
            CodCliente = folios.CodCliente;
            NomCliente = folios.NomCliente;
            Direccion = folios.Direccion;
            Total = folios.Total;
            Partidas = folios.Partidas;
        }
    }
    public string Folio { get; set; }
    public string CodCliente { get; set; }
    public string NomCliente { get; set; }
    public string Direccion { get; set; }
    public string IdEstatus { get; set; }
    public string DesEstatus { get; set; }
    public string Total { get; set; }
    public List<clsFoliosPedidosPartidas> Partidas { get; set; }
}
class clsRepartidor
{
    public clsRepartidor() { }
    /// <summary>
    /// Four string fields, each null when missing from the JSON.
    /// </summary>
    public clsRepartidor(string json)
    {
        if (json != "")
        {
            clsRepartidor repartidor = JsonConvert.DeserializeObject<clsRepartidor>(json);
            CodigoUsuario = repartidor.CodigoUsuario;
            NombreUsuario = repartidor.NombreUsuario;
            CodigoRepartidor = repartidor.CodigoRepartidor;
            NombreRepartidor = repartidor.NombreRepartidor;
        }
    }
    public string CodigoUsuario { get; set; }
    public string NombreUsuario { get; set; }
    public string CodigoRepartidor { get; set; }
    public string NombreRepartidor { get; set; }
}
class clsActualizaReferencia
{
    public clsActualizaReferencia() { }
    /// <summary>
    /// Tipo is an int that defaults to 0 when missing. folio, numeroAutorizado and CodRepartidor
    /// stay text.
    /// </summary>
    public clsActualizaReferencia(string json)
    {
        if (json != "")
        {
            clsActualizaReferencia referencia = JsonConvert.DeserializeObject<clsActualizaReferencia>(json);
            folio = referencia.folio;
            numeroAutorizado = referencia.numeroAutorizado;
            CodRepartidor = referencia.CodRepartidor;
            Tipo = referencia.Tipo;
        }
    }
    public string folio { get; set; }
    public string numeroAutorizado { get; set; }
    public string CodRepartidor { get; set; }
    public int Tipo { get; set; }
}
class clsRespuestaClientes
{
    public clsRespuestaClientes() { }
    /// <summary>
    /// Reads the JSON as clsRespuestaCliente and copies only Codigo and Mensaje. Any DatosCliente
    /// in the input is dropped.
    /// </summary>
    public clsRespuestaClientes(string json)
    {
        if (json != "")
        {
            clsRespuestaCliente respCliente = JsonConvert.DeserializeObject<clsRespuestaCliente>(json);
            Mensaje = respCliente.Mensaje;
            Codigo = respCliente.Codigo;
        }
    }
    public string Codigo { get; set; }
    public string Mensaje { get; set; }
}
class clsCliente
{
    public clsCliente() { }
    /// <summary>
    /// All ten client fields are strings. Matching ignores case, so a "cod_cli" key fills COD_CLI.
    /// </summary>
    public clsCliente(string json)
    {
        if (json != "")
        {
            clsCliente Cliente = JsonConvert.DeserializeObject<clsCliente>(json);
            COD_CLI = Cliente.COD_CLI;
            NOM_CLI = Cliente.NOM_CLI;
            CALL_NUM = Cliente.CALL_NUM;
            COL_CLI = Cliente.COL_CLI;
            TEL1_CLI = Cliente.TEL1_CLI;
            RFC_CLI = Cliente.RFC_CLI;
            NUM_EXT = Cliente.NUM_EXT;
            NUM_INT = Cliente.NUM_INT;
            COP_CLI = Cliente.COP_CLI;
            MAIL_CLI = Cliente.MAIL_CLI;
        }
    }
    public string COD_CLI { get; set; }
    public string NOM_CLI { get; set; }
    public string CALL_NUM { get; set; }
    public string COL_CLI { get; set; }
    public string TEL1_CLI { get; set; }
    public string RFC_CLI { get; set; }
    public string NUM_EXT { get; set; }
    public string NUM_INT { get; set; }
    public string COP_CLI { get; set; }
    public string MAIL_CLI { get; set; }
}
