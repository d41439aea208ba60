/*
 * Turns a request model into one HTTP call. The host is chosen by IServiceApi and replaces
 * {{host}}; the verb is chosen by IMethodPost or IMethodPatch. Properties with JsonProperty and a
 * non-null value become either a multipart form body or a query string. The reply text is
 * deserialized into TResp, and respType serves only to fix TResp. Any exception is logged and
 * gives default(TResp).
 */
using DigiBook.Bussiness;
using DigiBook.Entity;
using DigiBook.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Util.Http;

namespace DigiBook.Utils
{
    /// <summary>
    /// Sends the request models (Models/*): the markers choose service, verb and encoding.
    /// </summary>
    public static class RestManager
    {
        private static Logger logger = LogManager.GetLogger("RestManager");

        /// <summary>
        /// The user signed in through the user-enter service.
        /// </summary>
        public static UserInfo User { get; set; }

        /// <summary>
        /// Sends request and parses the reply into TResp (also a non-2xx reply); null when no
        /// reply or an empty one came. The token goes along once a user is signed in.
        /// </summary>
        public static TResp CallRest<TReq, TResp>(TReq request, TResp respType)
        {
            try
            {
                string host = ConfigurationManager.AppSettings[request is IServiceApi ? "RestApiHost" : "RestPublicHost"];
                string url = ((RequestBase)(object)request).Url.Replace("{{host}}", host.TrimEnd('/'));
                // A model marked both POST and PATCH is sent as POST. A model with neither marker
                // is sent as GET.
                string method = request is IMethodPost ? "POST" : request is IMethodPatch ? "PATCH" : "GET";
                // Properties are read from the static type TReq. RespType-style properties without
                // JsonProperty, and null values, are never sent.
                var fields = typeof(TReq).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => new { Attr = p.GetCustomAttribute<JsonPropertyAttribute>(), Value = p.GetValue(request) })
                    .Where(f => f.Attr != null && f.Value != null)
                    .ToList();
                byte[] body = null;
                string contentType = null;
                // The form marker is tested before the query marker, so a model with both sends a
                // body and no query.
                if (request is IDataTypeBodyForm)
                {
                    // Each request gets a new random boundary.
                    string boundary = "----DigiBook" + Guid.NewGuid().ToString("N");
                    contentType = "multipart/form-data; boundary=" + boundary;
                    using (var stream = new MemoryStream())
                    {
                        foreach (var field in fields)
                        {
                            string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Attr.PropertyName + "\"";
                            byte[] data;
                            // A byte[] value becomes a file part whose filename is the property
                            // name.
                            if (field.Value is byte[] bytes)
                            {
                                head += "; filename=\"" + field.Attr.PropertyName + "\"\r\nContent-Type: application/octet-stream";
                                data = bytes;
                            }
                            else
                            {
                                // The invariant culture keeps formatting independent of the
                                // machine; for example, 1.5 is sent as "1.5" and never "1,5".
                                data = Encoding.UTF8.GetBytes(Convert.ToString(field.Value, CultureInfo.InvariantCulture));
                            }
                            byte[] headBytes = Encoding.UTF8.GetBytes(head + "\r\n\r\n");
                            stream.Write(headBytes, 0, headBytes.Length);
                            stream.Write(data, 0, data.Length);
                            // Every part ends with a two-byte CRLF before the next boundary.
                            stream.Write(Encoding.UTF8.GetBytes("\r\n"), 0, 2);
                        }
                        // The closing boundary carries the trailing "--" that ends the multipart
                        // body.
                        byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                        stream.Write(end, 0, end.Length);
                        body = stream.ToArray();
                    }
                }
                else if (request is IDataTypeQuery)
                {
                    // Two properties with the same JsonProperty name make ToDictionary throw, and
                    // the catch returns default. A model with neither data marker sends no fields.
                    url = HttpReq.BuildUrl(url, fields.ToDictionary(f => f.Attr.PropertyName, f => Convert.ToString(f.Value, CultureInfo.InvariantCulture)));
                }
                // A null tag makes DigiContext add the signed-in user's token.
                string tag = DigiContext.CurrentUser != null ? null : "IGNORE_AUTH_HEADER";
                // The status is ignored, so the text of a non-2xx reply is deserialized as well.
                // contentType stays null when there is no body.
                string text = HttpEngine.Send(tag, method, url, null, body, contentType, out int status);
                if (string.IsNullOrEmpty(text))
                {
                    return default(TResp);
                }
                return JsonConvert.DeserializeObject<TResp>(text);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return default(TResp);
            }
        }
    }
}
