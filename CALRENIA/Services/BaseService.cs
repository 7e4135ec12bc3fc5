/*
 * Base class for the HTTP services. Each instance gets one HttpClient with the server base
 * address, a JSON Accept header and a bearer token read from Settings once, at construction. Two
 * helpers pack several values into one URL path segment and unpack them again.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace CALRENIA.Services
{
    public class BaseService
    {
        public BaseService()
        {
            client = new HttpClient();
            client.MaxResponseContentBufferSize = 256000;
            client.BaseAddress = new Uri(Settings.BaseURL);

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

        }
        /// <summary>
        /// Turns the text into Latin-1 bytes and Base64-encodes them. The result is URL-escaped
        /// because Base64 may contain '+', '/' and '='. Example: "A|B" gives bytes 41 7C 42, which
        /// become "QXxC".
        /// </summary>
        public static string encodeUri(string plainText)
        {
            byte[] byteArr = System.Text.Encoding.GetEncoding("iso-8859-1")
                                .GetBytes(plainText);
            return Uri.EscapeDataString(Convert.ToBase64String(byteArr));
        }

        /// <summary>
        /// Reverses encodeUri, splits the text on '|' and also keeps the parts in uriParams. Input
        /// that is not valid Base64 throws FormatException.
        /// </summary>
        protected string[] decodeUri(string id)
        {
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("iso-8859-1");
            byte[] temp = Convert.FromBase64String(Uri.UnescapeDataString(id));
            string s = encode.GetString(temp);

            uriParams = s.Split('|');
            return uriParams;
        }
        protected string[] uriParams;
        protected HttpClient client;
        protected bool Success { get; set; }
        protected string Message { get; set; }
    }
}
