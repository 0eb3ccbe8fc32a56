namespace BrireTro.Tablas {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class BrireTroClient : System.ServiceModel.ClientBase<BrireTro.Tablas.IBrireTro> {
        
        public BrireTroClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string Lista(BrireTro.Tablas.Tablas tabla) {
            return base.Channel.Lista(tabla);
        }
        
        public string Valida(string codigo, BrireTro.Tablas.Tablas tabla) {
            return base.Channel.Valida(codigo, tabla);
        }
        
        public string ValidaTotalCFDI(string tipo) {
            return base.Channel.ValidaTotalCFDI(tipo);
        }
        
        public string ValidaPedimentoCFDI(string patente, string aduana, string validacion, string añoCurso, string consecutivoAduana) {
            return base.Channel.ValidaPedimentoCFDI(patente, aduana, validacion, añoCurso, consecutivoAduana);
        }
        
        public string ValidaAduanaCFDI(int aduana) {
            return base.Channel.ValidaAduanaCFDI(aduana);
        }
        
        public string ValidaClaveProdServ(string id) {
            return base.Channel.ValidaClaveProdServ(id);
        }
        
        public string BusquedaCadena(string palabra) {
            return base.Channel.BusquedaCadena(palabra);
        }
        
        public string ValidaRegistroPago(string id) {
            return base.Channel.ValidaRegistroPago(id);
        }
        
        public string RegresTipoCadenaPago() {
            return base.Channel.RegresTipoCadenaPago();
        }
        
        public string ValidaServidor(string url, string idUsuario) {
            return base.Channel.ValidaServidor(url, idUsuario);
        }
        
        public string VersionCFDI(string idUsuario) {
            return base.Channel.VersionCFDI(idUsuario);
        }
    }
}
