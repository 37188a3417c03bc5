using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace GarlaVo
{
    public class Http
    {
        /// <summary>
        /// Posts postData as UTF-8 JSON and returns the whole response body as text.
        /// </summary>
        public static async Task<string> PostData(string url, string postData)
        {
            string resultStr = string.Empty;
            try
            {
                var uri = new Uri(url);
                HttpWebRequest httpWebRequest = WebRequest.Create(uri) as HttpWebRequest;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                // ContentLength must equal the UTF-8 byte count, not the character count, or
                // non-ASCII text is cut short.
                httpWebRequest.ContentLength = Encoding.UTF8.GetByteCount(postData);
                var requestStream = httpWebRequest.GetRequestStream();
                var data = Encoding.UTF8.GetBytes(postData);
                requestStream.Write(data, 0, data.Length);
                requestStream.Close();

                // GetResponse blocks, so this method finishes synchronously even though it returns
                // a Task.
                var response = httpWebRequest.GetResponse() as HttpWebResponse;
                var responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream, Encoding.UTF8);
                resultStr = reader.ReadToEnd();

                reader.Close();
                responseStream.Close();
            }
            catch (Exception e)
            {
                // An error status's response is closed so its connection is freed. Any failure,
                // from a bad URL to a timeout or an error status, surfaces as an Exception that
                // keeps the original as its InnerException.
                if (e is WebException && (e as WebException).Response != null)
                    (e as WebException).Response.Close();
                throw new Exception(e.Message, e);
            }
            return resultStr;
        }

    }
}
