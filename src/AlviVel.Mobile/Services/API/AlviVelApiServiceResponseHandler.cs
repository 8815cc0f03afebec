/*
 * Turns an AlviVelApiResponse into a mapped result or an exception, depending on its ApiCode.
 * Handle holds the core switch; HandleForSettings, HandleBreakOnNotFound and HandleWithDefault
 * each intercept one code before delegating to it. On success, Content is mapped through the
 * injected IMap. Not-found codes throw with the caller's failureNotFound code. Unauthorised codes
 * log, publish an InvalidCredentialsMessage through the messenger and return default. Other codes
 * rethrow or wrap the response's inner exception.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Mobile.ResultTypes;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Services.API
{
    using Settings = AlviVel.Common.Legacy.Client.API.Settings;
    public class AlviVelApiServiceResponseHandler
    {
        private readonly ILogger _logger;
        private readonly IMessenger _messenger;
        private readonly IMap _mapper;

        public AlviVelApiServiceResponseHandler(
            ILogger logger,
            IMessenger messenger,
            IMap mapper)
        {
            _logger = logger;
            _messenger = messenger;
            _mapper = mapper;
        }

        /// <summary>
        /// No exception is thrown for the unauthorised case, so callers see a default return
        /// instead; for example, an Unauthorized response with a reference TOut comes back as null
        /// after the message is sent.
        /// </summary>
        public TOut Handle<TIn, TOut>(AlviVelApiResponse<TIn> response, AlviVelException.ExternalCode failureNotFound, AlviVelException.ExternalCode failure)
        {
            var returnObject = default(TOut);

            switch (response.Code)
            {
                case ApiCode.Success:
                    returnObject = _mapper.MapTo<TOut>(response.Content);
                    break;
                case ApiCode.NoContent:
                case ApiCode.GoalSegmentNoEntity:
                case ApiCode.TagNoEntity:
                    throw new AlviVelApiServiceException($"Item not found through Api ({response.Code}) : {typeof(TIn).Name}", failureNotFound);
                case ApiCode.Unauthorized:
                case ApiCode.ClaimsForbidden:
                    _logger.Log(LogLevel.Info, this, "User was unauthorised when trying to get object from API : " + typeof(TIn).Name);
                    _messenger.Send(new InvalidCredentialsMessage());
                    break;
                case ApiCode.NotAcceptable:
                    // NotAcceptable and ContextForbidden rethrow the API layer's own exception
                    // unchanged, without wrapping it in an ExternalCode.
                    throw response.InnerException;
                case ApiCode.ContextForbidden:
                    throw response.InnerException;
                default:
                    throw new AlviVelApiServiceException("An unknown error occurred when trying to get object from API. : " + typeof(TIn).Name, failure, SafeInnerException(response.InnerException));
            }

            return returnObject;
        }

        public Settings HandleForSettings(AlviVelApiResponse<Dictionary<string, string>> response, AlviVelException.ExternalCode failureNotFound, AlviVelException.ExternalCode failure)
        {
            // On success, Settings is built with Settings.Parse from the raw string dictionary
            // instead of through the mapper. Other codes go through Handle, which throws or, when
            // unauthorised, returns default.
            if (response.Code == ApiCode.Success)
                return Settings.Parse(response.Content);

            return Handle<Dictionary<string, string>, Settings>(response, failureNotFound, failure);
        }

        public TOut HandleBreakOnNotFound<TIn, TOut>(AlviVelApiResponse<TIn> response, AlviVelException.ExternalCode failureNotFound, AlviVelException.ExternalCode failure)
        {
            // NoContent yields default instead of the not-found exception Handle would throw;
            // GoalSegmentNoEntity and TagNoEntity still throw.
            if (response.Code == ApiCode.NoContent)
                return default(TOut);

            return Handle<TIn, TOut>(response, failureNotFound, failure);
        }

        public ResultOrDefault<TOut> HandleWithDefault<TIn, TOut>(AlviVelApiResponse<TIn> response, AlviVelException.ExternalCode failureNotFound, AlviVelException.ExternalCode failure)
        {
            // Duplicate is checked first because Handle has no case for it and would otherwise
            // throw the generic failure exception.
            if (response.Code == ApiCode.Duplicate)
            {
                return ResultOrDefault<TOut>.Failure(ResultStatus.AlreadyExists, "Item already Exists");
            }

            ResultOrDefault<TOut> result = null;

            var resultObject = Handle<TIn, TOut>(response, failureNotFound, failure);

            // A null from Handle, as on the unauthorised path, becomes an ApiCallFailed failure,
            // since Successful rejects null.
            if (resultObject != null)
            {
                result = ResultOrDefault<TOut>.Successful(resultObject);
            }
            else
            {
                result = ResultOrDefault<TOut>.Failure(ResultStatus.ApiCallFailed, "Request unauthorised");
            }

            return result;
        }

        /// <summary>
        /// Guarantees the wrapped exception in the default case always carries a non-null inner
        /// exception.
        /// </summary>
        private Exception SafeInnerException(Exception ex)
        {
            return ex ?? new Exception("Exception detail was not returned from AlviVel API (InnerException null)");
        }
    }
}
