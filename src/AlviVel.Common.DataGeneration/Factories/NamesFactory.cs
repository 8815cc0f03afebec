/*
 * Returns fixed first and last name pairs for tests. The property names are labels only: the
 * stored values are the literal arguments, which differ from those labels.
 */
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class NamesFactory
    {
        public static Names David => Create("Dale", "Fenwick");
        public static Names Andrew => Create("Alan", "Marsh");
        public static Names Leo => Create("Liam", "Carver");
        public static Names Peter => Create("Paul", "Greaves");
        public static Names Matthew => Create("Martin", "Oakes");
        public static Names Jake => Create("James", "Pollard");

        public static Names Create(string first, string last) => new Names(first, last);
    }
}
