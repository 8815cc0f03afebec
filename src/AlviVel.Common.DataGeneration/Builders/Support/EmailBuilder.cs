/*
 * Wraps one string in an Email when Build runs, passing it as given, or null if WithEmail was
 * never called.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class EmailBuilder : IBuilder<Email>
    {
        private string _email;

        public EmailBuilder WithEmail(string email)
        {
            _email = email;
            return this;
        }

        public Email Build()
        {
            return new Email(_email);
        }
    }
}
