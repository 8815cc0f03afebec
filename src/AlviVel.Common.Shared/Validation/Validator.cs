/*
 * Static checks that turn an object's own IsValid flag into a ValidationException naming the
 * calling member.
 */
using System;
using System.Runtime.CompilerServices;

namespace AlviVel.Common.Shared.Validation
{
    /// <summary>
    /// Fail-fast checks: an invalid object throws instead of giving false.
    /// </summary>
    public static class Validator
    {
        public static bool Valid(IValidatable validatable, [CallerMemberName] string callingMethod = "")
        {
            if (validatable == null) throw new ArgumentNullException(nameof(validatable));
            // For a type named Account checked from Save, the message reads "Account is not valid,
            // so Save cannot use it."
            if (!validatable.IsValid)
                throw new ValidationException(
                    $"{validatable.GetType().Name} is not valid, so {callingMethod} cannot use it.");
            return true;
        }

        public static bool Valid(IValidatable first, IValidatable second, [CallerMemberName] string callingMethod = "")
        {
            // callingMethod is passed on so the message names the outer caller, not Valid; an
            // invalid first object throws before the second is checked.
            return Valid(first, callingMethod) && Valid(second, callingMethod);
        }
    }
}
