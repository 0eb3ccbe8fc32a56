/*
 * Computes an article's price with and without taxes under the configured pricing parameters, and
 * keeps the results in fields that callers read through get-only properties. The public entry
 * points (discount, manual price change, price from a pre-tax amount) first build a pair of prices
 * from the article's tax rates. They may then check the user's discount limit or load the
 * article's cost. Finally they pass through RecalcularPrecioPorParametros; for a manual change
 * this happens only when the discount check passes. That method reads the tax and general price
 * settings from the database and hands them to RecalcularPorParametros, which rebuilds both prices
 * from whichever one is the base. Each calculation overwrites the shared result fields, so the
 * properties reflect only the most recent call.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using PS_Conexiones;
using LandeTec;

namespace PS_ControlPrecios
{
    /// <summary>
    /// AutoDual with ComVisible exposes the public members, properties included, to COM clients
    /// through a dual interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual), System.Runtime.InteropServices.ComVisible(true)]
    public class PoliticasPrecios
    {
        /// <summary>
        /// Tax code overrides used by the six-argument RecalcularPrecioPorParametros. While
        /// iImpto1_ is -1, the article's own tax codes are used. Any other value sends both
        /// iImpto1_ and iImpto2_ as the codes instead.
        /// </summary>
        public int iImpto1_ = -1;
        public int iImpto2_ = -1;
        public bool bImpto1Grava_ = false;

        /// <summary>
        /// -1 keeps the price base read from tblParametrosGenerales. Any other value overrides that
        /// base inside RecalcularPrecioPorParametros, by the mapping written there.
        /// </summary>
        public int precioAntesImp = -1;

        internal bool bImpuestoGravable = false;
        internal int iCodigoMonedaArticulo = 1;
        /// <summary>
        /// Result pair of the latest calculation. The entry points fill them once with a first
        /// estimate, and RecalcularPorParametros then overwrites them. A zero base price makes it
        /// reset both to 0 and return early.
        /// </summary>
        internal decimal cPrecioConImpuesto = 0m;
        internal decimal cPrecioSinImpuesto = 0m;
        /// <summary>
        /// Fixed tax amount set by RecalcularPorParametros. It is subtracted before the percentage
        /// taxes are applied and added back afterwards, so it never forms part of the percentage
        /// base.
        /// </summary>
        internal decimal cImpuestoPorImporte = 0m;
        internal decimal cPorcentajeImpuesto1 = 0m;
        internal decimal cPorcentajeImpuesto2 = 0m;
        /// <summary>
        /// Cost loaded by CostoDelArticulo and already converted by the currency's exchange rate.
        /// It keeps its previous value when no entry point asks to validate the cost.
        /// </summary>
        internal decimal cCostoArticulo = 0m;

        /// <summary>
        /// Set only by ValidarCambioDePrecios when it rejects a discount.
        /// </summary>
        internal string sMensajeDevuelto = "";
        /// <summary>
        /// Per-tax fixed amounts after multiplying by the equivalence factor. The
        /// cCuotaImpuestoBase pair below keeps the same amounts before scaling.
        /// </summary>
        internal decimal cCuotaImporImpuesto1 = 0;
        internal decimal cCuotaImporImpuesto2 = 0;
        internal decimal cCuotaImpuestoBase1 = 0;
        internal decimal cCuotaImpuestoBase2 = 0;
        /// <summary>
        /// Assigned only when RecalcularPrecioPorParametros receives a negative first tax code,
        /// that is, when rates come from the article.
        /// </summary>
        internal decimal cEquivUnidad = 0;

        public bool Impuesto1Gravable
        {
            get { return bImpuestoGravable; }
        }

        public int CodigoMonedaArticulo
        {
            get { return iCodigoMonedaArticulo; }
        }

        public decimal ImpuestoEnImporte
        {
            get { return cImpuestoPorImporte; }
        }

        public decimal PorcentajeImpuesto1
        {
            get { return cPorcentajeImpuesto1; }
        }

        public decimal PorcentajeImpuesto2
        {
            get { return cPorcentajeImpuesto2; }
        }

        public decimal PrecioConImpuesto
        {
            get { return cPrecioConImpuesto; }
        }

        public decimal PrecioSinImpuesto
        {
            get { return cPrecioSinImpuesto; }
        }

        public decimal CostoArticulo
        {
            get { return cCostoArticulo; }
        }

        public string MensajeDevuelto
        {
            get { return sMensajeDevuelto; }
        }


        /// <summary>
        /// Loads the article to learn its tax codes, then delegates to the eight-argument overload.
        /// The result is that overload's result, which is true whenever no exception escapes.
        /// </summary>
        public bool RecalcularPrecioPorParametros(string CadenaDeConexion, string CodigoDeArticulo, decimal PrecioActualSinImpuesto, decimal PrecioActualConImpuesto, decimal ImpuestoActualEnImporte, decimal cEqiv_)
        {
            bool Retorna = false;
            LandeTec.Articulo objArt = new LandeTec.Articulo();
            objArt.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);

            bool Grav = objArt.Impuesto1Gravable;
            int Imp1 = objArt.CodigoImpuesto1;
            int Imp2 = objArt.CodigoImpuesto2;

            objArt = null;

            if (iImpto1_ == -1)
                Retorna = RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, PrecioActualSinImpuesto, PrecioActualConImpuesto, ImpuestoActualEnImporte, Imp1, Imp2, cEqiv_);
            else
                Retorna = RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, PrecioActualSinImpuesto, PrecioActualConImpuesto, ImpuestoActualEnImporte, iImpto1_, iImpto2_, cEqiv_);

            return Retorna;
        }

        /// <summary>
        /// Collects tax rates, the gravable flag and fixed tax amounts, plus the general price
        /// base, decimals and truncation. It then recalculates both prices from them. A negative
        /// first code takes rates from the article, a positive code reads tblImpuestos, and zero
        /// leaves that tax at 0.
        /// </summary>
        public bool RecalcularPrecioPorParametros(string CadenaDeConexion, string CodigoDelArticulo, decimal PrecioActualSinImpuesto, decimal PrecioActualConImpuesto, decimal ImpuestoActualEnImporte, int CodigoDeImpuesto1, int CodigoDeImpuesto2, decimal equivalencia_)
        {
            bool Devuelve = false;
            bool Truncado = false;
            bool Impuesto1EsGravable = false;

            byte bBasePrecio = 0;
            byte bDecimalesPrecio = 0;
            decimal PorcentajeImpuesto1 = 0m;
            decimal PorcentajeImpuesto2 = 0m;
            // These locals shadow the fields of the same name. The fields are filled later by
            // RecalcularPorParametros.
            decimal cCuotaImpuestoBase1 = 0;
            decimal cCuotaImpuestoBase2 = 0;
            int iEnImporto1 = 0;
            int iEnImporto2 = 0;

            DataTable dt;

            Conexiones.Conexion(CadenaDeConexion);
            LandeTec.Articulo objArt = new LandeTec.Articulo();
            objArt.DefinicionArticulo(CadenaDeConexion, ref CodigoDelArticulo);
            string CodigoPrincipal = objArt.CodigoPrincipalArticulo;


            // Article values here can still be replaced in part. A positive second code overwrites
            // PorcentajeImpuesto2 and the second fixed amount with the row from tblImpuestos.
            if (CodigoDeImpuesto1 < 0)
            {
                Impuesto1EsGravable = objArt.Impuesto1Gravable;
                PorcentajeImpuesto1 = objArt.PorcentajeImpuesto1;
                PorcentajeImpuesto2 = objArt.PorcentajeImpuesto2;
                cCuotaImpuestoBase1 = objArt.CuotaBaseImpuesto1;
                cCuotaImpuestoBase2 = objArt.CuotaBaseImpuesto2;
                cEquivUnidad = equivalencia_;
            }


            if (CodigoDeImpuesto1 > 0)
            {
                DataTable DTImpuesto1 = new DataTable();
                // Only the first row is used. With no row, the rate, fixed amount and flags stay
                // at 0 or false. A NULL column becomes an empty string after ToString, and Convert
                // then throws FormatException.
                DTImpuesto1 = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT POR_IMP,GRAVA_IMP, EN_IMPORTE, IMPTE_IMP FROM tblImpuestos WHERE COD_IMP=" + CodigoDeImpuesto1.ToString() + ";");
                if (DTImpuesto1.Rows.Count != 0)
                {
                    PorcentajeImpuesto1 = Convert.ToDecimal(DTImpuesto1.Rows[0]["POR_IMP"].ToString());
                    if (Convert.ToByte(DTImpuesto1.Rows[0]["GRAVA_IMP"].ToString()) == 1)
                        Impuesto1EsGravable = true;
                    else
                        Impuesto1EsGravable = false;
                    cCuotaImpuestoBase1 = Convert.ToDecimal(DTImpuesto1.Rows[0]["IMPTE_IMP"].ToString());
                    iEnImporto1 = Convert.ToInt32(DTImpuesto1.Rows[0]["EN_IMPORTE"].ToString());
                }
                DTImpuesto1.Clear();
                DTImpuesto1.Dispose();
            }


            if (CodigoDeImpuesto2 > 0)
            {
                DataTable DTImpuesto2 = new DataTable();
                // The second tax has no gravable flag. Whether it is charged on top of the first
                // tax depends only on the first tax's GRAVA_IMP.
                DTImpuesto2 = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT POR_IMP, EN_IMPORTE, IMPTE_IMP FROM tblImpuestos WHERE COD_IMP=" + CodigoDeImpuesto2.ToString() + ";");
                if (DTImpuesto2.Rows.Count != 0)
                {
                    PorcentajeImpuesto2 = Convert.ToDecimal(DTImpuesto2.Rows[0]["POR_IMP"].ToString());
                    cCuotaImpuestoBase2 = Convert.ToDecimal(DTImpuesto2.Rows[0]["IMPTE_IMP"].ToString());
                    iEnImporto2 =  Convert.ToInt32(DTImpuesto2.Rows[0]["EN_IMPORTE"].ToString());
                }
                DTImpuesto2.Clear();
                DTImpuesto2.Dispose();
            }

            dt = new DataTable();
            // Without a row the defaults hold: base 0 (price before taxes), 0 decimals (whole
            // prices) and no truncation.
            dt = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT PRECIO_BASE,PRECIO_DECIMAL,PRECIO_TRUNCAR FROM tblParametrosGenerales;");
            if (dt.Rows.Count != 0)
            {
                bBasePrecio = Convert.ToByte(dt.Rows[0]["PRECIO_BASE"].ToString());
                bDecimalesPrecio = Convert.ToByte(dt.Rows[0]["PRECIO_DECIMAL"].ToString());
                if (Convert.ToByte(dt.Rows[0]["PRECIO_TRUNCAR"].ToString()) == 1)
                    Truncado = true;
                else
                    Truncado = false;
            }
            dt.Clear();
            dt.Dispose();

            // The field is applied after the table is read, so any value other than -1 wins over
            // PRECIO_BASE.
            if (!(precioAntesImp == -1))
            {
                if (precioAntesImp == 0)// 0 Es antes de impuesto
                    bBasePrecio = 1; //1 es después de impuestos
                else    // 1 Es Después de Impuestos
                    bBasePrecio = 0; //0 es Antes de impuestos
            }

            RecalcularPorParametros(bBasePrecio, Truncado, Impuesto1EsGravable, bDecimalesPrecio, PorcentajeImpuesto1, PorcentajeImpuesto2, PrecioActualSinImpuesto, PrecioActualConImpuesto, ImpuestoActualEnImporte, equivalencia_, cCuotaImpuestoBase1, iEnImporto1, cCuotaImpuestoBase2, iEnImporto2);
            Devuelve = true;

            return Devuelve;
        }

        /// <summary>
        /// Rebuilds both prices from the base one. Base 0 rounds or truncates the pre-tax price and
        /// adds taxes; base 1 rounds the taxed price and removes them. Only the base price is
        /// rounded. The derived price keeps whatever precision the arithmetic gives.
        /// </summary>
        public void RecalcularPorParametros(byte bBaseParaPrecio, bool bTruncarPrecio, bool Impuesto1EsGravable, byte DecimalesParaPrecioBase, decimal PorcentajeDeImpuesto1, decimal PorcentajeDeImpuesto2, decimal PrecioActualSinImpuesto, decimal PrecioActualConImpuesto, decimal ImpuestoActualEnImporte, decimal equivalencia, decimal cCuotaBaseImp1, decimal enImporte1, decimal cCuotaBaseImp2, decimal enImporte2)
        {
            cPrecioSinImpuesto = 0m;
            cPrecioConImpuesto = 0m;
            if (bBaseParaPrecio == 0) // 0=Antes de aplicar los impuestos (PrecioActualSinImpuesto debe ser mayor a cero),
            {
                // Returning here leaves both prices at 0 and keeps the fixed-amount fields from
                // any earlier call.
                if (PrecioActualSinImpuesto == 0) return;
            }
            else           // ===== o cuando 1=Despues de aplicado los impuestos (PrecioActualConImpuesto debe ser mayor a cero)
            {
                if (PrecioActualConImpuesto == 0) return;
            }

            // Both inputs are limited to 4 decimals before any other use, so later formatting
            // starts from at most 4 places.
            PrecioActualSinImpuesto = Math.Round(PrecioActualSinImpuesto, 4);
            PrecioActualConImpuesto = Math.Round(PrecioActualConImpuesto, 4);

            decimal PrecioMasImpuesto = 0m;
            string FormaDeNumero = "";
            // Values above 4 fall back to two decimals when rounding. TruncarImporte still
            // receives the raw count, so truncation honours it.
            switch (DecimalesParaPrecioBase)
            {
                case 0:
                    FormaDeNumero = "F0";
                    break;
                case 1:
                    FormaDeNumero = "F1";
                    break;
                case 2:
                    FormaDeNumero = "F2";
                    break;
                case 3:
                    FormaDeNumero = "F3";
                    break;
                case 4:
                    FormaDeNumero = "F4";
                    break;
                default:
                    FormaDeNumero = "F2";
                    break;
            }

            cPrecioSinImpuesto = PrecioActualSinImpuesto;
            cPrecioConImpuesto = PrecioActualConImpuesto;
            cImpuestoPorImporte = ImpuestoActualEnImporte;
            cCuotaImpuestoBase1 = cCuotaBaseImp1;
            cCuotaImpuestoBase2 = cCuotaBaseImp2;

            // The fixed amounts are scaled by the equivalence factor. For example, 0.5 with
            // equivalencia 12 becomes 6.0, and an equivalence of 0 removes the fixed amounts
            // altogether.
            cCuotaBaseImp1 = cCuotaBaseImp1 * equivalencia;
            cCuotaBaseImp2 = cCuotaBaseImp2 * equivalencia;

            cCuotaImporImpuesto1 = cCuotaBaseImp1;
            cCuotaImporImpuesto2 = cCuotaBaseImp2;

            if (bBaseParaPrecio == 0)
            {
                // Rounding goes through a fixed-point format string and back to decimal. 12.345
                // with F2 gives 12.35, while truncation gives 12.34.
                cPrecioSinImpuesto = bTruncarPrecio ? PoliticasPrecios.TruncarImporte(cPrecioSinImpuesto, DecimalesParaPrecioBase) : Convert.ToDecimal(cPrecioSinImpuesto.ToString(FormaDeNumero));
                PrecioMasImpuesto = cPrecioSinImpuesto - cImpuestoPorImporte;
                // From here the two percentage parameters hold tax amounts, not rates. Example,
                // not gravable: base 100 with 10% and 5% gives 10 and 5, so the price is 115. When
                // gravable, the second tax is charged on base + first fixed amount + first tax.
                if (!Impuesto1EsGravable)
                {
                    PorcentajeDeImpuesto1 = PrecioMasImpuesto * (PorcentajeDeImpuesto1 / 100);
                    PorcentajeDeImpuesto2 = PrecioMasImpuesto * (PorcentajeDeImpuesto2 / 100);
                }
                else
                {
                    PorcentajeDeImpuesto1 = PrecioMasImpuesto * (PorcentajeDeImpuesto1 / 100);
                    // Gravable example: base 100, 10%, 5% and first fixed amount 2 gives 10 and
                    // (100+2+10)*0.05 = 5.6. Adding the fixed amount 2 makes the price 117.6.
                    PorcentajeDeImpuesto2 = (PrecioMasImpuesto + cCuotaBaseImp1 + PorcentajeDeImpuesto1) * (PorcentajeDeImpuesto2 / 100);
                }
                PrecioMasImpuesto = PrecioMasImpuesto + PorcentajeDeImpuesto1 + PorcentajeDeImpuesto2 + cCuotaBaseImp1 + cCuotaBaseImp2;
                // Example with a fixed tax amount of 10: a pre-tax price of 110 has percentages
                // applied to 100 only. At 16% that gives 116, plus 10 makes 126.
                PrecioMasImpuesto += cImpuestoPorImporte;
                cPrecioConImpuesto = PrecioMasImpuesto;
            }
            else
            {
                cPrecioConImpuesto = bTruncarPrecio ? PoliticasPrecios.TruncarImporte(cPrecioConImpuesto, DecimalesParaPrecioBase) : Convert.ToDecimal(cPrecioConImpuesto.ToString(FormaDeNumero));
                PrecioMasImpuesto = cPrecioConImpuesto - cImpuestoPorImporte;

                if (!Impuesto1EsGravable)
                {
                    // Reverse of the non-gravable case. The fixed amounts are removed first, then
                    // the sum of both rates. Example: 117 with a fixed amount of 2 and 10%+5%
                    // gives (117-2)/1.15 = 100. Each step is rounded to 4 places.
                    PrecioMasImpuesto = Math.Round(PrecioMasImpuesto - cCuotaBaseImp1 - cCuotaBaseImp2, 4);
                    PrecioMasImpuesto = Math.Round(PrecioMasImpuesto / (1 + (PorcentajeDeImpuesto1 + PorcentajeDeImpuesto2) / 100), 4);
                }
                else
                {
                    // The taxes are undone in the reverse order they were added, because the
                    // second tax was charged on top of the first. Example: 117.6/1.05 = 112, minus
                    // 2 is 110, and 110/1.10 = 100.
                    PrecioMasImpuesto -= cCuotaBaseImp2;
                    PrecioMasImpuesto /= 1 + PorcentajeDeImpuesto2 / 100;

                    PrecioMasImpuesto -= cCuotaBaseImp1;
                    PrecioMasImpuesto /= 1 + PorcentajeDeImpuesto1 / 100;
                }
                PrecioMasImpuesto += cImpuestoPorImporte;
                cPrecioSinImpuesto = PrecioMasImpuesto;
            }
        }

        /// <summary>
        /// Truncates toward zero at the given number of decimals. Example: 12.3456 with 2 gives
        /// Truncate(1234.56)/100 = 12.34, and -12.3456 gives -12.34. A count above 28, or a very
        /// large amount, overflows the decimal conversion or the multiplication.
        /// </summary>
        public static decimal TruncarImporte(decimal Importe, byte Decimales)
        {
            decimal factor = 0m;
            decimal coef = ((decimal)Math.Pow(10, Decimales));
            factor = Math.Truncate(Importe * coef);
            return factor / coef;
        }
        /// <summary>
        /// Applies a percentage discount. The rounded and, without a fixed tax amount, discounted
        /// pre-tax price goes back through the ref parameter. The result fields are then
        /// recalculated by policy through RecalcularPrecioPorParametros, and the method returns
        /// true whenever no exception escapes.
        /// </summary>
        public bool PrecioDescuentoConImpuesto(string CadenaDeConexion, string CodigoDeArticulo, string UnidadMovimiento, ref decimal PrecioActualSinImpuesto, decimal ImpuestoEnImporte, decimal PorcentajeDeDescuento, bool ValidarCosto, decimal cEquiv)
        {
            bool Devuelta = false;
            PrecioActualSinImpuesto = Math.Round(PrecioActualSinImpuesto, 4);
            bool Grava = false;
            int Moneda = 1;
            decimal PrecioCImp = 0;
            decimal iP = 0, iP2 = 0;

            LandeTec.Articulo objArt = new LandeTec.Articulo();
            objArt.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);

            Grava = objArt.Impuesto1Gravable;
            iP = objArt.PorcentajeImpuesto1;
            iP2 = objArt.PorcentajeImpuesto2;
            Moneda = objArt.CodigoDeMoneda;

            // With a fixed tax amount, the discount applies to the taxed price and the pre-tax
            // price is derived back from it. Otherwise the discount applies to the pre-tax price
            // and the taxes are added afterwards.
            if (ImpuestoEnImporte > 0)
            {
                PrecioCImp = PrecioActualSinImpuesto - ImpuestoEnImporte;
                // Rates stack only when the first tax is gravable and a second tax exists. Example
                // with 10% and 5%: compounded, 100 becomes 100*1.10*1.05 = 115.5; otherwise it
                // becomes 100*1.15 = 115.
                if (!Grava || iP2 == 0)
                {
                    PrecioCImp = PrecioCImp * (1 + ((iP + iP2) / 100));
                }
                else
                {
                    PrecioCImp *= (1 + (iP / 100));
                    PrecioCImp *= (1 + (iP2 / 100));
                }     
                PrecioCImp = PrecioCImp + ImpuestoEnImporte;
                cPrecioConImpuesto = PrecioCImp;
                cPrecioSinImpuesto = PrecioActualSinImpuesto;

                // Example: a taxed price of 126 with a 10% discount becomes 113.4.
                cPrecioConImpuesto = cPrecioConImpuesto - (cPrecioConImpuesto * (PorcentajeDeDescuento / 100));

                cPrecioSinImpuesto = cPrecioConImpuesto - ImpuestoEnImporte;
                // With both rates at zero the division is skipped, and only the fixed amount is
                // removed and added back.
                if (iP + iP2 > 0)
                {
                    if (!Grava || iP2 == 0) 
                    {
                        cPrecioSinImpuesto /= (1 + ((iP + iP2)) / 100);
                    }            
                    else
                    {
                        cPrecioSinImpuesto /= (1 + (iP2 / 100));
                        cPrecioSinImpuesto /= (1 + (iP / 100));
                    }             
                }
                cPrecioSinImpuesto = cPrecioSinImpuesto + ImpuestoEnImporte;
            }
            else
            {
                // Example: 100 less 10% is 90, and with a 16% rate the taxed price becomes 104.4.
                PrecioActualSinImpuesto = PrecioActualSinImpuesto - (PrecioActualSinImpuesto * (PorcentajeDeDescuento / 100));
                PrecioCImp = PrecioActualSinImpuesto;
                if (!Grava || iP2 == 0) 
                {
                    PrecioCImp = PrecioCImp * (1 + ((iP + iP2) / 100)); // Precio Con Impuesto
                }
                else
                {
                    PrecioCImp *= (1 + (iP / 100));
                    PrecioCImp *= (1 + (iP2 / 100));
                }                  
                cPrecioConImpuesto = PrecioCImp;
                cPrecioSinImpuesto = PrecioActualSinImpuesto;
            }

            if (ValidarCosto == true)
            {
                // The cost is loaded before the final recalculation, which does not read or change
                // cCostoArticulo.
                this.CostoDelArticulo(CadenaDeConexion, CodigoDeArticulo, UnidadMovimiento, Moneda);
            }

            this.RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, cPrecioSinImpuesto, cPrecioConImpuesto, ImpuestoEnImporte, cEquiv);
            Devuelta = true;

            return Devuelta;

        }

        /// <summary>
        /// Takes a new taxed price typed by the user, converts it with the article's exchange rate
        /// and strips the taxes to get the pre-tax price. It optionally checks the discount limit
        /// and cost, then recalculates by policy. It returns false only when the discount check
        /// fails.
        /// </summary>
        public bool PrecioModificadoConImpuesto(string CadenaDeConexion, string CodigoDeUsuario, string CodigoDeArticulo, string UnidadMovimiento, decimal PrecioActualSinImpuesto, decimal ImpuestoEnImporte, decimal PrecioNuevoConImpuesto, bool ValidarDescuento, bool ValidarCosto, decimal cEqiv)
        {
            bool Responde = false;
            bool Grava = false;
            int Moneda = 0;
            decimal tIv1 = 0;
            decimal tIv2 = 0;
            decimal tIv = 0;
            decimal tipoDeCambio = 0;


            LandeTec.Articulo objArt = new LandeTec.Articulo();
            objArt.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);

            Grava = objArt.Impuesto1Gravable;
            tIv1 = objArt.PorcentajeImpuesto1;
            tIv2 = objArt.PorcentajeImpuesto2;
            Moneda = objArt.CodigoDeMoneda;
            tipoDeCambio = objArt.TipoDeCambio;


            // An exchange rate of 0 from the article turns the new price into 0.
            PrecioNuevoConImpuesto = PrecioNuevoConImpuesto * tipoDeCambio;

            tIv = PrecioNuevoConImpuesto - ImpuestoEnImporte;

            // Example at 16% with exchange rate 1: 116 becomes 100. With 10% gravable and 5%,
            // 115.5/1.05/1.10 = 100.
            if (!Grava || tIv2 == 0)
            {
                tIv = tIv / (1 + (tIv1 + tIv2) / 100);
            }
            else
            {
                tIv /= (1 + (tIv2 / 100));
                tIv /= (1 + (tIv1 / 100));
            }

            // The taxed price is rounded to 4 places through the F4 format, while the pre-tax
            // price keeps full precision.
            cPrecioConImpuesto = Convert.ToDecimal(PrecioNuevoConImpuesto.ToString("F4"));
            cPrecioSinImpuesto = tIv + ImpuestoEnImporte;

            Responde = true;

            if (ValidarDescuento == true)
            {
                // The comparison uses the pre-tax prices on both sides. On rejection, the computed
                // pair stays in the fields, and neither the cost load nor the recalculation runs.
                Responde = this.ValidarCambioDePrecios(CadenaDeConexion, CodigoDeUsuario, PrecioActualSinImpuesto, cPrecioSinImpuesto);
            }

            if (Responde == true && ValidarCosto == true)
            {
                this.CostoDelArticulo(CadenaDeConexion, CodigoDeArticulo, UnidadMovimiento, Moneda);
            }

            if (Responde == true)
            {
                this.RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, cPrecioSinImpuesto, cPrecioConImpuesto, ImpuestoEnImporte, cEqiv);
            }

            return Responde;


        }

        /// <summary>
        /// Builds the taxed price from a pre-tax price the same way the discount method does, but
        /// with no discount. It then recalculates by policy and returns the final taxed price, so
        /// the general rounding settings shape the value returned.
        /// </summary>
        public decimal CalcularPrecioConImpuesto(string CadenaDeConexion, string CodigoDeArticulo, decimal PrecioNuevoSinImpuestos, decimal ImpuestoEnImporte, decimal Eqv)
        {
            decimal Devuelve = 0;
            bool Grava = false;
            decimal PrecioCImp = 0;
            decimal iP = 0, iP2 = 0;

            LandeTec.Articulo objArt = new LandeTec.Articulo();
            objArt.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);

            Grava = objArt.Impuesto1Gravable;
            iP = objArt.PorcentajeImpuesto1;
            iP2 = objArt.PorcentajeImpuesto2;

            if (ImpuestoEnImporte > 0)
            {
                PrecioCImp = PrecioNuevoSinImpuestos - ImpuestoEnImporte;
                if (!Grava || iP2 == 0)
                {
                    PrecioCImp = PrecioCImp * (1 + ((iP + iP2) / 100)); // Precio Con Impuesto
                }
                else
                {
                    PrecioCImp *= (1 + (iP / 100));
                    PrecioCImp *= (1 + (iP2 / 100));
                }
                PrecioCImp = PrecioCImp + ImpuestoEnImporte;        
                cPrecioConImpuesto = PrecioCImp;
                cPrecioSinImpuesto = PrecioNuevoSinImpuestos;

                // The pre-tax price is derived back from the taxed one. Example: 110 with a fixed
                // amount of 10 at 16% goes to 126 and returns to (126-10)/1.16+10 = 110.
                cPrecioSinImpuesto = cPrecioConImpuesto - ImpuestoEnImporte;
                if (iP + iP2 > 0)
                {
                    if (!Grava || iP2 == 0) 
                    {
                        cPrecioSinImpuesto /= (1 + ((iP + iP2)) / 100);
                    }
                    else
                    {
                        cPrecioSinImpuesto /= (1 + (iP2 / 100));
                        cPrecioSinImpuesto /= (1 + (iP / 100));
                    }         
                }
                cPrecioSinImpuesto = cPrecioSinImpuesto + ImpuestoEnImporte;
            }
            else
            {
                PrecioCImp = PrecioNuevoSinImpuestos;
                if (!Grava || iP2 == 0)
                {
                    PrecioCImp = PrecioCImp * (1 + ((iP + iP2) / 100)); // Precio Con Impuesto
                }
                else
                {
                    PrecioCImp *= (1 + (iP / 100));
                    PrecioCImp *= (1 + (iP2 / 100));
                }                     
                cPrecioConImpuesto = PrecioCImp;
                cPrecioSinImpuesto = PrecioNuevoSinImpuestos;
            }

            RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, cPrecioSinImpuesto, cPrecioConImpuesto, ImpuestoEnImporte, Eqv);

            Devuelve = cPrecioConImpuesto;


            return Devuelve;
        }
        private void CalcularPreciosRecepcionPorUnidad(string CadenaDeConexion, ref string[,] ArregloArticulos)
        {
        }
        /// <summary>
        /// Only a lower price counts as a discount, so an equal or higher price passes without
        /// touching the database. Example: a current price of 100 with MAX_DES 10 gives a floor of
        /// 90. Then 89.99 is rejected, and 89.996 rounds to 90.00 and passes.
        /// </summary>
        private bool ValidarCambioDePrecios(string CadenaDeConexion, string CodigoDeUsuario, decimal PrecioActual, decimal PrecioNuevo)
        {
            bool Devuelve = true;
            decimal PrecioDesc = 0;

            if (PrecioNuevo < PrecioActual)
            { //Si Precio Nuevo < Precio Actual es Descuento                                
                Conexiones.Conexion(CadenaDeConexion);
                DataTable DT = new DataTable();
                DT = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT MAX_DES FROM tblUsuarios WHERE COD_USU='" + MySqlHelper.EscapeString(CodigoDeUsuario ?? "") + "';");
                if (DT.Rows.Count != 0)
                {
                    decimal PorcentajeDesc = 0;
                    PorcentajeDesc = Convert.ToDecimal(DT.Rows[0]["MAX_DES"].ToString());
                    // A limit of zero or below refuses any discount at all, not just large ones.
                    if (PorcentajeDesc > 0)
                    {
                        PrecioDesc = PrecioActual - (PrecioActual * (PorcentajeDesc / 100));
                        if (Math.Round(PrecioDesc, 2) > Math.Round(PrecioNuevo, 2))
                        {
                            sMensajeDevuelto = "El descuento es mayor al permitido";
                            Devuelve = false;
                        }
                    }
                    else
                    {
                        sMensajeDevuelto = "El usuario no puede otorgar descuentos";
                        Devuelve = false;
                    }
                }
                else
                {
                    sMensajeDevuelto = "No se encontró el usuario o la contraseña es incorrecta";
                    Devuelve = false;
                }
                DT.Clear();
                DT.Dispose();
            }
            return Devuelve;
        }
        /// <summary>
        /// Loads the cost for the article and unit, 0 when none is stored, then multiplies it by
        /// the exchange rate of the given currency. Example: 10 at a rate of 20 gives 200. When the
        /// currency row is missing, the cost is left unconverted.
        /// </summary>
        private void CostoDelArticulo(string CadenaDeConexion, string CodigoDeArticulo, string Unidad, int Moneda)
        {
            DataTable dt = new DataTable();

            dt = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COS_UCO FROM tblUndCosPreArt WHERE (COD1_ART='" + MySqlHelper.EscapeString(CodigoDeArticulo ?? "") + "' AND COD_UND='" + MySqlHelper.EscapeString(Unidad ?? "") + "');");
            if (dt.Rows.Count != 0)
                cCostoArticulo = Convert.ToDecimal(dt.Rows[0]["COS_UCO"].ToString());
            else
                cCostoArticulo = 0;
            dt.Clear();

            dt = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT TIP_CAM FROM tblMonedas WHERE COD_MON=" + Moneda.ToString() + ";");
            if (dt.Rows.Count != 0)
                cCostoArticulo *= Convert.ToDecimal(dt.Rows[0]["TIP_CAM"].ToString());

            dt.Clear();
            dt.Dispose();
        }
    }
}
