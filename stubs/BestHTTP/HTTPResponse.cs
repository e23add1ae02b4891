// Stand-in for BestHTTP's HTTPResponse (status, headers, body of a finished request); own code written from the game's calls.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        public Dictionary<string, List<string>> Headers { get; internal set; } = new Dictionary<string, List<string>>(System.StringComparer.OrdinalIgnoreCase);

        public bool IsSuccess
        {
            // A 304 Not Modified counts as failure in this stub, while BestHTTP's IsSuccess also
            // accepts 304.
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public string DataAsText
        {
            get { return Data == null ? string.Empty : Encoding.UTF8.GetString(Data); }
        }

        public string GetFirstHeaderValue(string name)
        {
            return Headers.TryGetValue(name, out List<string> values) && values.Count > 0 ? values[0] : null;
        }
    }
}
