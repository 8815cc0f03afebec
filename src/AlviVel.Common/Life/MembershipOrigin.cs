/*
 * Closed set of membership origins plus a JSON converter for them. The private constructor means
 * only the nested classes can derive, so the subtypes shown here are the whole hierarchy. App, Web
 * and Insurance carry benefactor details, and App adds a transaction id. Unrecognised carries
 * nothing. The converter names the three benefactor-backed types and supplies Unrecognised as its
 * fallback.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Life
{
    public abstract class MembershipOrigin
    {
        /// <summary>
        /// Private, so only the nested classes below can derive from MembershipOrigin.
        /// </summary>
        private MembershipOrigin()
        {
        }

        public abstract class BenefactorBacked : MembershipOrigin
        {
            private readonly string _benefactorEmail;
            private readonly Id<User> _benefactorId;

            /// <summary>
            /// Stores both values as given, with no null checks, so either may be null.
            /// </summary>
            protected BenefactorBacked(string benefactorEmail, Id<User> benefactorId)
            {
                _benefactorEmail = benefactorEmail;
                _benefactorId = benefactorId;
            }

            public string BenefactorEmail => _benefactorEmail;
            public Id<User> BenefactorId => _benefactorId;
        }
            
        public sealed class App : BenefactorBacked
        {
            private readonly string _transactionId;

            public App(string benefactorEmail, Id<User> benefactorId, string transactionId)
                : base(benefactorEmail, benefactorId)
            {
                // Only App rejects a null value, and only for the transaction id.
                _transactionId = transactionId ?? throw new ArgumentNullException(nameof(transactionId));
            }

            public string TransactionId => _transactionId;
        }

        public sealed class Web : BenefactorBacked
        {
            public Web(string benefactorEmail, Id<User> benefactorId)
                : base(benefactorEmail, benefactorId)
            {
            }
        }

        public sealed class Insurance : BenefactorBacked
        {
            public Insurance(string benefactorEmail, Id<User> benefactorId)
                : base(benefactorEmail, benefactorId)
            {
            }
        }

        /// <summary>
        /// The only origin outside BenefactorBacked, so it has no benefactor fields.
        /// </summary>
        public sealed class Unrecognised : MembershipOrigin
        {
            public Unrecognised()
            {
            }
        }
    }

    public class MembershipOriginJsonConverter : PolymorphicJsonConverter<MembershipOrigin>
    {
        /// <summary>
        /// Maps concrete types to serialised names; Unrecognised has no entry.
        /// </summary>
        protected override Dictionary<Type, string> TypeNames { get; } = new Dictionary<Type, string>
        {
            { typeof(MembershipOrigin.App), "App" },
            { typeof(MembershipOrigin.Web), "Web" },
            { typeof(MembershipOrigin.Insurance), "Insurance" }
        };

        /// <summary>
        /// Expression-bodied, so each read returns a new Unrecognised instance.
        /// </summary>
        protected override MembershipOrigin Fallback => new MembershipOrigin.Unrecognised();
    }
}
