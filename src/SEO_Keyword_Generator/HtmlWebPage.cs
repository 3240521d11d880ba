/*
 * Downloads the page at URL over HTTP, following redirects, and returns its whole body as one
 * string; on any failure the request is aborted and the exception rethrown.
 */
using System.IO;
using System.Net;
namespace MyHtml {
    public class HtmlWebPage {
        public string URL;

        public string getWebPage() {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            request.AllowAutoRedirect = true;
            try {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream());
                string source = sr.ReadToEnd();
                sr.Close();
                response.Close();
                return source;
            } catch {
                // Abort releases the request, and the bare throw passes the original exception on
                // unchanged.
                request.Abort();
                throw;
            }
        }
    }
}
