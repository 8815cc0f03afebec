/*
 * Groups resource key strings as constants in nested structs, so no instance is needed to read
 * them.
 */
namespace AlviVel.Mobile.UI.Services.Messages
{
    public struct MotivationalMessageKeys
    {
        public struct Activity
        {
            /// <summary>
            /// Every key is Base plus its own name, so AnyOptimal equals
            /// "MotivationalResources.AnyOptimal", and changing Base changes all ten keys.
            /// </summary>
            private const string Base = "MotivationalResources.";
            public const string AnyOptimal = Base + "AnyOptimal";
            public const string AnyOver = Base + "AnyOver";
            /// <summary>
            /// Early, Afternoon, Evening and Past keys come in Under and Nearly pairs, while the
            /// Any keys cover Optimal and Over.
            /// </summary>
            public const string EarlyUnder = Base + "EarlyUnder";
            public const string EarlyNearly = Base + "EarlyNearly";
            public const string AfternoonUnder = Base + "AfternoonUnder";
            public const string AfternoonNearly = Base + "AfternoonNearly";
            public const string EveningUnder = Base + "EveningUnder";
            public const string EveningNearly = Base + "EveningNearly";
            public const string PastUnder = Base + "PastUnder";
            public const string PastNearly = Base + "PastNearly";
        }
    }
}
