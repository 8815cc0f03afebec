/*
 * Changes letter case: one method returns only the uppercased first character, the other
 * lowercases a string and capitalises the first letter of each space-separated word.
 */
namespace AlviVel.Mobile.Extensions
{
    public static class StringExtensions
    {
        public static string FirstLetterUpper(this string str)
        {
            // Returns a single character, not the whole string. An empty string throws here.
            return str.Substring(0, 1).ToUpper();
        }

        public static string ToTitleCase(this string s)
        {
            return TitleCaseString(s.ToLower());
        }
        private static string TitleCaseString(string s)
        {
            if (s == null) return s;

            // Splitting on single spaces keeps empty entries for repeated spaces; these are
            // skipped and rejoined, so the spacing is kept. For example, "hELLO  world" becomes
            // "Hello  World".
            var words = s.Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i].Length == 0) continue;

                var firstChar = char.ToUpper(words[i][0]);
                var rest = "";
                if (words[i].Length > 1)
                {
                    rest = words[i].Substring(1).ToLower();
                }
                words[i] = firstChar + rest;
            }
            return string.Join(" ", words);
        }
    }
}
