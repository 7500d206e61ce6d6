/*
 * Defines, as string constants, the field names for a payroll receipt, nested by the part of the
 * record each belongs to: the receipt header, a concept line, the employee, and the employee's
 * incapacity, perception, deduction, extra-hour and other-payment entries. The values are exact
 * Spanish literals that the member names only loosely translate, so the value, not the member
 * name, is what has to match wherever the key is used. Casing is not uniform across the values, so
 * copy each one exactly as written.
 */
using System;

namespace zalleTec.Connector.Constants.CFDF
{
    public static class Payroll
    {
        /// <summary>
        /// Header values are mostly PascalCase, but Folio and RetIsr are lower case with
        /// underscores (folio_interno, ret_isr); keep each value exactly as written.
        /// </summary>
        public static class Receipt
        {
            public const string Folio = "folio_interno";
            public const string Serie = "Serie";
            public const string FiscalRegimen = "RegimenFiscal";
            public const string IssuePlace = "LugarExpedicion";
            public const string Coin = "Moneda";
            public const string PaymentMethod = "MetodoPago";
            public const string PaymentAccountNumber = "NumCtaPago";
            public const string PaymentConditions = "CondicionesDePago";
            public const string RetIsr = "ret_isr";
            public const string Subtotal = "SubTotal";
            public const string Total = "Total";
            public const string Discount = "Descuento";
            public const string TotalTaxedPerceptions = "TotalGravadoPercepciones";
            public const string TotalExemptPerceptions = "TotalExentoPercepciones";
            public const string TotalTaxedDeductions = "TotalGravadoDeducciones";
            public const string TotalExemptDeductions = "TotalExentoDeducciones";
        }

        /// <summary>
        /// Concept.Amount and Employee.OtrosPagos.Import share the value Importe, so that string
        /// alone does not tell a concept line from another payment.
        /// </summary>
        public static class Concept
        {
            public const string Description = "Descripcion";
            public const string UnitValue = "ValorUnitario";
            public const string Amount = "Importe";
        }

        /// <summary>
        /// The first block holds PascalCase values; from Name down the values switch to lower camel
        /// case, for example ExtNum is noExterior.
        /// </summary>
        public static class Employee
        {
            public const string EmployerRegistration = "RegistroPatronal";
            public const string EmployeeNumber = "NumEmpleado";
            public const string CURP = "CURP";
            public const string RegimenType = "TipoRegimen";
            public const string SocialSecurityNumber = "NumSeguridadSocial";
            public const string PaymentDate = "FechaPago";
            public const string PaymentDateIni = "FechaInicialPago";
            public const string PaymentDateEnd = "FechaFinalPago";
            public const string PaidDaysNumber = "NumDiasPagados";
            public const string Department = "Departamento";
            public const string CLABE = "CLABE";
            public const string Bank = "Banco";
            public const string EmploymentRelationshipDateIni = "FechaInicioRelLaboral";
            public const string Antique = "Antiguedad";
            public const string JobTitle = "Puesto";
            public const string ContractType = "TipoContrato";
            public const string WorkDayType = "TipoJornada";
            public const string PaymentPeriodicity = "PeriodicidadPago";
            public const string CotAportBaseSalary = "SalarioBaseCotApor";
            public const string JobTitleRisk = "RiesgoPuesto";
            public const string IntegratedDailySalary = "SalarioDiarioIntegrado";

            /// <summary>
            /// Identity, address and contact fields of the employee, all with values that start in
            /// lower case.
            /// </summary>
            public const string Name = "nombre";
            public const string Rfc = "rfc";
            public const string Street = "calle";
            public const string ExtNum = "noExterior";
            public const string IntNum = "noInterior";
            public const string Colony = "colonia";
            public const string Municipality = "municipio";
            public const string State = "estado";
            public const string Country = "pais";
            public const string ZipCode = "codigoPostal";
            public const string PhoneNumber = "telefono";
            public const string Email = "correo";

            /// <summary>
            /// Incapability.Discount is DescuentoIncapacidad, which is distinct from the receipt's
            /// Discount value Descuento.
            /// </summary>
            public static class Incapability
            {
                public const string Days = "DiasIncapacidad";
                public const string Type = "TipoIncapacidad";
                public const string Discount = "DescuentoIncapacidad";
            }

            /// <summary>
            /// Perception and Deduction members carry their own suffix, so Perception.Type is
            /// TipoPercepcion while Deduction.Type is TipoDeduccion, and the two never collide.
            /// </summary>
            public static class Perception
            {
                public const string Type = "TipoPercepcion";
                public const string Key = "ClavePercepcion";
                public const string Concept = "ConceptoPercepcion";
                public const string TaxedAmount = "ImporteGravadoPercepcion";
                public const string ExemptAmount = "ImporteExentoPercepcion";
            }

            public static class Deduction
            {
                public const string Type = "TipoDeduccion";
                public const string Key = "ClaveDeduccion";
                public const string Concept = "ConceptoDeduccion";
                public const string TaxedAmount = "ImporteGravadoDeduccion";
                public const string ExemptAmount = "ImporteExentoDeduccion";
            }

            /// <summary>
            /// ExtraHours.Days is the bare value Dias, unlike Incapability.Days, which is
            /// DiasIncapacidad.
            /// </summary>
            public static class ExtraHours
            {
                public const string Days = "Dias";
                public const string Type = "TipoHoras";
                public const string Quantity = "HorasExtra";
                public const string PaidAmount = "ImportePagado";
            }

            /// <summary>
            /// Unlike Perception and Deduction, the Key and Concept values here have no suffix:
            /// they are Clave and Concepto.
            /// </summary>
            public static class OtrosPagos
            {
                public const string Type = "TipoOtroPago";
                public const string Key = "Clave";
                public const string Concept = "Concepto";
                public const string Import = "Importe";
            }
        }
    }
}
