/*
 * Pairs a Guid identifier, exposed through IIdentifiable, with a LineItemEntityResource; both are
 * set once and neither is null-checked.
 */
using System;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    internal class LineItemEntity : IIdentifiable
    {
        public LineItemEntity(Guid id, LineItemEntityResource resouce)
        {
            Id = id;
            Resouce = resouce;
        }

        public Guid Id { get; }

        public LineItemEntityResource Resouce { get; }
    }
}
