// Stand-in for the IC01 display device: it prints each UDP command that walocal sends to the display.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace walocal.Stubs
{
    /// <summary>
    /// Listens on UDP 127.0.0.1 at the port given (8700 when none) and prints one line a datagram
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8700;
            UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Console.WriteLine($"IC01 stand-in listening on 127.0.0.1, port: {port}");

            IPEndPoint sender = null;
            while (true)
            {
                // The display reads one byte a character
                Console.WriteLine(Decode(Encoding.Latin1.GetString(client.Receive(ref sender))));
            }
        }

        /// <summary>
        /// Decode SOH STX ERP EOT, SOH code EOT or SOH field STX data EOT
        /// </summary>
        /// <param name="message"></param>
        static string Decode(string message)
        {
            if (message == "\u0001\u0002\u000C\u0004")
            {
                return "Clear screen";
            }

            string body = message.Trim('\u0001', '\u0004');
            int stx = body.IndexOf('\u0002');
            if (stx < 0)
            {
                return "Template: " + body;
            }

            return $"Field {body.Substring(0, stx)}: {body.Substring(stx + 1)}";
        }
    }
}
