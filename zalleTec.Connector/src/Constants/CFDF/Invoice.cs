/*
 * Groups the string values used as field keys for an invoice into three nested classes: the
 * receipt header, the client and each concept line. Every member is a const string, so the C#
 * compiler copies each value into any code that uses it, and code that uses a constant must be
 * rebuilt after its value changes. The values mix casings and naming styles. The exact casing and
 * spelling of each value is part of the key, so an edit must keep the text exactly as the consumer
 * expects.
 */
namespace zalleTec.Connector.Constants.CFDF {
    /// <summary>
    /// Constantes relacionadas con el cfdf de tipo factura.
    /// </summary>
    public class Invoice {
        /// <summary>
        /// Keys for fields of the invoice as a whole, such as totals, payment data and retentions.
        /// </summary>
        public class Receipt {
            public const string Folio = "folio_interno";
            public const string Serie = "Serie";
            public const string FiscalRegimen = "RegimenFiscal";
            public const string IssuePlace = "LugarExpedicion";
            public const string Coin = "Moneda";
            public const string InvoiceKind = "tipoDeComprobante";
            public const string PaymentMethod = "MetodoPago";
            public const string PaymentAccountNumber = "NumCtaPago";
            public const string PaymentConditions = "condicionesDePago";
            public const string Comments = "comentarios";
            public const string PaymentNumber = "numero_de_pago";
            public const string PaymentQuantity = "cantidad_de_pagos";
            public const string RetIva = "ret_iva";
            public const string RetIsr = "ret_isr";
            /// <summary>
            /// TotalIva maps to "totalTrasladado", so the value and the member name do not share a
            /// word.
            /// </summary>
            public const string TotalIva = "totalTrasladado";
            public const string ExtraTax = "impuesto_extra";
            public const string SellNumber = "numero_venta";
            public const string SellerNumber = "numero_vendedor";
            public const string BranchId = "no_sucursal";
            public const string Total = "Total";
            public const string Subtotal = "SubTotal";
            /// <summary>
            /// "Descuento" appears again as Concept.Discount, so only the enclosing class tells the
            /// receipt-level key from the line-level one.
            /// </summary>
            public const string Discount = "Descuento";
            public const string DiscountReason = "motivoDescuento";
        }

        /// <summary>
        /// Constantes relacionadas con el cfdf del cliente.
        /// </summary>
        public class Client {
            /// <summary>
            /// Client.Id is the lowercase "id", while Concept.Id is "NoIdentificacion", so the two
            /// ids do not share a value.
            /// </summary>
            public const string Id = "id";
            public const string Rfc = "Rfc";
            public const string Name = "Nombre";
            public const string Street = "calle";
            public const string NumExt = "noExterior";
            public const string NumInt = "noInterior";
            public const string Colony = "colonia";
            public const string Municipality = "municipio";
            public const string State = "estado";
            public const string Country = "pais";
            public const string Zip = "codigoPostal";
            public const string Telephone = "telefono";
            public const string Email = "correo";
            public const string SendInvoice = "enviar_factura";
        }

        /// <summary>
        /// Constantes relacionadas con el cfdf de los conceptos.
        /// </summary>
        public class Concept {
            /// <summary>
            /// Keys for the fields of a single concept line.
            /// </summary>
            public const string Id = "NoIdentificacion";
            public const string Unit = "Unidad";
            public const string Quantity = "Cantidad";
            public const string Description = "Descripcion";
            public const string UnitValue = "ValorUnitario";
            public const string Iva = "Impuesto";
            public const string IvaPercentage = "porcentaje_imp";
            public const string RequestNumber = "numero_pedimento";
            public const string RequestDate = "fecha_pedimento";
            public const string CustomHouse = "nombre_aduana";
            /// <summary>
            /// Holds the same text as Receipt.Discount.
            /// </summary>
            public const string Discount = "Descuento";
            public const string NumPredialAccount = "numCuentaPredial";
        }
    }
}
