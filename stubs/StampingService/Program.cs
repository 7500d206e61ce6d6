// Stand-in for the remote stamping web service, written from what the connector sends and reads.
// Command line: StampingService.exe [port] [--account ID --user U --password P --rfc RFC --name NAME
//               --portal-rfc R --portal-user U --portal-pass P --auto-email 0|1]
using System;
using System.Threading;

namespace StampingService
{
    public static class Program
    {
        public const int DefaultPort = 8089;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            var account = new Account();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i];
                    if (!a.StartsWith("--"))
                    {
                        port = int.Parse(a);
                        continue;
                    }
                    if (a == "--help" || a == "-h") { Usage(); return 0; }
                    if (i + 1 >= args.Length) throw new ArgumentException("Falta el valor de " + a);
                    string v = args[++i];
                    switch (a)
                    {
                        case "--port": port = int.Parse(v); break;
                        case "--account": account.Id = v; break;
                        case "--user": account.User = v; break;
                        case "--password": account.Password = v; break;
                        case "--rfc": account.Rfc = v.ToUpperInvariant(); break;
                        case "--name": account.Name = v; break;
                        case "--portal-rfc": account.PortalRfc = v.ToUpperInvariant(); break;
                        case "--portal-user": account.PortalUser = v; break;
                        case "--portal-pass": account.PortalPassword = v; break;
                        case "--auto-email": account.AutoEmail = v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase); break;
                        default: throw new ArgumentException("Opción desconocida: " + a);
                    }
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is OverflowException)
            {
                Console.Error.WriteLine(ex.Message);
                Usage();
                return 2;
            }

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var server = new Server(port, account))
            {
                try { server.Start(); }
                catch (Exception ex) when (ex is System.Net.HttpListenerException || ex is System.Net.Sockets.SocketException)
                {
                    Console.Error.WriteLine("No se pudo escuchar en {0}: {1}", server.Url, ex.Message);
                    return 1;
                }
                Console.WriteLine("StampingService listening on {0} (account {1}, RFC {2}, portal RFC {3}, auto-email {4})",
                    server.Url, account.Id, account.Rfc, account.PortalRfc, account.AutoEmail ? 1 : 0);
                Console.Out.Flush();
                stop.WaitOne();
            }
            return 0;
        }

        static void Usage()
        {
            Console.Error.WriteLine("StampingService.exe [port] [--account ID] [--user U] [--password P] [--rfc RFC] [--name NAME]\n" +
                "                    [--portal-rfc R] [--portal-user U] [--portal-pass P] [--auto-email 0|1]\n" +
                "Defaults: port 8089, account/user/password demo/demo/demo, RFC AAA010101AAA,\n" +
                "          portal AAA010101AAA demo/demo, auto-email 0.");
        }
    }
}
