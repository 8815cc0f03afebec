/*
 * The countries list, each name in the requested language.
 */
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.DTO
{
    public class Countries
    {
        public List<Country> CountriesList { get; set; }
    }
}
