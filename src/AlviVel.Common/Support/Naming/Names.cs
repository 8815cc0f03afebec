using System;
using Newtonsoft.Json;

namespace AlviVel.Common.Support.Naming
{
    /// <summary>
    ///     A two word name.
    /// </summary>
    public class Names : NonEmptyString
    {
        private readonly string _first;
        private readonly string _last;

        /// <summary>
        ///     The full name is the first and last names joined by a space.
        /// </summary>
        [JsonConstructor]
        public Names(string first, string last)
            : base($"{first ?? throw new ArgumentNullException(nameof(first))} {last ?? throw new ArgumentNullException(nameof(last))}")
        {
            _first = first;
            _last = last;
        }

        /// <summary>
        ///     First name.
        /// </summary>
        public string First => _first ?? throw new InvalidOperationException(
                                   "[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Naming.Names::First()' is null.");
        
        /// <summary>
        ///     Second name.
        /// </summary>
        public string Last => _last ?? throw new InvalidOperationException(
                                  "[NullGuard] Return value of property 'System.String AlviVel.Common.Support.Naming.Names::Last()' is null.");
    }
}
