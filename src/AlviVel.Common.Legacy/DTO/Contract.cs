/*
 * A contract, known here only by its Guid Id.
 */
using System;

namespace AlviVel.Common.Legacy.DTO
{
    public class Contract
    {
        public Guid Id { get; set; }
    }
}
