/*
 * Represents the outcome of an HTTP call as a Result<object> that carries either body content or
 * an ErrorDefinition, plus the status code, response URI and headers. The static factories pick
 * the constructor: Success and FailedWithContent use the content constructor, while
 * FailedErrorException and Failure use the error one. Only FailedWithContent marks the body as
 * holding an error. ContentAs and ContentAsString read the content back with a type check.
 * Reference arguments are null-checked on input, so ResponseUri and Headers are never null on an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using JetBrains.Annotations;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Common.Client.Results
{
    public class HttpResult : Result<object>
    {
        /// <summary>
        /// Set only through the errorInBody argument, which FailedWithContent passes as true.
        /// </summary>
        private readonly bool _bodyContainsError;
        /// <summary>
        /// The initializer gives error results an empty dictionary; the content constructor
        /// replaces it with the caller's dictionary.
        /// </summary>
        [NotNull] private readonly IDictionary<string, string> _headers = new Dictionary<string, string>();

        [NotNull] private readonly Uri _responseUri;

        /// <summary>
        /// Stores the headers dictionary itself, so later changes the caller makes to it show up in
        /// Headers.
        /// </summary>
        public HttpResult([NotNull] object content, HttpStatusCode statusCode, [NotNull] Uri responseUri,
            [NotNull] IDictionary<string, string> headers, bool errorInBody = false) : base(content)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content), "[NullGuard] content is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            if (headers == null)
                throw new ArgumentNullException(nameof(headers), "[NullGuard] headers is null.");

            _headers = headers;

            _bodyContainsError = errorInBody;

            StatusCode = statusCode;

            _responseUri = responseUri;
        }

        /// <summary>
        /// The error constructor leaves headers as the empty initial dictionary.
        /// </summary>
        public HttpResult([NotNull] ErrorDefinition errorDefinition, HttpStatusCode statusCode,
            [NotNull] Uri responseUri, bool errorInBody = false) : base(errorDefinition)
        {
            if (errorDefinition == null)
                throw new ArgumentNullException(nameof(errorDefinition), "[NullGuard] errorDefinition is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            _bodyContainsError = errorInBody;

            StatusCode = statusCode;

            _responseUri = responseUri;
        }

        [return: NotNull]
        public static HttpResult Success([NotNull] object content, HttpStatusCode statusCode, [NotNull] Uri responseUri,
            [NotNull] IDictionary<string, string> headers)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content), "[NullGuard] content is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            if (headers == null)
                throw new ArgumentNullException(nameof(headers), "[NullGuard] headers is null.");

            return new HttpResult(content, statusCode, responseUri, headers) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Results.HttpResult::Success(System.Object,System.Net.HttpStatusCode,System.Uri,System.Collections.Generic.IDictionary`2<System.String,System.String>)' is null.");
        }

        /// <summary>
        /// Same as the overload above, but with a fresh empty header dictionary.
        /// </summary>
        [return: NotNull]
        public static HttpResult Success([NotNull] object content, HttpStatusCode statusCode, [NotNull] Uri responseUri)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content), "[NullGuard] content is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            return new HttpResult(content, statusCode, responseUri, new Dictionary<string, string>()) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Results.HttpResult::Success(System.Object,System.Net.HttpStatusCode,System.Uri)' is null.");
        }

        /// <summary>
        /// Keeps an error body as content with errorInBody set to true, so BodyContainsError can
        /// report true; response headers are not kept.
        /// </summary>
        [return: NotNull]
        public static HttpResult FailedWithContent([NotNull] object content, HttpStatusCode statusCode,
            [NotNull] Uri responseUri)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content), "[NullGuard] content is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            return new HttpResult(content, statusCode, responseUri, new Dictionary<string, string>(), true) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Results.HttpResult::FailedWithContent(System.Object,System.Net.HttpStatusCode,System.Uri)' is null.");
        }

        /// <summary>
        /// Differs from Failure only by requiring an ExceptionErrorDefinition; both build the same
        /// kind of error result.
        /// </summary>
        [return: NotNull]
        public static HttpResult FailedErrorException([NotNull] ExceptionErrorDefinition errorDefinition,
            HttpStatusCode statusCode, [NotNull] Uri responseUri)
        {
            if (errorDefinition == null)
                throw new ArgumentNullException(nameof(errorDefinition), "[NullGuard] errorDefinition is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            return new HttpResult(errorDefinition, statusCode, responseUri) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Results.HttpResult::FailedErrorException(AlviVel.Common.Shared.Error.ExceptionErrorDefinition,System.Net.HttpStatusCode,System.Uri)' is null.");
        }

        [return: NotNull]
        public static HttpResult Failure([NotNull] ErrorDefinition errorDefinition,
            HttpStatusCode statusCode, [NotNull] Uri responseUri)
        {
            if (errorDefinition == null)
                throw new ArgumentNullException(nameof(errorDefinition), "[NullGuard] errorDefinition is null.");

            if (responseUri == null)
                throw new ArgumentNullException(nameof(responseUri), "[NullGuard] responseUri is null.");

            return new HttpResult(errorDefinition, statusCode, responseUri) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Client.Results.HttpResult AlviVel.Common.Client.Results.HttpResult::Failure(AlviVel.Common.Shared.Error.ErrorDefinition,System.Net.HttpStatusCode,System.Uri)' is null.");
        }

        [return: NotNull]
        public string ContentAsString()
        {
            return ContentAs<string>() ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.String AlviVel.Common.Client.Results.HttpResult::ContentAsString()' is null.");
        }

        [return: NotNull]
        public T ContentAs<T>()
        {
            if (Data.HasValue)
            {
                if (Data.Value is T t)
                {
                    return t ??
                           throw new InvalidOperationException(
                               "[NullGuard] Return value of method 'T AlviVel.Common.Client.Results.HttpResult::ContentAs()' is null.");
                }

                throw new InvalidOperationException("The request type '" + typeof(T).Name +
                                                    "' doesn't match Data: '" + Data.Value.GetType().Name + "'.");
            }

            throw new InvalidOperationException("Data has no value.");
        }

        /// <summary>
        /// True only when the result was built with errorInBody and still holds data; successes and
        /// error-definition failures report false.
        /// </summary>
        public bool BodyContainsError => _bodyContainsError && Data.HasValue;
        public HttpStatusCode StatusCode { get; }

        [NotNull]
        public IDictionary<string, string> Headers =>
            _headers ?? throw new InvalidOperationException(
                "[NullGuard] Return value of property 'System.Collections.Generic.IDictionary`2<System.String,System.String> AlviVel.Common.Client.Results.HttpResult::Headers()' is null.");

        [NotNull]
        public Uri ResponseUri => _responseUri ??
                                  throw new InvalidOperationException(
                                      "[NullGuard] Return value of property 'System.Uri AlviVel.Common.Client.Results.HttpResult::ResponseUri()' is null.");
    }
}
