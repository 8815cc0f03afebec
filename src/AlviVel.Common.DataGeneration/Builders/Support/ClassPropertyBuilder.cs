/*
 * Builds a ClassProperty from a parent TypeQualifier and a property name. Both are set through
 * chained methods that return the builder and are combined only when Build is called.
 */
using System;
using AlviVel.Common.Evolution;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class ClassPropertyBuilder : IBuilder<ClassProperty>
    {
        private TypeQualifier _parent;
        private String _name;
        
        public ClassPropertyBuilder WithParent(TypeQualifier parent)
        {
            _parent = parent;
            return this;
        }
        
        public ClassPropertyBuilder WithName(String name)
        {
            _name = name;
            return this;
        }
        
        /// <summary>
        /// A name that was never set is passed as null, because string fields default to null.
        /// </summary>
        public ClassProperty Build()
        {
            return new ClassProperty(_parent, _name);
        }
    }
}
