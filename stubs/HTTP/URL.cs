// Stand-in for the URL helper of the HTTP client library the game was built with (namespace HTTP).
namespace HTTP
{
    public static class URL
    {
        /// <summary>
        /// Percent-encodes the text for use in a URL query (RFC 3986: everything but unreserved
        /// characters is escaped, spaces as %20).
        /// </summary>
        public static string Encode(string value)
        {
            return System.Uri.EscapeDataString(value);
        }
    }
}
