/*
 * Reformats a UK postcode string using whitespace and returns the result.
 */
namespace AlviVel.Common.Support
{
    public interface IPostcodeFormatter
    {
        string FormatUKPostcodeUsingWhitespace(string postcode);
    }
}
