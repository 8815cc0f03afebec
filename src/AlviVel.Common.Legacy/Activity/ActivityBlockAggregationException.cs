/*
 * Exception that carries the activity blocks involved in a failed aggregation; Blocks copies the
 * stored sequence into a new list on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Common.Legacy.Activity
{
    public class ActivityBlockAggregationException : Exception
    {
        private readonly IEnumerable<ActivityBlock> _blocks;

        public ActivityBlockAggregationException(string message, IEnumerable<ActivityBlock> blocks) : base (message)
        {
            _blocks = blocks;
        }

        public IList<ActivityBlock> Blocks => _blocks.ToList();
    }
}
