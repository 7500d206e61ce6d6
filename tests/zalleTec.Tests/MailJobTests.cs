using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
        const string Invoice = "Serie,folio_interno,MetodoPago,FormaPago,Moneda,LugarExpedicion\nA,7,PUE,01,MXN,64000\n" +
            "rfc,Nombre,correo\n{0},Cliente,cliente@example.com\nCantidad,Unidad,Descripcion,ValorUnitario\n1,pza,Servicio,100\n";

        static TestEnv Env(Smtp smtp, Action<zalleTec.Connector.Config.Settings> more = null)
        {
            return new TestEnv(configure: s =>
            {
                s.SmtpPort = smtp.Port; s.SmtpUser = "conector@example.com"; s.ErrorEmailNotif = true;
                more?.Invoke(s);
            });
        }

        [Fact]
        public void FailedFile_MailsNotificationAddress()
        {
            using (var smtp = new Smtp())
            using (var env = Env(smtp))
            {
                env.Drop("mal.csv", string.Format(Invoice, "MAL"));
                var m = smtp.WaitFor(1)[0];
                Assert.Contains("avisos@example.com", m);
                Assert.Contains("Subject: Error - mal.csv", m);
            }
        }

        [Fact]
        public void InvalidServerReply_MailsSupportWithTheFile()
        {
            var http = new HttpListener();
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
                var m = smtp.WaitFor(2).Single(x => x.Contains("RCPT:soporte@stamping.example"));
                Assert.Matches("filename=\"?f.csv", m);
            }
            http.Stop();
        }

        [Fact]
        public void BothServersDown_ReportsTheFailedSend()
        {
            var messages = new List<string>();
            MessageNotificationEventHandler h = msg => { lock (messages) messages.Add(msg); };
            Notifier.ErrorMessageNotification += h;
            try
            {
                using (var smtp = new Smtp())
                using (var env = Env(smtp, s => { s.SmtpPort = Smtp.FreePort(); s.SmtpServer2 = "127.0.0.1"; s.SmtpPort2 = Smtp.FreePort(); }))
                {
                    env.Drop("mal.csv", string.Format(Invoice, "MAL"));
                    TestEnv.WaitFor(() => messages.Count > 0);
                    Assert.Contains("No se pudo enviar el correo de notificación de error", Assert.Single(messages));
                }
            }
            finally { Notifier.ErrorMessageNotification -= h; }
        }

        [Fact]
        public void MainServerDown_SendsThroughAlternative()
        {
            using (var smtp = new Smtp())
            using (var env = Env(smtp, s => { s.SmtpPort = Smtp.FreePort(); s.SmtpServer2 = "127.0.0.1"; s.SmtpPort2 = smtp.Port; }))
            {
                MailerSendCompletedEventArgs result = null;
                Mailer.Instance.SendAsyncMail(Mailer.Instance.CreateCompanyPrototypeMessage(), (m, e) => result = e);
                Assert.Contains("RCPT:avisos@example.com", smtp.WaitFor(1)[0]);
                TestEnv.WaitFor(() => result != null);
                Assert.True(result.IsOk);
                Assert.NotNull(result.MainServerEventArgs.Error);
            }
        }

        [Fact]
        public void StampedInvoice_SentToClientWithCopyToIssuer()
        {
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            using (var smtp = new Smtp())
            using (var env = Env(smtp, s => s.SendInvoiceCopyToIssuer = true))
            {
                env.Drop("f.csv", string.Format(Invoice, "XAXX010101000"));
                var frm = new FrmSendByMail { To = ((IInvoiceServiceResult)env.Results.Single()).ClientEmail, Subject = "FACTURA" };
                foreach (var f in env.Files(env.Out)) frm.AddAttachment(new Attachment(f));
                Assert.True(frm.Send(null));
                var m = smtp.WaitFor(1)[0];
                Assert.Contains("RCPT:cliente@example.com", m);
                Assert.Contains("RCPT:avisos@example.com", m);
                Assert.Contains(".xml\"", m);
                Assert.Contains(".pdf\"", m);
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
                env.Drop("c.csv", "UUID,serie,folio\n" + uuid + ",,\n,Z,999\n", ProcessorContext.Cancellation);
                var m = smtp.WaitFor(1)[0];
                Assert.Contains("Subject: 1 factura(s) cancelada(s), 0 fallida(s)", m);
            }
        }

        /// <summary>Only what SmtpClient needs; each message is its envelope recipients and data.</summary>
        sealed class Smtp : IDisposable
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly List<string> messages = new List<string>();
            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public static int FreePort()
            {
                var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
                var p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p;
            }

            public Smtp()
            {
                listener.Start();
                new Thread(() =>
                {
                    try { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
                    catch (SocketException) { }
                }) { IsBackground = true }.Start();
            }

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
                lock (messages) { Assert.Equal(count, messages.Count); return messages.ToList(); }
            }

            public void Dispose() { listener.Stop(); }
        }
    }
}
