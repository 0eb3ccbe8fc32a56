/*
 * Computes an article's sale price for a given unit, price list, client and quantity. Each result
 * is split into a pre-tax price, a tax-inclusive price and two tax amounts, and COM callers read
 * the outcome through read-only properties. Every result lives in static fields, so all instances
 * share them: run one public method first and read the properties before any other call, from any
 * object, overwrites them. The entry points load the article through LandeTec.Articulo and read
 * the unit row from tblUndCosPreArt. Depending on the method they then apply a list price, the
 * client discount, volume tiers, the cheapest current offer or a stored formula evaluated by
 * LansaNix. Several paths end in CalculaPrecios_Impuestos, which takes the taxes out of a
 * tax-inclusive price and lets PoliticasPrecios adjust the final figures.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

using PS_Conexiones;
using LandeTec;



namespace PS_ControlPrecios
{
    /// <summary>
    /// ComVisible with an AutoDual class interface lets COM clients create this class and call its
    /// public methods and property getters directly, which is how callers outside .NET read the
    /// static results.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class DevuelvePrecios : object
    {
        // Atributos
        // Privados de campos de series
        static private Boolean bImpuestoGravable, bImpuesto1EsIntegrado, bImpuesto2EsIntegrado, bArticuloGeneraPuntos;
        /// <summary>
        /// Set by CalcularPrecioDeOferta when at least one offer produced a price, then cleared or
        /// forced again by DevuelvePrecio depending on which candidate price wins.
        /// </summary>
        static private Boolean bArticuloEstaOfertado;

        /// <summary>
        /// iPrecioEnPuntos is loaded only by DevuelvePrecio, from PCIO_PUNTOS of the unit row; the
        /// tax codes select the tblImpuestos rows read in CalculaPrecios_Impuestos.
        /// </summary>
        static private int iCodigoMonedaArticulo, iCodigoImpuesto1, iCodigoImpuesto2, iPrecioEnPuntos;

        /// <summary>
        /// When DevuelvePrecio, DevuelvePrecioDeOferta or DevuelvePrecioDeListaGrabado read amounts
        /// from the unit tables, they multiply them by the article's exchange rate first.
        /// cImpuestoPorImporte holds the fixed tax amount from IMPTO_IMP. The tax formulas subtract
        /// it before applying percentages and add it back afterwards, and a value above zero makes
        /// the client discount and the formula methods treat a price as tax-inclusive.
        /// </summary>
        static private decimal cCantidadArticulo, cPrecioAntesOferta, cPrecioConImpuesto, cPrecioSinImpuesto, cImpuestoPorImporte, cDescuentoAplicado, cDescuentoDelCliente;
        /// <summary>
        /// cImpuestoRegistrado1 and 2 are the tax amounts from the last CalculaPrecios_Impuestos
        /// call; cCantidadPorVolumen is the threshold of the volume tier DevuelvePrecio applied.
        /// </summary>
        static private decimal cPorcentajeImpuesto1, cPorcentajeImpuesto2, cTipoDeCambioArticulo, cCostoPromedio, cImpuestoRegistrado1, cImpuestoRegistrado2, cCantidadPorVolumen;

        /// <summary>
        /// DevuelvePrecio clears this at the start. Failed loads write the Articulo or
        /// ValidacionArticulo message here, and CalcularPrecioDeOferta writes it when an offer's
        /// quantity limit is exceeded.
        /// </summary>
        static private String sMensajeDevuelto;

        /// <summary>
        /// sCodigoOferta is written by CalcularPrecioDeOferta with the code of the cheapest offer
        /// and cleared by DevuelvePrecio when a volume price or the client price is used instead.
        /// </summary>
        static private String sCodigo1Articulo, sDescripcion1Articulo, sUnidadActual, sCodigoOferta;

        // Propiedades de Solo Lectura
        public Boolean Impuesto1Gravable
        {
            // True makes tax 2 be charged on the base plus tax 1 in CalculaPrecios_Impuestos;
            // false charges both percentages on the same base.
            get { return bImpuestoGravable; }
        }

        public Boolean ArticuloEstaOfertado
        {
            // Holds whatever CalcularPrecioDeOferta or DevuelvePrecio set last; DevuelvePrecio can
            // change the value the offer search left.
            get { return bArticuloEstaOfertado; }
        }

        public Boolean ArticuloGeneraPuntos
        {
            get { return bArticuloGeneraPuntos; }
        }

        public Boolean Impuesto1EsIntegrado
        {
            get { return bImpuesto1EsIntegrado; }
        }

        public Boolean Impuesto2EsIntegrado
        {
            get { return bImpuesto2EsIntegrado; }
        }

        public int CodigoMonedaArticulo
        {
            get { return iCodigoMonedaArticulo; }
        }

        public int PrecioEnPuntos
        {
            // Filled only by DevuelvePrecio from PCIO_PUNTOS; other methods leave the value of an
            // earlier call.
            get { return iPrecioEnPuntos; }
        }

        public int CodigoDeImpuesto1
        {
            get { return iCodigoImpuesto1; }
        }

        public int CodigoDeImpuesto2
        {
            get { return iCodigoImpuesto2; }
        }

        public decimal CantidadDelArticulo
        {
            // Quantity passed to the last DevuelvePrecio call.
            get { return cCantidadArticulo; }
        }

        public decimal PrecioAntesDeOferta
        {
            // Tax-inclusive unit price read before list, client, volume or offer changes;
            // DescuentoAplicadoAlPrecio is measured against it.
            get { return cPrecioAntesOferta; }
        }

        public decimal PrecioConImpuestos
        {
            // Final tax-inclusive price after the tax split and PoliticasPrecios; a zero input
            // price leaves it at zero.
            get { return cPrecioConImpuesto; }
        }

        public decimal PrecioSinImpuestos
        {
            // Final pre-tax price, including the fixed tax amount that the tax split adds back.
            get { return cPrecioSinImpuesto; }
        }

        public decimal CantidadPorVolumen
        {
            // Threshold quantity of the volume tier DevuelvePrecio chose; set to 0 when the list
            // or client price is kept.
            get { return cCantidadPorVolumen; }
        }

        public decimal CostoPromedio
        {
            // Average cost from COS_PRO, multiplied by the exchange rate.
            get { return cCostoPromedio; }
        }


        public decimal ImpuestoEnImporte
        {
            // Fixed tax amount; after CalculaPrecios_Impuestos it holds the value PoliticasPrecios
            // returns.
            get { return cImpuestoPorImporte; }
        }

        public decimal DescuentoAplicadoAlPrecio
        {
            // Percentage from PrecioAntesDeOferta down to the final tax-inclusive price, clamped
            // at 0; for example, 116 before and 104.40 after gives 10.
            get { return cDescuentoAplicado; }
        }

        public decimal DescuentoDelCliente
        {
            // Client discount percentage from tblCatClientes, reported by DevuelvePrecio when the
            // list-and-client price is kept and set to 0 when the basic-list offer price is
            // returned.
            get { return cDescuentoDelCliente; }
        }

        public decimal PorcentajeImpuesto1
        {
            get { return cPorcentajeImpuesto1; }
        }

        public decimal PorcentajeImpuesto2
        {
            get { return cPorcentajeImpuesto2; }
        }

        public decimal TipoDeCambioArticulo
        {
            // Factor applied to prices and costs read from the unit, volume and list tables.
            get { return cTipoDeCambioArticulo; }
        }

        public decimal ImpuestoRegistrado1
        {
            // Tax 1 amount from the last tax split, rounded to four decimals and including the
            // fixed amount of that tax from tblImpuestos.
            get { return cImpuestoRegistrado1; }
        }

        public decimal ImpuestoRegistrado2
        {
            // Tax 2 amount from the last tax split; in the cascading case it is charged on the
            // base plus tax 1.
            get { return cImpuestoRegistrado2; }
        }

        public String Codigo1Articulo
        {
            // Principal article code that LandeTec.Articulo reported for the last article loaded.
            get { return sCodigo1Articulo; }
        }

        public String Descripcion1Articulo
        {
            get { return sDescripcion1Articulo; }
        }

        public String UnidadActual
        {
            // Unit the last price belongs to; when the caller gave no unit, this is the unit code
            // from the matched row.
            get { return sUnidadActual; }
        }

        public String OfertaAplicada
        {
            // Code of the offer chosen by the last offer search, or empty when none is kept.
            get { return sCodigoOferta; }
        }

        public String MensajeDevuelto
        {
            // Message left by the last failure.
            get { return sMensajeDevuelto; }
        }

        // Metodos Publicos
        public Boolean DevuelvePrecioDeListaGrabado(String CadenaDeConexion, String CodigoDeArticulo, int CodigoDeLista, String UnidadDeSalida, decimal PrecioModificadoConImpuesto)
        {
            // Prices the article from the stored values of one unit and an optional list, then
            // splits taxes through CalculaPrecios_Impuestos. Returns false only when the article
            // cannot be loaded, with MensajeDevuelto set. Otherwise it returns true, even when no
            // unit row exists and the prices end at zero. A PrecioModificadoConImpuesto above zero
            // replaces the stored tax-inclusive price before the list step, which may overwrite it
            // again.
            Boolean bBanderaOK = false, bRegistroValido = false, bEsRecargaDeTiempoAire = false;

            decimal cPrecioLista = 0, cPrecioDeListaModificado = 0, cEquivUnidad = 1;
            String sCodigoArticulo, sUnidadArticulo, sUnidadDeSalida, sUnidadConsulta;

            // Reset up front so a failed article load does not leave tax amounts from an earlier
            // article in the properties.
            cImpuestoRegistrado1 = 0;            cImpuestoRegistrado2 = 0;

            Articulo mArticulo = new LandeTec.Articulo();

            // DefinicionArticulo receives the code by ref; the queries below use
            // CodigoPrincipalArticulo instead.
            bRegistroValido = mArticulo.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);
            if (!bRegistroValido)
            {
                sMensajeDevuelto = mArticulo.MensajeDevuelto;
                return bBanderaOK;
            }

            bEsRecargaDeTiempoAire = mArticulo.EsRecargaDeTiempoAire;

            // Catalog values go straight into the shared fields, so the tax percentages and flags
            // copied here are what CalculaPrecios_Impuestos and the properties see.
            sCodigoArticulo = mArticulo.CodigoPrincipalArticulo;  sCodigo1Articulo = sCodigoArticulo;
            sDescripcion1Articulo = mArticulo.Descripcion1Articulo;
            sUnidadArticulo = mArticulo.UnidadBaseArticulo;       sUnidadDeSalida = mArticulo.UnidadCodigoArticulo;
            cTipoDeCambioArticulo = mArticulo.TipoDeCambio;
            iCodigoMonedaArticulo = mArticulo.CodigoDeMoneda;
            iCodigoImpuesto1 = mArticulo.CodigoImpuesto1;        iCodigoImpuesto2 = mArticulo.CodigoImpuesto2;
            cPorcentajeImpuesto1 = mArticulo.PorcentajeImpuesto1; cPorcentajeImpuesto2 = mArticulo.PorcentajeImpuesto2;
            bImpuestoGravable = mArticulo.Impuesto1Gravable;      bImpuesto1EsIntegrado = mArticulo.Impuesto1Integrado;  bImpuesto2EsIntegrado = mArticulo.Impuesto2Integrado;
            bArticuloGeneraPuntos = mArticulo.ArticuloGeneraPuntos;

            // The article object is dropped once its values are copied; nothing below reads it
            // again.
            mArticulo = null;


            // Reemplaza conexion a la BD
            Conexiones.Conexion(CadenaDeConexion);

            // Unit precedence: the caller's unit first, then the article's code unit, then its
            // base unit.
            sUnidadConsulta = UnidadDeSalida;
            if (sUnidadConsulta.Length == 0)
            {
                sUnidadConsulta = sUnidadDeSalida;
                if (sUnidadConsulta.Length == 0) sUnidadConsulta = sUnidadArticulo;
            }

            String sql = "SELECT PRE_UND,PRE_IVA,COD_UND,EQV_UND,COS_PRO,COS_UCO,COS_REP,IMPTO_IMP FROM tblUndCosPreArt WHERE ((COD1_ART='" + TextoSql(sCodigoArticulo) + "') AND COD_UND='" + TextoSql(sUnidadConsulta) + "')";
            DataTable tablaPrecioSin = new DataTable();

            tablaPrecioSin = Conexiones.DevuelveDataTable(CadenaDeConexion, sql);
            // With no matching row every price stays 0 and cEquivUnidad stays 1, which later makes
            // CalculaPrecios_Impuestos zero both prices.
            if (tablaPrecioSin.Rows.Count != 0)
            {
                // PRE_UND is treated as the pre-tax unit price and PRE_IVA as the tax-inclusive
                // one, each converted with the exchange rate; only the tax-inclusive value feeds
                // the tax split.
                cPrecioLista = Convert.ToDecimal(tablaPrecioSin.Rows[0]["PRE_UND"].ToString()) * cTipoDeCambioArticulo;
                cPrecioDeListaModificado = Convert.ToDecimal(tablaPrecioSin.Rows[0]["PRE_IVA"].ToString()) * cTipoDeCambioArticulo;
                cImpuestoPorImporte = Convert.ToDecimal(tablaPrecioSin.Rows[0]["IMPTO_IMP"].ToString()) * cTipoDeCambioArticulo;
                cCostoPromedio = Convert.ToDecimal(tablaPrecioSin.Rows[0]["COS_PRO"].ToString()) * cTipoDeCambioArticulo;       
                // Only a blank caller unit is replaced, so in that case sUnidadActual reports the
                // row's unit code.
                if (UnidadDeSalida.Length==0) UnidadDeSalida = tablaPrecioSin.Rows[0]["COD_UND"].ToString();
                cEquivUnidad = Convert.ToDecimal(tablaPrecioSin.Rows[0]["EQV_UND"].ToString());
            }
            tablaPrecioSin.Dispose();

            // The override is applied after the unit row is read, so a caller's price wins over
            // the stored one even when no row was found.
            if (PrecioModificadoConImpuesto > 0) cPrecioDeListaModificado = PrecioModificadoConImpuesto;
            sUnidadActual = UnidadDeSalida;

            // Air-time recharge articles keep the unit price. The list step is skipped, and the
            // method reports success whatever the tax split returns.
            if (bEsRecargaDeTiempoAire)
            {
                CalculaPrecios_Impuestos(CadenaDeConexion, sCodigoArticulo, cPrecioDeListaModificado, cImpuestoPorImporte, cPorcentajeImpuesto1, cPorcentajeImpuesto2,
                                         bImpuestoGravable, bImpuesto1EsIntegrado, bImpuesto2EsIntegrado, cEquivUnidad);
                return true;
            }

            // List 1 means the unit's own price. For a higher code, DevuelvePrecioDeLista always
            // takes that list's price when a tblPrecios row exists.
            if (CodigoDeLista > 1)
            {
                // Regresa el precio de la lista si es diferente a la lista basica 1
                Conexiones.Conexion(CadenaDeConexion);
                DevuelvePrecioDeLista(CadenaDeConexion, sCodigoArticulo, UnidadDeSalida, CodigoDeLista, ref cPrecioLista, ref cPrecioDeListaModificado, cTipoDeCambioArticulo);
            }

            // The tax split's return value is not checked here; callers read prices and taxes from
            // the properties.
            CalculaPrecios_Impuestos(CadenaDeConexion, sCodigoArticulo, cPrecioDeListaModificado, cImpuestoPorImporte, cPorcentajeImpuesto1, cPorcentajeImpuesto2,
                                     bImpuestoGravable, bImpuesto1EsIntegrado, bImpuesto2EsIntegrado , cEquivUnidad);

            bBanderaOK = true;
            return bBanderaOK;
        }

        /// <summary>
        /// The tax codes come from iCodigoImpuesto1 and iCodigoImpuesto2, so another method must
        /// have loaded the article first, or the codes of an earlier article are used.
        /// </summary>
        public Boolean CalculaPrecios_Impuestos(String CadenaDeConexion, String CodigoDeArticulo, decimal PrecioFijoConImpuesto, decimal ImpuestoPorImporte, decimal PorcentajeImpto1, decimal PorcentajeImpto2,
                                                Boolean Impto1Gravable, Boolean Impto1Integrado, Boolean Impto2Integrado, decimal cEqiv)
        {
            // Se mantiene la interface del metodo, pero con los valores de los porcentajes de las propiedades de esta clase
            //
            // EL metodo que si se debe usar de forma directa es: CalculaPrecios_Impuestos(String CadenaDeConexion, String CodigoDeArticulo, decimal PrecioFijoConImpuesto, decimal ImpuestoPorImporte, decimal PorcentajeImpto1, decimal PorcentajeImpto2, Boolean Impto1Gravable, Boolean Impto1Integrado, Boolean Impto2Integrado, int CodImpuesto1, int CodImpuesto2, decimal cEquivUnidad)
            Boolean bBanderaOK = false;

            // The inner overload writes the passed percentages back into the shared fields, so
            // here they are written back unchanged.
            bBanderaOK = CalculaPrecios_Impuestos(CadenaDeConexion, CodigoDeArticulo, PrecioFijoConImpuesto, ImpuestoPorImporte, cPorcentajeImpuesto1, cPorcentajeImpuesto2,
                                                  Impto1Gravable, Impto1Integrado, Impto2Integrado, iCodigoImpuesto1, iCodigoImpuesto2, cEqiv);
            return bBanderaOK;
        }

        /// <summary>
        /// Splits a tax-inclusive price into a pre-tax price and two tax amounts, stores them in
        /// the shared fields and passes the result through PoliticasPrecios. Each tax may add a
        /// fixed amount from tblImpuestos (IMPTE_IMP) on top of its percentage, and the
        /// article-level fixed amount is taken off first. Returns false when the price is zero,
        /// otherwise the flag PoliticasPrecios reports.
        /// </summary>
        public Boolean CalculaPrecios_Impuestos(String CadenaDeConexion, String CodigoDeArticulo, decimal PrecioFijoConImpuesto, decimal ImpuestoPorImporte, decimal PorcentajeImpto1, decimal PorcentajeImpto2,
                                                Boolean Impto1Gravable, Boolean Impto1Integrado, Boolean Impto2Integrado, int CodImpuesto1, int CodImpuesto2, decimal cEquivUnidad)
        {
            Boolean bBanderaOK = false;
            decimal cPrecioFijo, cFactorImpuesto1, cFactorImpuesto2, cPrecioSinImpuestosCalculado, cPrecioConImpuestosCalculado;
            decimal cTasaImpuesto1 = 0, cTasaImpuesto2 = 0, cImpuestoEnImporte1 = 0, cImpuestoEnImporte2 = 0;

            DataTable TablaImpuestos;

            // Cleared first so the zero-price early return leaves no stale tax amounts.
            cImpuestoRegistrado1 = 0; cImpuestoRegistrado2 = 0;

            // The parameters overwrite the shared fields, so afterwards the properties describe
            // this call rather than the article last loaded.
            cPorcentajeImpuesto1 = PorcentajeImpto1;
            cPorcentajeImpuesto2 = PorcentajeImpto2;
            bImpuestoGravable = Impto1Gravable;
            bImpuesto1EsIntegrado = Impto1Integrado;
            bImpuesto2EsIntegrado = Impto2Integrado;

            // Importes fijos de cada impuesto; si el impuesto no existe su importe queda en cero
            TablaImpuestos = Conexiones.DevuelveDataTable(CadenaDeConexion,"SELECT POR_IMP,GRAVA_IMP, EN_IMPORTE, IMPTE_IMP FROM tblImpuestos WHERE COD_IMP=" + CodImpuesto1.ToString() + ";" );
                // A missing tax code leaves that tax's fixed amount at zero, so only its
                // percentage applies.
                if (TablaImpuestos.Rows.Count != 0) cImpuestoEnImporte1 = Convert.ToDecimal(TablaImpuestos.Rows[0]["IMPTE_IMP"].ToString());
            TablaImpuestos = new DataTable();
            TablaImpuestos = Conexiones.DevuelveDataTable(CadenaDeConexion,"SELECT POR_IMP,GRAVA_IMP, EN_IMPORTE, IMPTE_IMP FROM tblImpuestos WHERE COD_IMP=" + CodImpuesto2.ToString() + ";" );
                if (TablaImpuestos.Rows.Count != 0) cImpuestoEnImporte2 = Convert.ToDecimal(TablaImpuestos.Rows[0]["IMPTE_IMP"].ToString());

            // cTasaImpuesto1 and 2 hold fixed amounts, not rates; the percentages travel in
            // cFactorImpuesto1 and 2.
            cTasaImpuesto1 = cImpuestoEnImporte1;
            cTasaImpuesto2 = cImpuestoEnImporte2;

            cPrecioFijo = PrecioFijoConImpuesto;
            // A zero price short-circuits: both prices become 0 and PoliticasPrecios is not
            // consulted.
            if (cPrecioFijo == 0)
            {
                bBanderaOK = false;
                cPrecioSinImpuesto = 0;  cPrecioConImpuesto = 0;
                return bBanderaOK;
            }

            // Percent to factor, for example 16 becomes 0.16.
            cFactorImpuesto1 = cPorcentajeImpuesto1 / 100;
            cFactorImpuesto2 = cPorcentajeImpuesto2 / 100;

            // This step subtracts the shared field cImpuestoPorImporte, while the final step adds
            // the parameter ImpuestoPorImporte. Every caller in this class passes the field
            // itself, so there both hold the same value.
            cPrecioSinImpuestosCalculado = cPrecioFijo - cImpuestoPorImporte;

            //Si el impuesto1 no es gravable el precio se ajusta de manera diferente
            if (!bImpuestoGravable) {
                // Non-cascading case: both fixed amounts are removed and both percentages divide
                // the same base. Example: 116 with 16% and 0% and no fixed amounts gives base 100,
                // tax 1 = 16 and tax 2 = 0.
                cPrecioSinImpuestosCalculado = cPrecioSinImpuestosCalculado - cTasaImpuesto1 - cTasaImpuesto2;

                cPrecioSinImpuestosCalculado = Math.Round(cPrecioSinImpuestosCalculado / (1 + cFactorImpuesto1 + cFactorImpuesto2), 4);
                cFactorImpuesto1 = Math.Round((cPrecioSinImpuestosCalculado * cFactorImpuesto1) + cTasaImpuesto1, 4);
                cFactorImpuesto2 = Math.Round((cPrecioSinImpuestosCalculado * cFactorImpuesto2) + cTasaImpuesto2, 4);
            }
            else
            {
                // Cascading case: tax 2 was charged on base plus tax 1, so it is removed first,
                // then tax 1. Example: 125.28 with 16% and 8% and no fixed amounts gives
                // 125.28/1.08 = 116 and 116/1.16 = 100. Then tax 1 = 16 and tax 2 = (100+16)×0.08
                // = 9.28.
                cPrecioSinImpuestosCalculado = cPrecioSinImpuestosCalculado - cTasaImpuesto2;
                cPrecioSinImpuestosCalculado = Math.Round(cPrecioSinImpuestosCalculado / (1 + cFactorImpuesto2), 4);
                cPrecioSinImpuestosCalculado = cPrecioSinImpuestosCalculado - cTasaImpuesto1;
                cPrecioSinImpuestosCalculado = Math.Round(cPrecioSinImpuestosCalculado / (1 + cFactorImpuesto1), 4);

                // cFactorImpuesto1 is reused to hold the tax 1 amount, and the next assignment
                // reads that amount as the addition to tax 2's base, so the two lines must stay in
                // this order.
                cFactorImpuesto1 = Math.Round(cPrecioSinImpuestosCalculado * cFactorImpuesto1 + cTasaImpuesto1, 4);
                cFactorImpuesto2 = Math.Round((cPrecioSinImpuestosCalculado + cFactorImpuesto1) * cFactorImpuesto2 + cTasaImpuesto2, 4);
            }

            // These become ImpuestoRegistrado1 and ImpuestoRegistrado2; PoliticasPrecios does not
            // change them.
            cImpuestoRegistrado1 = cFactorImpuesto1; cImpuestoRegistrado2 = cFactorImpuesto2;

            // Before the policy step, the fixed amount is added both to the input price and to the
            // computed base.
            cPrecioConImpuestosCalculado = cPrecioFijo + ImpuestoPorImporte;
            cPrecioSinImpuestosCalculado = cPrecioSinImpuestosCalculado + ImpuestoPorImporte;

            // Se buscan si existen politicas de precios
            PoliticasPrecios mPoliticas = new PoliticasPrecios();
            // PoliticasPrecios may change both prices and the fixed amount. Its values replace the
            // shared results, and its flag becomes this method's return value.
            bBanderaOK = mPoliticas.RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, cPrecioSinImpuestosCalculado, cPrecioConImpuestosCalculado, cImpuestoPorImporte, cEquivUnidad);
            cPrecioSinImpuesto = mPoliticas.PrecioSinImpuesto;
            cPrecioConImpuesto = mPoliticas.PrecioConImpuesto;
            cImpuestoPorImporte = mPoliticas.ImpuestoEnImporte;
            mPoliticas = null;

            return bBanderaOK;
        }

        /// <summary>
        /// Convenience overload with no unit, which makes the main overload price the unit whose
        /// EQV_UND is 1.
        /// </summary>
        public Boolean DevuelvePrecioDeOferta(String CadenaDeConexion, String CodigoDeArticulo, String OfertaActiva, String CodigoDeCliente)
        {
            Boolean bBanderaOK = false;
            bBanderaOK = DevuelvePrecioDeOferta(CadenaDeConexion, CodigoDeArticulo, OfertaActiva,CodigoDeCliente, "");
            return bBanderaOK;
        }

        /// <summary>
        /// Finds the cheapest current offer for the article, limited to OfertaActiva when that is
        /// not empty. When an offer applies, it prices the article from it through
        /// CalculaPrecios_Impuestos and records the discount against the unit price. Returns false
        /// when the article is invalid or no offer applies; the final price fields are then not
        /// recalculated. Air-time recharge articles skip offers and return true with the unit
        /// price.
        /// </summary>
        public Boolean DevuelvePrecioDeOferta(String CadenaDeConexion, String CodigoDeArticulo, String OfertaActiva, String CodigoDeCliente,String UnidadDeSalida)
        {
            Boolean bBanderaOK = false, bRegistroValido = false, bEsRecargaDeTiempoAire = false;
            Byte iManejoDeBD = 0;
            decimal cPrecioAuxOferta = 0, cPrecioSinImpuestoOferta, cPrecioConImpuestoOferta, cPrecioArticulo = 0, cPrecioArticuloAux;
            decimal cMargenUtilidad, cEquivUnidad = 1;
            double dFechaEnDias;
            DateTime dFechaUltimaCompra, dFechaAlta, dFechaUltimoCambio;

            String sAuxiliarCosRep = "", sAuxiliarCosUco = "";

            DataTable tablaUNDs = new DataTable();

            ///////// Inicializa
            cPrecioAntesOferta = 0; bArticuloEstaOfertado = false;            

            //////////////////////// Primero carga parametros generales del articulo
            Articulo mArticulo = new LandeTec.Articulo();
            // An invalid article only records the message here. The fields are still copied from
            // the Articulo object, and the method returns after that.
            bRegistroValido = mArticulo.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);
            if (!bRegistroValido) sMensajeDevuelto = mArticulo.MensajeDevuelto;

            bEsRecargaDeTiempoAire = mArticulo.EsRecargaDeTiempoAire;

            sCodigo1Articulo = mArticulo.CodigoPrincipalArticulo;
            sDescripcion1Articulo = mArticulo.Descripcion1Articulo;
            cTipoDeCambioArticulo = mArticulo.TipoDeCambio;             iCodigoMonedaArticulo = mArticulo.CodigoDeMoneda;
            cMargenUtilidad = mArticulo.MargenDeUtilidad;
            iCodigoImpuesto1 = mArticulo.CodigoImpuesto1;               iCodigoImpuesto2 = mArticulo.CodigoImpuesto2;
            cPorcentajeImpuesto1 = mArticulo.PorcentajeImpuesto1;
            cPorcentajeImpuesto2 = mArticulo.PorcentajeImpuesto2;
            bImpuestoGravable = mArticulo.Impuesto1Gravable;
            bImpuesto1EsIntegrado = mArticulo.Impuesto1Integrado;
            bImpuesto2EsIntegrado = mArticulo.Impuesto2Integrado;
            bArticuloGeneraPuntos = mArticulo.ArticuloGeneraPuntos;
            dFechaUltimaCompra = mArticulo.FechaDeUltimaCompra; dFechaAlta = mArticulo.FechaDeAlta; dFechaUltimoCambio = mArticulo.FechaDeCambioDePrecio;
            mArticulo = null;

            // The early return comes after the copy, so the properties already show whatever the
            // failed load left in the Articulo object.
            if (!bRegistroValido) return bBanderaOK;

            ///////////////////// Obtiene Precios Iniciales de la Tabla de Unidades Inventariables
            Conexiones.Conexion(CadenaDeConexion);
            String sqlToDataTable="";
            // Without a unit, the row with equivalence 1 is used; with one, the row for that unit
            // code.
            if (UnidadDeSalida.Length == 0)
            {
                sqlToDataTable = "SELECT PRE_UND,PRE_IVA,COD_UND,EQV_UND,COS_PRO,COS_UCO,COS_REP,IMPTO_IMP FROM tblUndCosPreArt WHERE ((COD1_ART='" + TextoSql(sCodigo1Articulo) + "') AND EQV_UND=1);";               
            }
            else
            {
                sqlToDataTable = "SELECT PRE_UND,PRE_IVA,COD_UND,EQV_UND,COS_PRO,COS_UCO,COS_REP,IMPTO_IMP FROM tblUndCosPreArt WHERE ((COD1_ART='" + TextoSql(sCodigo1Articulo) + "') AND COD_UND='" + TextoSql(UnidadDeSalida) + "');";                
            }

            tablaUNDs = Conexiones.DevuelveDataTable(CadenaDeConexion,sqlToDataTable);
            // No row leaves the prices at 0 and the equivalence at 1, and the offer search then
            // runs against zero prices.
            if (tablaUNDs.Rows.Count != 0)
            {
                cPrecioAuxOferta = Convert.ToDecimal(tablaUNDs.Rows[0]["PRE_UND"].ToString()) * cTipoDeCambioArticulo;
                cPrecioArticulo = Convert.ToDecimal(tablaUNDs.Rows[0]["PRE_IVA"].ToString()) * cTipoDeCambioArticulo;
                cImpuestoPorImporte = Convert.ToDecimal(tablaUNDs.Rows[0]["IMPTO_IMP"].ToString()) * cTipoDeCambioArticulo;
                cCostoPromedio = Convert.ToDecimal(tablaUNDs.Rows[0]["COS_PRO"].ToString()) * cTipoDeCambioArticulo;
                // Replacement and last-purchase costs are converted with the exchange rate and
                // passed to the evaluator as text.
                if (tablaUNDs.Rows[0]["COS_REP"] != null) sAuxiliarCosRep = Convert.ToString(Convert.ToDecimal(tablaUNDs.Rows[0]["COS_REP"].ToString()) * cTipoDeCambioArticulo); else sAuxiliarCosRep = "0";
                if (tablaUNDs.Rows[0]["COS_UCO"] != null) sAuxiliarCosUco = Convert.ToString(Convert.ToDecimal(tablaUNDs.Rows[0]["COS_UCO"].ToString()) * cTipoDeCambioArticulo); else sAuxiliarCosUco = "0";
                if (UnidadDeSalida.Length == 0 ) UnidadDeSalida = tablaUNDs.Rows[0]["COD_UND"].ToString();
                cEquivUnidad = Convert.ToDecimal(tablaUNDs.Rows[0]["EQV_UND"].ToString());
            }
            tablaUNDs.Dispose();

            // cPrecioArticuloAux carries the tax-inclusive price to be split; a found offer
            // replaces it with the offer's tax-inclusive price.
            cPrecioArticuloAux = cPrecioArticulo;

            cPrecioAntesOferta = cPrecioArticulo;
            sUnidadActual = UnidadDeSalida;

            //////////////////////////
            LansaNixDLL.LansaNix mEval = new LansaNixDLL.LansaNix();
            // The evaluator is started and filled with the article's symbols here, before
            // CalcularPrecioDeOferta evaluates each offer formula with this same instance.
            mEval.EvalInicia();
            ////////////////////////// Carga las variables de la formula

            String simbolo_I1 = "I1", simbolo_I2 = "I2", simbolo_MU = "MU", simbolo_MB = "MB", simbolo_FUCA = "FUCA", simbolo_FUCP = "FUCP", simbolo_FAA = "FAA";
            String simbolo_PL = "PL", simbolo_PI = "PI", simbolo_CP = "CP", simbolo_CR = "CR", simbolo_CUC = "CUC";

            String Eval_POR_IMPTO_1 = Convert.ToString(cPorcentajeImpuesto1);            String Eval_POR_IMPTO_2 = Convert.ToString(cPorcentajeImpuesto2);            String Eval_POR_MARGEN = Convert.ToString(cMargenUtilidad);            String evalMoneda = Convert.ToString(iCodigoMonedaArticulo);
            String cPrecioModificado = "", cPrecivoIvaModi = "", sCostoPromedio="";

            mEval.EvalModificarSimbolo(ref simbolo_I1, ref Eval_POR_IMPTO_1);
            mEval.EvalModificarSimbolo(ref simbolo_I2, ref Eval_POR_IMPTO_2);
            mEval.EvalModificarSimbolo(ref simbolo_MU, ref Eval_POR_MARGEN);
            mEval.EvalModificarSimbolo(ref simbolo_MB, ref evalMoneda);

            // Dates go in as OLE Automation day numbers, the same numeric form ConvFecha gives
            // dates written inside formulas.
            dFechaEnDias = dFechaUltimaCompra.ToOADate();
            String evalAux = Convert.ToString(dFechaEnDias);
            mEval.EvalModificarSimbolo(ref simbolo_FUCA, ref evalAux);

            dFechaEnDias = dFechaUltimoCambio.ToOADate();
            evalAux = Convert.ToString(dFechaEnDias);
            mEval.EvalModificarSimbolo(ref simbolo_FUCP, ref evalAux);

            dFechaEnDias = dFechaAlta.ToOADate();
            evalAux = Convert.ToString(dFechaEnDias);
            mEval.EvalModificarSimbolo(ref simbolo_FAA, ref evalAux);

            // Carga valores HASTA al momento
            if (cImpuestoPorImporte > 0) cPrecioModificado = cPrecioArticulo.ToString(); else cPrecioModificado = cPrecioAuxOferta.ToString();            
            sCostoPromedio = cCostoPromedio.ToString();

            // PL is the tax-inclusive price when the article has a fixed tax amount and the
            // pre-tax price otherwise, the same rule DevuelvePrecio and CalcularPrecioDeLista use.
            mEval.EvalModificarSimbolo(ref simbolo_PL, ref cPrecioModificado);
            mEval.EvalModificarSimbolo(ref simbolo_PI, ref cPrecivoIvaModi);
            mEval.EvalModificarSimbolo(ref simbolo_CP, ref sCostoPromedio);
            mEval.EvalModificarSimbolo(ref simbolo_CR, ref sAuxiliarCosRep);
            mEval.EvalModificarSimbolo(ref simbolo_CUC, ref sAuxiliarCosUco);

            // Recharge articles keep the unit price: there is no offer lookup, and the tax split's
            // result is ignored.
            if (bEsRecargaDeTiempoAire)
            {
                CalculaPrecios_Impuestos(CadenaDeConexion, sCodigo1Articulo, cPrecioArticuloAux, cImpuestoPorImporte, cPorcentajeImpuesto1, cPorcentajeImpuesto2,
                                         bImpuestoGravable, bImpuesto1EsIntegrado, bImpuesto2EsIntegrado,cEquivUnidad);
                return true;
            }


            // These starting values do not reach the offer search, because CalcularPrecioDeOferta
            // zeroes both ref outputs on entry.
            cPrecioSinImpuestoOferta = cPrecioAuxOferta;
            cPrecioConImpuestoOferta = cPrecioAuxOferta;

            //Busca oferta con el precio mas bajo para el producto
            iManejoDeBD = Conexiones.DevuelveManejadorBaseDeDatos(CadenaDeConexion);
            // With quantity 1 and nothing in other lines, a positive CANT_LIM can never exclude an
            // offer in this call.
            bBanderaOK = CalcularPrecioDeOferta(CadenaDeConexion,iManejoDeBD,mEval,CodigoDeCliente, sCodigo1Articulo, 1, UnidadDeSalida, cEquivUnidad.ToString(),0,
                                     ref cPrecioSinImpuestoOferta, ref cPrecioConImpuestoOferta, OfertaActiva);
            mEval = null;
            // CalcularPrecioDeOferta returns a flag that it sets to true before the query and
            // never changes. The test that matters is the next one, since bArticuloEstaOfertado is
            // true only when some offer formula evaluated.
            if (!bBanderaOK) return false;
            if (!bArticuloEstaOfertado) return false;

            // A positive offer price replaces both the base and the tax-inclusive working prices;
            // the unit price stays in cPrecioAntesOferta for the discount.
            if (cPrecioSinImpuestoOferta > 0)
            {
                cPrecioAuxOferta = cPrecioSinImpuestoOferta;
                cPrecioArticuloAux = cPrecioConImpuestoOferta;
            }

            // descuento aplicado
            if (cPrecioAntesOferta != 0) cDescuentoAplicado = ((cPrecioAntesOferta - cPrecioArticuloAux) * 100) / cPrecioAntesOferta;
            // Clamped at 0 when the offer is dearer than the unit price; for example, 200 before
            // and 150 after gives 25.
            if (cDescuentoAplicado < 0) cDescuentoAplicado = 0;

            // Uses CodigoDeArticulo as DefinicionArticulo updated it through ref, while the offer
            // search used the principal code.
            CalculaPrecios_Impuestos(CadenaDeConexion, CodigoDeArticulo, cPrecioArticuloAux, cImpuestoPorImporte, cPorcentajeImpuesto1, cPorcentajeImpuesto2,
                                     bImpuestoGravable, bImpuesto1EsIntegrado, bImpuesto2EsIntegrado, cEquivUnidad);           

            bBanderaOK = true;
            return bBanderaOK;
        }

        /// <summary>
        /// Evaluates the formula passed in for one article and unit and returns the tax-inclusive
        /// result, which it also stores in PrecioSinImpuestos and PrecioConImpuestos. Returns -1
        /// for air-time recharge articles, or when the evaluator reports an error or a null result.
        /// PoliticasPrecios is not applied, and values from the unit row are used as stored,
        /// without exchange-rate conversion.
        /// </summary>
        public decimal CalculaPrecioDeFormula(String CadenaDeConexion, String CodigoDeArticulo, String UnidadDelArticulo, String sFormulaLista_)
        {
            decimal cPrecioDeLista = -1;
            int iTipoDelImpuesto1 = 0, iTipoDelImpuesto2 = 0;
            decimal cEquivUnidad, cMargenUtilidad = 0, cFactorImpuesto1, cFactorImpuesto2, cPrecioCalSinImpuestos;
            decimal cPrecioSinImpuestosDelArticulo;

            double dFechaUltimaCompra;
            DateTime dFechaUltimaCompraCp = new DateTime(), dFechaDeAlta = new DateTime(), dFechaDeCambioDePrecio = new DateTime();
            LansaNixDLL.LansaNix mEval;

            String sFormulaLista, sPrecio = "", sAuxiliarCosPro = "", sAuxiliarCosRep = "", sAuxiliarCosUco = "";
            Boolean bEsRecargaDeTiempoAire = false;
            Boolean bRegistroValido;
            short iTipoDato = 0, iDecimales = 0;
            String sMensajeError = "";

            { // Obtenemos informacion del articulo
                Articulo mArticulo = new LandeTec.Articulo();
                bRegistroValido = mArticulo.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);
                bEsRecargaDeTiempoAire = mArticulo.EsRecargaDeTiempoAire;
                // For recharge articles none of the catalog values are copied, and the method
                // returns -1 right after.
                if (!bEsRecargaDeTiempoAire) {                    
                    CodigoDeArticulo = mArticulo.CodigoPrincipalArticulo;            iTipoDelImpuesto1 = mArticulo.CodigoImpuesto1;            iTipoDelImpuesto2 = mArticulo.CodigoImpuesto2;
                    iCodigoMonedaArticulo = mArticulo.CodigoDeMoneda;
                    cMargenUtilidad = mArticulo.MargenDeUtilidad;                    cPorcentajeImpuesto1 = mArticulo.PorcentajeImpuesto1;
                    cPorcentajeImpuesto2 = mArticulo.PorcentajeImpuesto2;            bImpuestoGravable = mArticulo.Impuesto1Gravable;
                    dFechaUltimaCompraCp = mArticulo.FechaDeUltimaCompra;
                    dFechaDeAlta = mArticulo.FechaDeAlta;                            dFechaDeCambioDePrecio = mArticulo.FechaDeCambioDePrecio;
                }
                mArticulo = null;
            }

            // The -1 returned here also marks an evaluation failure, so callers cannot tell the
            // two apart by the value.
            if (bEsRecargaDeTiempoAire) return cPrecioDeLista;

            // Reemplaza conexion a la BD
            Conexiones.Conexion(CadenaDeConexion);

            // *******Reemplaza formula por la tabla de precios *************
            sFormulaLista = sFormulaLista_; 
            String sAux;
            sAux = "";
            DataTable tablaPrecioDeLista = new DataTable();
            tablaPrecioDeLista = Conexiones.DevuelveDataTable(CadenaDeConexion,"SELECT COD_IMP,IMP2_ART,IMPTO_IMP,COS_UCO,EQV_UND,tblCatArticulos.COD1_ART,DES1_ART,COD_UND,PTO_MAR,COD_MON,FEC_UCO,"
                                + "FEC_UCP,FEC_ING,PRE_UND,PRE_IVA,COS_PRO,COS_REP FROM tblCatArticulos INNER JOIN tblUndCosPreArt ON tblCatArticulos.COD1_ART=tblUndCosPreArt.COD1_ART "+
                                                   "WHERE tblCatArticulos.COD1_ART='" + TextoSql(CodigoDeArticulo) + "' AND COD_UND='" + TextoSql(UnidadDelArticulo) + "';" );
            // With no unit row, the price and cost symbols keep their initial values, and the
            // fixed tax amount keeps whatever an earlier calculation stored.
            if (tablaPrecioDeLista.Rows.Count != 0)
            {
                cImpuestoPorImporte = 0;
                cImpuestoPorImporte = Convert.ToDecimal(tablaPrecioDeLista.Rows[0]["IMPTO_IMP"].ToString());

                // The equivalence is read but not used by the price split in this method.
                cEquivUnidad = Convert.ToDecimal(tablaPrecioDeLista.Rows[0]["EQV_UND"].ToString()); 
                sAux = tablaPrecioDeLista.Rows[0]["PRE_IVA"].ToString();
                sPrecio = tablaPrecioDeLista.Rows[0]["PRE_UND"].ToString();
                if (tablaPrecioDeLista.Rows[0]["COS_PRO"] != null) sAuxiliarCosPro = tablaPrecioDeLista.Rows[0]["COS_PRO"].ToString(); else sAuxiliarCosPro = "0";
                if (tablaPrecioDeLista.Rows[0]["COS_REP"] != null) sAuxiliarCosRep = tablaPrecioDeLista.Rows[0]["COS_REP"].ToString(); else sAuxiliarCosRep = "0";
                if (tablaPrecioDeLista.Rows[0]["COS_UCO"] != null) sAuxiliarCosUco = tablaPrecioDeLista.Rows[0]["COS_UCO"].ToString(); else sAuxiliarCosUco = "0";
            }
            tablaPrecioDeLista.Dispose();
            //********************************************

            cPrecioSinImpuestosDelArticulo = 0;

            String simbolo_I1 = "I1", simbolo_I2 = "I2", simbolo_MU = "MU", simbolo_MB = "MB", simbolo_PL = "PL", simbolo_PI = "PI";
            String simbolo_CP = "CP", simbolo_CR = "CR", simbolo_CUC="CUC";
            String simbolo_FUCA = "FUCA", simbolo_FUCP = "FUCP", simbolo_FAA = "FAA";
            // Factors are the percentages divided by 100, used by the split that follows.
            cFactorImpuesto1 = cPorcentajeImpuesto1 / 100;
            cFactorImpuesto2 = cPorcentajeImpuesto2 / 100;
            String Eval_POR_IMPTO_1 = Convert.ToString(cPorcentajeImpuesto1);
            String Eval_POR_IMPTO_2 = Convert.ToString(cPorcentajeImpuesto2);
            String Eval_POR_MARGEN = Convert.ToString(cMargenUtilidad);
            String EvalMoneda = Convert.ToString(iCodigoMonedaArticulo);

            mEval = new LansaNixDLL.LansaNix();
            mEval.EvalInicia();
            mEval.EvalModificarSimbolo(ref simbolo_I1, ref Eval_POR_IMPTO_1);
            mEval.EvalModificarSimbolo(ref simbolo_I2, ref Eval_POR_IMPTO_2);
            mEval.EvalModificarSimbolo(ref simbolo_MU, ref Eval_POR_MARGEN);
            mEval.EvalModificarSimbolo(ref simbolo_MB, ref EvalMoneda);
            mEval.EvalModificarSimbolo(ref simbolo_PL, ref sPrecio);
            mEval.EvalModificarSimbolo(ref simbolo_PI, ref sAux);
            mEval.EvalModificarSimbolo(ref simbolo_CP, ref sAuxiliarCosPro);
            mEval.EvalModificarSimbolo(ref simbolo_CR, ref sAuxiliarCosRep);
            mEval.EvalModificarSimbolo(ref simbolo_CUC, ref sAuxiliarCosUco);


            dFechaUltimaCompra = dFechaUltimaCompraCp.ToOADate();
            sPrecio = Convert.ToString(dFechaUltimaCompra);
            mEval.EvalModificarSimbolo(ref simbolo_FUCA, ref sPrecio);

            dFechaUltimaCompra = dFechaDeCambioDePrecio.ToOADate();
            sPrecio = Convert.ToString(dFechaUltimaCompra);
            mEval.EvalModificarSimbolo(ref simbolo_FUCP, ref sPrecio);

            dFechaUltimaCompra = dFechaDeAlta.ToOADate();
            sPrecio = Convert.ToString(dFechaUltimaCompra);
            mEval.EvalModificarSimbolo(ref simbolo_FAA, ref sPrecio);

            // ConvFecha turns dates written in the formula into day numbers before evaluation; if
            // one cannot be parsed, the formula becomes empty.
            sFormulaLista = ConvFecha(sFormulaLista, mEval);
            sPrecio = mEval.EvalEvaluar(ref sFormulaLista, ref iTipoDato, ref iDecimales, ref sMensajeError);

            // C_NULO in iDecimales marks a null result; that or an error message leaves the return
            // value at -1.
            if (sMensajeError == "" && iDecimales != mEval.C_NULO)
            {
                // A zero result sets both prices to 0 and returns 0 rather than -1.
                if (Convert.ToDecimal(sPrecio) != 0)
                {
                   decimal cAuxi;

                   cAuxi = Convert.ToDecimal(sPrecio);
                   cAuxi = Math.Round(cAuxi, 4);
                   cPrecioSinImpuestosDelArticulo = cAuxi;
                   cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo - cImpuestoPorImporte;

                   // With a fixed tax amount, the result is taken as tax-inclusive. The amount is
                   // removed, the percentages are divided out, the amount is added back, and the
                   // tax is the difference. Example: 121 with fixed amount 5 and 16% gives
                   // (121−5)/1.16 = 100, a base of 105, tax 16 and a final price of 121.
                   if (cImpuestoPorImporte > 0) {
                       cPrecioCalSinImpuestos = cAuxi;
                       if (cFactorImpuesto1 + cFactorImpuesto2 > 0)
                       {
                           // Both percentages divide together unless tax 1 is gravable and tax 2
                           // is non-zero, in which case they are removed one after the other.
                           if (!bImpuestoGravable || cFactorImpuesto2 == 0)
                           {
                               cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo / (1 + cFactorImpuesto1 + cFactorImpuesto2);
                           }
                           else
                           {
                               cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo / (1 + cFactorImpuesto2);
                               cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo / (1 + cFactorImpuesto1);
                           }
                       }
                       cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo + cImpuestoPorImporte;
                       cPrecioCalSinImpuestos = cPrecioCalSinImpuestos - cPrecioSinImpuestosDelArticulo;
                   }
                   else
                   {
                        // Without a fixed amount, the result is taken as pre-tax and the tax is
                        // added on top. Example: 100 with 16% and 8%, gravable, gives tax 16 +
                        // (100+16)×0.08 = 25.28 and a final price of 125.28. Not gravable gives
                        // 100×0.24 = 24 and a final price of 124.
                        if (!bImpuestoGravable || cFactorImpuesto2 == 0 )
                        {
                            cPrecioCalSinImpuestos = cPrecioSinImpuestosDelArticulo * (cFactorImpuesto1 + cFactorImpuesto2);
                        }
                        else
                        {
                           cPrecioCalSinImpuestos = cPrecioSinImpuestosDelArticulo * cFactorImpuesto1;
                           cPrecioCalSinImpuestos = cPrecioCalSinImpuestos + (cPrecioSinImpuestosDelArticulo + cPrecioCalSinImpuestos) * cFactorImpuesto2;

                        }
                        cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo + cImpuestoPorImporte;
                   }
                }
                else
                {
                    cPrecioCalSinImpuestos = 0;
                    cPrecioSinImpuestosDelArticulo = 0;
                }
                // The result also goes into the shared price fields, so PrecioSinImpuestos and
                // PrecioConImpuestos now report this formula.
                cPrecioSinImpuesto = cPrecioSinImpuestosDelArticulo;
                cPrecioConImpuesto = cPrecioSinImpuestosDelArticulo + cPrecioCalSinImpuestos;
                cPrecioDeLista = cPrecioConImpuesto;
            }


            return cPrecioDeLista;
        }

        /// <summary>
        /// Shortest overload: quantity 1, nothing in other lines, LlamadoDesdeChecador true, and
        /// offers not applied.
        /// </summary>
        public Byte DevuelvePrecio(String CadenaDeConexion, ref String CodigoDeCliente, String CodigoDeArticulo, String UnidadSalida, int CodListaPrecios)
        {
            Byte iRegresa = 0;

            iRegresa = DevuelvePrecio(CadenaDeConexion, ref CodigoDeCliente, CodigoDeArticulo, 1, UnidadSalida, CodListaPrecios, 0,true,false);
            return iRegresa;
        }

        /// <summary>
        /// This overload always passes AplicarOfertas as false, so no offer search runs through it.
        /// </summary>
        public Byte DevuelvePrecio(String CadenaDeConexion, ref String CodigoDeCliente, String CodigoDeArticulo, decimal CantidadDeArticulo, String UnidadSalida, int CodListaPrecios, decimal SumaArticuloEnOtrasPartidas, 
                                   Boolean LlamadoDesdeChecador)
        {
            Byte iRegresa = 0;

            iRegresa = DevuelvePrecio(CadenaDeConexion, ref CodigoDeCliente, CodigoDeArticulo, CantidadDeArticulo, UnidadSalida, CodListaPrecios, SumaArticuloEnOtrasPartidas, LlamadoDesdeChecador, false);
            return iRegresa;
        }

        /// <summary>
        /// Main pricing path, starting from the unit row. It applies the price list, then the
        /// client discount, then volume tiers and, if requested, offers, and reports the chosen
        /// price and flags through the properties. Result codes assigned are 0 success, 1 article
        /// not found, 3 no base unit, 4 no row for the unit and 5 when the offer step returns
        /// false. Only 0 runs the final tax split.
        /// </summary>
        public Byte DevuelvePrecio(String CadenaDeConexion, ref String CodigoDeCliente, String CodigoDeArticulo, decimal CantidadDeArticulo, String UnidadSalida, int CodListaPrecios, decimal SumaArticuloEnOtrasPartidas,
                                   Boolean LlamadoDesdeChecador, Boolean AplicarOfertas)
        {
            // iManejoDeBD starts at 4 and is replaced by the connection's database kind before the
            // offer query uses it.
            Byte bRegresa = 0, iManejoDeBD = 4;
            Boolean bRegistroOk = false, bEsRecargaDeTiempoAire = false;
            decimal cPrecioListaSinImpuesto, cPrecioListaConImpuesto, cPrecioDeListaSinImpuesto, cPrecioDeListaConImpuesto;
            decimal cPrecioArticuloSinImpuesto, cPrecioArticuloConImpuesto,cPrecioOfertaSinImpuesto, cPrecioOfertaConImpuesto, cTotalDescuento;
            decimal cPrecioMejorSinImpuesto, cPrecioMejorConImpuesto, cMargenDeUtilidad = 0;
            
            String sCodigoDeArticulo, sEquivalenciaDeUnidad, sFormuDes;
            String sSaldoCliente = "", sFechaAltaCliente = "", sFechaUltimaCompraCliente = "", sFechaUltimoPagoCliente = "";
            double dFechaEnDias;
            DateTime dFechaUltimaCompra = new DateTime(), dFechaAlta = new DateTime(), dFechaUltimoCambio = new DateTime();

            /////////////////////// Inicializa //////////////
            DataTable TablaUNDs = new DataTable(), TablaPreciosVolumen = new DataTable();

            cPrecioAntesOferta = 0;           bArticuloEstaOfertado = false;
            cCantidadArticulo = CantidadDeArticulo;
            sMensajeDevuelto = "";

            // An empty client becomes PUBLIC, and since the parameter is by ref, the caller gets
            // that value back. PUBLIC skips the client discount and the client-group check on
            // offers.
            if (CodigoDeCliente.Length == 0) CodigoDeCliente = "PUBLIC";

            sCodigoDeArticulo = CodigoDeArticulo;
            Articulo mArticulo = new LandeTec.Articulo();
            // sCodigoDeArticulo is a copy, so the caller's CodigoDeArticulo stays unchanged; the
            // not-found message and the base-unit lookup use the caller's text.
            bRegistroOk = mArticulo.DefinicionArticulo(CadenaDeConexion, ref sCodigoDeArticulo);
            if (!bRegistroOk) {
                // No existe un articulo con ese codigo
                sMensajeDevuelto = "Artículo no Encontrado: " + CodigoDeArticulo;
                bRegresa = 1;
            }
            else
            {
                bEsRecargaDeTiempoAire = mArticulo.EsRecargaDeTiempoAire;

                sCodigoDeArticulo = mArticulo.CodigoPrincipalArticulo;  sCodigo1Articulo = mArticulo.CodigoPrincipalArticulo;
                sDescripcion1Articulo = mArticulo.Descripcion1Articulo;
                cTipoDeCambioArticulo = mArticulo.TipoDeCambio;
                cMargenDeUtilidad = mArticulo.MargenDeUtilidad;            
                iCodigoMonedaArticulo = mArticulo.CodigoDeMoneda;
                iCodigoImpuesto1 = mArticulo.CodigoImpuesto1;              iCodigoImpuesto2 = mArticulo.CodigoImpuesto2;
                cPorcentajeImpuesto1 = mArticulo.PorcentajeImpuesto1;      cPorcentajeImpuesto2 = mArticulo.PorcentajeImpuesto2;            
                bImpuestoGravable = mArticulo.Impuesto1Gravable;           bImpuesto1EsIntegrado = mArticulo.Impuesto1Integrado;
                bImpuesto2EsIntegrado = mArticulo.Impuesto2Integrado;      bArticuloGeneraPuntos = mArticulo.ArticuloGeneraPuntos;           
                dFechaUltimaCompra = mArticulo.FechaDeUltimaCompra;        dFechaAlta = mArticulo.FechaDeAlta;        dFechaUltimoCambio = mArticulo.FechaDeCambioDePrecio;
                mArticulo = null;


                // A blank unit is resolved through ValidacionArticulo; if that also yields
                // nothing, the result is 3 with its message.
                if (UnidadSalida.Trim().Length == 0)
                {
                    LandeTec.ValidacionArticulo mUnidadBase = new LandeTec.ValidacionArticulo();
                    UnidadSalida = mUnidadBase.UnidadBaseDelArticuloCapturado(CadenaDeConexion, CodigoDeArticulo);
                    if (UnidadSalida.Trim().Length == 0)
                    {
                        sMensajeDevuelto = mUnidadBase.MensajeDevuelto;
                        bRegresa = 3;  
                    }
                }
            }

            // Each later step runs only while no earlier step has set an error code.
            if (bRegresa == 0)
            {
                // Busca conexion de artículos
                iManejoDeBD = Conexiones.DevuelveManejadorBaseDeDatos(CadenaDeConexion);
                // Reemplaza conexion a la BD
                Conexiones.Conexion(CadenaDeConexion);
 
                //Carga precio de artículo
                //Envia artículo, unidad, cantidad, moneda de articulo y cliente para iniciar formula
                LansaNixDLL.LansaNix mValoresPrecios = new LansaNixDLL.LansaNix();
            
                // Parámetros preparados con la informacion adquirida del catalogo de articulos
                String Sim_I1 = "I1", Sim_I2 = "I2", Sim_MU = "MU", Sim_MB = "MB", Sim_FUCA = "FUCA", Sim_FUCP = "FUCP", Sim_FAA = "FAA", Sim_Eval_DC = "DC",
                       Sim_Eval_PL = "PL", Sim_Eval_PI = "PI", Sim_Eval_CP = "CP", Sim_Eval_CR = "CR", Sim_Eval_CUC = "CUC",
                       Sim_Eval_SA = "SA", Sim_Eval_FAC = "FAC", Sim_Eval_FUCC = "FUCC", Sim_Eval_FUPC = "FUPC";
                       //Sim_Eval_SA - Saldo Cliente, Sim_Eval_FAC - Fecha Alta Cliente, Sim_Eval_FUCC - Fecha Ultima Compra Cliente, Sim_Eval_FUPC - Fecha Ultimo Pago Cliente

                String Eval_POR_IMPTO_1 = Convert.ToString(cPorcentajeImpuesto1), Eval_POR_IMPTO_2 = Convert.ToString(cPorcentajeImpuesto2), Eval_POR_MARGEN = Convert.ToString(cMargenDeUtilidad),
                       Eval_MONEDA = Convert.ToString(iCodigoMonedaArticulo);
                String sPrecioBueno = "", sPrecioConIVA = "", sCostoPromedio="", sCostoReposicion="", sCostoUltimaCompra="";
            
                // The evaluator gets the article symbols now and the price, cost and client
                // symbols further on, and only then goes to CalcularPrecioDeOferta.
                mValoresPrecios.EvalInicia();
                mValoresPrecios.EvalModificarSimbolo(ref Sim_I1, ref Eval_POR_IMPTO_1);
                mValoresPrecios.EvalModificarSimbolo(ref Sim_I2, ref Eval_POR_IMPTO_2);
                mValoresPrecios.EvalModificarSimbolo(ref Sim_MU, ref Eval_POR_MARGEN);
                mValoresPrecios.EvalModificarSimbolo(ref Sim_MB, ref Eval_MONEDA);

                // Article dates are passed as OLE Automation day numbers.
                dFechaEnDias = dFechaUltimaCompra.ToOADate();
                String sFechaEnDias = Convert.ToString(dFechaEnDias);
                mValoresPrecios.EvalModificarSimbolo(ref Sim_FUCA, ref sFechaEnDias);

                dFechaEnDias = dFechaUltimoCambio.ToOADate();
                sFechaEnDias = Convert.ToString(dFechaEnDias);
                mValoresPrecios.EvalModificarSimbolo(ref Sim_FUCP, ref sFechaEnDias);

                dFechaEnDias = dFechaAlta.ToOADate();
                sFechaEnDias = Convert.ToString(dFechaEnDias);
                mValoresPrecios.EvalModificarSimbolo(ref Sim_FAA, ref sFechaEnDias);

            
                //// Seleccionando precio del articulo
                // Carga valores de costo promedio, ultimo costo, costo de reposicion
                TablaUNDs = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT PRE_UND,PRE_IVA,COD_UND,EQV_UND,COS_PRO,COS_UCO,COS_REP,IMPTO_IMP,PCIO_PUNTOS FROM tblUndCosPreArt WHERE ((COD1_ART='" + TextoSql(sCodigoDeArticulo) + "') AND COD_UND='" + TextoSql(UnidadSalida) + "');");
                // Code 4 when the article has no row for the unit; nothing more is computed.
                if (TablaUNDs.Rows.Count == 0) {
                    sMensajeDevuelto = "Unidad inventariable no definida";
                    bRegresa = 4;            TablaUNDs.Clear();
                }
                else
                {
                    sEquivalenciaDeUnidad = TablaUNDs.Rows[0]["EQV_UND"].ToString().Trim();
                    // The unit is replaced by the row's own COD_UND, so later lookups and
                    // UnidadActual use the stored value.
                    UnidadSalida =  TablaUNDs.Rows[0]["COD_UND"].ToString();

                    cPrecioListaSinImpuesto = Convert.ToDecimal(TablaUNDs.Rows[0]["PRE_UND"].ToString()) * cTipoDeCambioArticulo;
                    cPrecioListaConImpuesto = Convert.ToDecimal(TablaUNDs.Rows[0]["PRE_IVA"].ToString()) * cTipoDeCambioArticulo;

                    cImpuestoPorImporte = Convert.ToDecimal(TablaUNDs.Rows[0]["IMPTO_IMP"].ToString()) * cTipoDeCambioArticulo;
                    cCostoPromedio = Convert.ToDecimal(TablaUNDs.Rows[0]["COS_PRO"].ToString()) * cTipoDeCambioArticulo;

                    iPrecioEnPuntos = Convert.ToInt32(TablaUNDs.Rows[0]["PCIO_PUNTOS"].ToString());

                    cPrecioAntesOferta = cPrecioListaConImpuesto;
                    // PL is the tax-inclusive list price when the article has a fixed tax amount
                    // and the pre-tax one otherwise; PI always gets the tax-inclusive price.
                    if (cImpuestoPorImporte > 0) { sPrecioConIVA = Convert.ToString(cPrecioListaConImpuesto); mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_PL, ref sPrecioConIVA); }
                    else { sPrecioBueno = Convert.ToString(cPrecioListaSinImpuesto); mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_PL, ref sPrecioBueno); }
                    sPrecioConIVA = Convert.ToString(cPrecioListaConImpuesto);                mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_PI, ref sPrecioConIVA);
                    if (TablaUNDs.Rows[0]["COS_PRO"].ToString() != "" || TablaUNDs.Rows[0]["COS_PRO"] != null) { sCostoPromedio = TablaUNDs.Rows[0]["COS_PRO"].ToString(); mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_CP, ref sCostoPromedio); }
                    if (TablaUNDs.Rows[0]["COS_REP"].ToString() != "" || TablaUNDs.Rows[0]["COS_REP"] != null) { sCostoReposicion = TablaUNDs.Rows[0]["COS_REP"].ToString(); mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_CR, ref sCostoReposicion); }
                    if (TablaUNDs.Rows[0]["COS_UCO"].ToString() != "" || TablaUNDs.Rows[0]["COS_UCO"] != null) { sCostoUltimaCompra = TablaUNDs.Rows[0]["COS_UCO"].ToString(); mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_CUC, ref sCostoUltimaCompra); }
                    TablaUNDs.Clear();
                    // Set before the list, volume and offer steps, which query by this same unit.
                    sUnidadActual = UnidadSalida;
                
                    /////////////////////// Los articulos de PREPAGO(tiempo aire) conservan el precio de la unidad ///////////////
                    if (!bEsRecargaDeTiempoAire)
                    {
                        // Carga el precio de la lista de precios indicada
                        cPrecioDeListaSinImpuesto = cPrecioListaSinImpuesto;    cPrecioDeListaConImpuesto = cPrecioListaConImpuesto;
                        // Starts from the unit prices. For list 1, a list row replaces them only
                        // when its pre-tax price is not higher; for other lists, whenever the row
                        // exists.
                        DevuelvePrecioDeLista(CadenaDeConexion, sCodigoDeArticulo, UnidadSalida, CodListaPrecios, ref cPrecioDeListaSinImpuesto, ref cPrecioDeListaConImpuesto, cTipoDeCambioArticulo);

                        //Calcula Descuento del Cliente a partir del precio de lista
                        cPrecioArticuloSinImpuesto = cPrecioDeListaSinImpuesto;              cPrecioArticuloConImpuesto = cPrecioDeListaConImpuesto;     cTotalDescuento = 0;
                        // The client discount applies on top of the list price. The client's
                        // balance and dates come back as text for the SA, FAC, FUCC and FUPC
                        // symbols, and stay as initialised for PUBLIC.
                        CalculaPrecioDelCliente(CadenaDeConexion, CodigoDeCliente, ref cPrecioArticuloSinImpuesto, ref cPrecioArticuloConImpuesto, ref cTotalDescuento,
                            ref sSaldoCliente, ref sFechaAltaCliente, ref sFechaUltimaCompraCliente, ref sFechaUltimoPagoCliente);
                        sFormuDes = Convert.ToString(cTotalDescuento);                   mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_DC, ref sFormuDes);

                        mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_SA, ref sSaldoCliente);
                        mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_FAC, ref sFechaAltaCliente);
                        mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_FUCC, ref sFechaUltimaCompraCliente);
                        mValoresPrecios.EvalModificarSimbolo(ref Sim_Eval_FUPC, ref sFechaUltimoPagoCliente);

                        /////////////////////// Lista de precios gpo volumen /////////////////////////
                        decimal cPrecioVolumenSin = 0, cPrecioVolumenCon = 0, cCantidadPorListaVol = 0;

                        // Volume tiers are read only for quantities above 1; otherwise both volume
                        // prices stay 0.
                        if (CantidadDeArticulo > 1)
                        {
                            TablaPreciosVolumen = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT PRE_ART,PRE_IVA,CAN_VOL FROM tblPrecVolum WHERE COD1_ART='" + TextoSql(sCodigoDeArticulo) + 
                                                                            "' AND COD_UND='" + TextoSql(UnidadSalida) + "' ORDER BY CAN_VOL;");
                            if (TablaPreciosVolumen.Rows.Count != 0)
                            {
                                // Rows come ordered by CAN_VOL, so the first row is the lowest
                                // threshold, and a quantity below it skips tiers entirely. Among
                                // tiers whose threshold is reached, the lowest pre-tax price wins.
                                // Example: with tiers 6 at 90 and 12 at 85, quantity 10 gives 90
                                // and quantity 12 gives 85.
                                if (CantidadDeArticulo >= Convert.ToDecimal(TablaPreciosVolumen.Rows[0]["CAN_VOL"].ToString()))
                                {
                                    cPrecioVolumenSin = Convert.ToDecimal(TablaPreciosVolumen.Rows[0]["PRE_ART"].ToString()) * cTipoDeCambioArticulo;
                                    cPrecioVolumenCon = Convert.ToDecimal(TablaPreciosVolumen.Rows[0]["PRE_IVA"].ToString()) * cTipoDeCambioArticulo;
                                    cCantidadPorListaVol = Convert.ToDecimal(TablaPreciosVolumen.Rows[0]["CAN_VOL"].ToString());
                                    for (int i = 0; i < TablaPreciosVolumen.Rows.Count; i++)
                                    {
                                        if (CantidadDeArticulo >= Convert.ToDecimal(TablaPreciosVolumen.Rows[i]["CAN_VOL"].ToString()))
                                        {
                                            // Only a strictly lower price replaces the current
                                            // one, so among equal prices the row with the lower
                                            // threshold is kept.
                                            if (cPrecioVolumenSin > (Convert.ToDecimal(TablaPreciosVolumen.Rows[i]["PRE_ART"].ToString()) * cTipoDeCambioArticulo)){
                                                cPrecioVolumenSin = Convert.ToDecimal(TablaPreciosVolumen.Rows[i]["PRE_ART"].ToString()) * cTipoDeCambioArticulo;
                                                cPrecioVolumenCon = Convert.ToDecimal(TablaPreciosVolumen.Rows[i]["PRE_IVA"].ToString()) * cTipoDeCambioArticulo;
                                                cCantidadPorListaVol = Convert.ToDecimal(TablaPreciosVolumen.Rows[i]["CAN_VOL"].ToString());
                                            }
                                        }
                                    }
                                }   
                            }
                        }
                        /////////////////////// Calcula Oferta ///////////////////////////////////////
                        cPrecioOfertaSinImpuesto = 0;    cPrecioOfertaConImpuesto = 0;
                        // Offers are searched only when asked. The search also writes
                        // sCodigoOferta, bArticuloEstaOfertado and possibly MensajeDevuelto.
                        if (AplicarOfertas)
                        {
                                if (!CalcularPrecioDeOferta(CadenaDeConexion, iManejoDeBD, mValoresPrecios, CodigoDeCliente, sCodigoDeArticulo, CantidadDeArticulo, UnidadSalida,
                                                    sEquivalenciaDeUnidad, SumaArticuloEnOtrasPartidas, ref cPrecioOfertaSinImpuesto, ref cPrecioOfertaConImpuesto)){
                                    bRegresa = 5;
                                }
                        }

                        if (bRegresa == 0)
                        {
                            //////////////////// Aplica Precios volumen(gpo volumen) ///////////////////
                            if (cPrecioOfertaSinImpuesto > 0) // si se aplica una oferta
                            {
                                // A positive volume price lower than the offer replaces it, and
                                // the item is not flagged as offered.
                                if (cPrecioVolumenSin < cPrecioOfertaSinImpuesto && cPrecioVolumenSin > 0)
                                {
                                    cPrecioOfertaSinImpuesto = cPrecioVolumenSin;       cPrecioOfertaConImpuesto = cPrecioVolumenCon;
                                    bArticuloEstaOfertado = false;                      cCantidadPorVolumen = cCantidadPorListaVol;
                                }
                            }
                            else // si no se aplica una oferta pero si hay grupo de volumen
                            {
                                // Without an offer, the volume price becomes the candidate; it
                                // stays 0 when no tier matched.
                                cPrecioOfertaSinImpuesto = cPrecioVolumenSin;        cPrecioOfertaConImpuesto = cPrecioVolumenCon;
                                bArticuloEstaOfertado = false;                      cCantidadPorVolumen = cCantidadPorListaVol;
                            }

                            // The candidate wins only if it is above zero and below the
                            // list-and-client pre-tax price; otherwise that price is kept and the
                            // client discount is reported.
                            if (cPrecioOfertaSinImpuesto > 0 && cPrecioOfertaSinImpuesto < cPrecioArticuloSinImpuesto)
                            {    // Reemplaza por el precio de volumen o por el precio de la oferta
                                cPrecioMejorSinImpuesto = cPrecioOfertaSinImpuesto;
                                cPrecioMejorConImpuesto = cPrecioOfertaConImpuesto;
                            }
                            else
                            {    // El precio de lista o el que ya viene del descuento del cliente es el mejor
                                cPrecioMejorSinImpuesto = cPrecioArticuloSinImpuesto;
                                cPrecioMejorConImpuesto = cPrecioArticuloConImpuesto;
                                cDescuentoDelCliente = cTotalDescuento;
                                bArticuloEstaOfertado = false;                                    cCantidadPorVolumen = 0;
                            }

                            // With no offer or volume price, the list-and-client price stands and
                            // any offer code is cleared.
                            if (cPrecioOfertaSinImpuesto == 0)
                            {
                                // No se aplico ninguna oferta ni grupo de precios volumen
                                cPrecioListaSinImpuesto = cPrecioArticuloSinImpuesto;
                                cPrecioListaConImpuesto = cPrecioArticuloConImpuesto;
                                cDescuentoDelCliente = cTotalDescuento;
                                bArticuloEstaOfertado = false;
                                sCodigoOferta = "";
                            }
                            else
                            {
                                // With the basic list and no client discount, the offer or volume
                                // price is returned without comparing it to the list price, and
                                // the item is flagged as offered.
                                if (CodListaPrecios <= 1 && cTotalDescuento == 0 ) { // La lista no sobreescribe a la oferta aplicada
                                    // Si se selecciona estrictamente lista basica de precios, se regresa el precio de la OFERTA
                                    cPrecioListaSinImpuesto = cPrecioOfertaSinImpuesto;
                                    cPrecioListaConImpuesto = cPrecioOfertaConImpuesto;
                                    cDescuentoDelCliente = 0;
                                    bArticuloEstaOfertado = true;
                                }
                                else
                                {
                                    // Cualquier otra lista se queda con el mejor precio entre la lista y la oferta
                                    cPrecioListaSinImpuesto = cPrecioMejorSinImpuesto;
                                    // Other lists, or a client discount, take the lower price
                                    // chosen above; the offer code survives only while the offer
                                    // flag is still set.
                                    cPrecioListaConImpuesto = cPrecioMejorConImpuesto;
                                    // si cambio el precio por la lista de volumen no es una oferta aplicada
                                    if (!bArticuloEstaOfertado) sCodigoOferta = "";
                                }
                            }
                             // Discount percentage from the unit's tax-inclusive price to the
                             // chosen one, for example 250 to 200 gives 20; negative results are
                             // clamped to 0.
                             if (cPrecioAntesOferta != 0) cDescuentoAplicado = ((cPrecioAntesOferta - cPrecioListaConImpuesto) * 100) / cPrecioAntesOferta;
                             if (cDescuentoAplicado < 0) cDescuentoAplicado = 0;
                        }
                    }

                    // Recharge articles reach this step with the unit prices unchanged.
                    if (bRegresa == 0)
                    {
                        //Calcula Precios de impuestos
                        DevuelvePrecios mDP = new DevuelvePrecios();
                        // A separate instance is used, but the fields it writes are static, so
                        // this object's properties show its results. The tax codes are passed
                        // explicitly, so this article's tblImpuestos rows supply the fixed
                        // amounts.
                        mDP.CalculaPrecios_Impuestos(CadenaDeConexion, sCodigoDeArticulo, cPrecioListaConImpuesto, cImpuestoPorImporte, cPorcentajeImpuesto1, cPorcentajeImpuesto2,
                                           bImpuestoGravable, bImpuesto1EsIntegrado, bImpuesto2EsIntegrado, iCodigoImpuesto1, iCodigoImpuesto2, Convert.ToDecimal(sEquivalenciaDeUnidad));
                        cCantidadArticulo = CantidadDeArticulo;
                    }
                }
            }

            // Both tables exist from the start, so they are disposed on every path, including the
            // early failures.
            TablaUNDs.Dispose();      TablaPreciosVolumen.Dispose();
            return bRegresa;
        }

        /// <summary>
        /// Reports whether a client may use an offer under the client-group rule of
        /// VerificarOfertaParaCliente; PUBLIC gets no special treatment here.
        /// </summary>
        public Boolean ValidarOfertaParaCliente(String CadenaDeConexion,String CodigoDeCliente, String OfertaConsultada)
        {
            Boolean bBanderaOk=false;

            // Reemplaza conexion a la BD
            Conexiones.Conexion(CadenaDeConexion);
            
            bBanderaOk=VerificarOfertaParaCliente(CadenaDeConexion,OfertaConsultada, CodigoDeCliente);
            
            return bBanderaOk;
        }

        /// <summary>
        /// Evaluates the formula stored in tblPrecios for one article, unit and list code
        /// (COD_PRECIO) and returns the tax-inclusive price after PoliticasPrecios. Returns -1 when
        /// the article is an air-time recharge, the list has no formula or the evaluation fails.
        /// The caller's modified prices stand in for the PL symbol, chosen by whether the article
        /// has a fixed tax amount.
        /// </summary>
        public decimal CalcularPrecioDeLista(String CadenaDeConexion, String CodigoDeArticulo, String UnidadDelArticulo, String ListaDePrecios,decimal PrecioSinImpuestoModificado, decimal PrecioConImpuestoModificado)
        {
            decimal cPrecioDeLista = -1;
            int iTipoDelImpuesto1 = 0, iTipoDelImpuesto2 = 0;
            decimal cEquivUnidad = 0, cMargenUtilidad = 0, cFactorImpuesto1, cFactorImpuesto2, cPrecioCalSinImpuestos;
            decimal cPrecioSinImpuestosDelArticulo;

            double dFechaUltimaCompra;
            DateTime dFechaUltimaCompraCp = new DateTime(), dFechaDeAlta = new DateTime(), dFechaDeCambioDePrecio = new DateTime();
            LansaNixDLL.LansaNix mEval;

            String sFormulaLista, sPrecio, sAux, sAuxiliarCosPro = "", sAuxiliarCosRep = "", sAuxiliarCosUco = "";
            Boolean bEsRecargaDeTiempoAire = false;
            Boolean bRegistroValido;
            short iTipoDato = 0, iDecimales = 0;
            String sMensajeError = "";

            String sAuxSIN, sAuxCON;
            // Both modified prices are turned into text once; only one of them goes to PL.
            sAuxSIN = PrecioSinImpuestoModificado.ToString();    sAuxCON = PrecioConImpuestoModificado.ToString();


            { // Obtenemos informacion del articulo
                Articulo mArticulo = new LandeTec.Articulo();
                bRegistroValido = mArticulo.DefinicionArticulo(CadenaDeConexion, ref CodigoDeArticulo);
                bEsRecargaDeTiempoAire = mArticulo.EsRecargaDeTiempoAire;
                if (!bEsRecargaDeTiempoAire)
                {
                    CodigoDeArticulo = mArticulo.CodigoPrincipalArticulo; iTipoDelImpuesto1 = mArticulo.CodigoImpuesto1; iTipoDelImpuesto2 = mArticulo.CodigoImpuesto2;
                    iCodigoMonedaArticulo = mArticulo.CodigoDeMoneda; cMargenUtilidad = mArticulo.MargenDeUtilidad; cPorcentajeImpuesto1 = mArticulo.PorcentajeImpuesto1;
                    cPorcentajeImpuesto2 = mArticulo.PorcentajeImpuesto2; bImpuestoGravable = mArticulo.Impuesto1Gravable;
                    dFechaUltimaCompraCp = mArticulo.FechaDeUltimaCompra;
                    dFechaDeAlta = mArticulo.FechaDeAlta; dFechaDeCambioDePrecio = mArticulo.FechaDeCambioDePrecio;
                }
                mArticulo = null;
            }

            // Recharge articles return before any query, so none of the shared fields change.
            if (bEsRecargaDeTiempoAire) return cPrecioDeLista;

            // Reemplaza conexion a la BD
            Conexiones.Conexion(CadenaDeConexion);

            // *******Reemplaza formula por la tabla de precios *************
            sFormulaLista = Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT FOR_PRECIO FROM tblPrecios WHERE (COD1_ART='" + TextoSql(CodigoDeArticulo) + "') AND (COD_UND='" + TextoSql(UnidadDelArticulo) + "') AND (COD_PRECIO='" + TextoSql(ListaDePrecios) + "');");
            sAux = "";
            DataTable tablaPrecioDeLista = new DataTable();

            tablaPrecioDeLista = Conexiones.DevuelveDataTable(CadenaDeConexion,"SELECT COD_IMP,IMP2_ART,IMPTO_IMP,COS_UCO,EQV_UND,tblCatArticulos.COD1_ART,DES1_ART,COD_UND,PTO_MAR,COD_MON,FEC_UCO,FEC_UCP,FEC_ING,"
                                + "PRE_UND,PRE_IVA,COS_PRO,COS_REP FROM tblCatArticulos INNER JOIN tblUndCosPreArt ON tblCatArticulos.COD1_ART=tblUndCosPreArt.COD1_ART WHERE tblCatArticulos.COD1_ART='" + TextoSql(CodigoDeArticulo) + 
                                                  "' AND COD_UND='" + TextoSql(UnidadDelArticulo) + "';");
            if (tablaPrecioDeLista.Rows.Count != 0)
            {
                cImpuestoPorImporte = 0;
                cImpuestoPorImporte = Convert.ToDecimal(tablaPrecioDeLista.Rows[0]["IMPTO_IMP"].ToString());

                cEquivUnidad = Convert.ToDecimal(tablaPrecioDeLista.Rows[0]["EQV_UND"].ToString());                
                sAux = tablaPrecioDeLista.Rows[0]["PRE_IVA"].ToString();
                if (tablaPrecioDeLista.Rows[0]["COS_PRO"]  != null) sAuxiliarCosPro = tablaPrecioDeLista.Rows[0]["COS_PRO"].ToString(); else sAuxiliarCosPro = "0";
                if (tablaPrecioDeLista.Rows[0]["COS_REP"]  != null) sAuxiliarCosRep = tablaPrecioDeLista.Rows[0]["COS_REP"].ToString(); else sAuxiliarCosRep = "0";
                if (tablaPrecioDeLista.Rows[0]["COS_UCO"]  != null) sAuxiliarCosUco = tablaPrecioDeLista.Rows[0]["COS_UCO"].ToString(); else sAuxiliarCosUco = "0";
            }
            // The unit row is read before the formula check, so the fixed tax amount field is
            // updated even when the method then returns -1 for a missing formula.
            tablaPrecioDeLista.Dispose();
            //********************************************

            ////////////////////////////////
            if (sFormulaLista == null || sFormulaLista == "")
            {  return cPrecioDeLista;  }

            ////////////////////
            cPrecioSinImpuestosDelArticulo = 0;

            String simbolo_I1 = "I1", simbolo_I2 = "I2", simbolo_MU = "MU", simbolo_MB = "MB", simbolo_PL = "PL", simbolo_PI = "PI";
            String simbolo_FUCA = "FUCA", simbolo_FUCP = "FUCP", simbolo_FAA = "FAA";
            String simbolo_CP = "CP", simbolo_CR = "CR", simbolo_CUC = "CUC";

            cFactorImpuesto1 = cPorcentajeImpuesto1 / 100;
            cFactorImpuesto2 = cPorcentajeImpuesto2 / 100;
            String Eval_POR_IMPTO_1 = Convert.ToString(cPorcentajeImpuesto1);
            String Eval_POR_IMPTO_2 = Convert.ToString(cPorcentajeImpuesto2);
            String Eval_POR_MARGEN = Convert.ToString(cMargenUtilidad);
            String EvalMoneda = Convert.ToString(iCodigoMonedaArticulo);

            mEval = new LansaNixDLL.LansaNix();
            mEval.EvalInicia();
            mEval.EvalModificarSimbolo(ref simbolo_I1, ref Eval_POR_IMPTO_1);
            mEval.EvalModificarSimbolo(ref simbolo_I2, ref Eval_POR_IMPTO_2);
            mEval.EvalModificarSimbolo(ref simbolo_MU, ref Eval_POR_MARGEN);
            mEval.EvalModificarSimbolo(ref simbolo_MB, ref EvalMoneda);
            
            dFechaUltimaCompra = dFechaUltimaCompraCp.ToOADate();
            sPrecio = Convert.ToString(dFechaUltimaCompra);
            mEval.EvalModificarSimbolo(ref simbolo_FUCA, ref sPrecio);

            dFechaUltimaCompra = dFechaDeCambioDePrecio.ToOADate();
            sPrecio = Convert.ToString(dFechaUltimaCompra);
            mEval.EvalModificarSimbolo(ref simbolo_FUCP, ref sPrecio);

            dFechaUltimaCompra = dFechaDeAlta.ToOADate();
            sPrecio = Convert.ToString(dFechaUltimaCompra);
            mEval.EvalModificarSimbolo(ref simbolo_FAA, ref sPrecio);

            // Carga valores HASTA al momento
            if (cImpuestoPorImporte > 0) sPrecio = sAuxCON; else sPrecio = sAuxSIN;
            // PI still comes from the stored tax-inclusive price, while PL uses the caller's
            // modified value.
            mEval.EvalModificarSimbolo(ref simbolo_PL, ref sPrecio);            mEval.EvalModificarSimbolo(ref simbolo_PI, ref sAux);
            mEval.EvalModificarSimbolo(ref simbolo_CP, ref sAuxiliarCosPro);
            mEval.EvalModificarSimbolo(ref simbolo_CR, ref sAuxiliarCosRep);    mEval.EvalModificarSimbolo(ref simbolo_CUC, ref sAuxiliarCosUco);

            // Dates written in the formula become day numbers; an unparsable date makes the
            // formula empty.
            sFormulaLista = ConvFecha(sFormulaLista, mEval);
            sPrecio = mEval.EvalEvaluar(ref sFormulaLista, ref iTipoDato, ref iDecimales, ref sMensajeError);

            // The split that follows uses the same rules and gives the same worked results as in
            // CalculaPrecioDeFormula.
            if (sMensajeError == "" && iDecimales != mEval.C_NULO)
            {
                if (Convert.ToDecimal(sPrecio) != 0)
                {
                    decimal cAuxi;

                    cAuxi = Convert.ToDecimal(sPrecio);
                    cAuxi = Math.Round(cAuxi, 4);
                    cPrecioSinImpuestosDelArticulo = cAuxi;

                    cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo - cImpuestoPorImporte;

                    if (cImpuestoPorImporte > 0) {
                        cPrecioCalSinImpuestos = cAuxi;
                        if (cFactorImpuesto1 + cFactorImpuesto2 > 0){
                            if (!bImpuestoGravable || cFactorImpuesto2 == 0)
                            {
                                cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo / (1 + cFactorImpuesto1 + cFactorImpuesto2);
                            }
                            else
                            {
                                cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo / (1 + cFactorImpuesto2);
                                cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo / (1 + cFactorImpuesto1);
                            }
                        }
                        cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo + cImpuestoPorImporte;
                        cPrecioCalSinImpuestos = cPrecioCalSinImpuestos - cPrecioSinImpuestosDelArticulo;
                    }
                    else {
                        if (!bImpuestoGravable || cFactorImpuesto2 == 0){
                            cPrecioCalSinImpuestos = cPrecioSinImpuestosDelArticulo * (cFactorImpuesto1 + cFactorImpuesto2);
                        }
                        else
                        {
                            cPrecioCalSinImpuestos = cPrecioSinImpuestosDelArticulo * cFactorImpuesto1;
                            cPrecioCalSinImpuestos = cPrecioCalSinImpuestos + (cPrecioSinImpuestosDelArticulo + cPrecioCalSinImpuestos) * cFactorImpuesto2;
                        }
                        cPrecioSinImpuestosDelArticulo = cPrecioSinImpuestosDelArticulo + cImpuestoPorImporte;
                    }
                }
                else
                {
                    cPrecioCalSinImpuestos = 0;
                    cPrecioSinImpuestosDelArticulo = 0;
                }

                cPrecioSinImpuesto = cPrecioSinImpuestosDelArticulo;
                cPrecioConImpuesto = cPrecioSinImpuestosDelArticulo + cPrecioCalSinImpuestos;
                cPrecioDeLista = cPrecioConImpuesto;
            }

            // Se buscan si existen politicas de precios
            PoliticasPrecios mPolitica = new PoliticasPrecios();
            // The policy step runs even when the price is -1, but its results are used only when a
            // formula produced a price.
            mPolitica.RecalcularPrecioPorParametros(CadenaDeConexion, CodigoDeArticulo, cPrecioSinImpuesto, 
                                                    cPrecioConImpuesto, cImpuestoPorImporte, cEquivUnidad);
            // -1 keeps the fields from the formula step, or from earlier calls when no formula
            // ran.
            if (cPrecioDeLista != -1)
            {
                cPrecioSinImpuesto = mPolitica.PrecioSinImpuesto;
                cPrecioConImpuesto = mPolitica.PrecioConImpuesto;
                cPrecioDeLista = cPrecioConImpuesto;
            }
            mPolitica = null;



            return cPrecioDeLista;
        }


        // Metodos Privados o de Clase
        private static String TextoSql(String sValor)
        {
            // Duplica los apostrofes para usar el valor dentro de una cadena SQL
            if (sValor == null) return sValor;
            // Example: D'ORO becomes D''ORO, so the apostrophe no longer ends the SQL literal;
            // only apostrophes are changed.
            return sValor.Replace("'", "''");
        }

        /// <summary>
        /// Applies the client's discount percentage from tblCatClientes to the two prices passed by
        /// ref, and returns the client's balance and three dates as text for the evaluator. It
        /// reads the shared fixed tax amount, percentages and gravable flag, so the article must
        /// already be loaded. Empty or PUBLIC clients return at once with every ref value
        /// untouched. An unknown client gets discount 0 and balance "0" but keeps the dates as
        /// passed.
        /// </summary>
        private static void CalculaPrecioDelCliente(String conexionDB, String sCodigoDelCliente, ref decimal cPrecioSinImpuesto, ref decimal cPrecioConImpuesto,
                                                    ref decimal cDescuentoDelCliente, ref String sSaldoClienteParaEvaluador, ref String sFechaAltaParaEvaluador,
                                                    ref String sFechaUltCompraParaEvaluador, ref String sFechaUltPagoEvaluador)
        {
            // Calcula los precios recibidos con el descuento del cliente, registra el descuento del cliente y calcula precios de cliente
            if ((sCodigoDelCliente.Trim().Length == 0) || (sCodigoDelCliente == "PUBLIC")) return;

            decimal cPrecioSinImpuestoAuxiliar, cPrecioConImpuestoAuxiliar;
            double dFechas;

            cPrecioSinImpuestoAuxiliar = cPrecioSinImpuesto;     cPrecioConImpuestoAuxiliar = cPrecioConImpuesto;
            cDescuentoDelCliente = 0;sSaldoClienteParaEvaluador = "0";
            DataTable tablaCliente = new DataTable();

            //Carga descuento, saldo y fechas del cliente
            tablaCliente=Conexiones.DevuelveDataTable(conexionDB, "SELECT POR_DES,SAL_CLI,FEC_ING,FEC_UVEN,FEC_UPAG FROM tblCatClientes WHERE COD_CLI='" + TextoSql(sCodigoDelCliente) + "';" );
            // Every client value below comes from the first matching row only.
            if (tablaCliente.Rows.Count != 0)
            {
                if ((tablaCliente.Rows[0]["POR_DES"]  != null) && (tablaCliente.Rows[0]["POR_DES"].ToString() != ""))
                {
                    cDescuentoDelCliente = Convert.ToDecimal(tablaCliente.Rows[0]["POR_DES"].ToString());

                    // A discount of 0 or less leaves both prices as they came.
                    if (cDescuentoDelCliente > 0)
                    {
                        // With a fixed tax amount, the tax-inclusive price is discounted and the
                        // pre-tax price derived from it. Example: 10% on 121 with fixed amount 5
                        // and 16% gives 108.90, then (108.90−5)/1.16 ≈ 89.57.
                        if (cImpuestoPorImporte > 0)
                        {                                      // NOTA: Valores de porcentaje para impuestos integrados se pocesan igual como si fuera
                            cPrecioConImpuesto = cPrecioConImpuestoAuxiliar - (cPrecioConImpuestoAuxiliar * (cDescuentoDelCliente / 100));
                            cPrecioSinImpuesto = cPrecioConImpuesto - cImpuestoPorImporte;
                            if (cPorcentajeImpuesto1 + cPorcentajeImpuesto2 > 0){     // impuesto normal
                                if (!bImpuestoGravable || cPorcentajeImpuesto2 == 0) cPrecioSinImpuesto = cPrecioSinImpuesto / (1 + (cPorcentajeImpuesto1 + cPorcentajeImpuesto2) / 100);
                                else
                                {
                                    cPrecioSinImpuesto = cPrecioSinImpuesto / (1 + cPorcentajeImpuesto1 / 100);
                                    cPrecioSinImpuesto = cPrecioSinImpuesto / (1 + cPorcentajeImpuesto2 / 100);
                                }
                            }
                        }
                        else
                        {
                            // Otherwise the pre-tax price is discounted and taxes are added back.
                            // Example: 10% on 100 with 16% gives 90 and then 104.40; with 16% and
                            // 8% cascading it gives 90×1.16×1.08 = 112.752.
                            cPrecioSinImpuesto = cPrecioSinImpuestoAuxiliar - (cPrecioSinImpuestoAuxiliar * (cDescuentoDelCliente / 100));
                            if (!bImpuestoGravable || cPorcentajeImpuesto2 == 0) cPrecioConImpuesto = cPrecioSinImpuesto * (1 + (cPorcentajeImpuesto1 + cPorcentajeImpuesto2) / 100);
                            else
                            {
                                cPrecioConImpuesto = cPrecioSinImpuesto * (1 + cPorcentajeImpuesto1 / 100);
                                cPrecioConImpuesto = cPrecioConImpuesto * (1 + cPorcentajeImpuesto2 / 100);
                            }
                        }
                    }
                }
                // The balance is passed as stored; each date becomes an OLE Automation day number,
                // or 0 when empty.
                if (tablaCliente.Rows[0]["SAL_CLI"] != null && tablaCliente.Rows[0]["SAL_CLI"].ToString() != "")  sSaldoClienteParaEvaluador = tablaCliente.Rows[0]["SAL_CLI"].ToString();

                dFechas = 0;
                if (tablaCliente.Rows[0]["FEC_ING"] != null && tablaCliente.Rows[0]["FEC_ING"].ToString() != "") dFechas = Convert.ToDateTime(tablaCliente.Rows[0]["FEC_ING"]).ToOADate();
                sFechaAltaParaEvaluador = dFechas.ToString();
                dFechas = 0;
                if (tablaCliente.Rows[0]["FEC_UVEN"] != null && tablaCliente.Rows[0]["FEC_UVEN"].ToString() != "") dFechas = Convert.ToDateTime(tablaCliente.Rows[0]["FEC_UVEN"]).ToOADate();
                sFechaUltCompraParaEvaluador = dFechas.ToString();
                dFechas = 0;
                if (tablaCliente.Rows[0]["FEC_UPAG"] != null && tablaCliente.Rows[0]["FEC_UPAG"].ToString() != "") dFechas = Convert.ToDateTime(tablaCliente.Rows[0]["FEC_UPAG"]).ToOADate();
                sFechaUltPagoEvaluador = dFechas.ToString();                
            }            
            tablaCliente.Dispose();
        }

        /// <summary>
        /// Replaces the prices with those of list iCodigoListaPrecios from tblPrecios, using only
        /// the first matching row and converting with the exchange rate. For list 1 or below, the
        /// list price is taken only when it is not higher than the current pre-tax price; for a
        /// higher list it is always taken. Example with current 100: a row at 90 gives 90 for any
        /// list, while a row at 110 gives 110 for list 3 and keeps 100 for list 1. No row leaves
        /// both prices unchanged.
        /// </summary>
        private static void DevuelvePrecioDeLista(String conexionDB, String sCodigoArticuloLista, String sUnidadLista, int iCodigoListaPrecios, ref decimal cPrecioListaSinImpuesto,
                                                  ref decimal cPrecioListaConImpuesto, decimal cTipoDeCambio)
        {
            DataTable tabla = new DataTable();
            tabla = Conexiones.DevuelveDataTable(conexionDB, "SELECT PRE_ART,PRE_IVA FROM tblPrecios WHERE COD1_ART='" + TextoSql(sCodigoArticuloLista) + "' AND COD_UND='" + TextoSql(sUnidadLista) +
                                                             "' AND COD_LISTA=" + iCodigoListaPrecios.ToString() + ";");
            if (tabla.Rows.Count != 0)
            {
                // The comparison is on pre-tax prices; the tax-inclusive price follows whichever
                // row wins.
                if (cPrecioListaSinImpuesto >= Convert.ToDecimal(tabla.Rows[0]["PRE_ART"].ToString()) * cTipoDeCambio)
                {
                    cPrecioListaSinImpuesto = Convert.ToDecimal(tabla.Rows[0]["PRE_ART"].ToString()) * cTipoDeCambio;
                    cPrecioListaConImpuesto = Convert.ToDecimal(tabla.Rows[0]["PRE_IVA"].ToString()) * cTipoDeCambio;
                }
                else
                {
                    if (iCodigoListaPrecios > 1)
                    {
                        cPrecioListaSinImpuesto = Convert.ToDecimal(tabla.Rows[0]["PRE_ART"].ToString()) * cTipoDeCambio;
                        cPrecioListaConImpuesto = Convert.ToDecimal(tabla.Rows[0]["PRE_IVA"].ToString()) * cTipoDeCambio;
                    }
                }
            }
            tabla.Dispose();
        }

        /// <summary>
        /// Overload without an offer code, so every active offer for the article is considered.
        /// </summary>
        private static Boolean CalcularPrecioDeOferta(String conexionDB,Byte ManejadorBD, LansaNixDLL.LansaNix DelfinDll, String sCodigoDelCliente, String sCodigoDeArticulo, decimal cCantidadDelArticulo, String sUnidadDelArticulo,
                                                      String sEquivalenciaDeUnidad, decimal cCantidadTotalOferta, ref decimal cPrecioSinImpuestoOferta, ref decimal cPrecioConImpuestoOferta)
        {
            return CalcularPrecioDeOferta(conexionDB,ManejadorBD, DelfinDll, sCodigoDelCliente, sCodigoDeArticulo, cCantidadDelArticulo, sUnidadDelArticulo, sEquivalenciaDeUnidad,
                                        cCantidadTotalOferta, ref cPrecioSinImpuestoOferta, ref cPrecioConImpuestoOferta, "");
        }

        /// <summary>
        /// Evaluates every active offer for the article at the current date, weekday and time, and
        /// returns through the refs the lowest pre-tax offer price and its tax-inclusive
        /// counterpart, both 0 when none applies. The evaluator must already hold the article's
        /// symbols, since offer formulas are evaluated with it as passed. It also writes the
        /// winning code to sCodigoOferta, whether any offer applied to bArticuloEstaOfertado, and a
        /// message to sMensajeDevuelto when a quantity limit is exceeded.
        /// </summary>
        private static Boolean CalcularPrecioDeOferta(String conexionDB, Byte ManejadorBD, LansaNixDLL.LansaNix DelfinDll, String sCodigoDelCliente, String sCodigoDeArticulo, decimal cCantidadDelArticulo, String sUnidadDelArticulo,
                                              String sEquivalenciaDeUnidad, decimal cCantidadTotalOferta, ref decimal cPrecioSinImpuestoOferta, ref decimal cPrecioConImpuestoOferta,String sCodigoDeOferta)
        {
            Boolean bBanderaOk = false, bPrimeraOferta = true;
            Boolean bOfertaPorArticulos = false;
            short iTipoDato = 0, iDecimales = 0;
            
            DateTime dFechaActual;
            decimal cCalculoCadena, cCalculoCadenaAux, cCalculoCadenaConImpuesto, cMejorPrecioSinImpuesto, cMejorPrecioConImpuesto;
            String sPrecioAuxiliar, sFormulaOferta, sMensaje = "", sCodigoOfertaLeida = "";

            DataTable tablaOferta = new DataTable();
            DataTable tablaOfertasPorArticulos = new DataTable();

            ////////////////// Inicializa las variables necesarias para la consulta de ofertas
            cPrecioSinImpuestoOferta = 0;             cPrecioConImpuestoOferta = 0;
            cMejorPrecioSinImpuesto = 0;              cMejorPrecioConImpuesto = 0;
            sCodigoOferta = "";

            // Date only; the time of day is added separately for the hour window.
            dFechaActual = System.DateTime.Now.Date;

            if (sCodigoDelCliente.Length == 0) sCodigoDelCliente = "PUBLIC";

            // Busca si existe una oferta exclusiva para el articulo y para la unidad
            bOfertaPorArticulos = true;            sPrecioAuxiliar = "";            cCalculoCadena = 0;            

            String TextoCodOferta = "";
            // A non-empty code limits the search to that single offer.
            if (sCodigoDeOferta.Length > 0) TextoCodOferta = " AND (tblOfertas.CVE_OFR='" + TextoSql(sCodigoDeOferta) + "')";
            else TextoCodOferta = "";

            // Se crean las variables que se utilizaran en el query para la busqueda de ofertas
            String sYearEvaluador, sFinSql, sFechaActualFin;
            // Date and time texts are built for the database kind given by ManejadorBD and spliced
            // into the query as literals.
            sYearEvaluador = PS_Formatos.Formatos.GenerarFecha(dFechaActual, ManejadorBD);
            sFechaActualFin = PS_Formatos.Formatos.GenerarHora(System.DateTime.Now, ManejadorBD);
            // sFinSql drops the last character of the date text and the first of the time text,
            // joining them with a space.
            sFinSql = sYearEvaluador.Substring(0, sYearEvaluador.Length - 1) + " " +  sFechaActualFin.Substring(1, sFechaActualFin.Length - 1);

            // Inactive offers and offers with PROM_CANT1 or PROM_CANT2 set are excluded; DISTINCT
            // removes duplicate rows from the join.
            String strQuery = "SELECT DISTINCT tblOfertas.CVE_OFR,ACT_DOM,ACT_LUN,ACT_MAR,ACT_MIE,ACT_JUE,ACT_VIE,ACT_SAB,FOR_OFR,FEC_INI,FEC_FIN,HORA_INI,HORA_FIN,ART_INI,ART_FIN "
                             + " FROM tblListaDeOfertas INNER JOIN tblOfertas ON tblListaDeOfertas.COD1_ART='" + TextoSql(sCodigoDeArticulo) + "' AND tblListaDeOfertas.CVE_OFR=tblOfertas.CVE_OFR "
                             + " AND tblOfertas.OFR_ACT<>0 AND (tblOfertas.PROM_CANT1=0 AND tblOfertas.PROM_CANT2=0)" + TextoCodOferta;
            // Kind 3 uses DAYOFWEEK, DATE_ADD and CONCAT; any other kind uses DATEPART, DATEADD
            // and CONVERT. Both require today's weekday flag, today within FEC_INI..FEC_FIN, and
            // the current time inside the hour window.
            if (ManejadorBD == 3) {
                // Weekday 1 maps to ACT_DOM through 7 to ACT_SAB. When HORA_FIN is after HORA_INI,
                // the window lies within today. Otherwise it crosses midnight: after HORA_INI it
                // runs to HORA_FIN tomorrow, and before HORA_FIN it began at HORA_INI yesterday.
                // Example: 22:00–06:00 matches at 23:00 through the first branch and at 02:00
                // through the second.
                strQuery += " WHERE (" +
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 1 AND ACT_DOM <> 0) OR "+
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 2 AND ACT_LUN <> 0) OR " +
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 3 AND ACT_MAR <> 0) OR " +
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 4 AND ACT_MIE <> 0) OR " +
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 5 AND ACT_JUE <> 0) OR " +
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 6 AND ACT_VIE <> 0) OR " +
                            " (DAYOFWEEK(" + sYearEvaluador + ") = 7 AND ACT_SAB <> 0))" +
                            " AND (" + sYearEvaluador + " BETWEEN FEC_INI AND FEC_FIN) " +
                            " AND ((HORA_FIN > HORA_INI AND (" + sFinSql + " BETWEEN " + "CONCAT(" + sYearEvaluador + ",' ', HORA_INI) "  + " AND " + "CONCAT(" + sYearEvaluador + ",' ',HORA_FIN) " + ") )" +
                            " OR (HORA_FIN <= HORA_INI AND ((" + sFechaActualFin + 
                                                        " >= HORA_INI AND (" + sFinSql +
						                " BETWEEN CONCAT(" + sYearEvaluador + ", ' ', HORA_INI) AND CONCAT( DATE_ADD(" + sYearEvaluador + ", INTERVAL 1 DAY),' ', HORA_FIN ))) OR (" + sFechaActualFin + " < HORA_FIN AND (" +
                                                        sFinSql + " BETWEEN CONCAT(DATE_ADD(" + sYearEvaluador + ", INTERVAL -1 DAY),' ', HORA_INI) AND CONCAT(" + sYearEvaluador + ",' ', HORA_FIN ))))))";
            }else
            {
                // Same conditions as the other branch, with the hour bounds built as text by
                // casting the date and formatting HORA_INI and HORA_FIN with style 108.
                strQuery += " WHERE ( " +
                            " (DATEPART(dw," + sYearEvaluador + ") = 1 AND ACT_DOM <> 0) OR "+
                            " (DATEPART(dw," + sYearEvaluador + ") = 2 AND ACT_LUN <> 0) OR " +
                            " (DATEPART(dw," + sYearEvaluador + ") = 3 AND ACT_MAR <> 0) OR " +
                            " (DATEPART(dw," + sYearEvaluador + ") = 4 AND ACT_MIE <> 0) OR " +
                            " (DATEPART(dw," + sYearEvaluador + ") = 5 AND ACT_JUE <> 0) OR " +
                            " (DATEPART(dw," + sYearEvaluador + ") = 6 AND ACT_VIE <> 0) OR " +
                            " (DATEPART(dw," + sYearEvaluador + ") = 7 AND ACT_SAB <> 0)) " +
                            " AND (" + sYearEvaluador + " BETWEEN FEC_INI AND FEC_FIN) " +
                            " AND ((HORA_FIN > HORA_INI AND (" + sFinSql + " BETWEEN " + "( CAST(" + sYearEvaluador + " AS VARCHAR) + CAST(' ' AS VARCHAR) + CONVERT(VARCHAR,HORA_INI,108) )" + " AND " + "( CAST(" + sYearEvaluador + " AS VARCHAR) +  CAST(' ' AS VARCHAR) + CONVERT(VARCHAR,HORA_FIN,108) )" + ") )" +
                            " OR (HORA_FIN <= HORA_INI AND ((" + sFechaActualFin + " >= HORA_INI AND (" + sFinSql +
						" BETWEEN ( CAST(" + sYearEvaluador + " AS VARCHAR) + CAST(' ' AS VARCHAR) + CONVERT(VARCHAR,HORA_INI,108) ) AND ( CAST( CONVERT(DATE, DATEADD(d,1," + sYearEvaluador + ")) AS VARCHAR) + CAST(' ' AS VARCHAR) + CONVERT(VARCHAR,HORA_FIN,108) ) )) OR (" + sFechaActualFin + " < HORA_FIN AND (" +
                                                sFinSql + " BETWEEN ( CAST( CONVERT(DATE, DATEADD(d,-1," + sYearEvaluador + ")) AS VARCHAR) +  CAST(' ' AS VARCHAR) + CONVERT(VARCHAR,HORA_INI,108) ) AND ( CAST(" + sYearEvaluador + " AS VARCHAR) + CAST(' ' AS VARCHAR) + CONVERT(VARCHAR,HORA_FIN,108) ) )))))";
            }

            tablaOferta = Conexiones.DevuelveDataTable(conexionDB, strQuery);
            if (tablaOferta.Rows.Count != 0)
            {
                // Every row is considered; the cheapest surviving offer wins.
                for (int i = 0; i < tablaOferta.Rows.Count; i++)
                {
                    iTipoDato = 0;
                    sFormulaOferta = tablaOferta.Rows[i]["FOR_OFR"].ToString();
                    sCodigoOfertaLeida = tablaOferta.Rows[i]["CVE_OFR"].ToString();
                    
                    // Non-public clients must pass the client-group check; PUBLIC sees every
                    // offer.
                    if (sCodigoDelCliente != "PUBLIC")
                    { //Validacion de articulos por cliente aplicando oferta
                        if (!VerificarOfertaParaCliente(conexionDB, sCodigoOfertaLeida, sCodigoDelCliente)) continue;
                    }

                    // Validacion de ofertas por unidad
                    int iUnidadDelArticulo = 0;
                    // The equivalence is truncated to a whole number, for example 12.0 becomes 12,
                    // so that it can be matched against COD_UND as text.
                    decimal cUnidadDelArticulo= Convert.ToDecimal(sEquivalenciaDeUnidad);
                    
                    iUnidadDelArticulo = Convert.ToInt32(Math.Truncate(cUnidadDelArticulo));
                    // The restriction row is matched either by that number or by the unit code. An
                    // offer without such a row is skipped, not evaluated.
                    tablaOfertasPorArticulos = Conexiones.DevuelveDataTable(conexionDB,"SELECT CANT_LIM FROM tblOfertasUni WHERE (CVE_OFR='" + TextoSql(sCodigoOfertaLeida) + "') AND (COD_UND='" + iUnidadDelArticulo + "' OR COD_UND='" + TextoSql(sUnidadDelArticulo) + "');");

                    if (tablaOfertasPorArticulos.Rows.Count != 0)
                    {
                        int iCantidadLimite = Convert.ToInt32(tablaOfertasPorArticulos.Rows[0]["CANT_LIM"].ToString());
                        // A CANT_LIM above 0 caps the units: the offer is skipped once other lines
                        // reach the limit, or when this line would pass it. Example: limit 5, 3 in
                        // other lines and 3 here gives 6 > 5, so the offer is skipped, with a
                        // message because the quantity is above 1.
                        if (iCantidadLimite > 0)
                        {
                            decimal cTotalArtDescuentos = cCantidadTotalOferta + cCantidadDelArticulo;
                            if (cCantidadTotalOferta >= iCantidadLimite) continue;
                            if (cTotalArtDescuentos > iCantidadLimite){
                                if (cCantidadDelArticulo > 1){
                                    sMensajeDevuelto = "Se ha excedido el número de artículos permitidos para la oferta " + sCodigoOfertaLeida;
                                    continue;
                                }
                                else continue;
                            }
                        }

                        // The formula is evaluated with whatever symbols the caller loaded into
                        // the evaluator.
                        string sAuxAdicional = ConvFecha(sFormulaOferta, DelfinDll);
                        sPrecioAuxiliar = DelfinDll.EvalEvaluar(ref sAuxAdicional, ref iTipoDato, ref iDecimales, ref sMensaje);

                        if (sMensaje == "" && iDecimales != DelfinDll.C_NULO)
                        {
                            // The result is rounded through a four-decimal format and taken as the
                            // pre-tax offer price.
                            cCalculoCadenaAux = Convert.ToDecimal(String.Format("{0:##0.0000}", Convert.ToDecimal(sPrecioAuxiliar)));
                            cCalculoCadena = cCalculoCadenaAux;

                            // The tax-inclusive price uses the same cascading rule as elsewhere;
                            // example: 100 with 16% and 8%, gravable, no fixed amount, gives
                            // 125.28.
                            if (!bImpuestoGravable || cPorcentajeImpuesto2 == 0)
                            {
                                cCalculoCadenaConImpuesto = (cCalculoCadenaAux - cImpuestoPorImporte) * (1 + (cPorcentajeImpuesto1 + cPorcentajeImpuesto2) / 100);
                            }
                            else
                            {
                                cCalculoCadenaConImpuesto = (cCalculoCadenaAux - cImpuestoPorImporte) * (1 + cPorcentajeImpuesto1 / 100);
                                cCalculoCadenaConImpuesto = cCalculoCadenaConImpuesto * (1 + cPorcentajeImpuesto2 / 100);
                            }
                            cCalculoCadenaConImpuesto = cCalculoCadenaConImpuesto + cImpuestoPorImporte;

                            // Set only for offers whose formula evaluated without error, so
                            // skipped offers never count.
                            bBanderaOk = true;
                            if (bPrimeraOferta)
                            {
                                cMejorPrecioSinImpuesto = cCalculoCadena;
                                cMejorPrecioConImpuesto = cCalculoCadenaConImpuesto;
                                bPrimeraOferta = false;
                                sCodigoOferta = sCodigoOfertaLeida;
                            }
                            else
                            {
                                // Only a strictly lower price replaces the best, so on a tie the
                                // offer read first keeps the code.
                                if (cCalculoCadena < cMejorPrecioSinImpuesto)
                                {
                                    cMejorPrecioSinImpuesto = cCalculoCadena;
                                    cMejorPrecioConImpuesto = cCalculoCadenaConImpuesto;
                                    sCodigoOferta = sCodigoOfertaLeida;
                                }
                            }
                        }
                    }
                }
            }
            tablaOferta.Dispose(); tablaOfertasPorArticulos.Dispose();

            if (bBanderaOk)
            {
                cPrecioSinImpuestoOferta = cMejorPrecioSinImpuesto;
                cPrecioConImpuestoOferta = cMejorPrecioConImpuesto;
                // Fallback when an offer applied but no code was stored: the last offer code read
                // is used.
                if (sCodigoOferta == "")
                {
                    sCodigoOferta = sCodigoOfertaLeida;
                }
            }
            else
            {
                sCodigoOferta = "";
            }

            // The flag reflects only this search; DevuelvePrecio may change it afterwards.
            bArticuloEstaOfertado = bBanderaOk;
            return bOfertaPorArticulos;
        }

        /// <summary>
        /// Decides whether a client may use an offer. If the offer has no client groups (CAT_AGR=1)
        /// in tblOfertasAgr, it is open to everyone; otherwise the client must belong to one of
        /// those groups through tblGpoClientes. A null result from either count counts as allowed.
        /// </summary>
        private static Boolean VerificarOfertaParaCliente(String conexionDB, String sOferta, String sCliente)
        {
            Boolean bEncontroEnLista = false;
            String sRegistros;
            sRegistros = Conexiones.DevuelveValorConSentencia(conexionDB, "SELECT COUNT(COD_AGR) AS TOTAGR FROM tblOfertasAgr WHERE CVE_OFR='" + TextoSql(sOferta) + "' AND CAT_AGR=1;");
            // A null, empty or "0" group count means the offer is not restricted to client groups.
            if (sRegistros != null) {
                if (sRegistros != "0" && sRegistros != "") {
                    sRegistros = PS_Conexiones.Conexiones.DevuelveValorConSentencia(conexionDB, "SELECT COUNT(COD_CLI) AS TOTCLI FROM tblOfertasAgr INNER JOIN tblGpoClientes ON tblOfertasAgr.COD_AGR="+
                                       "tblGpoClientes.COD_AGR AND CVE_OFR='" + TextoSql(sOferta) + "' AND tblOfertasAgr.CAT_AGR=1 AND tblGpoClientes.COD_CLI='" + TextoSql(sCliente) + "';");
                    if (sRegistros != null) {
                        if (sRegistros != "0" && sRegistros != "") bEncontroEnLista = true;
                    } else bEncontroEnLista = true;        
                } else bEncontroEnLista = true;
            } else bEncontroEnLista = true; 
            
            return bEncontroEnLista;
        }
        /// <summary>
        /// Rewrites a formula so that every string token becomes the date it parses to, as an OLE
        /// Automation day number, and other tokens are kept as read. Tokens come from the
        /// evaluator's own lexer, each joined with a leading space, and reading stops at the token
        /// equal to character 13. A string that does not parse as a date makes the whole result
        /// empty.
        /// </summary>
        private static String ConvFecha(String sFormu, LansaNixDLL.LansaNix DelfinDll)
        {
            String sFormulaConvertida = "";
            DateTime Fecha;           
            double cFechas = 0;

            // The lexer state lives in the evaluator, so this must run before the caller's next
            // evaluation on the same instance.
            DelfinDll.EvalInitLex(ref sFormu); 

            char CharToFind = System.Convert.ToChar(13);            
            do{
                
                DelfinDll.EvalGetToken();
                if (DelfinDll.EvalToken != CharToFind)
                {
                    if (DelfinDll.EvalToken == DelfinDll.C_STRING)
                    {                        
                        try{
                            Fecha = System.Convert.ToDateTime(DelfinDll.EvalContenido);
                        }catch (Exception){
                            // One unparsable string discards the formula, so the evaluator then
                            // receives empty text.
                            return "";
                        }
                        cFechas = Fecha.ToOADate();                        
                        sFormulaConvertida = sFormulaConvertida + " " + cFechas.ToString() ;                        
                    }
                    else sFormulaConvertida = sFormulaConvertida + " " + DelfinDll.EvalContenido;
                }
            }while (DelfinDll.EvalToken != CharToFind) ;          
            
            return sFormulaConvertida;
        }
    }
}
