/*
 * Runs cancellation CSV batches through a test environment and checks the parsed results, the
 * acknowledgement file, the error and originals stores and the log, then checks how the viewer
 * form groups a hand-built result. The cancellation tests first drop plain invoice XML, so that
 * those folios exist as stamped invoices. They then drop CSV files with the Cancellation context,
 * and each run adds one entry to env.Results. The viewer test does not use the environment: it
 * reads the form's private controls by reflection through Field.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;
using zalleTec.Connector;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Services;

namespace zalleTec.Tests
{
    public class CancellationJobTests
    {
        /// <summary>
        /// Builds a minimal CFDI 3.3 invoice with serie A and the given folio, so dropping it gives
        /// folio A-&lt;folio&gt; that a later batch can cancel.
        /// </summary>
        static string Cfdi(string folio)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><cfdi:Comprobante xmlns:cfdi=\"http://www.sat.gob.mx/cfd/3\" Version=\"3.3\" " +
                "Serie=\"A\" Folio=\"" + folio + "\" FormaPago=\"01\" MetodoPago=\"PUE\" Moneda=\"MXN\" LugarExpedicion=\"64000\" TipoDeComprobante=\"I\">" +
                "<cfdi:Emisor Rfc=\"AAA010101AAA\" RegimenFiscal=\"601\"/><cfdi:Receptor Rfc=\"XAXX010101000\" UsoCFDI=\"G03\"/>" +
                "<cfdi:Conceptos><cfdi:Concepto Cantidad=\"1\" Descripcion=\"Servicio\" ValorUnitario=\"100.00\"/></cfdi:Conceptos></cfdi:Comprobante>";
        }

        [Fact]
        public void StampedFolios_AreCancelledOnceAndGroupedWithAckFileAndLog()
        {
            using (var env = new TestEnv())
            {
                env.Drop("a.xml", Cfdi("1"));
                env.Drop("b.xml", Cfdi("2"));
                // The invoice runs are cleared so that Results[0] and Results[1] are the two
                // cancellation batches, in drop order.
                env.Results.Clear();

                env.Drop("lote1.csv", "serie,folio\nA,1\n", ProcessorContext.Cancellation);
                // The second batch repeats A-1, which the first batch already cancelled, and adds
                // A-99, which was never stamped. The asserts expect A-1 to fail and A-99 to be
                // reported as not found.
                env.Drop("lote2.csv", "serie,folio\nA,1\nA,99\n", ProcessorContext.Cancellation);

                Assert.Empty(env.Errors);
                // Both batches reach the originals store, including the second one, in which no
                // folio succeeds.
                Assert.Equal(2, env.Files(env.Orig).Count(f => f.EndsWith(".csv")));
                // The acknowledgement name carries the source CSV name in parentheses; only lote1,
                // which cancelled a folio, is checked for one.
                var ack = Path.Combine(env.Out, "Acuse de Cancelacion (lote1.csv).xml");
                Assert.Contains(ack, env.Files(env.Out));
                var first = (ICancellationServiceResult)env.Results[0];
                var second = (ICancellationServiceResult)env.Results[1];
                Assert.Equal("A-1", Assert.Single(first.FoliosOk).SerieFolio);
                Assert.Contains(first.FoliosOk[0].Uuid, File.ReadAllText(ack));
                Assert.Empty(second.FoliosOk);
                Assert.Single(second.FoliosNotOk);
                Assert.Equal("A-99", Assert.Single(second.NotFoundInvoiceFolios));
                Assert.Contains(ack, env.LogText());
            }
        }

        [Fact]
        public void MetadataColumns_MoveFromFirstEntryToTopOfRequest()
        {
            using (var env = new TestEnv())
            {
                // A leading '<' marks a header as request metadata: both "<motivo>" and "<ref"
                // come out as motivo and ref, so the closing bracket is optional.
                env.Drop("lote.csv", "folio,<motivo>,<ref\nZ-1,02,abc\n", ProcessorContext.Cancellation);

                var q = Assert.Single(env.Results).QueryObject;
                Assert.Equal("cancelarCFDI", (string)q["method"]);
                Assert.Equal("02", (string)q["motivo"]);
                Assert.Equal("abc", (string)q["ref"]);
                var entry = (JObject)Assert.Single((JArray)q["cancelaciones"]);
                // After the metadata values move to the top of the request, the entry keeps only
                // its plain columns.
                Assert.Equal(new[] { "folio" }, entry.Properties().Select(p => p.Name));
            }
        }

        [Fact]
        public void CancellationFileWithoutRows_GoesToErrorStore()
        {
            using (var env = new TestEnv())
            {
                // The file has a header but no data rows, which is treated as a format error.
                env.Drop("vacio.csv", "serie,folio\n", ProcessorContext.Cancellation);

                Assert.Single(env.Files(env.Err));
                Assert.IsType<InvoiceFormatException>(Assert.Single(env.Errors));
                Assert.Contains("vacio.csv", env.LogText());
            }
        }

        [Fact]
        public void Viewer_GroupsFoliosByOutcomeWithCounts()
        {
            var result = new CancellationServiceResult();
            // Status 1 counts as a correct cancellation and status 0 as failed, whatever the Error
            // text.
            result.Folios.Add(new CancellationFolio { Status = 1, Error = "", SerieFolio = "A-1" });
            result.Folios.Add(new CancellationFolio { Status = 0, Error = "ya cancelado", SerieFolio = "A-2" });
            result.Folios.Add(new CancellationFolio { Status = 0, Error = "otro", SerieFolio = "A-3" });
            result.NotFoundInvoiceFolios.Add("A-9");
            result.NotFoundPayrollFolios.Add("N-9");

            using (var viewer = new ixneRel.WF.FrmViewer(result, new ProcessingLog()))
            {
                var list = (ListView)Field(viewer, "lvwCancellations");
                // Keeps each group header from its last '(' onward, so "(1)", "(2)", "(2)" are the
                // ok, failed and not-found counts.
                var counts = list.Groups.Cast<ListViewGroup>().Select(g => g.Header.Substring(g.Header.LastIndexOf('('))).ToArray();
                // The not-found invoice folio A-9 and the not-found payroll folio N-9 share one
                // group, which gives its count of 2.
                Assert.Equal(new[] { "(1)", "(2)", "(2)" }, counts);
                Assert.Equal(new[] { "A-1", "A-2", "A-3", "A-9", "N-9" }, list.Groups.Cast<ListViewGroup>()
                    .SelectMany(g => g.Items.Cast<ListViewItem>()).Select(i => i.Text));
                // The summary total is 1 + 2 + 2 = 5.
                Assert.StartsWith("1 cancelación(es) correcta(s), 2 fallida(s), 2 comprobante(s) no encontrado(s), 5 ",
                    ((Label)Field(viewer, "lblListViewComplement")).Text);
            }
        }

        /// <summary>
        /// A wrong name makes GetField return null, and the GetValue call then throws
        /// NullReferenceException.
        /// </summary>
        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }
    }
}
