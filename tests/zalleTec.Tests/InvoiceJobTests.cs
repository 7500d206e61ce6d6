/*
 * Tests the normal processing paths: unknown file types, the monitor's start and stop cycle, each
 * standard processor on CSV and XML input, and how output names are built. Every test creates a
 * TestEnv, drops one or more files into its input folder, then inspects the output, original and
 * error stores, the recorded errors and the log. Cfd is a format string whose {0} slot receives
 * version attributes, so one XML template serves the 2.2, 3.2 and 3.3 processors. The standard
 * processor theory also parses its CSV input with CustomerProcessorsPart2Tests.Parse and checks
 * individual request values.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using zalleTec.Connector;
using zalleTec.Connector.Exceptions;

namespace zalleTec.Tests
{
    public class InvoiceJobTests
    {
        /// <summary>
        /// serie="X" and folio="32" are what appear as "X32" in the expected output names.
        /// </summary>
        const string Cfd = "<?xml version=\"1.0\"?><cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\" {0} serie=\"X\" folio=\"32\">" +
            "<cfdi:Emisor rfc=\"AAA010101AAA\"/><cfdi:Receptor rfc=\"XAXX010101000\"/><cfdi:Conceptos>" +
            "<cfdi:Concepto cantidad=\"1\" descripcion=\"A\" valorUnitario=\"100\"/></cfdi:Conceptos></cfdi:Comprobante>";
        /// <summary>
        /// Tests that need a second, distinct invoice replace "A,101" with "A,102".
        /// </summary>
        const string Invoice = "Serie,folio_interno\nA,101\nrfc,Nombre\nXAXX010101000,Cliente\nCantidad,Descripcion,ValorUnitario\n2,Tornillo,10.5\n";

        [Fact]
        public void UnknownFile_GoesToErrorStoreWithItsError()
        {
            using (var env = new TestEnv())
            {
                // Drop returns the dropped file's path, which the log line is expected to contain
                // between pipe separators.
                var path = env.Drop("datos.zzz", "nada");

                Assert.Single(env.Files(env.Err));
                Assert.IsType<UnknownFileException>(Assert.Single(env.Errors));
                Assert.Contains("|" + path + "|", env.LogText());
                Assert.Contains("UnknownFileException", env.LogText());
            }
        }

        [Fact]
        public void Monitor_ProcessesFilesThereAtStartAndDroppedLater_ThenStops()
        {
            using (var env = new TestEnv())
            {
                File.WriteAllText(Path.Combine(env.In, "antes.csv"), Invoice);
                // The .ignoreme file is expected to stay in the input folder untouched throughout
                // the run.
                File.WriteAllText(Path.Combine(env.In, "nota.ignoreme"), "x");
                var monitor = new InvoiceMonitor_TSIR();
                // Nullable so that the waits below can tell "no event yet" apart from a real
                // status.
                MonitorStatusEnum? status = null;
                monitor.StatusChanged += (s, st) => status = st;

                monitor.StartAsync();
                // Waits for Running and for the file present before start to reach the original
                // store, then drops the second file.
                TestEnv.WaitFor(() => status == MonitorStatusEnum.Running && env.Files(env.Orig).Length == 1);
                File.WriteAllText(Path.Combine(env.In, "despues.csv"), Invoice.Replace("A,101", "A,102"));
                TestEnv.WaitFor(() => env.Files(env.Orig).Length == 2);
                monitor.StopAsync();
                TestEnv.WaitFor(() => status == MonitorStatusEnum.Stopped);

                Assert.Equal(MonitorStatusEnum.Stopped, status);
                // Two invoices, each giving a stamped XML and a PDF: 4 outputs.
                Assert.Equal(4, env.Files(env.Out).Length);
                Assert.Equal(new[] { "nota.ignoreme" }, env.Files(env.In).Select(Path.GetFileName));

                // A start on a missing cancellation folder is reported, not lost on the task.
                Directory.Delete(env.Cancel);
                // The restart follows the folder deletion, so its failure has to show up in
                // env.Errors.
                monitor.StartAsync();
                TestEnv.WaitFor(() => env.Errors.Count > 0);
                monitor.StopAsync();
                Assert.NotEmpty(env.Errors);
            }
        }

        // Each standard processor: the stamped XML (and PDF) in OutputDir, the original filed, a log line.
        [Theory]
        // 3.3 layout: the client's column is "Rfc", as the service names it
        [InlineData("", "f33.csv", "Serie,folio_interno\nF,201\nRfc,Nombre,UsoCFDI\nXAXX010101000,Cliente,G03\n" +
            "ClaveProdServ,Cantidad,Descripcion,ValorUnitario\n43232408,3,USB,100\ntipo_impuesto,Base,Impuesto,TipoFactor,TasaOCuota,Importe\n" +
            "traslado,300,002,Tasa,0.16,48\nTipoProceso\nOrdinario\n", "F201", 2)]
        // 3.3: a description with an ellipsis and a semicolon is one value
        [InlineData("", "f33d.csv", "Serie,folio_interno\nF,202\nRfc,Nombre,UsoCFDI\nXAXX010101000,Cliente,G03\n" +
            "ClaveProdServ,Cantidad,Descripcion,ValorUnitario\n43232408,3,Cable... 2 m; negro,100\ntipo_impuesto,Base,Impuesto,TipoFactor,TasaOCuota,Importe\n" +
            "traslado,300,002,Tasa,0.16,48\n", "F202", 2, "conceptos[0].Descripcion", "Cable... 2 m; negro")]
        // 3.3: document taxes that are only withholdings, and two related documents
        [InlineData("", "f33r.csv", "Serie,folio_interno\nF,203\nRfc,Nombre,UsoCFDI\nXAXX010101000,Cliente,G03\n" +
            "ClaveProdServ,Cantidad,Descripcion,ValorUnitario\n80101500,1,Asesoria,1000\ntipo_impuesto,Base,Impuesto,TipoFactor,TasaOCuota,Importe\n" +
            "retencion,1000,001,Tasa,0.10,100\nTotalImpuestosRetenidos\n100\ntipo_impuesto,Impuesto,Importe\nretencion,001,100\n" +
            "TipoRelacion,UUID\n04,UUID-1\nTipoRelacion,UUID\n04,UUID-2\n", "F203", 2, "datos_factura.Impuestos.Retenciones[0].Importe", "100")]
        [InlineData("", "nomina.csv", "Serie,folio_interno\nN,5\nNumEmpleado,rfc,nombre\nE01,XEXX010101000,Juan\n" +
            "Cantidad,Descripcion,ValorUnitario\n1,Pago,5000\nTipoPercepcion,Clave,Concepto,ImporteGravado,ImporteExento,column1\n001,P1,Sueldo,5000,0,\n", "N5", 2)]
        // a receipt's reply is not saved
        [InlineData("", "recibo.csv", "Serie\nR\nCantidad,Descripcion,ValorUnitario\n1,Servicio,100\n", null, 0)]
        // a 3.3 file that also carries version="3.2"
        [InlineData("", "ambas.xml", "version=\"3.2\" Version=\"3.3\"", "X32", 2)]
        [InlineData("<Procesador id=\"standard-cfdf-cfd22\" />", "cfd22.xml", "version=\"2.2\"", "X32", 2)]
        [InlineData("<Procesador id=\"standard-cfdf-cfd32\" /><Procesador id=\"standard-portal-cfd32\" regExp=\"(?i).*\\.portal\\.xml$\" />",
            "f.portal.xml", "version=\"3.2\"", "X32", 1)]
        public void StandardProcessor_StampsAndFilesTheInput(string cgf, string name, string content, string serieFolio, int outputs,
            string path = null, string value = null)
        {
            // A non-empty cgf is processor configuration XML passed to TestEnv; empty uses the
            // default processors.
            using (var env = cgf == "" ? new TestEnv() : new TestEnv(cgf))
            {
                // XML cases fill the Cfd template with the row's version attributes; CSV content
                // is dropped as it is.
                env.Drop(name, name.EndsWith(".xml") ? string.Format(Cfd, content) : content);

                Assert.Empty(env.Errors);
                Assert.Equal(new[] { name }, env.Files(env.Orig).Select(Path.GetFileName));
                // Expected counts: 2 for XML plus PDF, 0 for the receipt whose reply is not saved,
                // and 1 for the portal processor.
                Assert.Equal(outputs, env.Files(env.Out).Length);
                // The output name carries serie and folio in parentheses, for example "(F201)".
                if (serieFolio != null) Assert.Contains("(" + serieFolio + ")", env.Files(env.Out)[0]);
                Assert.Contains("|OK|", env.LogText());
                // the request as parsed from the file
                if (path != null) Assert.Equal(value, (string)CustomerProcessorsPart2Tests.Parse(name, content).SelectToken(path));
            }
        }

        [Fact]
        public void OutputName_FillsWildcards_AndKeepsInputSubfolders()
        {
            using (var env = new TestEnv(configure: s =>
            {
                // Worked example: fac.xml with issuer AAA010101AAA, client XAXX010101000, serie X
                // and folio 32 gives "fac_AAA010101AAA_XAXX010101000_X32_" plus today's date as
                // yyyyMMdd.
                s.FileNameFormat = "<nombre_original>_<rfc_emisor>_<rfc_cliente>_<serie><folio>_<fecha:yyyyMMdd>";
                // Both flags on keep the input's subfolder under the output folder and under the
                // original store.
                s.OutputKeepDirStructureFromInput = s.OrigStoreKeepDirStructureFromInput = true;
            }))
            {
                env.Drop(Path.Combine("suc1", "fac.xml"), string.Format(Cfd, "version=\"3.2\""));

                var name = "fac_AAA010101AAA_XAXX010101000_X32_" + DateTime.Now.ToString("yyyyMMdd");
                Assert.True(File.Exists(Path.Combine(env.Out, "suc1", name + ".xml")));
                Assert.True(File.Exists(Path.Combine(env.Out, "suc1", name + ".pdf")));
                Assert.True(File.Exists(Path.Combine(env.Orig, "suc1", "fac.xml")));
            }
        }

        [Fact]
        public void OutputName_TakenByAnEarlierInvoice_GetsTheNextFreeName()
        {
            // Only the client RFC and the date make up the name, so two invoices for the same
            // client on the same day get the same name.
            using (var env = new TestEnv(configure: s => s.FileNameFormat = "<rfc_cliente>_<fecha:yyyyMMdd>"))
            {
                env.Drop("a.csv", Invoice);
                env.Drop("b.csv", Invoice.Replace("A,101", "A,102"));

                var name = "XAXX010101000_" + DateTime.Now.ToString("yyyyMMdd");
                // The later invoice gets "-1" added to both files; ordinal order puts the "-1"
                // names first because '-' sorts before '.'.
                Assert.Equal(new[] { name + "-1.pdf", name + "-1.xml", name + ".pdf", name + ".xml" },
                    env.Files(env.Out).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            }
        }
    }
}
