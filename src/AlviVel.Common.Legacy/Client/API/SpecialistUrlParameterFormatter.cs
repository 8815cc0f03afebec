using System;
using System.Globalization;
using System.Reflection;
using AlviVel.Common.Time;
using Refit;

namespace AlviVel.Common.Legacy.Client.API
{
    /// <summary>
    /// Formats dates as yyyy-MM-dd and UTC times in round-trip form in routes and query strings;
    /// every other value is formatted the way Refit does by default.
    /// </summary>
    public class SpecialistUrlParameterFormatter : IUrlParameterFormatter
    {
        private readonly DefaultUrlParameterFormatter _defaultFormatter = new DefaultUrlParameterFormatter();

        public string Format(object value, ICustomAttributeProvider attributeProvider, Type type)
        {
            switch (value)
            {
                case Date date:
                    return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case UtcTime utcTime:
                    return utcTime.ToString();
                default:
                    return _defaultFormatter.Format(value, attributeProvider, type);
            }
        }
    }
}
