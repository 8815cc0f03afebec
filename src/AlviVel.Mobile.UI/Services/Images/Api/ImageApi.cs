/*
 * Fetches one image over HTTP for an ImageRequest and wraps the response bytes and content type in
 * an Image, or returns Nothing when the request does not succeed. IImageUrlCreator supplies the
 * path, which is sent as a relative resource through the injected RestSharpHttpClient.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Client;
using AlviVel.Common.Client.Rest;
using AlviVel.Common.Client.Results;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Images.UrlCreation;

namespace AlviVel.Mobile.UI.Services.Images.Api {
    public class ImageApi : IImageApi {
        private readonly IImageUrlCreator _urlCreator;
        private readonly RestSharpHttpClient _httpClient;

        public ImageApi(IImageUrlCreator urlCreator, RestSharpHttpClient httpClient)
        {
            _urlCreator = urlCreator;
            _httpClient = httpClient;
        }

        public async Task<Maybe<Image>> GetImage(ImageRequest imageRequest)
        {
            var url = _urlCreator.CreateUrl(imageRequest);
            // The created URL must be relative; an absolute string makes this Uri constructor
            // throw.
            var resource = new Resource(new Uri(url, UriKind.Relative));

            var result = await _httpClient.Get(resource);

            if (result.Succeeded)
            {
                var contentType = result.Headers["Content-Type"];
                var bytes = result.ContentAs<byte[]>();

                // The Image id comes from the request, not from the response.
                return new Image(imageRequest.ImageGuid, bytes, contentType).ToMaybe();
            }

            return Maybe<Image>.Nothing;
        }
    }
}
