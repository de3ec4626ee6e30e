// Stand-in for the maker's AlbeLix library, which no registry serves: a WebClient that asks for
// gzip and unpacks the answer.
using System;
using System.Net;

namespace AlbeLix.Components.Net
{
    public class WebClientGzip : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request is HttpWebRequest httpRequest)
                httpRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return request;
        }
    }
}
