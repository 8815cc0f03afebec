/*
 * Contracts for checking IValidatable instances singly, in pairs or as a sequence, with the
 * generic form running a function only when one given instance is valid.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AlviVel.Common.Shared.Validation
{
    public interface IValidator
    {
        /// <summary>
        /// The compiler fills callingMethod with the caller's member name unless a value is passed
        /// explicitly.
        /// </summary>
        bool IsValid(IValidatable validatable, [CallerMemberName] string callingMethod = "");
        bool AreValid(IValidatable firstValidatable, IValidatable secondValidatable, [CallerMemberName] string callingMethod = "");
        bool AllValid(IEnumerable<IValidatable> validatables, [CallerMemberName] string callingMethod = "");
    }

    public interface IValidator<in T> : IValidator where T : IValidatable
    {
        TResult IfValidCallFunction<TResult>(
            T initial,
            System.Func<TResult> func,
            [CallerMemberName]string callingMethod = ""
        );
    }
}
