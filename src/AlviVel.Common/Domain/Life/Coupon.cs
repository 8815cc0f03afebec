/*
 * A value object wrapping a non-empty coupon code. Two coupons are equal when their codes are
 * equal, and the hash code follows the code's hash code.
 */
using System;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.Domain.Life 
{
    public class Coupon
    {
        private readonly NonEmptyString? code;
        
        public NonEmptyString Code => code ?? throw new InvalidOperationException();
        
        public Coupon(NonEmptyString code)
        {
            NullGuard.NotNull(code, nameof(code));

            this.code = code;
        }
        
        public override bool Equals(object? obj)
        {
            return obj is Coupon other && Equals(other);
        }

        protected bool Equals(Coupon other)
        {
            // Equality is delegated to NonEmptyString's Equals, so coupons compare by whatever
            // that type treats as equal.
            return object.Equals(Code, other.Code);
        }
        
        public override int GetHashCode()
        {
            return Code?.GetHashCode() ?? 0;
        }
    }
}
