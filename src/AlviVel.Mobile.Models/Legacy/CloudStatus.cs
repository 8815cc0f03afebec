/*
 * Holds a single timestamp, LastInterchangeTime, with no other state or behaviour.
 */
using System;

namespace AlviVel.Mobile.Models.Legacy
{
    public class CloudStatus
    {
        public DateTime LastInterchangeTime
        {
            get; set;
        }
    }
}
