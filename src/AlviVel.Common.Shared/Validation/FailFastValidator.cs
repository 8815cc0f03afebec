/*
 * Lets callers validate through IValidator<T> or a static helper, with every check delegated to
 * Validator. Each check either returns true or throws, and the caller's member name is carried
 * into the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AlviVel.Common.Shared.Validation
{
    /// <summary>
    /// Validator that throws on the first invalid object, so a true result is the only result.
    /// </summary>
    public class FailFastValidator<T> : IValidator<T> where T : IValidatable
    {
        /// <summary>
        /// callingMethod defaults to the member that called IsValid, so the message names that
        /// caller; a null object throws ArgumentNullException.
        /// </summary>
        public bool IsValid(IValidatable validatable, [CallerMemberName] string callingMethod = "")
        {
            return Validator.Valid(validatable, callingMethod);
        }

        public bool AreValid(IValidatable firstValidatable, IValidatable secondValidatable, [CallerMemberName] string callingMethod = "")
        {
            return Validator.Valid(firstValidatable, secondValidatable, callingMethod);
        }

        public bool AllValid(IEnumerable<IValidatable> validatables, [CallerMemberName] string callingMethod = "")
        {
            if (validatables == null) throw new ArgumentNullException(nameof(validatables));
            // All stops at the first item that throws, so later items are never checked; an empty
            // sequence gives true.
            return validatables.All(v => Validator.Valid(v, callingMethod));
        }

        public TResult IfValidCallFunction<TResult>(T initial, Func<TResult> func, [CallerMemberName] string callingMethod = "")
        {
            if (func == null) throw new ArgumentNullException(nameof(func));
            // The result is not needed: the call either throws ValidationException or returns
            // true, so func runs only for a valid initial.
            Validator.Valid(initial, callingMethod);
            return func();
        }
    }

    public static class FailFastValidator
    {
        /// <summary>
        /// Throws when the object reports itself invalid.
        /// </summary>
        public static void EnsureValid(IValidatable validatable, [CallerMemberName] string callingMethod = "")
        {
            Validator.Valid(validatable, callingMethod);
        }
    }
}
