/*
 * Has no settings; Build returns a new EmailJsonConverter on each call, so the converter can be
 * supplied wherever an IBuilder is expected.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class EmailJsonConverterBuilder : IBuilder<EmailJsonConverter>
    {
        public EmailJsonConverter Build()
        {
            return new EmailJsonConverter();
        }
    }
}
