// Stand-in for the app maker's "more apps" server: answers every request with the XML list file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MoreAppsServer
{
    public class Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string file;

        public Server(int port, string file)
        {
            this.file = file;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(AcceptLoop);
            thread.IsBackground = true;
            thread.Start();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Task.Run(() => Answer(client));
                }
            }
            catch (Exception)
            {
                // listener stopped
            }
        }

        private void Answer(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    client.ReceiveTimeout = 5000;
                    // Read the request head up to the blank line.
                    int matched = 0;
                    while (matched < 4)
                    {
                        int b = stream.ReadByte();
                        if (b < 0)
                        {
                            return;
                        }
                        matched = b == "\r\n\r\n"[matched] ? matched + 1 : (b == '\r' ? 1 : 0);
                    }
                    byte[] body = File.ReadAllBytes(file);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
            catch (Exception)
            {
                // client went away
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
