using System;
using System.Windows.Forms;

namespace Interface
{
    public partial class frmInicio : Form
    {
        public string id = "";
        public string nombre = "";

        public frmInicio()
        {
        }
    }
}
