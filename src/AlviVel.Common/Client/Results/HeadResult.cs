/*
 * Represents the outcome of a conditional HTTP check, built only through static factories, as one
 * of three cases: changed (200), unchanged (304), or failed with an error and status. The success
 * cases keep the last-modified time and pass the modified flag to the HttpResult base as its data.
 * The failure case passes the error instead.
 */
using System;
using System.Collections.Generic;
using System.Net;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Common.Shared;

namespace AlviVel.Common.Client.Results
{
    public class HeadResult : HttpResult
    {
        private readonly UtcTime _lastModified;

        /// <summary>
        /// Supplies an empty header dictionary so the factories never hand null headers to the
        /// base.
        /// </summary>
        private HeadResult(bool data, UtcTime lastModified, HttpStatusCode code, Uri responseUri) : this(data, lastModified, code, responseUri, new Dictionary<string, string>()) { }
        private HeadResult(bool data, UtcTime lastModified, HttpStatusCode code, Uri responseUri, IDictionary<string, string> headers) : base(data, code, responseUri, headers)
        {
            _lastModified = lastModified;
            IsModified = data;
        }

        /// <summary>
        /// Sets neither IsModified nor _lastModified, so a failure reports false and the default
        /// UtcTime.
        /// </summary>
        private HeadResult(ErrorDefinition error, HttpStatusCode statusCode, Uri responseUri) : base(error, statusCode, responseUri) {}

        public static HeadResult Modified(UtcTime lastModified, Uri responseUri)
        {
            return new HeadResult(true, lastModified, HttpStatusCode.OK, responseUri);
        }
        public static HeadResult NotModified(UtcTime lastModified, Uri responseUri)
        {
            return new HeadResult(false, lastModified, HttpStatusCode.NotModified, responseUri);
        }
        public static HeadResult Failure(ErrorDefinition error, HttpStatusCode statusCode, Uri responseUri)
        {
            return new HeadResult(error, statusCode, responseUri);
        }

        public UtcTime LastModified => _lastModified;
        public bool IsModified { get; }

        public Result<bool> ToResult()
        {
            return new Result<bool>(IsModified);
        }

    }
}
