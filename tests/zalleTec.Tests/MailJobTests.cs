/*
 * Tests the mail features against Smtp, a minimal receiver on a loopback port: the setup form's
 * test buttons, error notifications, the support mail on an invalid service reply, sending a
 * stamped invoice through the alternative server, and the cancellation summary. Env builds a
 * TestEnv whose SMTP port points at the receiver and enables error notifications, and a caller's
 * callback can then override any of it. Smtp accepts each connection on its own background thread
 * and records every message as RCPT lines followed by the DATA lines; WaitFor polls until a given
 * count has arrived. FreePort returns a port that was free a moment ago and serves to make a
 * server unreachable. FormContext runs posted callbacks on the form's thread so the setup form's
 * results arrive while the test pumps messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ixneRel.WF;
using Xunit;
using zalleTec.Connector;
using zalleTec.Connector.Core;
using zalleTec.Connector.Services;

namespace zalleTec.Tests
{
    /// <summary>The mail jobs against a minimal SMTP receiver on a loopback port.</summary>
    public class MailJobTests
    {
        /// <summary>
        /// {0} is the client RFC; the value "MAL" makes the file fail, while the correo column
        /// supplies the client's address for the send test.
        /// </summary>
        const string Invoice = "Serie,folio_interno,MetodoPago,FormaPago,Moneda,LugarExpedicion\nA,7,PUE,01,MXN,64000\n" +
            "rfc,Nombre,correo\n{0},Cliente,cliente@example.com\nCantidad,Unidad,Descripcion,ValorUnitario\n1,pza,Servicio,100\n";

        static TestEnv Env(Smtp smtp, Action<zalleTec.Connector.Config.Settings> more = null)
        {
            // The callback sets the receiver's port and notifications first, then runs more, so
            // more can replace the port with an unreachable one.
            return new TestEnv(configure: s =>
            {
                s.SmtpPort = smtp.Port; s.ErrorEmailNotif = true;
                more?.Invoke(s);
            });
        }

        [Theory]
        [InlineData("btnTestMail", true, "Mensaje de prueba enviado", "alterno@example.com")]
        [InlineData("btnTestMail2", true, "Mensaje de prueba enviado", "alterno@example.com")]
        [InlineData("btnTestMail2", true, "El usuario del servidor debe ser", "alterno")] // a plain login: only the error box
        [InlineData("btnTestMail", false, "Ha ocurrido un error", "alterno@example.com")]
        public void SetupTestButtons_SendTestMessageAndShowResult(string button, bool portOk, string result, string user2)
        {
            // A server user containing "@" is expected to give two message boxes; a plain login
            // gives only the error box.
            int boxes = user2.Contains("@") ? 2 : 1;
            using (var smtp = new Smtp())
            using (var env = Env(smtp, s => { s.SmtpServer2 = "127.0.0.1"; s.SmtpUser2 = user2; s.SmtpPort2 = s.SmtpPort = portOk ? smtp.Port : Smtp.FreePort(); }))
            {
                var frm = new FrmSetup();
                SynchronizationContext.SetSynchronizationContext(new FormContext(frm));
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // Forms already open, plus the setup form itself, are excluded so the timer only
                // picks up newly shown message boxes.
                var old = Application.OpenForms.Cast<Form>().Concat(new[] { frm }).ToList();
                var seen = new List<Form>();
                var texts = new List<string>();
                int ticks = 0;
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (o, e) =>
                {
                    // Every 200 ms the newest new box is handled: its msgbox_text field is read
                    // once by reflection, and it is closed when the expected count is reached or
                    // ticks passes 150.
                    foreach (var box in Application.OpenForms.Cast<Form>().Except(old).Reverse().ToList())
                    {
                        if (!seen.Contains(box)) { seen.Add(box); texts.Add((string)box.GetType().GetField("msgbox_text", flags).GetValue(box)); }
                        if (seen.Count == boxes || ++ticks > 150) { box.DialogResult = DialogResult.OK; break; }
                    }
                };
                timer.Start();
                // The private Load handler runs first so the form reads its settings; the click
                // handler then gets the chosen button as sender, which selects the main or
                // alternative server.
                typeof(FrmSetup).GetMethod("FrmSetup_Load", flags).Invoke(frm, new object[] { frm, EventArgs.Empty });
                typeof(FrmSetup).GetMethod("btnTestMail_Click", flags).Invoke(frm, new[] { typeof(FrmSetup).GetField(button, flags).GetValue(frm), EventArgs.Empty });
                // DoEvents pumps the message loop on this thread so the timer ticks and posted
                // callbacks can run while waiting.
                TestEnv.WaitFor(() => { Application.DoEvents(); return texts.Count == boxes; });
                timer.Stop();
                SynchronizationContext.SetSynchronizationContext(null);
                Assert.Equal(boxes, texts.Count);
                Assert.Contains(texts, t => t.Contains(result));
                // Only a reachable port with two boxes makes a test message actually arrive at the
                // receiver.
                if (portOk && boxes == 2) Assert.Contains("Subject: Correo de prueba", smtp.WaitFor(1)[0]);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FailedFile_MailsNotificationAddress_OrReportsTheFailedSend(bool serverUp)
        {
            var reports = new List<string>();
            // The handler collects error reports raised through the static Notifier event; it is
            // removed again before the counts are checked.
            MessageNotificationEventHandler h = msg => { lock (reports) reports.Add(msg); };
            Notifier.ErrorMessageNotification += h;
            using (var smtp = new Smtp())
            using (var env = Env(smtp, s => { if (!serverUp) s.SmtpPort = Smtp.FreePort(); }))
            {
                env.Drop("mal.csv", string.Format(Invoice, "MAL"));
                // With the server up, one notification mail arrives and nothing is reported; with
                // it down, exactly one report says the notification mail could not be sent.
                if (serverUp) Assert.Contains("RCPT:avisos@example.com", smtp.WaitFor(1)[0]);
                else TestEnv.WaitFor(() => reports.Count > 0);
                Notifier.ErrorMessageNotification -= h;
                Assert.Equal(serverUp ? 0 : 1, reports.Count);
                if (!serverUp) Assert.Contains("No se pudo enviar el correo de notificación de error", reports[0]);
            }
        }

        [Fact]
        public void InvalidServerReply_MailsSupportWithTheFile()
        {
            var http = new HttpListener();
            // The HTTP service answers its single request with an HTML page instead of the
            // expected reply.
            var url = "http://127.0.0.1:" + Smtp.FreePort() + "/";
            http.Prefixes.Add(url);
            http.Start();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var c = http.GetContext();
                var b = Encoding.UTF8.GetBytes("<html>Internal error</html>");
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            });
            using (var smtp = new Smtp())
            using (var env = Env(smtp, s => s.CFDFServiceURL = url))
            {
                env.Drop("f.csv", string.Format(Invoice, "XAXX010101000"));
                // Two mails are expected; the one addressed to support must carry the input file
                // as an attachment, with or without quotes around its name.
                var m = smtp.WaitFor(2).Single(x => x.Contains("RCPT:soporte@stamping.example"));
                Assert.Matches("filename=\"?f.csv", m);
            }
            http.Stop();
        }

        [Fact]
        public void StampedInvoice_SentToClientWithCopyToIssuer_ThroughAlternativeWhenMainIsDown()
        {
            // Disabled so that creating the send form does not install a Windows Forms
            // synchronization context on the test thread.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // The main SMTP port is unreachable and the alternative server points at the receiver,
            // so the send has to fall back.
            using (var smtp = new Smtp())
            using (var env = Env(smtp, s => { s.SendInvoiceCopyToIssuer = true; s.SmtpPort = Smtp.FreePort(); s.SmtpServer2 = "127.0.0.1"; s.SmtpPort2 = smtp.Port; }))
            {
                env.Drop("f.csv", string.Format(Invoice, "XAXX010101000"));
                // The recipient is the client address the service result carries, and every output
                // file is attached.
                var frm = new FrmSendByMail { To = ((IInvoiceServiceResult)env.Results.Single()).ClientEmail, Subject = "FACTURA" };
                foreach (var f in env.Files(env.Out)) frm.AddAttachment(new Attachment(f));
                MailerSendCompletedEventArgs result = null;
                Assert.True(frm.Send((m, e) => result = e));
                var msg = smtp.WaitFor(1)[0];
                Assert.Contains("RCPT:cliente@example.com", msg);
                Assert.Contains("RCPT:avisos@example.com", msg);
                Assert.Contains(".xml\"", msg);
                Assert.Contains(".pdf\"", msg);
                TestEnv.WaitFor(() => result != null);
                Assert.True(result.IsOk);
                // The send is OK overall while the main server's error is still kept in its own
                // event arguments.
                Assert.NotNull(result.MainServerEventArgs.Error);
            }
        }

        [Fact]
        public void CancellationWithUnknownFolio_MailsWarning()
        {
            using (var smtp = new Smtp())
            using (var env = Env(smtp))
            {
                env.Drop("f.csv", string.Format(Invoice, "XAXX010101000"));
                var uuid = env.Service.Stamps.Single().Uuid;
                // The first row cancels the stamped invoice by UUID; the second names serie Z,
                // folio 999, for which no invoice exists.
                env.Drop("c.csv", "UUID,serie,folio\n" + uuid + ",,\n,Z,999\n", ProcessorContext.Cancellation);
                var m = smtp.WaitFor(1)[0];
                // The summary counts 1 cancellation and 0 failures.
                Assert.Contains("Subject: 1 factura(s) cancelada(s), 0 fallida(s)", m);
            }
        }

        /// <summary>
        /// Posts to the form's own thread. Mono's WindowsFormsSynchronizationContext posts to the thread
        /// that first created a control, and xUnit may have run an earlier test on another thread.
        /// </summary>
        sealed class FormContext : SynchronizationContext
        {
            readonly Control control;
            /// <summary>
            /// Reading Handle creates the window handle on the current thread, which BeginInvoke
            /// needs.
            /// </summary>
            public FormContext(Control control) { this.control = control; var handle = control.Handle; }
            /// <summary>
            /// Each posted callback runs on the control's thread through BeginInvoke; Send is not
            /// overridden.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { control.BeginInvoke(d, new[] { state }); }
        }

        /// <summary>Only what SmtpClient needs; each message is its envelope recipients and data.</summary>
        sealed class Smtp : IDisposable
        {
            /// <summary>
            /// Port 0 makes the system choose a free port, read back through Port.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly List<string> messages = new List<string>();
            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public static int FreePort()
            {
                // Binds and releases at once; nothing listens on the returned port afterwards.
                var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
                var p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p;
            }

            public Smtp()
            {
                listener.Start();
                new Thread(() =>
                {
                    // Stopping the listener makes AcceptTcpClient throw SocketException, which
                    // ends the accept loop.
                    try { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
                    catch (SocketException) { }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Answers 250 to every command except DATA and QUIT; RCPT lines accumulate in msg, for
            /// example "RCPT TO:&lt;x&gt;" becomes "RCPT:x".
            /// </summary>
            void Serve(TcpClient client)
            {
                using (client)
                using (var r = new StreamReader(client.GetStream()))
                using (var w = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    w.WriteLine("220 test");
                    var msg = new StringBuilder();
                    string line;
                    while ((line = r.ReadLine()) != null)
                    {
                        var cmd = line.ToUpperInvariant();
                        if (cmd.StartsWith("RCPT")) msg.AppendLine("RCPT:" + line.Substring(line.IndexOf(':') + 1).Trim('<', '>', ' '));
                        if (cmd == "QUIT") { w.WriteLine("221 bye"); return; }
                        if (cmd != "DATA") { w.WriteLine("250 OK"); continue; }
                        w.WriteLine("354 go");
                        while ((line = r.ReadLine()) != null && line != ".") msg.AppendLine(line);
                        lock (messages) messages.Add(msg.ToString());
                        msg.Clear();
                        w.WriteLine("250 OK");
                    }
                }
            }

            public List<string> WaitFor(int count)
            {
                TestEnv.WaitFor(() => { lock (messages) return messages.Count >= count; });
                // Asserts that exactly count messages have arrived, not at least count, and
                // returns a copy taken under the lock.
                lock (messages) { Assert.Equal(count, messages.Count); return messages.ToList(); }
            }

            public void Dispose() { listener.Stop(); }
        }
    }
}
