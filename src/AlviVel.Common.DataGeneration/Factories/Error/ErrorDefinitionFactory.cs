/*
 * Provides ready-made error definitions for tests: one fixed, one random and one wrapping an
 * exception.
 */
using System;
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Error;

namespace AlviVel.Common.DataGeneration.Factories.Error
{
    public static class ErrorDefinitionFactory
    {
        public static ErrorDefinition Test => E.Define("Test", "Test");
        /// <summary>
        /// Both arguments are new Guid strings, so every read gives a definition that matches no
        /// other.
        /// </summary>
        public static ErrorDefinition Random => E.Define(Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
        public static ExceptionErrorDefinition Exception => new ExceptionErrorDefinition(new Exception());
    }
}
