/*
 * Flattens a result whose data is itself a result: an outer failure becomes a failure of the inner
 * type carrying the outer error, and an outer success returns the inner result unchanged, which
 * may itself have failed.
 */
using System;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.Shared.Monad
{
    public static class ResultExtensions
    {
        public static Result<T> Unwrap<T>(this Result<Result<T>> outer)
        {
            if (outer == null) throw new ArgumentNullException(nameof(outer));
            return outer.Failed
                ? Result<T>.Failure(outer.Error.Value)
                : outer.Data.Value;
        }

        public static Result Unwrap(this Result<Result> outer)
        {
            if (outer == null) throw new ArgumentNullException(nameof(outer));
            return outer.Failed
                ? Result.Failure(outer.Error.Value)
                : outer.Data.Value;
        }
    }
}
