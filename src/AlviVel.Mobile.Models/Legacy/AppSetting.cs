/*
 * Name-keyed setting row for SQLite storage, holding a string value and the time it was last
 * updated.
 */
using System;
using SQLite;

namespace AlviVel.Mobile.Models.Legacy
{
    public class AppSetting
    {
        [PrimaryKey]
        public string Name
        {
            get; set;
        }

        public string Value
        {
            get; set;
        }

        public DateTime UpdateTime
        {
            get; set;
        }
    }
}
