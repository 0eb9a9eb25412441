// Stands in for the maker's music web service (MusicWebService.asmx, SOAP 1.1) and the shop's
// catalogue service (ItemSearch REST queries on /onca/xml): a small local server of our own that
// answers from the files in data/ beside it and serves those files (covers, tracks, pages).
// Run: mono bririvel-webserver.exe [port]   (default port 8731, listens on 127.0.0.1 only)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Bririvel.WebServer
{
    /// <summary>
    /// The shop's catalogue service expects signed requests with an access key, but ItemSearch here
    /// reads only Operation, Artist and Title and ignores every other query parameter, including
    /// any signature. It lists an entry only when both its artist and its title equal the query
    /// apart from letter case, rather than running a search. Its response carries no XML namespace
    /// and gives each item just a DetailPageURL and a LargeImage URL.
    /// </summary>
    class Program
    {
        const int DefaultPort = 8731;
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string ServiceNs = "http://www.bririvel.example/";

        static string dataPath;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            dataPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/, data in " + dataPath);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(Handle, context);
            }
        }

        static void Handle(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerRequest request = context.Request;
            string note = "";
            try
            {
                string path = request.Url.AbsolutePath;
                if (request.HttpMethod == "POST" && path.Equals("/MusicWebService.asmx", StringComparison.OrdinalIgnoreCase))
                    note = MusicWebService(context);
                else if (request.HttpMethod == "GET" && path.Equals("/onca/xml", StringComparison.OrdinalIgnoreCase))
                    note = ItemSearch(context);
                else if (request.HttpMethod == "GET")
                    SendFile(context);
                else
                    Send(context, 405, "text/plain", Encoding.UTF8.GetBytes("Method not allowed"));
            }
            catch (Exception ex)
            {
                note = ex.GetType().Name + ": " + ex.Message;
                try
                {
                    Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
                catch
                {
                }
            }
            Console.WriteLine("{0:HH:mm:ss} {1} {2} {3} {4}", DateTime.Now, request.HttpMethod, request.RawUrl,
                context.Response.StatusCode, note);
            try
            {
                context.Response.Close();
            }
            catch
            {
            }
        }

        #region Music web service (SOAP 1.1)

        static string MusicWebService(HttpListenerContext context)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.XmlResolver = null;
            envelope.Load(context.Request.InputStream);

            XmlElement call = FirstElement(Child(envelope.DocumentElement, "Body"));
            string operation = (context.Request.Headers["SOAPAction"] ?? "").Trim().Trim('"');
            operation = operation.Substring(operation.LastIndexOf('/') + 1);
            if (operation.Length == 0 && call != null)
                operation = call.LocalName;

            string baseUrl = BaseUrl(context.Request);
            byte[] answer;
            int status = 200;
            try
            {
                answer = Envelope(w => WriteOperation(w, operation, call, baseUrl));
            }
            catch (Exception ex)
            {
                status = 500;
                answer = Envelope(w => WriteFault(w, ex.Message));
                operation += " fault: " + ex.Message;
            }
            Send(context, status, "text/xml; charset=utf-8", answer);
            return operation;
        }

        static void WriteOperation(XmlWriter w, string operation, XmlElement call, string baseUrl)
        {
            if (call == null)
                throw new ArgumentException("The SOAP body holds no call.");

            switch (operation)
            {
                case "IsAlive2":
                    {
                        Version sent = new Version(Param(call, "version"));
                        Version newest = new Version(File.ReadAllText(DataFile("version.txt")).Trim());
                        bool showmusic = LoadPromos().Count > 0;
                        WriteStartResult(w, operation);
                        w.WriteElementString("newversion", ServiceNs, XmlConvert.ToString(sent < newest));
                        w.WriteElementString("showmusic", ServiceNs, XmlConvert.ToString(showmusic));
                        WriteEndResult(w);
                        break;
                    }
                case "GetPromoAlbum":
                    {
                        int index = XmlConvert.ToInt32(Param(call, "index"));
                        List<PromoAlbum> promos = LoadPromos();
                        if (promos.Count == 0)
                            throw new InvalidOperationException("There is no promo album.");
                        PromoAlbum album = promos[((index % promos.Count) + promos.Count) % promos.Count];
                        WriteStartResult(w, operation);
                        WritePromoAlbum(w, album, baseUrl);
                        WriteEndResult(w);
                        break;
                    }
                case "GetAlbumFromGuid":
                    {
                        PromoAlbum album = FindPromo(new Guid(Param(call, "id")));
                        WriteStartResult(w, operation);
                        WritePromoAlbum(w, album, baseUrl);
                        WriteEndResult(w);
                        break;
                    }
                case "GetSongUrl":
                    {
                        PromoAlbum album = FindPromo(new Guid(Param(call, "id")));
                        int trackNumber = XmlConvert.ToInt32(Param(call, "trackNumber"));
                        if (trackNumber < 0 || trackNumber >= album.Songs.Count)
                            throw new ArgumentException("Album " + album.Id + " has no track " + trackNumber + ".");
                        w.WriteStartElement(operation + "Response", ServiceNs);
                        w.WriteElementString(operation + "Result", ServiceNs, Absolute(baseUrl, album.Songs[trackNumber].File));
                        w.WriteEndElement();
                        break;
                    }
                default:
                    throw new ArgumentException("Unknown operation '" + operation + "'.");
            }
        }

        static void WriteStartResult(XmlWriter w, string operation)
        {
            w.WriteStartElement(operation + "Response", ServiceNs);
            w.WriteStartElement(operation + "Result", ServiceNs);
        }

        static void WriteEndResult(XmlWriter w)
        {
            w.WriteEndElement();
            w.WriteEndElement();
        }

        static void WritePromoAlbum(XmlWriter w, PromoAlbum album, string baseUrl)
        {
            w.WriteElementString("Id", ServiceNs, album.Id.ToString());
            w.WriteElementString("Artist", ServiceNs, album.Artist);
            w.WriteElementString("Name", ServiceNs, album.Name);
            w.WriteElementString("Url", ServiceNs, Absolute(baseUrl, album.Url));
            w.WriteStartElement("songs", ServiceNs);
            foreach (PromoSong song in album.Songs)
            {
                w.WriteStartElement("MWSSong", ServiceNs);
                w.WriteElementString("name", ServiceNs, song.Name);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        static void WriteFault(XmlWriter w, string message)
        {
            w.WriteStartElement("soap", "Fault", SoapNs);
            w.WriteElementString("faultcode", "soap:Server");
            w.WriteElementString("faultstring", message);
            w.WriteEndElement();
        }

        static byte[] Envelope(Action<XmlWriter> writeBody)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            return stream.ToArray();
        }

        static string Param(XmlElement call, string name)
        {
            XmlElement param = Child(call, name);
            if (param == null)
                throw new ArgumentException("Missing parameter '" + name + "'.");
            return param.InnerText;
        }

        #endregion

        #region Promo albums (data/promos.xml)

        class PromoAlbum
        {
            public Guid Id;
            public string Artist;
            public string Name;
            public string Url;
            public List<PromoSong> Songs = new List<PromoSong>();
        }

        class PromoSong
        {
            public string Name;
            public string File;
        }

        static List<PromoAlbum> LoadPromos()
        {
            List<PromoAlbum> promos = new List<PromoAlbum>();
            foreach (XmlElement a in LoadData("promos.xml").DocumentElement.GetElementsByTagName("album"))
            {
                PromoAlbum album = new PromoAlbum();
                album.Id = new Guid(a.GetAttribute("id"));
                album.Artist = a.GetAttribute("artist");
                album.Name = a.GetAttribute("name");
                album.Url = a.GetAttribute("url");
                foreach (XmlElement s in a.GetElementsByTagName("song"))
                {
                    PromoSong song = new PromoSong();
                    song.Name = s.GetAttribute("name");
                    song.File = s.GetAttribute("file");
                    album.Songs.Add(song);
                }
                promos.Add(album);
            }
            return promos;
        }

        static PromoAlbum FindPromo(Guid id)
        {
            foreach (PromoAlbum album in LoadPromos())
            {
                if (album.Id == id)
                    return album;
            }
            throw new ArgumentException("No promo album with id " + id + ".");
        }

        #endregion

        #region Catalogue search (REST, data/catalogue.xml)

        static string ItemSearch(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string operation = request.QueryString["Operation"];
            if (operation != "ItemSearch")
            {
                Send(context, 400, "text/plain", Encoding.UTF8.GetBytes("Unknown operation '" + operation + "'."));
                return "unknown operation " + operation;
            }

            string artist = request.QueryString["Artist"] ?? "";
            string title = request.QueryString["Title"] ?? "";
            string baseUrl = BaseUrl(request);
            int found = 0;

            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("ItemSearchResponse");
                w.WriteStartElement("Items");
                foreach (XmlElement entry in LoadData("catalogue.xml").DocumentElement.GetElementsByTagName("entry"))
                {
                    if (!string.Equals(entry.GetAttribute("artist"), artist, StringComparison.OrdinalIgnoreCase)
                        || !string.Equals(entry.GetAttribute("title"), title, StringComparison.OrdinalIgnoreCase))
                        continue;

                    found++;
                    w.WriteStartElement("Item");
                    if (entry.HasAttribute("page"))
                        w.WriteElementString("DetailPageURL", Absolute(baseUrl, entry.GetAttribute("page")));
                    if (entry.HasAttribute("image"))
                    {
                        w.WriteStartElement("LargeImage");
                        w.WriteElementString("URL", Absolute(baseUrl, entry.GetAttribute("image")));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            Send(context, 200, "text/xml; charset=utf-8", stream.ToArray());
            return "ItemSearch '" + artist + "' / '" + title + "': " + found + " item(s)";
        }

        #endregion

        #region Files and helpers

        static void SendFile(HttpListenerContext context)
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(dataPath, relative));
            if (!file.StartsWith(dataPath + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }
            Send(context, 200, ContentType(file), File.ReadAllBytes(file));
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".mp3":
                    return "audio/mpeg";
                case ".html":
                    return "text/html; charset=utf-8";
                case ".xml":
                    return "text/xml; charset=utf-8";
                case ".txt":
                    return "text/plain; charset=utf-8";
                default:
                    return "application/octet-stream";
            }
        }

        static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        // "http://host:port" as the client addressed this server.
        static string BaseUrl(HttpListenerRequest request)
        {
            return request.Url.GetLeftPart(UriPartial.Authority);
        }

        // Paths in the data files are relative to data/; absolute addresses are kept as they are.
        static string Absolute(string baseUrl, string path)
        {
            if (path.StartsWith("http://") || path.StartsWith("https://"))
                return path;
            return baseUrl + "/" + path.TrimStart('/');
        }

        static string DataFile(string name)
        {
            return Path.Combine(dataPath, name);
        }

        static XmlDocument LoadData(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(DataFile(name));
            return doc;
        }

        static XmlElement Child(XmlElement parent, string localName)
        {
            if (parent == null)
                return null;
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == localName)
                    return (XmlElement)node;
            }
            return null;
        }

        static XmlElement FirstElement(XmlElement parent)
        {
            if (parent == null)
                return null;
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement)
                    return (XmlElement)node;
            }
            return null;
        }

        #endregion
    }
}
