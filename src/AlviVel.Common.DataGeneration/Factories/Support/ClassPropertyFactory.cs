/*
 * Makes a ClassProperty naming Dog's Weight property, with nameof keeping the name in step with
 * the Dog type.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
    public static class ClassPropertyFactory
    {
        public static ClassProperty DogWeight => new ClassProperty(new TypeQualifier(typeof(Dog)), nameof(Dog.Weight));
    }
}
