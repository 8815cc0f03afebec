namespace AlviVel.Mobile.Monitor.RefitInternalGenerated
{
  /// <summary>
  /// Preserve.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Enum | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Interface | System.AttributeTargets.Delegate, AllowMultiple = false)]
  [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
  internal sealed class PreserveAttribute : System.Attribute
  {
    /// <summary>
    /// All members.
    /// </summary>
    public bool AllMembers;

    /// <summary>
    /// Conditional.
    /// </summary>
    public bool Conditional;
  }
}
