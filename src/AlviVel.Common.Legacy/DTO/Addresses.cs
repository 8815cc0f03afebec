using System.Collections.Generic;

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// The addresses found for one postal code.
    /// </summary>
    public class Addresses
    {
        public List<Address> AddressesList { get; set; }
    }
}
