using System.Diagnostics.CodeAnalysis;
namespace AlviVel.Mobile.DataAccess.RefitInternalGenerated    // Changed namespace to ensure no namespace collisions
{
    /// <summary>
    /// Instruct AOT compilers to preserve constructors and methods on the annotated class.
    /// </summary>
    /// <remarks>
    /// Without this attribute, AOT compilers may choose to trim unreferenced constructors or methods on the annotated class.
    /// Informed by https://github.com/Cysharp/MessagePipe/blob/e72bf1c051b349e31b9e150fd6a41fdf2c68177a/MessagePipe/Assets/MessagePipe/Scripts/Utils/PreserveAttribute.cs
    /// </remarks>
    [ExcludeFromCodeCoverage]
    [System.AttributeUsage(System.AttributeTargets.Class
                        | System.AttributeTargets.Constructor
                        | System.AttributeTargets.Delegate
                        | System.AttributeTargets.Enum
                        | System.AttributeTargets.Event
                        | System.AttributeTargets.Field
                        | System.AttributeTargets.Interface
                        | System.AttributeTargets.Method
                        | System.AttributeTargets.Property
                        | System.AttributeTargets.Struct)]
    sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// Preserve all members in the annotated element.
        /// </summary>
        public bool AllMembers;

        /// <summary>
        /// Flag to indicate whether the annotation should be applied conditionally.
        /// This may be required in some advanced trimming scenarios where you compile an assembly separately and 
        /// then consume taking advatnage of whole program optimization.
        /// </summary>
        public bool Conditional;
    }
}
