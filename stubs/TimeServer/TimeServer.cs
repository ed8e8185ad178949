// Replacement for the date web service that TimeManager asks: it listens on 127.0.0.1 and answers
// any GET (sent to it directly or as a proxy) with this machine's date and time, "date/time".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Answers each loopback connection, after reading its request headers to the blank line, with an
/// HTTP 200 whose body is the local time as yyyy-MM-dd/HH:mm:ss.
/// </summary>
public static class TimeServer
{
    public static TcpListener Start(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(client));
            }
        });
        return listener;
    }

    static void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
            string body = DateTime.Now.ToString("yyyy-MM-dd") + "/" + DateTime.Now.ToString("HH:mm:ss");
            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length
                + "\r\nConnection: close\r\n\r\n" + body);
            stream.Write(reply, 0, reply.Length);
        }
    }

    static void Main(string[] args)
    {
        TcpListener listener = Start(args.Length > 0 ? int.Parse(args[0]) : 8642);
        Console.WriteLine("time service on " + listener.LocalEndpoint);
        System.Threading.Thread.Sleep(-1);
    }
}
