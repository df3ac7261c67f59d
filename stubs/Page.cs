// Stand-in for the web page that script.Internet opens: not that page, an HTTP server on 127.0.0.1
// at the port it is given, answering each GET with 200 OK and a short body until it is stopped.
// Started alone, `dotnet run --project stubs PORT`, it serves until the process ends.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class Page
{
    private readonly TcpListener listener;

    public Page(int port)
    {
        this.listener = new TcpListener(IPAddress.Loopback, port);
        this.listener.Start();
        this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
        new Thread(this.Serve) { IsBackground = true }.Start();
    }

    public int Port { get; }

    public void Stop()
    {
        this.listener.Stop();
    }

    private void Serve()
    {
        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 3\r\nConnection: close\r\n\r\nok\n");
        while (true)
        {
            TcpClient client;
            try { client = this.listener.AcceptTcpClient(); }
            catch (Exception) { return; } // stopped
            try
            {
                using (client)
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { } // the request, up to its blank line
                    client.GetStream().Write(answer, 0, answer.Length);
                }
            }
            catch (IOException) { }
        }
    }

    private static void Main(string[] args)
    {
        Page page = new Page(int.Parse(args[0]));
        Console.WriteLine("page on http://127.0.0.1:" + page.Port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
