/*
 * A modal dialog for looking up a product or service key. The typed text goes to the remote
 * BusquedaCadena call, and its XML reply fills the list with one row per ClaveProdServ element,
 * showing its Id and Nombre. Aceptar copies the selected row into the public fields and closes the
 * dialog with OK, so the caller reads id and nombre after ShowDialog returns OK. Enter runs a
 * search, because AcceptButton is the search button.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml;
using BrireTro.Tablas;

namespace Interface
{
    public partial class frmInicio : Form
    {
        public string id = "";
        public string nombre = "";

        private TextBox txtPalabra;
        private Button btnBuscar;
        private ListView lvClaves;
        private Button btnAceptar;
        private Button btnCancelar;

        public frmInicio()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.txtPalabra = new TextBox();
            this.btnBuscar = new Button();
            this.lvClaves = new ListView();
            this.btnAceptar = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            // txtPalabra
            this.txtPalabra.Location = new System.Drawing.Point(12, 12);
            this.txtPalabra.Name = "txtPalabra";
            this.txtPalabra.Size = new System.Drawing.Size(360, 20);
            // btnBuscar
            this.btnBuscar.Location = new System.Drawing.Point(380, 10);
            this.btnBuscar.Name = "btnBuscar";
            this.btnBuscar.Size = new System.Drawing.Size(90, 23);
            this.btnBuscar.Text = "Buscar";
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            // lvClaves
            this.lvClaves.Columns.Add("Clave", 90);
            this.lvClaves.Columns.Add("Descripción", 360);
            this.lvClaves.FullRowSelect = true;
            this.lvClaves.HideSelection = false;
            this.lvClaves.MultiSelect = false;
            this.lvClaves.Location = new System.Drawing.Point(12, 40);
            this.lvClaves.Name = "lvClaves";
            this.lvClaves.Size = new System.Drawing.Size(458, 250);
            this.lvClaves.View = View.Details;
            // btnAceptar
            this.btnAceptar.Location = new System.Drawing.Point(284, 298);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(90, 23);
            this.btnAceptar.Text = "Aceptar";
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            // btnCancelar
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(380, 298);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(90, 23);
            this.btnCancelar.Text = "Cancelar";
            // frmInicio
            this.AcceptButton = this.btnBuscar;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(482, 333);
            this.Controls.Add(this.txtPalabra);
            this.Controls.Add(this.btnBuscar);
            this.Controls.Add(this.lvClaves);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.btnCancelar);
            this.Name = "frmInicio";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Clave de producto o servicio";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            // Raised to 524288 bytes for both limits, so a broad search with a large reply is not
            // rejected.
            binding.MaxReceivedMessageSize = 524288;
            binding.ReaderQuotas.MaxStringContentLength = 524288;
            BrireTroClient tabla = new BrireTroClient(binding, new EndpointAddress("http://catalogos.example/TablasCFDi/BrireTro.svc"));

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(tabla.BusquedaCadena(txtPalabra.Text));
            // Cleared first, so rows from an earlier search don't stay mixed with the new results.
            lvClaves.Items.Clear();
            foreach (XmlElement nodo in xmlDoc.GetElementsByTagName("ClaveProdServ"))
                lvClaves.Items.Add(new ListViewItem(new string[] { nodo.GetAttribute("Id"), nodo.GetAttribute("Nombre") }));
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // With no row selected the click does nothing and the dialog stays open; id and nombre
            // keep their earlier values, which start as "".
            if (lvClaves.SelectedItems.Count == 0)
                return;
            id = lvClaves.SelectedItems[0].Text;
            nombre = lvClaves.SelectedItems[0].SubItems[1].Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
