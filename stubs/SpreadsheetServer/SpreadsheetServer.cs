// Stand-in for the online spreadsheet export service (not available here: no real network) that
// DataManager.LoadData downloads its tables from with
// GET .../export?format=tsv&id=DOC&gid=N. A small HTTP server on 127.0.0.1 (a free port) answers
// those GETs from the shipped tables: <dataFolder>/sheets.tsv maps gid -> table name (header row,
// then "gid<TAB>table"), and the body is <dataFolder>/<table>.tsv as-is. Unknown gid: 404.
// The host starts it and points the fixed spreadsheet host at BaseUrl (EngineHost.WwwRedirect).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace Stubs.SpreadsheetServer
{
    public class SpreadsheetServer
    {
        readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Dictionary<string, string> m_files = new Dictionary<string, string>(); // gid -> table file

        public string BaseUrl { get; private set; }

        public static SpreadsheetServer Start(string dataFolder)
        {
            var server = new SpreadsheetServer();
            string[] rows = File.ReadAllText(Path.Combine(dataFolder, "sheets.tsv")).Replace("\r", "").Split('\n');
            for (int i = 1; i < rows.Length; i++)
            {
                string[] cols = rows[i].Split('\t');
                if (cols.Length >= 2) server.m_files[cols[0]] = Path.Combine(dataFolder, cols[1] + ".tsv");
            }
            server.m_listener.Start();
            server.BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)server.m_listener.LocalEndpoint).Port;
            Task.Run(server.AcceptLoop);
            return server;
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await m_listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
                string[] request = (reader.ReadLine() ?? "").Split(' '); // "GET /path?query HTTP/1.1"
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }     // headers; a GET has no body
                string file = null;
                if (request.Length >= 2 && request[0] == "GET")
                {
                    var uri = new Uri("http://127.0.0.1" + request[1]);
                    var query = HttpUtility.ParseQueryString(uri.Query);
                    if (uri.AbsolutePath.EndsWith("/export") && query["format"] == "tsv" && query["gid"] != null)
                        m_files.TryGetValue(query["gid"], out file);
                }
                bool found = file != null && File.Exists(file);
                byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("not found");
                string head = (found ? "HTTP/1.1 200 OK\r\nContent-Type: text/tab-separated-values"
                                     : "HTTP/1.1 404 Not Found\r\nContent-Type: text/plain")
                    + "; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
