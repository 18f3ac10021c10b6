// Stand-in for BestHTTP's HTTPResponse and the Forms field data: the status line and body of a finished request.
using System.Text;

namespace BestHTTP
{
    /// <summary>
    /// Unlike BestHTTP's HTTPResponse, this keeps no response headers, only the status code, reason
    /// phrase and body.
    /// </summary>
    public class HTTPResponse
    {
        public int StatusCode { get; }
        public string Message { get; }
        public byte[] Data { get; }

        public HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;

        public string DataAsText => Data == null ? "" : Encoding.UTF8.GetString(Data);

        public override string ToString() { return StatusCode + " " + Message; }
    }
}

namespace BestHTTP.Forms
{
    public enum HTTPFormUsage { Automatic, UrlEncoded, Multipart }

    public class HTTPFieldData
    {
        public string Name;
        public string Text;
        public byte[] Binary;
        public string FileName;
        public string MimeType;
    }
}
