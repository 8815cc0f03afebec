namespace AlviVel.Common.DataSync.Records
{
    /// <summary>
    /// An occurrence record that removes an occurrence from its parent's property.
    /// </summary>
    public interface IOccurrenceDeletionRecord<out T> : IOccurrenceRecord<T>
    {
    }
}
