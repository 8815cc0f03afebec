namespace AlviVel.Common.DataSync.Records
{
    /// <summary>
    /// An occurrence record that adds an occurrence to its parent's property.
    /// </summary>
    public interface IOccurrenceCreationRecord<out T> : IOccurrenceRecord<T>
    {
    }
}
