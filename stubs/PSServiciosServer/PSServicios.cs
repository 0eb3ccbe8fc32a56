// Stand-in for the outside PS Servicios server (the service behind the client contract PSServicio.IPSServicios).
// It holds only the operation the project calls, BuscaPeticion, on BasicHttpBinding with the same contract name,
// namespace and action as IPSServicios, and answers from the terminal transactions in transacciones.txt beside it.
// Start: mono PSServiciosServer.exe [http://127.0.0.1:8090/PSServicios.svc]
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using Newtonsoft.Json;

namespace PSServiciosServer
{
    [ServiceContract(Name = "IPSServicios", Namespace = "http://tempuri.org/")]
    public interface IPSServicios
    {
        [OperationContract(Action = "http://tempuri.org/IPSServicios/BuscaPeticion", ReplyAction = "http://tempuri.org/IPSServicios/BuscaPeticionResponse")]
        string BuscaPeticion(string NUM_TERMINAL, string NUM_TRANSAC);
    }

    public class PSServicios : IPSServicios
    {
        // Busca la transacción de la terminal en el archivo de datos; la primera línea tiene los nombres de las columnas.
        public string BuscaPeticion(string NUM_TERMINAL, string NUM_TRANSAC)
        {
            string[] lineas = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "transacciones.txt"));
            string[] columnas = lineas[0].Split('|');
            for (int i = 1; i < lineas.Length; i++)
            {
                string[] campos = lineas[i].Split('|');
                if (campos.Length != columnas.Length || campos[0] != NUM_TERMINAL || campos[1] != NUM_TRANSAC)
                    continue;
                Dictionary<string, string> respuesta = new Dictionary<string, string>();
                respuesta["Codigo"] = "0";
                respuesta["Mensaje"] = "";
                for (int c = 0; c < columnas.Length; c++)
                    respuesta[columnas[c]] = campos[c];
                return JsonConvert.SerializeObject(respuesta);
            }
            return JsonConvert.SerializeObject(new Dictionary<string, string> {
                { "Codigo", "1" }, { "Mensaje", "No existe la transacción " + NUM_TRANSAC + " en la terminal " + NUM_TERMINAL } });
        }

        public static ServiceHost Abre(string sDireccion)
        {
            ServiceHost host = new ServiceHost(typeof(PSServicios), new Uri(sDireccion));
            host.AddServiceEndpoint(typeof(IPSServicios), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string sDireccion = args.Length > 0 ? args[0] : "http://127.0.0.1:8090/PSServicios.svc";
            Abre(sDireccion);
            Console.WriteLine("PS Servicios en " + sDireccion);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
