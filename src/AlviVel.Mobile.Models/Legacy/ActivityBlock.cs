/*
 * Holds one legacy activity row for a dog, with byte readings for effort, resting, walking,
 * playing and running at DataTime, plus an update time.
 */
using System;
using SQLite;
using AlviVel.Common.Legacy;
using AlviVel.Common.Legacy.Algorithms;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Legacy.DTO;

namespace AlviVel.Mobile.Models.Legacy
{
    /// <summary>
    /// A legacy activity row; calories are computed from Effort alone.
    /// </summary>
    public class ActivityBlock
    {
        public string DogId
        {
            get; set;
        }

        public DateTime DataTime
        {
            get; set;
        }

        public byte Effort
        {
            get; set;
        }

        public byte Resting
        {
            get; set;
        }

        public byte Walking
        {
            get; set;
        }

        public byte Playing
        {
            get; set;
        }

        public byte Running
        {
            get; set;
        }

        /// <summary>
        /// The row keeps no calculator, so each caller passes its own; a null calculator throws
        /// NullReferenceException.
        /// </summary>
        public double GetCalories(CaloriesCalculator calculator)
        {
            return calculator.GetCalories(Effort);
        }

        public DateTime UpdateTime
        {
            get; set;
        }
    }
}
