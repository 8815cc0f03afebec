/*
 * Wraps a ResponseContent in a response that reports success by passing true to the Response base
 * constructor. The constructor rejects null content, so reading Content afterwards does not fail.
 */
namespace AlviVel.Common.DataSync.Responses
{
    using AlviVel.Common.Serialisation;
    using System;

    [TypeQualifierAlias("AcknowledgeResponse")]
    public class AcknowledgeResponse : Response
    {
        private readonly ResponseContent _content;

        public AcknowledgeResponse(ResponseContent content)
            : base(true)
        {
            if (content is null)
            {
                throw new ArgumentNullException(nameof(content), "[NullGuard] content is null.");
            }
            _content = content;
        }

        public ResponseContent Content { get { return _content ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.DataSync.Responses.ResponseContent AlviVel.Common.DataSync.Responses.AcknowledgeResponse::Content()' is null."); } }
    }
}
