/*
 * Models the ways a monitor pairing attempt can fail, as subclasses nested inside PairError, each
 * holding only the data its case needs. PairErrorJsonConverter gives each recognised case a fixed
 * JSON name. Its fallback is Unrecognised, so an error of an unknown kind becomes a value instead
 * of an exception.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Monitors.Pairing
{
    public class PairError
    {
        /// <summary>
        /// Identifies a dog by id and name; the name must be non-null.
        /// </summary>
        public class DogInfo
        {
            private readonly string _dogName;

            public DogInfo(Guid id, string dogName)
            {
                _dogName = dogName ?? throw new ArgumentNullException(nameof(dogName));

                Id = id;
            }

            public Guid Id { get; }
            public string DogName => _dogName;
        }

        /// <summary>
        /// The abstract middle class separates the cases listed in the converter from Unrecognised,
        /// which derives from PairError directly. Its protected constructor lets only subclasses
        /// create instances.
        /// </summary>
        public abstract class RecognisedPairError : PairError { protected RecognisedPairError() { } }
        public class InvalidCode : RecognisedPairError { public InvalidCode() { } }
        public class AttachedThisDog : RecognisedPairError
        {
            private readonly DogInfo _attachedDog;

            public AttachedThisDog(DogInfo attachedDog)
            {
                _attachedDog = attachedDog ?? throw new ArgumentNullException(nameof(attachedDog));
            }

            public DogInfo AttachedDog => _attachedDog;
        }
        public class AttachedOtherDog : RecognisedPairError
        {
            private readonly DogInfo _attachedDog;
            private readonly DogInfo _otherDog;

            /// <summary>
            /// The parameters take the other dog first and the attached dog second, the reverse of
            /// the field order, so callers must pass them in that order.
            /// </summary>
            public AttachedOtherDog(DogInfo otherDog, DogInfo attachedDog)
            {
                _otherDog = otherDog ?? throw new ArgumentNullException(nameof(otherDog));
                _attachedDog = attachedDog ?? throw new ArgumentNullException(nameof(attachedDog));
            }

            public DogInfo AttachedDog => _attachedDog;
            public DogInfo OtherDog => _otherDog;
        }
        public class AttachedSomeoneElsesDog : RecognisedPairError { public AttachedSomeoneElsesDog() { } }

        public class UnexpectedServerFailure : RecognisedPairError
        {
            private readonly string _systemErrorText;

            /// <summary>
            /// The error text must be non-null, though it may be empty.
            /// </summary>
            public UnexpectedServerFailure(string systemErrorText)
            {
                _systemErrorText = systemErrorText ?? throw new ArgumentNullException(nameof(systemErrorText));
            }

            public string SystemErrorText => _systemErrorText;
        }

        public class Unrecognised : PairError { public Unrecognised() { } }
    }

    public class PairErrorJsonConverter : PolymorphicJsonConverter<PairError>
    {
        /// <summary>
        /// Each read builds a new Unrecognised, where PairRequestJsonConverter throws instead.
        /// </summary>
        protected override PairError Fallback => new PairError.Unrecognised();
        /// <summary>
        /// These strings are the names in the JSON. Renaming a class leaves the JSON unchanged, but
        /// editing a string changes it. Unrecognised and RecognisedPairError have no entry.
        /// </summary>
        protected override Dictionary<Type, string> TypeNames { get; } = new Dictionary<Type, string>()
        {
            [typeof(PairError.InvalidCode)] = "InvalidCode",
            [typeof(PairError.AttachedThisDog)] = "AttachedThisDog",
            [typeof(PairError.AttachedOtherDog)] = "AttachedOtherDog",
            [typeof(PairError.AttachedSomeoneElsesDog)] = "AttachedSomeoneElsesDog",
            [typeof(PairError.UnexpectedServerFailure)] = "UnexpectedServerFailure",
        };
    }

    /// <summary>
    /// Fixed string keys; each read returns the same literal, and the ! only silences nullable
    /// analysis.
    /// </summary>
    public static class PairResponseErrorInformationKeys
    {
        public static string DogName => "DogName"!;
        public static string SystemErrorInfo => "SystemErrorInfo"!;
    }
}
