/*
 * Tests more customer processors, each one registered by raw XML and fed input in its own format:
 * SPF key/value text, comma-separated files with embedded commands, JSON, pipe-delimited and
 * fixed-width payroll, an xlsx workbook and CFD 3.2 XML. Helpers build these inputs. At lays out
 * fixed-width lines, Spf, HcReceipt and Issste assemble whole files, and an OpenXML workbook is
 * built inline. Most tests drop the input and check what was stamped. Parse instead runs a
 * processor's ParseFile on an in-memory stream, so a test can inspect the request JSON before it
 * is sent. xUnit creates the class for each test, so the catalog is written before every test and
 * deleted after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Newtonsoft.Json.Linq;
using Xunit;
using zalleTec.Connector;
using zalleTec.Connector.Processors;

namespace zalleTec.Tests
{
    public class CustomerProcessorsPart2Tests : IDisposable
    {
        const string Dal = "<Procesador id=\"dalbero-cfdf-json\" />";
        const string Sellerio = "<Procesador id=\"sellerio-cfdf-spf\"><Ajustes><Propiedad nombre=\"tax\">16</Propiedad>" +
            "<Propiedad nombre=\"RegimenFiscal\">601</Propiedad><Propiedad nombre=\"sucursal\">3</Propiedad>" +
            "<Propiedad nombre=\"BranchId\">9</Propiedad></Ajustes></Procesador>";
        static readonly string Catalog = Path.Combine(Factory_TS.CUSTOM_CONFIG_DIR, "dalbero_catalogo.txt");

        // Dalbero reads its catalog once per process, so it is in place before any test runs. The
        // payrolls sent have no Incapacidades node, though the catalog has a section for them.
        public CustomerProcessorsPart2Tests()
        {
            Directory.CreateDirectory(Factory_TS.CUSTOM_CONFIG_DIR);
            // Sections end with ':' and entries are "name|code". A SUELDO perception maps to type
            // 001, and concept 001 maps to Sueldos.
            File.WriteAllText(Catalog, "TIPO_PERCEPCION:\nSUELDO|001\nCONCEPTO_PERCEPCION:\n001|Sueldos\nTIPO_INCAPACIDAD:\nENF|02\n");
        }
        public void Dispose() { File.Delete(Catalog); }

        /// <summary>
        /// Arguments are (offset, text) pairs written into a 600-space line, with trailing blanks
        /// trimmed; At(0, "H01", 3, "Q-1") gives "H01Q-1". Later pairs overwrite earlier ones, and
        /// text past column 600 makes CopyTo throw.
        /// </summary>
        static string At(params object[] p)
        {
            var s = new char[600]; for (int i = 0; i < s.Length; i++) s[i] = ' ';
            for (int i = 0; i < p.Length; i += 2) ((string)p[i + 1]).CopyTo(0, s, (int)p[i], ((string)p[i + 1]).Length);
            return new string(s).TrimEnd();
        }

        /// <summary>
        /// Each "Key=Value" line becomes the key padded to 14 characters followed by the value, and
        /// marker lines stay as they are. Sections are opened by 14 '=' plus a name, and the detail
        /// line places quantity, description, prices and unit at fixed columns.
        /// </summary>
        static string Spf() =>
            string.Join("\n", new[] { "XXXINICIO", "Serie=S", "Folio=7", "Localidad=64000", "Municipio=Mty",
                "MetodoPago=<PUE>", "NroCtaPago=1234", "RRFC=XAXX010101000" }
                .Select(l => l.Contains("=") ? l.Split('=')[0].PadRight(14) + l.Split('=')[1] : l)
                .Concat(new[] { new string('=', 14) + "Detalle", At(0, "1", 13, "2", 14, "Tornillo", 238, "10.50", 252, "21.00", 257, "PZA"),
                    new string('=', 14) + "Totales", "XXXFINDO" }));

        /// <summary>
        /// Pipe-delimited receipt with header, payroll and detail records. The two deductions put
        /// 100 and 50 in different amount columns, and the test expects TotalDeducciones 150.00, so
        /// both columns are summed.
        /// </summary>
        static string HcReceipt(string folio) =>
            "CABFACT|N|" + folio + "|||1000|150|850|NA|Nomina|1000|||601|64000|PEXJ800101AB1|Juan\n" +
            "CNOMINA|A1|E01|PEXJ800101HNLRRN09|2||15012024|01012024|15012024|15" + new string('|', 10) + "100" + new string('|', 7) + "\n" +
            "CNOMINADP|P|001|P001|Sueldo|900|100\nCNOMINADP|D|002|D002|ISR|100|0\nCNOMINADP|D|004|D004|Cuota|0|50\n";

        /// <summary>
        /// Fixed-width payroll: a header with the folio and total, the employee line, empty H03 to
        /// H08 records, one NOI perception and one NOD deduction.
        /// </summary>
        static string Issste() => string.Join("\n",
            At(0, "H01", 3, "Q-1", 42, "1000.00"), At(0, "H02", 3, "E1", 23, "PEXJ800101AB1", 36, "Juan"),
            "H03", "H04", "H05", "H06", "H07", "H08", At(0, "NOI", 7, "001", 11, "P001", 26, "Sueldo", 126, "900.00", 144, "100.00"),
            At(0, "NOD", 7, "002", 11, "D002", 26, "ISR", 126, "100.00"));

        /// <summary>
        /// CFD 3.2 uses lowercase attribute names such as serie, folio and valorUnitario.
        /// </summary>
        const string Cfd32 = "<cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\" version=\"3.2\" serie=\"J\" folio=\"8\">" +
            "<cfdi:Receptor rfc=\"XAXX010101000\"/><cfdi:Conceptos><cfdi:Concepto cantidad=\"2\" valorUnitario=\"150\"/>" +
            "</cfdi:Conceptos></cfdi:Comprobante>";

        internal static JObject Parse(string file, string content)
        {
            // The processor is picked by file name; the cast throws InvalidCastException if the
            // factory returns another type.
            var proc = (BaseStandardCfdfProcessor)Factory_TS.CreateProcessorForFile(file, ProcessorContext.Invoice);
            proc.ProcessingFileStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(content));
            return proc.ParseFile(new Dictionary<string, object>());
        }

        [Fact]
        public void Sellerio_StampsSpfWithItsBranch()
        {
            using (var env = new TestEnv(Sellerio))
            {
                env.Drop("venta.spf", Spf());
                Assert.Equal("S-7", env.Service.Stamps.Single().SerieFolio);
                // The configured sucursal is the branch sent, not the processor's BranchId.
                Assert.Equal("3", (string)Parse("x.spf", Spf())["datos_factura"]["no_sucursal"]);
            }
        }

        [Fact]
        public void Beldetro_CommandCancelsThePreviousInvoiceAndStampsTheJson()
        {
            // The comentarios column carries a command: "alta" for the first invoice, and "cambia
            // [B-1]" naming the invoice that the second one replaces.
            const string csv = "Serie,folio_interno,comentarios\nB,{0},{1}\nid,rfc,Nombre\nC-5,XAXX010101000,Uno\n" +
                "Cantidad,Descripcion,ValorUnitario,porcentaje_imp\n1,Tornillo,100,16\n";
            using (var env = new TestEnv("<Procesador id=\"beldetro-cfdf-csv\" />" + Dal + "<Procesador id=\"cancellation-cfdf-csv\" />"))
            {
                env.Drop("f1.csv", string.Format(csv, 1, "alta"));
                env.Drop("f2.csv", string.Format(csv, 2, "cambia [B-1]"));
                // The change command leaves exactly one cancellation hint and one JSON request
                // instead of stamping directly.
                var hint = Directory.GetFiles(env.Cancel).Single();
                var json = Directory.GetFiles(env.In, "*.json").Single();
                Assert.Equal("C-5", (string)JObject.Parse(File.ReadAllText(json))["datos_extra"]["idCliente"]);
                // The hint is processed as a cancellation before the JSON is stamped, so B-1 is
                // cancelled and B-2 follows it.
                env.Drop(Path.GetFileName(hint), File.ReadAllText(hint), ProcessorContext.Cancellation);
                env.Drop(Path.GetFileName(json), File.ReadAllText(json));
                Assert.Equal(new[] { "B-1", "B-2" }, env.Service.Stamps.Select(s => s.SerieFolio));
                Assert.NotNull(env.Service.Stamps[0].CancelledAt);
            }
        }

        [Fact]
        public void Dalbero_MapsCodesThroughTheCatalogWithoutSummingAnEntryTwice()
        {
            // Json.NET accepts the single-quoted property names.
            const string json = "{'datos_factura':{'Serie':'D'},'cliente':{'Rfc':'XAXX010101000'},'conceptos':[{'ValorUnitario':1000}]," +
                "'Complementos':[{'Nomina':{'Percepciones':{'Percepcion':[{'TipoPercepcion':'SUELDO','ImporteGravadoPercepcion':900}]}}}]}";
            using (var env = new TestEnv(Dal))
            {
                env.Drop("n.json", json);
                Assert.Single(env.Service.Stamps);
                var p = Parse("x.json", json).SelectToken("Complementos[0].Nomina.Percepciones.Percepcion[0]");
                // SUELDO maps to 001 through TIPO_PERCEPCION and 001 to Sueldos through
                // CONCEPTO_PERCEPCION, while the amount stays 900 rather than being counted twice.
                Assert.Equal("001|Sueldos|900", p["TipoPercepcion"] + "|" + p["ConceptoPercepcion"] + "|" + p["ImporteGravadoPercepcion"]);
            }
        }

        [Fact]
        public void HcPayroll_SplitsReceiptsAndSendsExemptDeductions()
        {
            using (var env = new TestEnv("<Procesador id=\"hc-nomina-txt\" />"))
            {
                env.Drop("n.txt", HcReceipt("1") + HcReceipt("2"));
                // Each receipt part is dropped back in, so it is stamped on its own.
                foreach (var part in Directory.GetFiles(env.In)) env.Drop(Path.GetFileName(part), File.ReadAllText(part));
                Assert.Equal(new[] { "N-1", "N-2" }, env.Service.Stamps.Select(s => s.SerieFolio).OrderBy(s => s));
                Assert.All(env.Files(env.Out).Where(f => f.EndsWith(".xml")),
                    f => Assert.Contains("TotalDeducciones=\"150.00\"", File.ReadAllText(f)));
            }
        }

        [Fact]
        public void Issste_StampsFixedWidthPayroll()
        {
            using (var env = new TestEnv("<Procesador id=\"issste-payroll-txt\" />"))
            {
                env.Drop("p.issste", Issste());
                Assert.True(env.Service.Stamps.Single().IsPayroll);
            }
        }

        [Fact]
        public void Cyrorix_WritesEachRowAsAJsonPartThatIsStamped()
        {
            using (var env = new TestEnv("<Procesador id=\"cyrorix-processor\" />" + Dal))
            {
                var path = Path.Combine(env.In, "n.xlsx");
                using (var doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
                {
                    var ws = doc.AddWorkbookPart().AddNewPart<WorksheetPart>();
                    // A header row and two employee rows stored as inline strings, with references
                    // such as A1 and B2 built from the column and row index.
                    ws.Worksheet = new Worksheet(new SheetData(new[] { new[] { "rfc", "TotalPercepciones" },
                        new[] { "PEXJ800101AB1", "1000" }, new[] { "LOXA800101AB2", "2000" } }
                        .Select((r, i) => new Row(r.Select((v, j) => new Cell { CellReference = (char)('A' + j) + (i + 1).ToString(),
                            DataType = CellValues.InlineString, InlineString = new InlineString(new Text(v)) })) { RowIndex = (uint)i + 1 })));
                    doc.WorkbookPart.Workbook = new Workbook(new Sheets(new Sheet { Id = doc.WorkbookPart.GetIdOfPart(ws), SheetId = 1U, Name = "N" }));
                }
                // The workbook is written in place inside env.In, so it is processed directly
                // instead of through Drop.
                new ProcessorFacade_TS().ProcessFile(path, DateTime.Now, ProcessorContext.Invoice);
                TestEnv.WaitFor(() => !File.Exists(path));
                var parts = Directory.GetFiles(env.In);
                Assert.All(parts, p => Assert.EndsWith(".json", p));
                foreach (var part in parts) env.Drop(Path.GetFileName(part), File.ReadAllText(part));
                // One payroll stamp for each data row.
                Assert.Equal(2, env.Service.Stamps.Count(s => s.IsPayroll));
                // A part that cannot be written (here its name is too long) sends the spreadsheet to the error store.
                path = Path.Combine(env.In, new string('n', 245) + ".xlsx");
                File.Copy(Directory.GetFiles(env.Orig, "*.xlsx").Single(), path);
                new ProcessorFacade_TS().ProcessFile(path, DateTime.Now, ProcessorContext.Invoice);
                TestEnv.WaitFor(() => !File.Exists(path));
                Assert.Single(env.Files(env.Err));
                // The log shows the outer exception followed by "<=" and its inner exception.
                Assert.Contains("(InvoiceFormatException)Formato incorrecto. <= (PathTooLongException)", env.LogText());
            }
        }

        [Fact]
        public void Jersey_StampsCfd32WithItsDatabaseSettings()
        {
            // The string closes the Procesadores element and reopens it, so that the Jersey
            // database block sits beside the processor list rather than inside it.
            using (var env = new TestEnv("<Procesador id=\"jersey-cfdf-cfd32\" /></Procesadores><Jersey><DatabaseServer><DbInstance>db1</DbInstance>" +
                "<DbUser>u</DbUser><DbPassword>p</DbPassword></DatabaseServer></Jersey><Procesadores>"))
            {
                env.Drop("j.xml", Cfd32);
                Assert.Equal("J-8", env.Service.Stamps.Single().SerieFolio);
            }
        }
    }
}
