using System;
using System.ServiceModel;
using System.Threading;

/// <summary>
/// Arranque del sitio: abre un ServiceHost (BasicHttpBinding, 127.0.0.1) por cada servicio y espera hasta que lo detengan
/// </summary>
public class Programa
{
    public static void Main(string[] args)
    {
        Abre(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Abre(string sUrl)
    {
        Servicio(typeof(WS_PedidosPS), typeof(IWS_PedidosPS), sUrl + "WS_PedidosPS.svc");
        Servicio(typeof(WS_Traspasos), typeof(IWS_Traspasos), sUrl + "WS_Traspasos.svc");
    }

    private static void Servicio(Type tServicio, Type tContrato, string sDireccion)
    {
        ServiceHost host = new ServiceHost(tServicio, new Uri(sDireccion));
        host.AddServiceEndpoint(tContrato, new BasicHttpBinding(), "");
        host.Open();
        Console.WriteLine(tServicio.Name + " en " + sDireccion);
    }
}
