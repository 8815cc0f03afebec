using System;

namespace AlviVel.Common.Storage.LiteDB
{
    /// <summary>
    /// A document store that can also wipe itself and be disposed.
    /// </summary>
    public interface ITeardownableDocumentRepository : IDocumentRepository, ITearDownable, IDisposable
    {
    }
}
