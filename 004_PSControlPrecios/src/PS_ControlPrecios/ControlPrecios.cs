/*
 * Exposes price and discount checks to COM clients; each call points Conexiones at the caller's
 * connection string and then queries catalog tables with escaped values.
 * ActualizarPreciosDesdeRecepcion takes a string array with 12 fields and one column per received
 * item. A first pass computes margin, tax and prices. A second pass copies them into a larger
 * array that adds one column for each extra price list of any item with a positive margin. The
 * Descuentos methods check a user's MAX_DES limit and leave the reason for any refusal in a
 * message shared by all instances.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Security;
using PS_Conexiones;
using System.Data;

namespace PS_ControlPrecios
{
    /// <summary>
    /// AutoDual gives COM clients a dual interface to the public members.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    [ComVisibleAttribute(true)]
    public class ControlPrecios
    {
        internal static string sMensajeDevuelto = "";
        public string MensajeDevuelto
        {
            get { return sMensajeDevuelto; }
        }
        /// <summary>
        /// The array is indexed [field, item]. Field 0 is COD1_ART, 1 is COD_UND, 3 is the unit
        /// cost and 11 the freight; field 2 passes through. Numbers are parsed in the current
        /// culture. Query errors from Conexiones are not caught here.
        /// </summary>
        public void ActualizarPreciosDesdeRecepcion(String CadenaDeConexion, ref String[,] ArregloComprasPrecios)
        {
            //los pasos a realizar son:
            //obtener metodo de actualizacion
            //obtener unidad de precios
            //por cada articulo
            //'obtener porcentaje de ganancia
            //'calcular precio conpolitica
            //'obtener impto
            //'recalcular precio por params
            //'meter al arreglo de salida
            //'si el porcentaje es superior a cero entonces
                //ver si hay mas listas de precios para el mismo
                //meterlas al arreglo de salida


            Byte bytMetodo = 0;
            Byte bytUnidad = 0;
            long lngTabla = 0;
            // Output column count: one per item plus each item's extra lists; the second pass
            // reuses it as the write index.
            long lngContador = 0;
            decimal dPorGan, dPrecioUnitario, dImpto, dPrecSinImp, dPrecConImp, dFleteMN, dPrecVenta, dPrecVentaX;
            dPorGan = 0; dPrecioUnitario = 0; dImpto = 0; dPrecSinImp = 0; dPrecConImp = 0; dFleteMN = 0; dPrecVenta = 0; dPrecVentaX = 0;
            decimal dEqvUnd = 1;
            String sCodigo, sUnidad, sIdGen;
            sCodigo = "";sUnidad = "";sIdGen = "";

            // Every DevuelveDataTable and EscaparValor call below relies on this shared setting.
            Conexiones.Conexion(CadenaDeConexion);

            DataTable tblRetorno;
            tblRetorno = new DataTable();
            tblRetorno = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT ACT_PRECOM,UND_PRECOM FROM tblParametrosGenerales;");

            // With no parameter row both codes stay 0, so no policy applies and items fall back to
            // stored prices.
            if (tblRetorno.Rows.Count != 0)
            {
                bytMetodo =  Convert.ToByte(tblRetorno.Rows[0]["ACT_PRECOM"].ToString());
                bytUnidad = Convert.ToByte(tblRetorno.Rows[0]["UND_PRECOM"].ToString());
            }
            tblRetorno.Clear();
            tblRetorno.Dispose();
            lngTabla = ArregloComprasPrecios.GetLongLength(1);
            // Same shape as the input, which therefore needs at least 12 rows in its first
            // dimension.
            String[,] ArregloComprasPreciosTemp = new String[12, lngTabla];
            lngContador = lngTabla;

            for (long x = 0; x < lngTabla; x++)
            {
                // Reset so a missing catalog row cannot carry over the previous item's values.
                dPorGan = 0; dPrecSinImp = 0; dPrecConImp = 0; dEqvUnd = 1;
                sCodigo = ArregloComprasPrecios[0, x];
                sUnidad = ArregloComprasPrecios[1, x];
                dPrecioUnitario = Convert.ToDecimal(ArregloComprasPrecios[3, x]);
                dFleteMN = Convert.ToDecimal(ArregloComprasPrecios[11, x]);

                //guardar valores del original
                ArregloComprasPreciosTemp[0, x] = sCodigo;
                ArregloComprasPreciosTemp[1, x] = sUnidad;
                ArregloComprasPreciosTemp[2, x] = ArregloComprasPrecios[2, x];
                ArregloComprasPreciosTemp[3, x] = dPrecioUnitario.ToString();
                //preparar espacio donde iran los calculos
                ArregloComprasPreciosTemp[4, x] = "0";
                ArregloComprasPreciosTemp[5, x] = "0";
                ArregloComprasPreciosTemp[6, x] = "0";
                ArregloComprasPreciosTemp[7, x] = "1";
                ArregloComprasPreciosTemp[8, x] = "";
                ArregloComprasPreciosTemp[9, x] = "0";
                ArregloComprasPreciosTemp[10, x] = "0";
                ArregloComprasPreciosTemp[11, x] = dFleteMN.ToString();

                //obtener porciento de ganancia
                DataTable tblInfoX;
                tblInfoX = new DataTable();
                tblInfoX = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT PTO_MAR FROM tblCatArticulos WHERE COD1_ART='" + Conexiones.EscaparValor(sCodigo) + "';");

                // A missing article leaves the margin at 0, which skips both the policy and the
                // extra lists.
                if (tblInfoX.Rows.Count != 0)
                    dPorGan = Convert.ToDecimal(tblInfoX.Rows[0]["PTO_MAR"].ToString());
                tblInfoX.Clear();
                tblInfoX.Dispose();

                //guardar porcentaje de ganancia
                ArregloComprasPreciosTemp[4, x] = dPorGan.ToString();
                DataTable tblImpto;
                PoliticasPrecios clsPP;
                // The COUNT of lists other than 1 sizes the output. The second pass reads the same
                // rows again and must find the same number.
                if (dPorGan > 0)
                {
                    DataTable tblLstPre;
                    tblLstPre = new DataTable();
                    tblLstPre = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COUNT(COD_LISTA) AS TOTLISTAS FROM tblPrecios WHERE (COD1_ART='" + Conexiones.EscaparValor(sCodigo) + "') AND (COD_UND='" + Conexiones.EscaparValor(sUnidad) + "') AND (COD_LISTA<>1) ORDER BY COD1_ART;");

                    if (tblLstPre.Rows.Count != 0)
                        lngContador = lngContador + Convert.ToInt32(tblLstPre.Rows[0]["TOTLISTAS"].ToString());
                    tblLstPre.Clear();
                    tblLstPre.Dispose();

                }

                dPrecVentaX = default(decimal);
                if (dPorGan > 0)
                {
                    //calcular precio con politica
                    if (bytMetodo == 1) //NIVELACION
	                    {
		                    // Method 1 treats the margin as a share of the sale price: cost 80 at
		                    // 20% gives 80 / 0.8 = 100. A margin of 100 makes the divisor zero and
		                    // throws.
		                    dPrecVentaX = dPrecioUnitario / (1 - (dPorGan / 100));
	                    }
                    else
                    {
                        // Method 2 adds the margin to cost: 80 at 20% gives 80 times 1.2 = 96. Any
                        // other code leaves dPrecVentaX at 0.
                        if (bytMetodo == 2) //INCREMENTO
                        dPrecVentaX = dPrecioUnitario * (1 + (dPorGan / 100));
                    }
                }

                //obtener info impto
                dImpto = default(decimal);
                tblImpto = new DataTable();
                tblImpto = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT IMPTO_IMP, EQV_UND FROM tblUndCosPreArt WHERE (COD1_ART='" + Conexiones.EscaparValor(sCodigo) + "') AND (COD_UND='" + Conexiones.EscaparValor(sUnidad) + "');");

                if (tblImpto.Rows.Count != 0)
                {
                    dImpto = Convert.ToDecimal(tblImpto.Rows[0]["IMPTO_IMP"].ToString());
                    dEqvUnd = Convert.ToDecimal(tblImpto.Rows[0]["EQV_UND"].ToString());
                }
                tblImpto.Clear();
                tblImpto.Dispose();

                ArregloComprasPreciosTemp[5, x] = dImpto.ToString();

                //recalcular precio por params
                clsPP = new PoliticasPrecios();

                // Tax and equivalence go to PoliticasPrecios with the policy price, and its two
                // price properties are read back.
                if (dPrecVentaX > 0)  //Existe politica de precio
                {
                    ArregloComprasPreciosTemp[6, x] = dPrecVentaX.ToString();
                    clsPP.CalcularPrecioConImpuesto(CadenaDeConexion, sCodigo, dPrecVentaX, dImpto, dEqvUnd);
                    dPrecSinImp = clsPP.PrecioSinImpuesto;
                    dPrecConImp = clsPP.PrecioConImpuesto;
                }
                else
                {
                    // With no policy price the stored PRE_UND and PRE_IVA are used, and PRE_UND is
                    // also reported as field 6; a missing row leaves all of them at 0.
                    DataTable tblPrecSIn;
                    tblPrecSIn = new DataTable();
                    tblPrecSIn = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT PRE_UND,PRE_IVA FROM tblUndCosPreArt WHERE (COD1_ART='" + Conexiones.EscaparValor(sCodigo) + "') AND (COD_UND='" + Conexiones.EscaparValor(sUnidad) + "');");

                    if (tblPrecSIn.Rows.Count != 0)
                    {
                        dPrecVentaX = Convert.ToDecimal(tblPrecSIn.Rows[0]["PRE_UND"].ToString());
                        dPrecSinImp = Convert.ToDecimal(tblPrecSIn.Rows[0]["PRE_UND"].ToString());
                        dPrecConImp = Convert.ToDecimal(tblPrecSIn.Rows[0]["PRE_IVA"].ToString());
                    }
                    tblPrecSIn.Clear();
                    tblPrecSIn.Dispose();

                    ArregloComprasPreciosTemp[6, x] = dPrecVentaX.ToString();
                }
                //por si arancel
                clsPP.RecalcularPrecioPorParametros(CadenaDeConexion, sCodigo, dPrecSinImp, dPrecConImp, dImpto, dEqvUnd);
		        // These values come from RecalcularPrecioPorParametros, which runs for every item,
		        // and become fields 9 and 10.
		        dPrecSinImp = clsPP.PrecioSinImpuesto;
		        dPrecConImp = clsPP.PrecioConImpuesto;

		        ArregloComprasPreciosTemp[9, x] = dPrecSinImp.ToString();
                ArregloComprasPreciosTemp[10, x] = dPrecConImp.ToString();
            }
            //poner en arreglo 1
            String[,] ArregloComprasPreciosTemp2 = new String[12, lngContador + 1];
            lngContador = 0;

            //poner planos en arreglo temporal
            for (long y = 0L; y < lngTabla; y++)
            {
                //por cada articulo ver si hay mas de una lista
                sCodigo = ArregloComprasPreciosTemp[0, y];
                sUnidad = ArregloComprasPreciosTemp[1, y];
                dPorGan = Convert.ToDecimal(ArregloComprasPreciosTemp[4, y]);
                lngContador++;

                //poner solo el primer precio
                ArregloComprasPreciosTemp2[0, lngContador] = ArregloComprasPreciosTemp[0, y];
                ArregloComprasPreciosTemp2[1, lngContador] = ArregloComprasPreciosTemp[1, y];
                ArregloComprasPreciosTemp2[2, lngContador] = ArregloComprasPreciosTemp[2, y];
                ArregloComprasPreciosTemp2[3, lngContador] = ArregloComprasPreciosTemp[3, y];
                ArregloComprasPreciosTemp2[4, lngContador] = ArregloComprasPreciosTemp[4, y];
                ArregloComprasPreciosTemp2[5, lngContador] = ArregloComprasPreciosTemp[5, y];
                ArregloComprasPreciosTemp2[6, lngContador] = ArregloComprasPreciosTemp[6, y];
                ArregloComprasPreciosTemp2[7, lngContador] = ArregloComprasPreciosTemp[7, y];
                ArregloComprasPreciosTemp2[8, lngContador] = ArregloComprasPreciosTemp[8, y];
                ArregloComprasPreciosTemp2[9, lngContador] = ArregloComprasPreciosTemp[9, y];
                ArregloComprasPreciosTemp2[10, lngContador] = ArregloComprasPreciosTemp[10, y];
                ArregloComprasPreciosTemp2[11, lngContador] = ArregloComprasPreciosTemp[11, y];

                // Extra lists receive field 9, the recalculated price without tax, not the raw
                // policy price in field 6.
                dPrecVenta = Convert.ToDecimal(ArregloComprasPreciosTemp[9, y]);
                dPrecConImp = Convert.ToDecimal(ArregloComprasPreciosTemp[10, y]);

                if (dPorGan > 0)
                {
                    DataTable tblLstPreX;
                    tblLstPreX = new DataTable();
                    tblLstPreX = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COD_PRECIO,COD_LISTA FROM tblPrecios WHERE (COD1_ART='" + Conexiones.EscaparValor(sCodigo) + "') AND (COD_UND='" + Conexiones.EscaparValor(sUnidad) + "') AND (COD_LISTA<>1) ORDER BY COD1_ART;");

                    if (tblLstPreX.Rows.Count != 0)
                    {
                        for(int i =0; i < tblLstPreX.Rows.Count; i++)
                        {
                            // Each extra list gets a column with fields 0 to 5 and 11 from the
                            // item, fields 6 and 9 from dPrecVenta, field 10 from the price with
                            // tax, and fields 7 and 8 from this row.
                            sIdGen = tblLstPreX.Rows[i]["COD_PRECIO"].ToString();
                            lngContador++;
                            //copiar datos generales
                            ArregloComprasPreciosTemp2[0, lngContador] = ArregloComprasPreciosTemp[0, y];
                            ArregloComprasPreciosTemp2[1, lngContador] = ArregloComprasPreciosTemp[1, y];
                            ArregloComprasPreciosTemp2[2, lngContador] = ArregloComprasPreciosTemp[2, y];
                            ArregloComprasPreciosTemp2[3, lngContador] = ArregloComprasPreciosTemp[3, y];
                            ArregloComprasPreciosTemp2[4, lngContador] = ArregloComprasPreciosTemp[4, y];
                            ArregloComprasPreciosTemp2[5, lngContador] = ArregloComprasPreciosTemp[5, y];
                            //poner la politica calculada
                            ArregloComprasPreciosTemp2[6, lngContador] = dPrecVenta.ToString();
                            //poner los datos de lista de precio
                            ArregloComprasPreciosTemp2[7, lngContador] = tblLstPreX.Rows[i]["COD_LISTA"].ToString();
                            ArregloComprasPreciosTemp2[8, lngContador] = sIdGen;
                            //poner total calculado
                            ArregloComprasPreciosTemp2[9, lngContador] = dPrecVenta.ToString();
                            ArregloComprasPreciosTemp2[10, lngContador] = dPrecConImp.ToString();
                            ArregloComprasPreciosTemp2[11, lngContador] = ArregloComprasPreciosTemp[11, y];

                        }
                    }
                    tblLstPreX.Clear();
                    tblLstPreX.Dispose();
                }
            }

            //Poner arreglo temporal al de salida
            ArregloComprasPrecios = ArregloComprasPreciosTemp2;
        }
    }
    /// <summary>
    /// Both checks read MAX_DES from tblUsuarios for the given COD_USU; an unknown user is refused.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    [ComVisibleAttribute(true)]
    public class Descuentos
    {
        /// <summary>
        /// Static and only set on refusal, so a message stays visible through every instance after
        /// later successful calls.
        /// </summary>
        internal static string sMensajeDevuelto = "";
        public string MensajeDevuelto
        {
            get { return sMensajeDevuelto; }
        }
        /// <summary>
        /// Any MAX_DES other than 0 allows discounts. Convert.ToInt32 throws on a database null
        /// instead of treating it as 0.
        /// </summary>
        public bool PermitirDescuento(String CadenaDeConexion, String CodigoDeUsuario)
        {
            //Buscar si el usuario tiene permitido hacer descuentos
            //Devuelve True si el usuario tiene permitido hacer descuentos
            //Devuelve false si el usuario no tiene permitido hacer descuentos
            bool bPermitirDescuento = false;
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            bPermitirDescuento = true;
            DataTable dt;
            dt = new DataTable();
            dt = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT MAX_DES FROM tblUsuarios WHERE COD_USU='" + Conexiones.EscaparValor(CodigoDeUsuario) + "';");
            if (dt.Rows.Count != 0)
            {
                int iMAX_DES = Convert.ToInt32(dt.Rows[0]["MAX_DES"]);
                if (iMAX_DES == 0)
                {
                    sMensajeDevuelto = "El usuario no puede otorgar descuentos";
                    bPermitirDescuento = false;
                }
            }
            else
            {
                sMensajeDevuelto = "No se encontró el usuario o la contraseña es incorrecta";
                bPermitirDescuento = false;
            }
            dt.Clear();
            dt.Dispose();
            return bPermitirDescuento;
        }
        /// <summary>
        /// A positive MAX_DES allows any captured value up to it: with 15, a request of 15 passes
        /// and 15.5 is refused. A MAX_DES of 0 or less refuses.
        /// </summary>
        public bool PermitirPorcentajeDescuento(String CadenaDeConexion, String CodigoDeUsuario, decimal DescuentoCapturado)
        {
            bool bPermitirDescuento = false;
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            bPermitirDescuento = true;

            DataTable dt;
            dt = new DataTable();
            dt = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT MAX_DES FROM tblUsuarios WHERE COD_USU='" + Conexiones.EscaparValor(CodigoDeUsuario) + "';");
            if (dt.Rows.Count != 0)
            {
                int iMAX_DES = Convert.ToInt32(dt.Rows[0]["MAX_DES"]);
                if (iMAX_DES > 0)
                {
                    if (DescuentoCapturado > iMAX_DES)
                    {
                        sMensajeDevuelto = "El descuento es mayor al permitido";
                        bPermitirDescuento = false;
                    }
                }
                else
                {
                    sMensajeDevuelto = "El usuario no puede otorgar descuentos";
                    bPermitirDescuento = false;
                }
            }
            else
            {
                sMensajeDevuelto = "No se encontró el usuario o la contraseña es incorrecta";
                bPermitirDescuento = false;
            }
            dt.Clear();
            dt.Dispose();
            return bPermitirDescuento;
        }
    }
}
