/*
 * Exposes to COM a set of lookups against a remote catalog service: whole code lists, single-code
 * checks, amount and customs-document checks, and account queries. Every public method builds its
 * own BasicHttpBinding and client against urlEndPoint and stores that client in the tabla field,
 * so no call depends on an earlier one. Replies arrive as strings; the list and check methods
 * parse them as XML and hand back two-row string arrays or a single name. Results mostly go back
 * through ref parameters. AccesoInternet runs a DNS lookup first in the methods that need
 * connectivity, and leaves its error text in mensaje_ for the caller to read straight away.
 */
using System;
using System.ServiceModel;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Xml;

using BrireTro.Tablas;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BrireTro
{
    /// <summary>
    /// ComVisible plus AutoDual makes COM generate a dual class interface from the public members
    /// in declaration order, so early-bound COM clients depend on that order; adding, removing or
    /// reordering public members or their signatures changes the interface they were compiled
    /// against.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual)]
    public  class BrireTro
    {
        #region "ZENRIVAN - Producción"
        /// <summary>
        /// The one address every method in the class connects to; changing it redirects all list,
        /// check and account calls together.
        /// </summary>
        private string urlEndPoint = "http://catalogos.example/TablasCFDi/BrireTro.svc";
        #endregion
        #region "ZENRIVAN - Pruebas"
        private string urlEndPointServ = "http://catalogos-test.example/TablasCFDi/BrireTro.svc";
        #endregion
        /// <summary>
        /// Replaced with a new client by every public method before use, so it only holds the
        /// client of the latest call; two overlapping calls on the same instance would overwrite
        /// each other's client.
        /// </summary>
        BrireTroClient tabla;
        /// <summary>
        /// Written only by AccesoInternet: empty after a successful lookup, otherwise the exception
        /// text. Each caller copies it right after calling AccesoInternet, before anything else can
        /// change it.
        /// </summary>
        string mensaje_ = "";
        /// <summary>
        /// COM callers pass these as plain integers, numbered from 0 in declaration order (Monedas
        /// = 0, Aduana = 10, DocumentoAduanero = 18). Inserting or reordering members shifts the
        /// numbers that existing callers send.
        /// </summary>
        public enum Listas
        {
            Monedas,
            Pais,
            FormasPago,
            UsoCFDi,
            ClaveUnidad,
            RegimenFiscal,
            TipoFactor,
            TipoRelacion,
            TipoComprobante,
            MetodoPago,
            Aduana,
            Estados,
            TipoPermisoSCT,
            ConfigurAutoSAT,
            RegistroISTMO,
            SectorCOFEPRIS,
            FormaFarmaceutica,
            CondicionesEspeciales,
            DocumentoAduanero
        };

        /// <summary>
        /// Fetches the whole list chosen by opcion and returns it in dat as a 2-by-n array: row 0
        /// holds each entry's Id, row 1 its Nombre, one column per entry in document order. version
        /// only matters for UsoCFDi, RegimenFiscal, TipoFactor and TipoRelacion. An opcion value
        /// that matches no case leaves dat as the caller passed it in.
        /// </summary>
        public void RegresaTablasCFDI(ref string[,] dat, Listas opcion, int version)
        {
            int contador;
            string cadena="";

            BasicHttpBinding binding = new BasicHttpBinding();
            // Both limits are 524288 bytes (512 KiB); a reply larger than this is rejected by WCF
            // with a quota exception instead of being parsed.
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            // Each call gets a fresh client built from this binding and the production address,
            // stored in the shared field.
            tabla = new BrireTroClient(binding, endPoint);

            string[,] datos;
            XmlNodeList nodeList, dt;
            XmlDocument xmlDoc = new XmlDocument();

            // Every case follows the same pattern: call Lista with the service-side table, parse
            // the reply, find the case's root element, collect its entry elements, and copy the Id
            // and Nombre attributes into the array.
            switch (opcion)
            {
                case Listas.Monedas:
                    cadena = tabla.Lista(Tablas.Tablas.Monedas);
                    // LoadXml throws XmlException if the reply is not well-formed XML, and that
                    // exception reaches the COM caller.
                    xmlDoc.LoadXml(cadena);
                    // If the reply has no element with this name, nodeList[0] is null and the next
                    // line throws NullReferenceException.
                    nodeList = xmlDoc.GetElementsByTagName("MONEDAS");
                    // GetElementsByTagName matches descendants at any depth, not only direct
                    // children, and is case-sensitive, so the tag must match the reply exactly.
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Moneda");
                    // Sized from the match count, so no index can go out of range; zero matches
                    // give a 2-by-0 array. For example, three Moneda elements give datos[0,0..2] =
                    // their Ids and datos[1,0..2] = their names.
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre");
                        contador += 1;
                    }
                    // dat now points to the new array; the array the caller passed in is not
                    // filled.
                    dat = datos;
                    break;
                case Listas.Pais:
                    cadena = tabla.Lista(Tablas.Tablas.Pais);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("PAISES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Pais");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        // Replace works on the parsed text and swaps the five characters &apos for
                        // an apostrophe; a semicolon after them stays. So a value that reads
                        // x&apos;y after parsing becomes x';y.
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'"); ;
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.FormasPago:
                    cadena = tabla.Lista(Tablas.Tablas.FormaPago);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("FORMAPAGOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("FormaPago");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");;
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.UsoCFDi:
                    // Only 33 and 40 choose a table. Any other version leaves cadena as the empty
                    // string, and LoadXml then throws XmlException.
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Lista(Tablas.Tablas.UsoCFDi);
                            break;
                        case 40:
                            cadena = tabla.Lista(Tablas.Tablas.UsoCFDi40);
                            break;
                    }
                    // Parses whichever table the version switch picked; the root and entry names
                    // are the same for both versions.
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("USOCFDIS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("UsoCFDi");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.ClaveUnidad:
                    cadena = tabla.Lista(Tablas.Tablas.ClaveUnidad);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("CLAVEUNIDAD");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("ClaveUni");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.RegimenFiscal:
                    switch(version)
                    {
                        case 33:
                            cadena = tabla.Lista(Tablas.Tablas.RegimenFiscal);
                            break;
                        case 40:
                            cadena = tabla.Lista(Tablas.Tablas.RegimenFiscal40);
                            break;
                    }
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("REGFISCALES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("RegFiscal");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.TipoFactor:
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Lista(Tablas.Tablas.TipoFactor);
                            break;
                        case 40:
                            cadena = tabla.Lista(Tablas.Tablas.TipoFactor40);
                            break;
                    }
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPOFACTORES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoFactor");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.TipoRelacion:
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Lista(Tablas.Tablas.TipoRelacion);
                            break;
                        case 40:
                            cadena = tabla.Lista(Tablas.Tablas.TipoRelacion40);
                            break;
                    }
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPORELACIONES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoRelacion");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.TipoComprobante:
                    cadena = tabla.Lista(Tablas.Tablas.TipoComprobante);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPOCOMPROBANTES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoComprobante");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.MetodoPago:
                    cadena = tabla.Lista(Tablas.Tablas.MetodoPago);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("METODOSPAGOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("MetodoPago");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.Aduana:
                    cadena = tabla.Lista(Tablas.Tablas.Aduana);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("ADUANAS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Aduana");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.Estados:
                    cadena = tabla.Lista(Tablas.Tablas.Estados);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("ESTADOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Estado");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.TipoPermisoSCT:
                    cadena = tabla.Lista(Tablas.Tablas.TipoPermisoSCT);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPOPERMISO");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Permiso");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.ConfigurAutoSAT:
                    cadena = tabla.Lista(Tablas.Tablas.ConfigurAutoSAT);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("CONFIGAUTOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("AutoSAT");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.RegistroISTMO:
                    cadena = tabla.Lista(Tablas.Tablas.RegistroISTMO);
                    xmlDoc.LoadXml(cadena);
                    // This list and the four after it share the root name DATOSAT and differ only
                    // in the entry tag.
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("RegistroISTMO");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.SectorCOFEPRIS:
                    cadena = tabla.Lista(Tablas.Tablas.SectorCOFEPRIS);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("SectorCOFEPRIS");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.FormaFarmaceutica:
                    cadena = tabla.Lista(Tablas.Tablas.FormaFarmaceutica);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("FormaFarmaceutica");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.CondicionesEspeciales:
                    cadena = tabla.Lista(Tablas.Tablas.CondicionesEspeciales);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("CondicionesEspeciales");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
                case Listas.DocumentoAduanero:
                    cadena = tabla.Lista(Tablas.Tablas.DocumentoAduanero);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("DocumentoAduanero");
                    datos = new string[2, dt.Count];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        datos[0, contador] = nodo.GetAttribute("Id");
                        datos[1, contador] = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        contador += 1;
                    }
                    dat = datos;
                    break;
            }
        }

        /// <summary>
        /// Checks one code against the chosen list and returns the Nombre of the matching entry, or
        /// an empty string when the reply has no entries. version chooses the table the same way as
        /// in RegresaTablasCFDI, with the same XML and missing-element failures.
        /// </summary>
        public string ValidaClaveCFDI(string codigo, Listas opcion, int version)
        {
            int binario;
            string cadena = "",
                    regresa = "";

            BasicHttpBinding binding = new BasicHttpBinding();
            // Only the string-content quota is raised here; the maximum received message size
            // stays at the BasicHttpBinding default of 65536 bytes.
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);

            XmlNodeList nodeList, dt;
            XmlDocument xmlDoc = new XmlDocument();

            switch (opcion)
            {
                case Listas.Monedas:
                    // Valida sends the code and table to the service, which replies with XML in
                    // the same shape as the full list, filtered by the service.
                    cadena = tabla.Valida(codigo, Tablas.Tablas.Monedas);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("MONEDAS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Moneda");
                    binario = 0;
                    // If several entries come back, each overwrites regresa, so the name of the
                    // last entry in document order is returned.
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.Pais:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.Pais);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("PAISES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Pais");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        // Pais is the only case here that applies the &apos replacement; the other
                        // cases return Nombre exactly as parsed.
                        regresa = nodo.GetAttribute("Nombre").Replace("&apos", "'");
                        binario += 1;
                    }
                    break;
                case Listas.FormasPago:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.FormaPago);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("FORMAPAGOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("FormaPago");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.UsoCFDi:
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.UsoCFDi);
                            break;
                        case 40:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.UsoCFDi40);
                            break;
                    }
                    // As in the list method, a version other than 33 or 40 leaves cadena empty and
                    // LoadXml throws.
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("USOCFDIS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("UsoCFDi");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.ClaveUnidad:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.ClaveUnidad);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("CLAVEUNIDAD");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("ClaveUni");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.RegimenFiscal:
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.RegimenFiscal);
                            break;
                        case 40:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.RegimenFiscal40);
                            break;
                    }
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("REGFISCALES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("RegFiscal");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.TipoFactor:
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.TipoFactor);
                            break;
                        case 40:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.TipoFactor40);
                            break;
                    }
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPOFACTORES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoFactor");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.TipoRelacion:
                    switch (version)
                    {
                        case 33:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.TipoRelacion);
                            break;
                        case 40:
                            cadena = tabla.Valida(codigo, Tablas.Tablas.TipoRelacion40);
                            break;
                    }
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPORELACIONES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoRelacion");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.TipoComprobante:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.TipoComprobante);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPOCOMPROBANTES");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoComprobante");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.MetodoPago:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.MetodoPago);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("METODOSPAGOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("MetodoPago");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.Aduana:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.Aduana);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("ADUANAS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Aduana");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.Estados:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.Estados);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("ESTADOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Estado");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.TipoPermisoSCT:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.TipoPermisoSCT);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("TIPOPERMISO");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("Permiso");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.ConfigurAutoSAT:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.ConfigurAutoSAT);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("CONFIGAUTOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("AutoSAT");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.RegistroISTMO:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.RegistroISTMO);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("RegistroISTMO");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.SectorCOFEPRIS:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.SectorCOFEPRIS);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("SectorCOFEPRIS");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.FormaFarmaceutica:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.FormaFarmaceutica);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("FormaFarmaceutica");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.CondicionesEspeciales:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.CondicionesEspeciales);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("CondicionesEspeciales");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
                case Listas.DocumentoAduanero:
                    cadena = tabla.Valida(codigo, Tablas.Tablas.DocumentoAduanero);
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOSAT");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("DocumentoAduanero");
                    binario = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        regresa = nodo.GetAttribute("Nombre");
                        binario += 1;
                    }
                    break;
            }
            // Returns the empty string from the declaration when no case ran or no entry matched,
            // so the caller cannot tell those two outcomes apart.
            return regresa;
        }

        /// <summary>
        /// Asks the service for the maximum total of a comprobante type and reports whether monto
        /// does not exceed it. The maximum goes back through montoMax whatever the result.
        /// </summary>
        public bool ValidaTotalCFDI(byte tipo, double monto, ref double montoMax)
        {
            string tipoCFDI = "", cadena ="";
            bool valida = false;
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);

            // Every tipo value, 1 or otherwise, maps to "I", so only that type's limit is ever
            // requested.
            switch (tipo)
            {
                case 1:
                    tipoCFDI = "I";
                    break;
                default:
                    tipoCFDI = "I";
                    break;
            }
            cadena = tabla.ValidaTotalCFDI(tipoCFDI);
            montoMax = Convert.ToDouble(cadena);
            // The limit itself passes: with a reply of "2000" a monto of 2000 returns true, and
            // 2000.01 returns false.
            if (monto <= montoMax)
            {
                valida = true;
            }
            return valida;
        }
        /// <summary>
        /// Splits a fixed-layout customs document string into its fields, asks the service to check
        /// them, and reports validity. mensaje always gets the service's text; fecha is set only
        /// when the document is valid.
        /// </summary>
        public bool ValidaPedimentoCFDI(ref string mensaje, string cadena, ref string fecha)
        {
            string aduana = "", patente = "", pedimento = "", tipo = "", referencia = "", valida;
            bool binario = false;
            string[] regresa;
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);

            // Fixed positions; cadena must be at least 21 characters, or Substring throws
            // ArgumentOutOfRangeException. Characters 2–3, 6–7 and 12–13 are skipped. For "12  34
            // 5678  9012345": aduana "12", patente "34", pedimento "5678", tipo "9", referencia
            // "012345".
            aduana = cadena.Substring(0, 2); 
            patente = cadena.Substring(4, 2);
            pedimento = cadena.Substring(8, 4);
            tipo = cadena.Substring(14, 1);
            referencia = cadena.Substring(15, 6);
            // The service takes the fields in this order (pedimento, patente, aduana, tipo,
            // referencia), which is not the order they are cut from cadena.
            valida = tabla.ValidaPedimentoCFDI(pedimento, patente, aduana, tipo, referencia);
            // The reply is read as dash-separated parts: a flag, the message, and then the date. A
            // message that itself contains a dash shifts the later parts.
            regresa = valida.Split('-');
            // Only the exact first part "v" counts as valid; any other flag returns false and
            // leaves fecha as the caller passed it in.
            if (regresa[0] == "v")
            {
                binario = true;
                fecha = regresa[2];
            }
            // Read whether or not the check passed, so the reply needs at least one dash;
            // otherwise indexing regresa[1] throws IndexOutOfRangeException.
            mensaje = regresa[1];
            return binario;
        }
        /// <summary>
        /// Passes the customs number to the service and returns its reply text unchanged, without
        /// parsing it.
        /// </summary>
        public string ValidaAduanaCFDI(int aduana)
        {
            string cadena = "";
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);
            cadena = tabla.ValidaAduanaCFDI(aduana);

            return cadena;
        }
        /// <summary>
        /// Passes the product or service key to the service and returns its reply text unchanged.
        /// </summary>
        public string ValidaClaveProdServ(string id)
        {
            string cadena = "";
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);
            cadena = tabla.ValidaClaveProdServ(id);

            return cadena;
        }

        /// <summary>
        /// Shows a modal search form once a DNS lookup succeeds and returns the key and description
        /// held by the form after it closes. Returns false with the lookup error in mensaje when
        /// offline, and true otherwise, whatever the form holds.
        /// </summary>
        public bool BuscaClaveProdServ(ref string clave, ref string descripcion, ref string mensaje)
        {
            bool binario = false;
            binario = AccesoInternet();
            // Copied before the form opens: empty when the lookup worked, the exception text when
            // it failed.
            mensaje = mensaje_;
            if (binario == true)
            {
                // Turning AutoInstall off means creating the form does not install a Windows Forms
                // synchronization context on the calling thread.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                Interface.frmInicio frm = new Interface.frmInicio();
                // ShowDialog blocks the calling thread until the user closes the form; clave and
                // descripcion are read only afterwards.
                frm.ShowDialog();
                clave = frm.id;
                descripcion = frm.nombre;
                frm.Dispose();
                // Already true from the connectivity check; the value does not depend on anything
                // read from the form.
                binario = true;
            }

            return binario;
        }

        /// <summary>
        /// Fetches the banking fields for a payment-form code and returns them in dat as label and
        /// value pairs: row 0 holds a label, row 1 the attribute value. Attributes whose value is
        /// exactly "0" are left out, and unused columns stay null.
        /// </summary>
        public void FormaPagoBancarizada(ref string[,] dat, string codigoFormaPAgo)
        {
            int contador;
            string cadena = "";
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);

            string[,] datos;
            XmlNodeList nodeList, dt;
            XmlDocument xmlDoc = new XmlDocument();

                    // ToString on a string returns the same string; a null code throws
                    // NullReferenceException before the service is called.
                    cadena = tabla.ValidaRegistroPago(codigoFormaPAgo.ToString());
                    xmlDoc.LoadXml(cadena);
                    nodeList = xmlDoc.GetElementsByTagName("DATOS");
                    dt = ((XmlElement)nodeList[0]).GetElementsByTagName("FormaPago");
                    // Fixed at eleven columns, while each FormaPago element can add up to ten. A
                    // second element whose fields push the total past eleven throws
                    // IndexOutOfRangeException.
                    datos = new string[2, 11];
                    contador = 0;
                    foreach (XmlElement nodo in dt)
                    {
                        // GetAttribute returns an empty string for a missing attribute, which is
                        // not "0", so a missing attribute is still added, with an empty value.
                        if (nodo.GetAttribute("NUM_OPERACION") != "0")
                        {
                            datos[0, contador] = "NUM_OPERACION";
                            datos[1, contador] = nodo.GetAttribute("NUM_OPERACION");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("RFCEMISOR_ORDENANTE") != "0")
                        {
                            // The stored label differs from the attribute name it is read from
                            // (RFC_EMISOR_ORDENANTE against RFCEMISOR_ORDENANTE), so callers must
                            // match on the label written here.
                            datos[0, contador] = "RFC_EMISOR_ORDENANTE";
                            datos[1, contador] = nodo.GetAttribute("RFCEMISOR_ORDENANTE");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("CUENTA_ORDENANTE") != "0")
                        {
                            datos[0, contador] = "CUENTA_ORDENANTE";
                            datos[1, contador] = nodo.GetAttribute("CUENTA_ORDENANTE");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("RFC_EMISOR_BENEFICIARIO") != "0")
                        {
                            datos[0, contador] = "RFC_EMISOR_BENEFICIARIO";
                            datos[1, contador] = nodo.GetAttribute("RFC_EMISOR_BENEFICIARIO");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("CUENTA_BENEFICIARIO") != "0")
                        {
                            datos[0, contador] = "CUENTA_BENEFICIARIO";
                            datos[1, contador] = nodo.GetAttribute("CUENTA_BENEFICIARIO");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("TIPO_CADENA_PAGO") != "0")
                        {
                            // Same here: the label is TIPO_CADENAPAGO while the attribute read is
                            // TIPO_CADENA_PAGO.
                            datos[0, contador] = "TIPO_CADENAPAGO";
                            datos[1, contador] = nodo.GetAttribute("TIPO_CADENA_PAGO");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("AYUDA_ORDENANTE") != "0")
                        {
                            datos[0, contador] = "AYUDA_ORDENANTE";
                            datos[1, contador] = nodo.GetAttribute("AYUDA_ORDENANTE");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("AYUDA_BENEFICIARIO") != "0")
                        {
                            datos[0, contador] = "AYUDA_BENEFICIARIO";
                            datos[1, contador] = nodo.GetAttribute("AYUDA_BENEFICIARIO");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("AYUDA_RFC_ORD") != "0")
                        {
                            datos[0, contador] = "AYUDA_RFC_ORD";
                            datos[1, contador] = nodo.GetAttribute("AYUDA_RFC_ORD");
                            contador += 1;
                        }
                        if (nodo.GetAttribute("AYUDA_RFC_BEN") != "0")
                        {
                            datos[0, contador] = "AYUDA_RFC_BEN";
                            datos[1, contador] = nodo.GetAttribute("AYUDA_RFC_BEN");
                            contador += 1;
                        }
                    }
            // With no FormaPago elements, dat still gets an 11-column array of nulls.
            dat = datos;
        }

        /// <summary>
        /// Fetches the list of payment chain types and returns it in dat as a 2-by-n array, with
        /// codes in row 0 and descriptions in row 1, in document order.
        /// </summary>
        public void RegresTipoCadenaPago(ref string[,] dat)
        {
            int contador;
            string cadena = "";
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);

            string[,] datos;
            XmlNodeList nodeList, dt;
            XmlDocument xmlDoc = new XmlDocument();

            cadena = tabla.RegresTipoCadenaPago();
            xmlDoc.LoadXml(cadena);
            nodeList = xmlDoc.GetElementsByTagName("DATOS");
            dt = ((XmlElement)nodeList[0]).GetElementsByTagName("TipoCadena");
            // Sized from the match count, so an empty reply list gives a 2-by-0 array rather than
            // an error.
            datos = new string[2, dt.Count];
            contador = 0;
            foreach (XmlElement nodo in dt)
            {
                datos[0, contador] = nodo.GetAttribute("COD_TipoCadena");
                datos[1, contador] = nodo.GetAttribute("DES_TipoCadena");
                contador += 1;
            }
            dat = datos;
        }

        /// <summary>
        /// Treats a successful DNS resolution of a public host name as having Internet access. This
        /// shows only that name resolution works, not that the catalog service itself can be
        /// reached.
        /// </summary>
        bool AccesoInternet()
        {
            try
            {
                // Only success or failure matters; the resolved addresses are not used.
                System.Net.IPHostEntry host = System.Net.Dns.GetHostEntry("www.google.com");
                mensaje_ = "";
                return true;
            }
            catch (Exception ex)
            {
                // Concatenating a null InnerException adds nothing, so this is the message plus a
                // newline when there is no inner exception.
                mensaje_ = ex.Message + Environment.NewLine + ex.InnerException;
                return false;
            }
        }

        /// <summary>
        /// Asks the service whether url and idUsuario are accepted; an empty reply means yes.
        /// mensaje returns the service's text, or a fixed offline message when the DNS check fails.
        /// url and idUsuario are not changed here.
        /// </summary>
        public bool ValidaServidor(ref string url, ref string idUsuario, ref string mensaje)
        {
            bool valida = false;
            valida = AccesoInternet();
            mensaje = mensaje_;
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            // The client is built even when offline, but it is only called in the branch below.
            tabla = new BrireTroClient(binding, endPoint);
            if (valida)
            {
                mensaje = tabla.ValidaServidor(url, idUsuario);
                // Any non-empty reply counts as a rejection, and its text is left in mensaje for
                // the caller.
                valida = (mensaje.Length == 0) ? true : false;
            }
            else
            {
                // Replaces the DNS error copied a few lines above, so the caller sees only this
                // fixed text when offline.
                mensaje = "No hay conexión de Internet";
            }

            return valida;
        }

        /// <summary>
        /// Returns the CFDI version the service reports for idUsuario, or 0 when the lookup fails
        /// or the reply is not an integer. mensaje explains a 0 result.
        /// </summary>
        public int VersionCfdiEnPortal(string idUsuario, ref string mensaje)
        {
            bool valida = false;
            valida = AccesoInternet();
            mensaje = mensaje_;
            int versionCFDI = 0;

            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            EndpointAddress endPoint = new EndpointAddress(urlEndPoint);
            tabla = new BrireTroClient(binding, endPoint);
            if (valida)
            {
                // On success mensaje is left holding the raw reply, for example "40" with 40
                // returned.
                mensaje = tabla.VersionCFDI(idUsuario);
                try
                {
                    // Convert.ToInt32 throws on text that is not an integer or is out of range;
                    // either case ends up in the catch below.
                    versionCFDI = Convert.ToInt32(mensaje);
                }
                catch
                {
                    // Every conversion failure is reported as the user not having CFDI enabled,
                    // whatever the reply actually said.
                    versionCFDI = 0;
                    mensaje = "El usuario no cuenta con CFDI activado.";
                }
            }
            else
            {
                versionCFDI = 0;
                mensaje = "No hay conexión de Internet";
            }

            return versionCFDI;
        }
    }
}
