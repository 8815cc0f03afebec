/*
 * Models the outcome of an operation: Result carries a success flag and, for failures built from
 * an ErrorDefinition, that error; Result<T> adds the data of a success. Result<T> can be built
 * only from data or from an error, so a failed Result<T> always has Error and a successful one
 * always has Data. Select maps the data of a success and passes a failure's error through
 * unchanged, which lets calls be chained; ResultExtensions.Unwrap flattens nested results.
 */
using System;
using AlviVel.Common.Shared.Error;
using AlviVel.Maybe;

namespace AlviVel.Common.Shared.Monad
{
    public class Result<T> : Result
    {
        /// <summary>
        /// Holds the value on success and Nothing on failure.
        /// </summary>
        readonly Maybe<T> _data;

        public Result(T data)
            : base(true)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            _data = data.ToMaybe();
        }

        public Result(ErrorDefinition errorDefinition)
            : base(errorDefinition)
        {
            if (errorDefinition == null) throw new ArgumentNullException(nameof(errorDefinition));
            _data = Maybe<T>.Nothing;
        }

        public static Result<T> Failure(ErrorDefinition errorDefinition)
        {
            if (errorDefinition == null) throw new ArgumentNullException(nameof(errorDefinition));
            return new Result<T>(errorDefinition);
        }

        public static new Result<T> Success(T data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            return new Result<T>(data);
        }

        public Maybe<T> Data => _data;

        public Result<TSuccess> Select<TSuccess>(Func<T, TSuccess> onSuccess)
        {
            if (onSuccess == null) throw new ArgumentNullException(nameof(onSuccess));

            // onSuccess must not return null: its result goes through the data constructor, which
            // throws on null.
            return Succeeded
                ? new Result<TSuccess>(onSuccess(Data.Value))
                : new Result<TSuccess>(Error.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (!(obj is Result<T> o)) return false;
            // Two successes are equal only when both carry data that is Equals-equal; two failures
            // are equal whatever their errors.
            return base.Equals(o)
                   && (Data.HasValue == o.Data.HasValue && (!Data.HasValue || Data.Value.Equals(o.Data.Value)));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() * 397 ^ Data.GetHashCode();
        }
    }

    public class Result
    {   
        /// <summary>
        /// Successful results keep this Nothing; only the ErrorDefinition constructor replaces it.
        /// </summary>
        readonly Maybe<ErrorDefinition> _error = Maybe<ErrorDefinition>.Nothing;

        public Result(bool succeeded)
        {
            Succeeded = succeeded;
        }

        public Result(ErrorDefinition errorDefinition)
        {
            if (errorDefinition == null) throw new ArgumentNullException(nameof(errorDefinition));
            _error = Maybe<ErrorDefinition>.Nothing;
            Succeeded = false;
            _error = errorDefinition.ToMaybe();
        }

        public Maybe<ErrorDefinition> Error => _error;

        public virtual bool Succeeded { get; }
        public virtual bool Failed => !Succeeded;

        public static Result Failure(ErrorDefinition errorDefinition)
        {
            if (errorDefinition == null) throw new ArgumentNullException(nameof(errorDefinition));
            return new Result(errorDefinition);
        }

        /// <summary>
        /// A failure built here has no ErrorDefinition, so its Error stays Nothing.
        /// </summary>
        public static Result Failure() => new Result(false);
        public static Result Success() => new Result(true);

        public static Result<T> Success<T>(T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            return new Result<T>(item);
        }

        public override string ToString()
        {
            return Serialisation.Stringify.Class(this);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (!(obj is Result o)) return false;
            // Only the success flag decides equality at this level; Error is not compared.
            return Succeeded == o.Succeeded
                   && Failed == o.Failed;
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing, even when
            // the project is built with overflow checking.
            unchecked
            {
                var hashCode = -682626836;
                hashCode = hashCode * -1521134295 + Succeeded.GetHashCode();
                hashCode = hashCode * -1521134295 + Failed.GetHashCode();
                return hashCode;
            }
        }
    }
}
