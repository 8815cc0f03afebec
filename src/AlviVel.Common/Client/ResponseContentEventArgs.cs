/*
 * Event arguments wrapping a ResponseContent, which the constructor requires to be non-null.
 */
using System;
using AlviVel.Common.DataSync.Responses;

namespace AlviVel.Common.Client
{
    public class ResponseContentEventArgs : EventArgs
    {
        private readonly ResponseContent _response;
        public ResponseContentEventArgs(ResponseContent responseContent)
        {
            if (responseContent == null) throw new ArgumentNullException(nameof(responseContent), "[NullGuard] responseContent is null.");

            _response = responseContent;
        }

        /// <summary>
        /// The getter repeats the null check as a guard. The field is readonly and is checked in
        /// the constructor, so the getter returns the stored instance.
        /// </summary>
        public ResponseContent ResponseContent => _response ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.Responses.ResponseContent AlviVel.Common.Client.ResponseContentEventArgs::ResponseContent()' is null.");
    }
}
