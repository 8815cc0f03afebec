/*
 * Identifies a request by Guid and holds its state as a read-only value with value equality: two
 * instances with the same Id and State compare equal and hash alike.
 */
using System;
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Interfaces.Storage;

namespace AlviVel.Common.Support.DataTransfer
{
	public class RequestInfo : IEquatable<RequestInfo>, IIdentifiable
	{
		[JsonConstructor]
		public RequestInfo(Guid id, RequestState state)
		{
			Id = id;
			State = state;
		}
		
		public Guid Id { get; }

		public RequestState State { get; }

		

		[NotNull]
		public RequestInfo WithState(RequestState state) => new RequestInfo(Id, state);

		public override string ToString() => $"[{nameof(RequestInfo)}: {nameof(Id)} = {Id}, {nameof(State)} = {State}]";

		public bool Equals([AllowNull] RequestInfo other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;
			return Id.Equals(other.Id) && State == other.State;
		}

		public override bool Equals([AllowNull] object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((RequestInfo) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// unchecked lets the multiply wrap on overflow, and State's integer value is XORed
				// in, so the same Id in two states usually hashes differently.
				return (Id.GetHashCode() * 397) ^ (int) State;
			}
		}
	}
}
