using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace AlviVel.Common.Support.Naming
{
    /// <summary>
    ///     A string which represents an identifer.
    /// </summary>
    public class IdentifierString : NonEmptyString
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="value">The value to initialise to.</param>
        /// <exception cref="ArgumentNullException">Thrown when the argument is null.</exception>
        /// <exception cref="ArgumentException">Thrown when the argument provided is not a valid identifier.</exception>
        [JsonConstructor]
        public IdentifierString(string value) : base(value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The pattern means one ASCII letter followed by ASCII letters or digits, with no
            // underscores, spaces or leading digits.
            if (!Regex.IsMatch(value, "^[A-Za-z][A-Za-z0-9]*$"))
            {
                throw new ArgumentException("Given value was not a valid identifer");
            }
        }

        /// <summary>
        ///     Appends text to the identifier.
        /// </summary>
        /// <param name="identifier">The identifier to start with.</param>
        /// <param name="str">The text to append.</param>
        /// <returns>The identifier with the text appended.</returns>
        public static IdentifierString operator +(IdentifierString identifier, string str)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException(nameof(identifier));
            }

            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            // The result is validated again, so appending text that is not made of letters or
            // digits throws ArgumentException. An empty string appends nothing and is allowed.
            return new IdentifierString(identifier.Value + str) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Support.Naming.IdentifierString AlviVel.Common.Support.Naming.IdentifierString::op_Addition(AlviVel.Common.Support.Naming.IdentifierString,System.String)' is null.");
        }


        /// <summary>
        ///     Appends identifer-string to identifer.
        /// </summary>
        /// <param name="firstIdentifier">The identifier to append to.</param>
        /// <param name="secondIdentifier">The identifier-string to append.</param>
        /// <returns>The two identifiers combined.</returns>
        public static IdentifierString operator +(IdentifierString firstIdentifier, IdentifierString secondIdentifier)
        {
            if (firstIdentifier == null)
            {
                throw new ArgumentNullException(nameof(firstIdentifier));
            }

            if (secondIdentifier == null)
            {
                throw new ArgumentNullException(nameof(secondIdentifier));
            }

            // Two valid identifiers always join into a valid identifier, because the second one
            // starts with a letter.
            return new IdentifierString(firstIdentifier.Value + secondIdentifier.Value) ??
                   throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'AlviVel.Common.Support.Naming.IdentifierString AlviVel.Common.Support.Naming.IdentifierString::op_Addition(AlviVel.Common.Support.Naming.IdentifierString,AlviVel.Common.Support.Naming.IdentifierString)' is null.");
        }
    }
}
