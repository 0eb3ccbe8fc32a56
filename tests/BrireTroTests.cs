/*
 * Tests BrireTro.BrireTro against the catalog server that CatalogosSat hosts in this process,
 * opened once for the class and closed after it. The calls cover catalog tables and keys per CFDI
 * version, total and customs-declaration checks, a user's server and portal version, and the
 * product-key search dialog. EnElDialogo drives that dialog from a timer on the test thread while
 * BuscaClaveProdServ has it open. SinInternet runs calls where no host name resolves.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Listas = BrireTro.BrireTro.Listas;

// The SAT-catalog stand-in (stubs/BrireTroServer) hosted in this process for the BrireTro tests; setup.sh points its
// fixed name at 127.0.0.1.
public class CatalogosSat : IDisposable
{
    /// <summary>
    /// Assigned on HiloAparte's thread; its Join makes the host visible here before the constructor
    /// returns.
    /// </summary>
    ServiceHost host;

    /// <summary>
    /// xUnit builds this fixture once for BrireTroTests and disposes it after the class's last
    /// test.
    /// </summary>
    public CatalogosSat()
    {
        HiloAparte.Ejecuta(() => host = BrireTroServer.Servidor.Abre());
    }

    public void Dispose()
    {
        HiloAparte.Ejecuta(() => host.Close());
    }
}

public class BrireTroTests : IClassFixture<CatalogosSat>
{
    readonly BrireTro.BrireTro bt = new BrireTro.BrireTro();

    [Fact]
    public void RegresaTablasCFDISegunVersion()
    {
        string[,] dat = null;
        // Row 0 holds the keys and row 1 their names, one column per entry: under version 40,
        // column 3 is key CP01 named Pagos, while version 33 gives another list.
        bt.RegresaTablasCFDI(ref dat, Listas.UsoCFDi, 40);
        Assert.Equal(4, dat.GetLength(1));
        Assert.Equal("CP01", dat[0, 3]);
        Assert.Equal("Pagos", dat[1, 3]);
        bt.RegresaTablasCFDI(ref dat, Listas.UsoCFDi, 33);
        Assert.Equal(new[] { "G01", "G03", "P01" }, Enumerable.Range(0, dat.GetLength(1)).Select(i => dat[0, i]));
        bt.RegresaTablasCFDI(ref dat, Listas.DocumentoAduanero, 40);
        Assert.Equal("Pedimento", dat[1, 0]);
    }

    [Fact]
    public void ValidaClaveCFDIDaElNombre()
    {
        Assert.Equal("Pago en una sola exhibición", bt.ValidaClaveCFDI("PUE", Listas.MetodoPago, 40));
        Assert.Equal("Congelados", bt.ValidaClaveCFDI("01", Listas.CondicionesEspeciales, 40));
    }

    [Fact]
    public void ClaveFueraDelCatalogoNoTieneNombre()
    {
        // A key missing from the catalog of the given version gives the empty string rather than
        // an exception, and the product-key lookup does the same.
        Assert.Equal("", bt.ValidaClaveCFDI("XXX", Listas.Monedas, 40));
        Assert.Equal("", bt.ValidaClaveCFDI("626", Listas.RegimenFiscal, 33));
        Assert.Equal("", bt.ValidaClaveProdServ("99999999"));
    }

    [Fact]
    public void ValidaTotalCFDIDentroDelLimite()
    {
        double maximo = 0;
        // The limit is inclusive: a total of exactly 100000000 passes and the ref argument
        // receives that limit; one cent more fails in the next test.
        Assert.True(bt.ValidaTotalCFDI(1, 100000000, ref maximo));
        Assert.Equal(100000000d, maximo);
    }

    [Fact]
    public void TotalSobreElLimiteNoValida()
    {
        double maximo = 0;
        Assert.False(bt.ValidaTotalCFDI(1, 100000000.01, ref maximo));
    }

    [Fact]
    public void ValidaPedimentoCFDI()
    {
        string mensaje = "", fecha = "";
        // año 23, aduana 47, patente 3807, dígito del año 3, consecutivo 000123
        Assert.True(bt.ValidaPedimentoCFDI(ref mensaje, "23  47  3807  3000123", ref fecha));
        Assert.Equal("Pedimento válido", mensaje);
        Assert.Equal("01/01/2023", fecha);
    }

    [Fact]
    public void PedimentoConOtroDigitoDelAnoNoValida()
    {
        string mensaje = "", fecha = "";
        // Here the last group opens with 4 while the year ends in 3, so the check fails, the
        // message names that digit and fecha stays empty.
        Assert.False(bt.ValidaPedimentoCFDI(ref mensaje, "23  47  3807  4000123", ref fecha));
        Assert.Contains("dígito del año 4", mensaje);
        Assert.Equal("", fecha);
    }

    [Fact]
    public void ValidaAduanaYClaveProdServ()
    {
        Assert.Equal("CIUDAD JUÁREZ, CIUDAD JUÁREZ, CHIHUAHUA.", bt.ValidaAduanaCFDI(7));
        Assert.Equal("Leche en polvo", bt.ValidaClaveProdServ("50131703"));
    }

    [Fact]
    public void BuscaClaveProdServEnElDialogo()
    {
        string clave = "", descripcion = "", mensaje = "";
        int filas = 0;
        // EnElDialogo only arms a timer, so it comes before BuscaClaveProdServ, which shows the
        // dialog and returns after the lambda has closed it with Aceptar.
        EnElDialogo(frm =>
        {
            // several searches in the dialog, none of them left waiting for the binding's timeout
            for (int i = 0; i < 8; i++)
            {
                // Eight clicks alternate the two words; the last one (i = 7) searches leche, and
                // its two rows are the ones counted and picked below.
                frm.Controls["txtPalabra"].Text = i % 2 == 0 ? "queso" : "leche";
                ((Button)frm.Controls["btnBuscar"]).PerformClick();
            }
            ListView lista = (ListView)frm.Controls["lvClaves"];
            filas = lista.Items.Count;
            lista.Items[1].Selected = true;
            ((Button)frm.Controls["btnAceptar"]).PerformClick();
        });
        Assert.True(bt.BuscaClaveProdServ(ref clave, ref descripcion, ref mensaje));
        Assert.Equal(2, filas);
        Assert.Equal("50131703", clave);
        Assert.Equal("Leche en polvo", descripcion);
        // the caller's later calls on the same thread answer too
        for (int i = 0; i < 8; i++)
            Assert.Equal(40, bt.VersionCfdiEnPortal("PS0001", ref mensaje));
    }

    [Fact]
    public void DialogoCanceladoDejaLaClaveVacia()
    {
        // Starting from x shows that cancelling writes empty strings into both ref arguments
        // instead of leaving them as they were.
        string clave = "x", descripcion = "x", mensaje = "";
        EnElDialogo(frm =>
        {
            frm.Controls["txtPalabra"].Text = "queso";
            ((Button)frm.Controls["btnBuscar"]).PerformClick();
            ((ListView)frm.Controls["lvClaves"]).Items[0].Selected = true;
            ((Button)frm.Controls["btnCancelar"]).PerformClick();
        });
        bt.BuscaClaveProdServ(ref clave, ref descripcion, ref mensaje);
        Assert.Equal("", clave);
        Assert.Equal("", descripcion);
    }

    [Fact]
    public void FormaPagoBancarizadaYTipoCadenaPago()
    {
        string[,] dat = null;
        // Row 0 holds field names and row 1 their descriptions: payment form 03 puts
        // TIPO_CADENAPAGO in column 5, 02 puts AYUDA_ORDENANTE there, and 01 leaves the first cell
        // null.
        bt.FormaPagoBancarizada(ref dat, "03");
        Assert.Equal("NUM_OPERACION", dat[0, 0]);
        Assert.Equal("TIPO_CADENAPAGO", dat[0, 5]);
        Assert.Equal("RFC del banco receptor", dat[1, 9]);
        bt.FormaPagoBancarizada(ref dat, "02");
        Assert.Equal("AYUDA_ORDENANTE", dat[0, 5]);
        bt.FormaPagoBancarizada(ref dat, "01");
        Assert.Null(dat[0, 0]);
        bt.RegresTipoCadenaPago(ref dat);
        Assert.Equal(new[,] { { "01" }, { "SPEI" } }, dat);
    }

    [Fact]
    public void ValidaServidorDelUsuario()
    {
        string url = "http://catalogos-test.example/TablasCFDi/BrireTro.svc", usuario = "PS0002", mensaje = "";
        Assert.True(bt.ValidaServidor(ref url, ref usuario, ref mensaje));
        Assert.Equal("", mensaje);
        usuario = "PS0001";
        Assert.False(bt.ValidaServidor(ref url, ref usuario, ref mensaje));
        Assert.Contains("no corresponde al usuario PS0001", mensaje);
    }

    [Fact]
    public void VersionCfdiEnPortal()
    {
        string mensaje = "";
        Assert.Equal(40, bt.VersionCfdiEnPortal("PS0001", ref mensaje));
        Assert.Equal(33, bt.VersionCfdiEnPortal("PS0002", ref mensaje));
    }

    [Fact]
    public void UsuarioSinCfdiEsVersionCero()
    {
        string mensaje = "";
        Assert.Equal(0, bt.VersionCfdiEnPortal("PS0003", ref mensaje));
        Assert.Equal("El usuario no cuenta con CFDI activado.", mensaje);
    }

    [Fact]
    public void SinInternetNoConsulta()
    {
        string mensaje = "", url = "http://catalogos.example/TablasCFDi/BrireTro.svc", usuario = "PS0001", clave = "", descripcion = "";
        bool hayRed = true;
        // Assertions inside the lambda run on SinInternet's thread; a failure there is captured
        // and rethrown on the test thread.
        SinInternet(() =>
        {
            Assert.Equal(0, bt.VersionCfdiEnPortal("PS0001", ref mensaje));
            Assert.Equal("No hay conexión de Internet", mensaje);
            Assert.False(bt.ValidaServidor(ref url, ref usuario, ref mensaje));
            Assert.Equal("No hay conexión de Internet", mensaje);
            hayRed = bt.BuscaClaveProdServ(ref clave, ref descripcion, ref mensaje);
        });
        Assert.False(hayRed);
        Assert.NotEqual("", mensaje);
    }

    // Drives the search dialog from a timer of this thread once BuscaClaveProdServ has shown it.
    static void EnElDialogo(Action<Form> accion)
    {
        // A Windows Forms timer raises Tick on the thread that created it, through that thread's
        // message loop while the dialog is open, so accion reaches the controls from their own
        // thread.
        var reloj = new System.Windows.Forms.Timer { Interval = 100 };
        reloj.Tick += (s, e) =>
        {
            // Until a visible frmInicio exists, the tick just returns and the timer keeps polling
            // every 100 ms.
            Form frm = Application.OpenForms.OfType<Interface.frmInicio>().FirstOrDefault(f => f.Visible);
            if (frm == null)
                return;
            reloj.Dispose();
            accion(frm);
        };
        reloj.Start();
    }

    [DllImport("libc", SetLastError = true)]
    static extern int unshare(int banderas);

    [DllImport("libc", SetLastError = true)]
    static extern int mount(string origen, string destino, string tipo, ulong banderas, IntPtr datos);

    // Runs the calls on a thread of its own mount namespace, where /etc/hosts and /etc/resolv.conf are empty, so
    // www.google.com does not resolve there while the machine's hosts file stays as it is for everybody else.
    static void SinInternet(Action accion)
    {
        // Linux values: CLONE_NEWNS asks unshare for a new mount namespace, and MS_BIND, MS_REC
        // and MS_PRIVATE make a bind mount, act on the whole tree and stop propagation.
        const int CLONE_NEWNS = 0x20000;
        const ulong MS_BIND = 0x1000, MS_REC = 0x4000, MS_PRIVATE = 0x40000;
        string vacio = Path.GetTempFileName();
        ExceptionDispatchInfo error = null;
        Thread hilo = new Thread(() =>
        {
            try
            {
                // Every call must return 0; without the privilege to unshare or mount, the
                // assertion fails before accion runs.
                Assert.Equal(0, unshare(CLONE_NEWNS));
                // Marking every mount private keeps the two bind mounts below from propagating
                // back to the namespace the rest of the process uses.
                Assert.Equal(0, mount("none", "/", null, MS_REC | MS_PRIVATE, IntPtr.Zero));
                Assert.Equal(0, mount(vacio, "/etc/hosts", null, MS_BIND, IntPtr.Zero));
                Assert.Equal(0, mount(vacio, "/etc/resolv.conf", null, MS_BIND, IntPtr.Zero));
                accion();
            }
            catch (Exception e)
            {
                // An exception left unhandled on this thread would end the process; capturing it
                // lets Throw below fail the test on the calling thread with the original stack.
                error = ExceptionDispatchInfo.Capture(e);
            }
        });
        hilo.Start();
        hilo.Join();
        File.Delete(vacio);
        error?.Throw();
    }
}
