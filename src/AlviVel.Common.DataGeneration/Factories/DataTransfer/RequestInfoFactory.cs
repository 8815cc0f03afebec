/*
 * Creates RequestInfo values with a new Guid in the Created, Received or Done state; every read
 * returns a new instance.
 */
using System;
using AlviVel.Common.Support.DataTransfer;

namespace AlviVel.Common.DataGeneration.Factories.DataTransfer
{
    public static class RequestInfoFactory
    {
        public static RequestInfo New => new RequestInfo(Guid.NewGuid(), RequestState.Created);

        public static RequestInfo Received => new RequestInfo(Guid.NewGuid(), RequestState.Received);

        public static RequestInfo Done => new RequestInfo(Guid.NewGuid(), RequestState.Done);
    }
}
