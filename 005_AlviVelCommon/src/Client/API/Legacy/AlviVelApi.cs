using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using AlviVel.Common.Client.Rest.Legacy;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.DTO.Configuration;
using AlviVel.Common.Logging;
using AlviVel.Common.Network;
using AlviVel.Common.Shared.Exceptions;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using RestSharp;
using SemanticVersion = AlviVel.Common.Legacy.SemanticVersion;

namespace AlviVel.Common.Client.API.Legacy
{
    public partial class AlviVelApi : IAlviVelApi
    {
        private readonly IAlviVelBaseApi _baseApi;
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;
        private readonly AlviVelApiRequestHandler _requestHandler;

        public AlviVelApi(
            IAlviVelBaseApi baseApi,
            ILogger logger,
            ITimeNow timeNow
        )
        {
            // All three dependencies are required. A null one fails here at construction rather
            // than later, on the first call that uses it.
            if (baseApi == null) { throw new ArgumentNullException(nameof(baseApi), "[NullGuard] baseApi is null."); }
            if (logger == null) { throw new ArgumentNullException(nameof(logger), "[NullGuard] logger is null."); }
            if (timeNow == null) { throw new ArgumentNullException(nameof(timeNow), "[NullGuard] timeNow is null."); }

            _baseApi = baseApi;
            _logger = logger;
            _timeNow = timeNow;
            // All requests go through this handler and its single Client. Each public method
            // builds a request, then hands the handler's ExecuteAsync task to a Process method
            // that turns the reply into a typed result.
            _requestHandler = new AlviVelApiRequestHandler(_logger);
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<DogBreed>>> GetAllDogBreeds()
        {
            // "{v}" is not filled in here, so MakeApiRequest is expected to supply that segment
            // for every route.
            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}", Method.GET);
            return await _requestHandler.ProcessApiResponse<IEnumerable<DogBreed>>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadAllDogBreeds(UtcTime ifModifiedSince = null)
        {
            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}", Method.HEAD);
            // A null ifModifiedSince is passed through unchanged, and ProcessHeadResponse decides
            // how to handle it.
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> GetDogBreed(Guid Id)
        {
            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}/{id}", Method.GET);
            req.AddUrlSegment("id", Id.ToString());
            return await _requestHandler.ProcessApiResponse<DogBreed>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadDogBreed(Guid id, UtcTime ifModifiedSince = null)
        {
            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}/{id}", Method.HEAD);
            req.AddUrlSegment("id", id.ToString());
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> CreateDogBreed(DogBreed dogBreed)
        {
            if (dogBreed == null) { throw new ArgumentNullException(nameof(dogBreed), "[NullGuard] dogBreed is null."); }

            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}", Method.POST);
            req.AddJsonBody(dogBreed);
            return await _requestHandler.ProcessApiResponse<DogBreed>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> UpdateDogBreed(Guid Id, DogBreed dogBreed)
        {
            if (dogBreed == null) { throw new ArgumentNullException(nameof(dogBreed), "[NullGuard] dogBreed is null."); }

            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}/{id}", Method.PUT);
            req.AddUrlSegment("id", Id.ToString());
            req.AddJsonBody(dogBreed);
            return await _requestHandler.ProcessApiResponse<DogBreed>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<DogBreed>> DeleteDogBreed(Guid Id)
        {
            var req = _requestHandler.MakeApiRequest("dogbreeds/{v}/{id}", Method.DELETE);
            req.AddUrlSegment("id", Id.ToString());
            return await _requestHandler.ProcessApiResponse<DogBreed>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<User>> GetUser(Guid Id)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}", Method.GET);
            req.AddUrlSegment("uid", Id.ToString());
            return await _requestHandler.ProcessApiResponse<User>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadUser(Guid Id, UtcTime ifModifiedSince = null)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}", Method.HEAD);
            req.AddUrlSegment("uid", Id.ToString());
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<User>> UpdateUser(Guid Id, User user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user), "[NullGuard] user is null."); }

            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}", Method.PUT);
            req.AddUrlSegment("uid", Id.ToString());
            req.AddJsonBody(user);
            return await _requestHandler.ProcessApiResponse<User>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<User>>> GetUsers(string emailQuery)
        {
            if (emailQuery == null) { throw new ArgumentNullException(nameof(emailQuery), "[NullGuard] emailQuery is null."); }

            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetUser>(Method.POST, _baseApi.GetUserApiUri());
            // The email is sent as a POST body rather than in the URL. An empty string passes the
            // null check and is sent as is.
            req.AddJsonBody(new UserQuery() { Email = emailQuery });
            return await _requestHandler.ProcessApiResponse<IEnumerable<User>>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadUsers(string emailQuery, DateTime? ifModifiedSince = null)
        {
            if (emailQuery == null) { throw new ArgumentNullException(nameof(emailQuery), "[NullGuard] emailQuery is null."); }

            // A HEAD request carrying a JSON body, built to mirror the POST query in GetUsers, so
            // the change check applies to the same email query.
            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetUser>(Method.HEAD, _baseApi.GetUserApiUri());
            req.AddJsonBody(new UserQuery() { Email = emailQuery });
            // This overload takes a DateTime? rather than UtcTime, so it goes through the
            // ProcessHeadResponse overload that accepts DateTime?.
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(int daysSinceLastSync)
        {
            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetUsersLastSyncNDaysBefore>(Method.GET, _baseApi.GetUserApiUri());
            // The day count is sent as given, with no range check. Zero or negative values reach
            // the server unchanged.
            req.AddQueryParameter("lastSyncNDaysBefore", daysSinceLastSync.ToString());
            return await _requestHandler.ProcessApiResponse<IEnumerable<UserDog>>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<UserDog>>> GetUsersLastSyncNDaysBefore(int daysSinceLastSync, UtcTime timeBefore)
        {
            // A null timeBefore is rejected. The overload without it sends only
            // lastSyncNDaysBefore and omits refreshTime entirely.
            if (timeBefore == null) { throw new ArgumentNullException(nameof(timeBefore), "[NullGuard] timeBefore is null."); };

            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetUsersLastSyncNDaysBefore>(Method.GET, _baseApi.GetUserApiUri());
            req.AddQueryParameter("lastSyncNDaysBefore", daysSinceLastSync.ToString());
            // refreshTime is sent in the format that UtcTime.ToString produces, so changing that
            // format changes the query the server receives.
            req.AddQueryParameter("refreshTime", timeBefore.ToString());
            return await _requestHandler.ProcessApiResponse<IEnumerable<UserDog>>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadUsers(int daysSinceLastSync, DateTime? ifModifiedSince = null)
        {
            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetUsersLastSyncNDaysBefore>(Method.HEAD, _baseApi.GetUserApiUri());
            req.AddQueryParameter("lastSyncNDaysBefore", daysSinceLastSync.ToString());
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<User>> CreateUser(User user)
        {
            if (user == null) { throw new ArgumentNullException(nameof(user), "[NullGuard] user is null."); }

            // User creation posts to the URI from PostUserApiUri, while user reads use
            // GetUserApiUri, so the two can point at different hosts.
            var req = _requestHandler.MakeCommandApiRequest<CmdArgCreateUser>(Method.POST, _baseApi.PostUserApiUri());
            req.AddJsonBody(user);
            return await _requestHandler.ProcessApiResponse<User>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<User>> DeleteUser(Guid Id)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}", Method.DELETE);
            req.AddUrlSegment("uid", Id.ToString());
            return await _requestHandler.ProcessApiResponse<User>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<IEnumerable<Dog>>> GetAllDogs(Guid UserId)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog", Method.GET);
            req.AddUrlSegment("uid", UserId.ToString());
            return await _requestHandler.ProcessApiResponse<IEnumerable<Dog>>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadAllDogs(Guid userId, UtcTime ifModifiedSince = null)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog", Method.HEAD);
            req.AddUrlSegment("uid", userId.ToString());
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<Dog>> GetDog(Guid UserId, Guid Id)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}", Method.GET);
            req.AddUrlSegment("uid", UserId.ToString());
            req.AddUrlSegment("did", Id.ToString());
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<string>> GetDogName(Guid Id)
        {
            // The dog id is built into the URI itself through MakeGetUri rather than added as a
            // parameter afterwards. UrlRoute comes from another part of this partial class.
            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetDogName>(_requestHandler.MakeGetUri(_baseApi.GetUserApiUri(), UrlRoute, new Dictionary<string, string>() { { "dogId", Id.ToString() } }));
            return await _requestHandler.ProcessApiResponse<string>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadDog(Guid userId, Guid id, UtcTime ifModifiedSince)
        {
            // Unlike the other HEAD calls, this one requires ifModifiedSince and throws when it is
            // null instead of treating it as optional.
            if (ifModifiedSince == null) { throw new ArgumentNullException(nameof(ifModifiedSince), "[NullGuard] ifModifiedSince is null."); }

            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}", Method.HEAD);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", id.ToString());
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<Dog>> UpdateDog(Guid UserId, Guid Id, Dog dog)
        {
            if (dog == null) { throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null."); }

            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}", Method.PUT);
            req.AddUrlSegment("uid", UserId.ToString());
            req.AddUrlSegment("did", Id.ToString());
            req.AddJsonBody(dog);
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> CreateDog(Guid UserId, Dog dog)
        {
            if (dog == null) { throw new ArgumentNullException(nameof(dog), "[NullGuard] dog is null."); }

            var req = _requestHandler.MakeCommandApiRequest<CmdArgAddDog>(Method.POST, _baseApi.PostUserApiUri());
            // The command request is not built from a "{uid}" template here, so the user id is set
            // with AddOrUpdateParameter as a URL segment. This replaces any "uid" segment the
            // command request may already carry, where AddUrlSegment would add a second one.
            req.AddOrUpdateParameter("uid", UserId.ToString(), ParameterType.UrlSegment);
            req.AddJsonBody(dog);
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> DeleteDog(Guid UserId, Guid Id)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}", Method.DELETE);
            req.AddUrlSegment("uid", UserId.ToString());
            req.AddUrlSegment("did", Id.ToString());
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<List<string>>> GetCoOwners(Guid userId, Guid dogId)
        {
            var req = _requestHandler.MakeCommandApiRequest<CmdArgGetCoOwners>(Method.GET, _baseApi.GetUserApiUri());
            req.AddOrUpdateParameter("uid", userId.ToString(), ParameterType.UrlSegment);
            // The dog id travels as a query string while the user id is a URL segment. Swapping
            // their parameter types would send a different request.
            req.AddOrUpdateParameter("dogId", dogId.ToString(), ParameterType.QueryString);
            return await _requestHandler.ProcessApiResponse<List<string>>(_requestHandler.Client.ExecuteAsync(req));
        }

        [Obsolete("Old endpoint for old apps only")]
        public virtual async Task<AlviVelApiResponse<Dog>> ShareDogObsolete(Guid userId, Guid dogId, string email)
        {
            if (email == null) { throw new ArgumentNullException(nameof(email), "[NullGuard] email is null."); }

            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}/share", Method.POST);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            req.AddJsonBody(new AlviVelMessage() { Senderusername = email, Message = "" });
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> ShareDog(Guid userId, Guid dogId, LegacyEmail email)
        {
            if (email == null) { throw new ArgumentNullException(nameof(email), "[NullGuard] email is null."); }

            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}/share", Method.POST);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            // The share target email goes in Senderusername and Message is an empty string. This
            // matches the obsolete overload, so both produce the same body and differ only in
            // taking a LegacyEmail or a raw string.
            req.AddJsonBody(new AlviVelMessage() { Senderusername = email.Value, Message = "" });
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> AttachMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}/monitor/", Method.POST);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            // The monitor id is sent as the Message text of a AlviVelMessage, with no sender name
            // set.
            req.AddJsonBody(new AlviVelMessage() { Message = monitorId.ToString() });
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> ReplaceMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}/monitor/", Method.PUT);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            req.AddJsonBody(new AlviVelMessage() { Message = monitorId.ToString() });
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> RemoveMonitor(Guid userId, Guid dogId, Guid monitorId)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}/monitor/", Method.DELETE);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            // A DELETE that carries a JSON body: the monitor id goes in the message body, not the
            // URL, just as in attach and replace. All three calls share the same route and differ
            // only in the HTTP method.
            req.AddJsonBody(new AlviVelMessage() { Message = monitorId.ToString() });
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> RemoveMembership(Guid userId, Guid dogId, Guid membershipId)
        {
            var req = _requestHandler.MakeApiRequest("user/{v}/{uid}/dog/{did}/owner/", Method.DELETE);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            // The membership id is sent in the message body of a DELETE to the owner route. The
            // route itself names only the user and the dog.
            req.AddJsonBody(new AlviVelMessage() { Message = membershipId.ToString() });
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dog>> UploadDogPhoto(Guid userId, Guid dogId, System.IO.Stream stream)
        {
            if (stream == null) { throw new ArgumentNullException(nameof(stream), "[NullGuard] stream is null."); }

            // Photo routes begin with "users/", while the other user routes begin with "user/".
            // The route strings must be kept exactly as written.
            var req = _requestHandler.MakeApiRequest("users/{v}/{uid}/dog/{did}/photos", Method.POST);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            // The form field name is empty and the part is sent with the file name "avatar". The
            // whole stream is read into memory before the request is built, so a large photo is
            // held as one byte array, and reading starts at the stream's current position.
            req.AddFile("", stream.ReadAsBytes(), "avatar");
            return await _requestHandler.ProcessApiResponse<Dog>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Stream>> GetDogPhoto(Guid userId, Guid dogId, Guid photoId)
        {
            // Both the route segment "photo" and the id placeholder "fid" must match the names
            // passed to AddUrlSegment below.
            var req = _requestHandler.MakeApiRequest("users/{v}/{uid}/dog/{did}/photo/{fid}", Method.GET);
            req.AddUrlSegment("uid", userId.ToString());
            req.AddUrlSegment("did", dogId.ToString());
            req.AddUrlSegment("fid", photoId.ToString());
            // The body is returned as a Stream instead of being deserialized, so this call uses
            // ProcessApiStreamResponse.
            return await _requestHandler.ProcessApiStreamResponse(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<AlviVelApiResponse<Dictionary<string, string>>> GetSettings()
        {
            // No method is passed here, so the request uses MakeApiRequest's default method.
            var req = _requestHandler.MakeApiRequest("settings/");
            return await _requestHandler.ProcessApiResponse<Dictionary<string, string>>(_requestHandler.Client.ExecuteAsync(req));
        }

        public virtual async Task<HeadResponse> HeadSettings(UtcTime ifModifiedSince = null)
        {
            var req = _requestHandler.MakeApiRequest("settings/", Method.HEAD);
            return await _requestHandler.ProcessHeadResponse(_requestHandler.Client.ExecuteAsync(req), ifModifiedSince);
        }

        public virtual async Task<AlviVelApiResponse<string>> TestException(AlviVelMessage message)
        {
            if (message == null) { throw new ArgumentNullException(nameof(message), "[NullGuard] message is null."); }

            // The JSON body is attached to a request built with MakeApiRequest's default method,
            // since no method is passed.
            var req = _requestHandler.MakeApiRequest("test/");
            req.AddJsonBody(message);
            return await _requestHandler.ProcessApiResponse<string>(_requestHandler.Client.ExecuteAsync(req));
        }
    }
}
