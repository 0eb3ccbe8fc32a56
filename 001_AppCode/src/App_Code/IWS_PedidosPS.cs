/*
 * Declares a WCF service contract whose operations all return a string, and most take one JSON
 * string, so callers serialize and parse payloads themselves instead of using typed data
 * contracts.
 */
using System.Web;
using System.ServiceModel;

/// <summary>
/// ServiceContract exposes the interface; only members also marked OperationContract become
/// callable operations.
/// </summary>
[ServiceContract]
public interface IWS_PedidosPS
{
    [OperationContract]
    string Articulo(string json);

    [OperationContract]
    string Validar();

    [OperationContract]
    string BuscaCliente(string json);

    [OperationContract]
    string GuardaCliente(string json);

    [OperationContract]
    string GuardaClientes(string json);

    [OperationContract]
    string GeneraPedido(string json);

    [OperationContract]
    string BuscaTransaccion(string json);

    [OperationContract]
    string ConsultaPedidos(string json);

    [OperationContract]
    string ConsultaPedidosRepartidor(string json);

    [OperationContract]
    string ActualizaReferencia(string json);

    [OperationContract]
    string ActualizaEstatus(string json);

    [OperationContract]
    string CancelaPedido(string json);

    [OperationContract]
    string LoginRepartidor(string json);

    /// <summary>
    /// Unlike the other operations with a parameter, this one takes FOL_PED directly rather than a
    /// JSON string.
    /// </summary>
    [OperationContract]
    string ConsultaReferencia(string FOL_PED);

    /// <summary>
    /// Ciudades and Estados, like Validar, take no input.
    /// </summary>
    [OperationContract]
    string Ciudades();

    [OperationContract]
    string Estados();
}
