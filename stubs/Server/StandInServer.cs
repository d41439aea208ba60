// Stand-in server: HttpListener on the App.config address (ServerUrl). Requests are handled one at
// a time on one thread, so the in-memory state needs no locks.
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace StandIn.Server
{
    public class StandInServer
    {
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        /// <summary>The address it listens on, without a trailing slash.</summary>
        public string BaseUrl { get; }
        public Routes Routes { get; }

        private StandInServer(string baseUrl, Seed seed)
        {
            BaseUrl = baseUrl.TrimEnd('/');
            Routes = new Routes(seed, BaseUrl);
        }

        /// <summary>
        /// Loads StandInSeed.json from beside the assembly and listens on App.config's ServerUrl.
        /// </summary>
        public static StandInServer Start()
        {
            string dir = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location);
            Seed seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(dir, "StandInSeed.json"), Encoding.UTF8), Json);
            var server = new StandInServer(ConfigurationManager.AppSettings["ServerUrl"] ?? "http://127.0.0.1:18080", seed);
            server.listener.Prefixes.Add(server.BaseUrl + "/");
            server.listener.Start();
            server.thread = new Thread(server.Loop) { IsBackground = true, Name = "StandInServer" };
            server.thread.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Routes.Handle(new Call(context));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    try
                    {
                        new Call(context).Reply(500, new { code = 500, message = ex.Message });
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// One request: path, query, form or multipart fields, the token header; and its reply.
    /// </summary>
    public class Call
    {
        private readonly HttpListenerContext context;

        public Call(HttpListenerContext context)
        {
            this.context = context;
            Method = context.Request.HttpMethod;
            Path = context.Request.Url.AbsolutePath.TrimEnd('/');
            Query = ParseQuery(context.Request.Url.Query);
            Token = context.Request.Headers["token"];
            Form = new NameValueCollection(StringComparer.Ordinal);
            Files = new Dictionary<string, KeyValuePair<string, byte[]>>();
            if (context.Request.HasEntityBody)
            {
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }
                string type = context.Request.ContentType ?? "";
                if (type.StartsWith("application/x-www-form-urlencoded"))
                {
                    Form = ParseQuery(Encoding.UTF8.GetString(body));
                }
                else if (type.StartsWith("multipart/form-data"))
                {
                    ReadMultipart(body, Regex.Match(type, "boundary=\"?([^\";]+)").Groups[1].Value);
                }
            }
        }

        public string Method { get; }
        public string Path { get; }
        public NameValueCollection Query { get; }
        public NameValueCollection Form { get; }
        /// <summary>Multipart file parts: field name → (file name, bytes).</summary>
        public Dictionary<string, KeyValuePair<string, byte[]>> Files { get; }
        public string Token { get; }

        public void Reply(int status, object value)
        {
            Send(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, StandInServer.Json)));
        }

        public void Send(int status, string contentType, byte[] data)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        /// <summary>
        /// Url-encoded pairs ("a=1&amp;b=2", a leading "?" allowed); names are case-sensitive, as a
        /// service reads them. System.Web is not used: under Mono it replaces the process's
        /// configuration (App.config's appSettings read empty).
        /// </summary>
        private static NameValueCollection ParseQuery(string text)
        {
            var pairs = new NameValueCollection(StringComparer.Ordinal);
            foreach (string pair in text.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                pairs[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return pairs;
        }

        private void ReadMultipart(byte[] body, string boundary)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                {
                    return;
                }
                start += 2;
                int headerEnd = IndexOf(body, headEnd, start);
                int next = IndexOf(body, delimiter, headerEnd);
                if (headerEnd < 0 || next < 0)
                {
                    return;
                }
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int dataStart = headerEnd + headEnd.Length;
                byte[] data = new byte[next - 2 - dataStart];
                Array.Copy(body, dataStart, data, 0, data.Length);
                string name = Regex.Match(headers, "name=\"([^\"]*)\"").Groups[1].Value;
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                if (fileName.Success)
                {
                    Files[name] = new KeyValuePair<string, byte[]>(fileName.Groups[1].Value, data);
                }
                else
                {
                    Form[name] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = Math.Max(from, 0); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
