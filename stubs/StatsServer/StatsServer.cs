// Stand-in for the game's stats web server (ShieldData.php, GunData.php, PlayerCount.php), which
// can't be had here. The game reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:8089), so
// each request line carries the full URL. It prints each post's path and decoded fields, and
// answers "good".
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class StatsServer
{
    public static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 8089);
        listener.Start();
        while (true)
        {
            using var client = listener.AcceptTcpClient();
            Serve(client.GetStream());
        }
    }

    static void Serve(NetworkStream stream)
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        var request = reader.ReadLine().Split(' ');
        int length = 0;
        string header;
        while (!string.IsNullOrEmpty(header = reader.ReadLine()))
            if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15));
        var body = new char[length];
        reader.ReadBlock(body, 0, length);
        if (request[0] == "POST")
        {
            var fields = new string(body).Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Split('=')).Select(p => WebUtility.UrlDecode(p[0]) + "=" + WebUtility.UrlDecode(p.ElementAtOrDefault(1)));
            Console.WriteLine(new Uri(new Uri("http://localhost"), request[1]).AbsolutePath + " " + string.Join(" ", fields));
        }
        var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 4\r\nConnection: close\r\n\r\ngood");
        stream.Write(answer, 0, answer.Length);
    }
}
