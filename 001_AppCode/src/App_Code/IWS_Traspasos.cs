/*
 * WCF contract with a single operation that takes a JSON string and returns a string.
 */
using System.ServiceModel;

[ServiceContract]
public interface IWS_Traspasos
{
    [OperationContract]
    string GeneraTraspaso(string json);
}
