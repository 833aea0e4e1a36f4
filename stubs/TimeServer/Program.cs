// Replacement for the public time server that MainManager asks for the time. It answers any HTTP
// GET on 127.0.0.1 with "0=<milliseconds since 1970>" from its own clock plus an offset, so the
// game can be started as if hours had passed. The game reaches it through the standard http_proxy
// setting (a proxied request is an ordinary GET with a full URL).
//   TimeServer [--port 8123] [--offset SECONDS]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class TimeServer
{
    static void Main(string[] args)
    {
        int port = 8123;
        double offset = 0;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--offset") offset = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("time server on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + ", offset " + offset + " s");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            Task.Run(() => Answer(client, offset));
        }
    }

    static void Answer(TcpClient client, double offset)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? "";
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
            long millis = DateTimeOffset.UtcNow.AddSeconds(offset).ToUnixTimeMilliseconds();
            bool get = requestLine.StartsWith("GET ");
            string body = get ? "0=" + millis : "";
            string head = (get ? "HTTP/1.1 200 OK" : "HTTP/1.1 405 Method Not Allowed") +
                "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(head + body);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
