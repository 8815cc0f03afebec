/*
 * Converts a legacy API response into a caller-chosen output type by switching on its ApiCode.
 * Success content goes through the injected mapper. Not-found and unrecognised codes become
 * AlviVelApiServiceException carrying the caller's external codes. Request failures and timeouts
 * rethrow the response's own exception, and credential failures are broadcast rather than thrown.
 * The three public variants each handle one code early and then defer to Handle, so they all share
 * its failure behaviour.
 */
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Client.API;
using AlviVel.Mobile.Utilities.ResultTypes;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Messaging;

namespace AlviVel.Mobile.Connections.API;
using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

/// <summary>
/// Turns a AlviVel API response into a mapped value, or into an exception or credentials message
/// for each failure code.
/// </summary>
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
    /// Credential failures log at debug, send an InvalidCredentialsMessage through the messenger
    /// and return default, so callers must read a default result as unauthorised rather than as
    /// data.
    /// </summary>
    public TOut Handle<TIn, TOut>(AlviVelApiResponse<TIn> response,
        AlviVelException.ExternalCode failureNotFound,
        AlviVelException.ExternalCode failure)
    {
        TOut toReturn = default!;
        switch (response.Code)
        {
            case ApiCode.Success:
                var toParse = response.Content!;
                toReturn = _mapper.MapTo<TOut>(toParse);
                break;
            case ApiCode.LookUpFailureNoRows:
            case ApiCode.PairFailureNotRegistered:
            case ApiCode.LookUpFailure:
                // All three lookup and pairing codes share failureNotFound, and the message names
                // both the code and the input type, for example "Item not found through Api
                // (LookUpFailure) : String".
                throw new AlviVelApiServiceException(
                    $"Item not found through Api ({response.Code}) : {typeof(TIn).Name}", failureNotFound);
            case ApiCode.InsufficientCredentials:
            case ApiCode.InvalidGrant:
                _logger.Log(LogLevel.Debug, this, $"User was unauthorised when trying to get object from API : {typeof(TIn).Name}");
                _messenger.Send(new InvalidCredentialsMessage());
                break;
            case ApiCode.RequestFailure:
                throw response.InnerException!;
            case ApiCode.RequestTimeout:
                throw response.InnerException!;
            default:
                // Any code not listed above lands here with the failure code, including
                // ResourceExists unless HandleWithDefault caught it first; SafeInnerException
                // substitutes a placeholder exception when the response carried none.
                throw new AlviVelApiServiceException($"An unknown error occurred when trying to get object from API. : {typeof(TIn).Name}", failure, SafeInnerException(response.InnerException));
        }

        return toReturn;
    }

    /// <summary>
    /// On success the key/value dictionary is parsed by Settings.Parse instead of the mapper. Any
    /// other code goes to Handle, which then either throws or returns default.
    /// </summary>
    public AlviVel.Common.Legacy.Client.API.Settings HandleForSettings(AlviVelApiResponse<Dictionary<string, string>> response,
        AlviVelException.ExternalCode failureNotFound,
        AlviVelException.ExternalCode failure)
    {
        if (response.Code == ApiCode.Success)
        {
            var toParse = response.Content!;
            return AlviVel.Common.Legacy.Client.API.Settings.Parse(toParse);
        }

        return Handle<Dictionary<string, string>, AlviVel.Common.Legacy.Client.API.Settings>(response, failureNotFound, failure);
    }

    /// <summary>
    /// Only LookUpFailureNoRows returns default here; PairFailureNotRegistered and LookUpFailure
    /// still throw through Handle.
    /// </summary>
    public TOut HandleBreakOnNotFound<TIn, TOut>(AlviVelApiResponse<TIn> response,
        AlviVelException.ExternalCode failureNotFound,
        AlviVelException.ExternalCode failure)
    {
        if (response.Code == ApiCode.LookUpFailureNoRows)
        {
            return default!;
        }

        return Handle<TIn, TOut>(response, failureNotFound, failure);
    }

    public ResultOrDefault<TOut> HandleWithDefault<TIn, TOut>(AlviVelApiResponse<TIn> response,
        AlviVelException.ExternalCode failureNotFound,
        AlviVelException.ExternalCode failure)
    {
        // ResourceExists is checked before Handle, because Handle would otherwise throw it as an
        // unknown error with the failure code.
        if (response.Code == ApiCode.ResourceExists)
        {
            return ResultOrDefault<TOut>.Failure(ResultStatus.ItemAlreadyExists, "Item already Exists");
        }

        ResultOrDefault<TOut>? toReturn = null;
        var result = Handle<TIn, TOut>(response, failureNotFound, failure);
        // A null from Handle, as when the credential codes leave the default in place, is reported
        // as an Unauthorised failure rather than a success.
        if (result is not null)
        {
            toReturn = ResultOrDefault<TOut>.Successful(result);
        }
        else
        {
            toReturn = ResultOrDefault<TOut>.Failure(ResultStatus.Unauthorised, "Request unauthorised");
        }

        return toReturn;
    }

    private Exception SafeInnerException(Exception? ex) =>
        ex ?? new Exception("Exception detail was not returned from AlviVel API (InnerException null)");
}
