/*
 * Produces a changed copy of an evolvable object by setting one property and stamping the copy
 * with a revision. The object's builder is copied from the source, and the property's With method
 * is found and called by reflection. The copy is then marked with a timestamp built from the
 * component and the current UTC time, built, and logged. The source object is never passed to a
 * setter, so callers must use the returned value.
 */
using System;
using AlviVel.Common.DataSync;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;

namespace AlviVel.Common.Evolution
{
    public class Evolver : IEvolver
    {
        private const string WithMethodPrefix = "With";

        public ApplicationComponent Component { get; }
        private readonly ILogger _logger;
        private readonly ITimeNow _timeNow;

        /// <summary>
        /// Component is not checked for null, so a null component is stored and later passed into
        /// every revision timestamp.
        /// </summary>
        public Evolver(ITimeNow timeNow, ILogger logger, ApplicationComponent component)
        {
            if (timeNow == null)
                throw new ArgumentNullException(nameof(timeNow));
            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            _logger = logger;
            _timeNow = timeNow;

            Component = component;
        }

        public TEvolvable Evolve<TEvolvable, TPropertyValue>(IEvolvable<TEvolvable> evolvable, PropertyName propertyName, TPropertyValue value)
        {
            if(evolvable == null)
                throw new ArgumentNullException(nameof(evolvable));
            if(propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            if(value == null)
                throw new ArgumentNullException(nameof(value));

            string modifiedProperty = propertyName.Value;

            // Evolved is rejected because WithEvolved is always called after the reflective
            // setter, which would overwrite any value given here.
            if (modifiedProperty == "Evolved")
                throw new ArgumentException("Cannot evolve Evolved property as it is modified by Evolve method");

            // The cast requires the evolvable to actually be a TEvolvable; otherwise an
            // InvalidCastException is thrown before any setter runs.
            IEvolutionBuilder<TEvolvable> builder = evolvable.CreateBuilder().Copy((TEvolvable)evolvable);

            string withMethod = WithMethodPrefix + modifiedProperty;

            // The setter is looked up by name alone, for example property "Status" resolves to
            // "WithStatus". An overloaded With method makes GetMethod throw
            // AmbiguousMatchException.
            var method = builder.GetType().GetMethod(withMethod);

            if (method == null)
            {
                string errorMessage = $"Evolution builder is missing a With* method: {withMethod}";
                _logger.Log(LogEntry.Fatal(this, LogData.Create(errorMessage)));
                throw new InvalidOperationException(errorMessage);
            }

            // The setter's return value is discarded, so only changes it makes to this same
            // builder instance reach Build. Exceptions thrown inside it arrive wrapped in
            // TargetInvocationException.
            method.Invoke(builder, new object[] { value });

            var revision = new TraceableTimestamp(Component, _timeNow.UtcNow);
            var evolved = builder.WithEvolved(revision).Build();

            _logger.Log(LogEntry.Debug(this, LogData.Create("Evolved object:", evolved)));

            return evolved;
        }
    }
}
