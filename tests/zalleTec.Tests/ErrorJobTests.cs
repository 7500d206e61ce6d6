/*
 * Tests how failing input is handled: rejected receipts, a missing log folder, rejected
 * credentials, broken server replies, input filters and debug mode. Each test builds a TestEnv,
 * optionally changes its settings through the configure callback, feeds it a file, then checks the
 * error store, the input and output folders, the recorded errors and the log text. Process mirrors
 * the facade so the processor's boolean result can be asserted directly. ServerFailures answers
 * the single service request from a one-shot TCP listener on a loopback port. The debug test sets
 * a cached static flag through reflection and resets it in finally so later tests see the normal
 * value.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using zalleTec.Connector;
using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;

namespace zalleTec.Tests
{
    public class ErrorJobTests
    {
        /// <summary>
        /// Each section is a header row followed by a value row: document data, client, then one
        /// concept line; other tests patch it with string Replace.
        /// </summary>
        const string Invoice = "Serie,MetodoPago,FormaPago,Moneda,LugarExpedicion\nA,PUE,01,MXN,01000\n" +
            "rfc,Nombre\nXAXX010101000,Cliente\nCantidad,ValorUnitario,Descripcion,Unidad,porcentaje_imp\n1,100,Servicio,pieza,16\n";
        const string Rejected = "Serie\nA\nCantidad\n1\n"; // a receipt the stand-in rejects (101): no ValorUnitario

        /// <summary>Hands the file to its processor as the facade does and returns "done" (false = retry).</summary>
        static bool Process(TestEnv env, string name, string content)
        {
            var path = Path.Combine(env.In, name);
            File.WriteAllText(path, content);
            // The invoice context selects the processor for a new invoice; the mail tests pass
            // ProcessorContext.Cancellation for cancellation files.
            var proc = Factory_TS.CreateProcessorForFile(path, ProcessorContext.Invoice);
            // The path and an open read-write stream on it are both handed over; the returned flag
            // is what the tests assert (false keeps the file for a retry).
            return proc.ProcessFile(path, new FileStream(path, FileMode.Open, FileAccess.ReadWrite), DateTime.Now);
        }

        [Fact]
        public void RejectedFile_IsFiledInErrorStoreAndLogged_AlsoWhenItsNameIsTaken()
        {
            using (var env = new TestEnv())
            {
                // The same name is dropped twice, so the second rejected copy finds malo.csv
                // already in the error store and is expected to be filed under a numbered name.
                env.Drop("malo.csv", Rejected);
                env.Drop("malo.csv", Rejected);

                // Ordinal sort puts "malo-1.csv" before "malo.csv" because '-' (0x2D) sorts before
                // '.' (0x2E).
                Assert.Equal(new[] { "malo-1.csv", "malo.csv" }, env.Files(env.Err).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
                Assert.All(env.Errors, e => Assert.IsType<InvoiceProcessingException>(e));
                // The log line shows the exception type in parentheses, immediately followed by
                // its message.
                Assert.Contains("(InvoiceProcessingException)Falta 'ValorUnitario'", env.LogText());
            }
        }

        [Fact]
        public void MissingLogFolder_IsFatal_AndTheNextQueuedFileIsStillProcessed()
        {
            using (var env = new TestEnv())
            {
                // The log writer is pointed at a folder that is never created, so logging the
                // failure throws DirectoryNotFoundException.
                Factory_TS.GetLogWriter().LogDir = Path.Combine(env.Root, "sin-trazas");
                var facade = new ProcessorFacade_TS();
                var bad = Path.Combine(env.In, "malo.csv");
                File.WriteAllText(bad, Rejected);
                facade.ProcessFile(bad);
                // At least two such errors are awaited before the good file is queued, so the
                // check really concerns the file processed after the fatal failure.
                TestEnv.WaitFor(() => env.Errors.OfType<DirectoryNotFoundException>().Count() >= 2);
                var good = Path.Combine(env.In, "f.csv");
                File.WriteAllText(good, Invoice);
                facade.ProcessFile(good);
                // The good file leaving the input folder marks it as handled; 10 raises the wait
                // limit over the default.
                TestEnv.WaitFor(() => !File.Exists(good), 10);
                Assert.False(File.Exists(good));
                Assert.NotEmpty(env.Files(env.Out));
            }
        }

        [Theory]
        [InlineData("mala", "", false, false)]   // configured credentials rejected: fatal, file kept for retry
        [InlineData("demo", "mala", true, true)] // credentials from the file rejected: permanent
        public void RejectedCredentials(string cfgPassword, string filePassword, bool done, bool filed)
        {
            using (var env = new TestEnv(configure: s => s.CFDFPassword = cfgPassword))
            {
                // A non-empty file password is sent as an extra first column: the header becomes
                // "<password>,Serie,..." and the value row "mala,A,...".
                var csv = filePassword == "" ? Invoice : Invoice.Replace("Serie,", "<password>,Serie,").Replace("\nA,", "\n" + filePassword + ",A,");
                // Configured credentials that are rejected return false and leave the file
                // unfiled; credentials that come from the file return true and file it in the
                // error store.
                Assert.Equal(done, Process(env, "f.csv", csv));
                Assert.Equal(filed, env.Files(env.Err).Length == 1);
                Assert.IsType<InvalidAccountCredentialException>(env.Errors.Single());
            }
        }

        [Theory]
        [InlineData("garbage", typeof(InvalidServerResponseException), true)]
        [InlineData("abort", typeof(ServiceConnectionException), true)] // lost in the Response phase: permanent
        [InlineData("protocol", typeof(ServiceProtocolException), false)] // fatal: the file stays
        public void ServerFailures(string mode, Type error, bool filed)
        {
            // Port 0 lets the system choose a free port; the URL is built from the port actually
            // bound.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    // Waits 300 ms, then reads the request with a single Read of up to 65536 bytes
                    // before replying.
                    Thread.Sleep(300);
                    stream.Read(new byte[65536], 0, 65536);
                    // In abort mode the connection is closed by the using block without any reply.
                    if (mode == "abort") return;
                    // garbage answers with HTML; protocol answers with well-formed JSON carrying a
                    // nonzero retcode and an error text.
                    var body = mode == "garbage" ? "<html>502</html>" : "{\"id_transaccion\": 0, \"result\": {\"retcode\": 5, \"error\": \"metodo\"}}";
                    // Content-Length takes the character count, which matches the byte count
                    // because both bodies are ASCII.
                    var reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
                    stream.Write(reply, 0, reply.Length);
                }
            });
            try
            {
                using (var env = new TestEnv(configure: s => s.CFDFServiceURL = url))
                {
                    // Process returns true in all three modes; only filed decides whether the
                    // input is moved to the error store or left in place.
                    Assert.True(Process(env, "f.csv", Invoice));
                    Assert.IsType(error, env.Errors.Single());
                    Assert.Equal(filed, env.Files(env.Err).Length == 1);
                    Assert.Equal(!filed, File.Exists(Path.Combine(env.In, "f.csv")));
                }
            }
            finally { listener.Stop(); }
        }

        [Theory]
        [InlineData("name", false)]
        [InlineData("content", false)]
        [InlineData("orig", false)]
        [InlineData("error-seq", false)]
        [InlineData("error-other", true)]
        public void InputFilters(string rule, bool processed)
        {
            using (var env = new TestEnv(configure: s =>
            {
                // Filters on the file's name, so "omitir.csv" is skipped while "f.csv" would pass.
                if (rule == "name") s.InputNameFilterRegex = "^omitir"; // the file's name, not its path
                // "Servicio" occurs in the Invoice concept line, so the content filter matches.
                if (rule == "content") s.InputContentFilterRegex = "Servicio";
                s.FilterIfPreviouslyProcessed = rule.StartsWith("orig") || rule.StartsWith("error");
            }))
            {
                var name = rule == "name" ? "omitir.csv" : "f.csv";
                // A file with the same name already in the original store counts as previously
                // processed, even though its content differs.
                if (rule == "orig") File.WriteAllText(Path.Combine(env.Orig, name), "otro");
                // f.csv with different content in the error store alone does not block processing
                // (error-other); error-seq adds a numbered copy f-1.csv whose content matches, and
                // that filters the file.
                if (rule.StartsWith("error")) File.WriteAllText(Path.Combine(env.Err, "f.csv"), "otro");
                if (rule == "error-seq") File.WriteAllText(Path.Combine(env.Err, "f-1.csv"), Invoice);

                // Filtered files also report done; the two asserts below tell them apart by stamp
                // count and by the file leaving the input folder.
                Assert.True(Process(env, name, Invoice));

                Assert.Equal(processed, env.Service.Stamps.Count == 1);
                Assert.Equal(!processed, File.Exists(Path.Combine(env.In, name)));
            }
        }

        [Fact]
        public void DebugMode_KeepsLastQueryAndAppendsSentJsonToStoredOriginal()
        {
            try
            {
                using (var env = new TestEnv())
                {
                    // As the "Debug" key of the program's appSettings, read once and cached (the test
                    // host's own config has no appSettings section that Mono would refresh).
                    typeof(Settings).GetField("debug", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)true);
                    env.Drop("malo.csv", Rejected);

                    // With debug on, the request sent to the service is written to
                    // Debug/lastQuery.txt under the environment root.
                    var lastQuery = File.ReadAllText(Path.Combine(env.Root, "Debug", "lastQuery.txt"));
                    Assert.Contains("\"method\": \"nuevo_recibo\"", lastQuery);
                    Assert.Contains("Falta 'ValorUnitario'", lastQuery);
                    // The rejected file is stored as its original CSV followed by the JSON that
                    // was sent for it.
                    var stored = File.ReadAllText(env.Files(env.Err).Single());
                    Assert.StartsWith(Rejected, stored);
                    Assert.Contains("\"conector3.3\": true", stored);
                }
            }
            finally
            {
                // Clears the cached value forced above so other tests read the setting again.
                Settings.ResetDebugModeValue();
            }
        }
    }
}
