// Stand-in for the outside SAT-catalog server http://catalogos.example/TablasCFDi/BrireTro.svc that BrireTro.BrireTro
// calls through BrireTro.Tablas.IBrireTro: a WCF service on BasicHttpBinding with a contract of the same name,
// namespace and actions, holding only the operations the project calls, answering from catalogos.xml beside it.
// Run: mono BrireTroServer.exe (listens on catalogos.example:80, which the hosts file points at 127.0.0.1).
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using BrireTro.Tablas;

namespace BrireTroServer
{
    [ServiceContract(Name = "IBrireTro", Namespace = "http://tempuri.org/")]
    public interface IBrireTro
    {
        [OperationContract] string Lista(Tablas tabla);
        [OperationContract] string Valida(string codigo, Tablas tabla);
        [OperationContract] string ValidaTotalCFDI(string tipo);
        [OperationContract] string ValidaPedimentoCFDI(string patente, string aduana, string validacion, string añoCurso, string consecutivoAduana);
        [OperationContract] string ValidaAduanaCFDI(int aduana);
        [OperationContract] string ValidaClaveProdServ(string id);
        [OperationContract] string BusquedaCadena(string palabra);
        [OperationContract] string ValidaRegistroPago(string id);
        [OperationContract] string RegresTipoCadenaPago();
        [OperationContract] string ValidaServidor(string url, string idUsuario);
        [OperationContract] string VersionCFDI(string idUsuario);
    }

    public class Servicio : IBrireTro
    {
        static readonly XElement catalogos = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogos.xml"));
        static readonly string[] camposPago = { "NUM_OPERACION", "RFCEMISOR_ORDENANTE", "CUENTA_ORDENANTE", "RFC_EMISOR_BENEFICIARIO",
            "CUENTA_BENEFICIARIO", "TIPO_CADENA_PAGO", "AYUDA_ORDENANTE", "AYUDA_BENEFICIARIO", "AYUDA_RFC_ORD", "AYUDA_RFC_BEN" };

        static XElement Tabla(string id)
        {
            return catalogos.Elements("Tabla").First(t => (string)t.Attribute("Id") == id);
        }

        static XElement Busca(string tabla, string id)
        {
            return Tabla(tabla).Elements().FirstOrDefault(e => (string)e.Attribute("Id") == id);
        }

        // The table's rows that pass the filter, under the table's own root element (MONEDAS, DATOSAT, DATOS, ...).
        static string Respuesta(string tabla, Func<XElement, bool> filtro)
        {
            XElement t = Tabla(tabla);
            return new XElement((string)t.Attribute("Raiz"), t.Elements().Where(filtro)).ToString(SaveOptions.DisableFormatting);
        }

        static string Nombre(string tabla, string id)
        {
            XElement e = Busca(tabla, id);
            return e == null ? "" : (string)e.Attribute("Nombre");
        }

        public string Lista(Tablas tabla)
        {
            return Respuesta(tabla.ToString(), e => true);
        }

        public string Valida(string codigo, Tablas tabla)
        {
            return Respuesta(tabla.ToString(), e => (string)e.Attribute("Id") == codigo);
        }

        public string ValidaTotalCFDI(string tipo)
        {
            return (string)Busca("TipoComprobante", tipo).Attribute("ValorMaximo");
        }

        // The answer is "v-message-date" when valid, "f-message" when not.
        public string ValidaPedimentoCFDI(string patente, string aduana, string validacion, string añoCurso, string consecutivoAduana)
        {
            string ejercicio = "20" + validacion;
            if (Nombre("Aduana", aduana) == "")
                return "f-La aduana " + aduana + " no existe en el catálogo";
            XElement autorizado = Tabla("NumPedimentoAduana").Elements().FirstOrDefault(e => (string)e.Attribute("Aduana") == aduana
                && (string)e.Attribute("Patente") == patente && (string)e.Attribute("Ejercicio") == ejercicio);
            if (autorizado == null)
                return "f-La patente " + patente + " no tiene pedimentos en la aduana " + aduana + " en " + ejercicio;
            if (añoCurso != validacion.Substring(1))
                return "f-El dígito del año " + añoCurso + " no corresponde al ejercicio " + ejercicio;
            if (int.Parse(consecutivoAduana) > (int)autorizado.Attribute("Cantidad"))
                return "f-El consecutivo " + consecutivoAduana + " excede la cantidad autorizada";
            return "v-Pedimento válido-" + (string)autorizado.Attribute("Vigencia");
        }

        public string ValidaAduanaCFDI(int aduana)
        {
            return Nombre("Aduana", aduana.ToString("00"));
        }

        public string ValidaClaveProdServ(string id)
        {
            return Nombre("ClaveProdServ", id);
        }

        public string BusquedaCadena(string palabra)
        {
            return Respuesta("ClaveProdServ", e => ((string)e.Attribute("Nombre")).IndexOf(palabra, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        // The payment form's banking fields; "0" for the fields it does not take.
        public string ValidaRegistroPago(string id)
        {
            XElement forma = Busca("FormaPago", id);
            XElement datos = new XElement("DATOS");
            if (forma != null)
                datos.Add(new XElement("FormaPago", camposPago.Select(c => new XAttribute(c, (string)forma.Attribute(c) ?? "0"))));
            return datos.ToString(SaveOptions.DisableFormatting);
        }

        public string RegresTipoCadenaPago()
        {
            return Respuesta("TipoCadenaPago", e => true);
        }

        static XElement Usuario(string id)
        {
            return catalogos.Element("Usuarios").Elements().FirstOrDefault(e => (string)e.Attribute("Id") == id);
        }

        // Empty when the url is the user's server.
        public string ValidaServidor(string url, string idUsuario)
        {
            XElement u = Usuario(idUsuario);
            if (u == null)
                return "El usuario " + idUsuario + " no existe";
            if (!string.Equals(url, (string)u.Attribute("Servidor"), StringComparison.OrdinalIgnoreCase))
                return "El servidor " + url + " no corresponde al usuario " + idUsuario;
            return "";
        }

        public string VersionCFDI(string idUsuario)
        {
            XElement u = Usuario(idUsuario);
            if (u == null)
                return "El usuario " + idUsuario + " no existe";
            return (string)u.Attribute("VersionCFDI") ?? "El usuario no cuenta con CFDI";
        }
    }

    public static class Servidor
    {
        public static ServiceHost Abre()
        {
            ServiceHost host = new ServiceHost(typeof(Servicio), new Uri("http://catalogos.example/TablasCFDi/BrireTro.svc"));
            host.AddServiceEndpoint(typeof(IBrireTro), new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, "");
            host.Open();
            return host;
        }

        static void Main()
        {
            ServiceHost host = Abre();
            Console.WriteLine("BrireTro.svc en " + host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
