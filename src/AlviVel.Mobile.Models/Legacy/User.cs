/*
 * SQLite row for a user keyed by UserId; Address is marked Ignore, so it is never written to the
 * table or loaded with the row.
 */
using System;
using SQLite;

namespace AlviVel.Mobile.Models.Legacy
{
    public class User
    {
        [PrimaryKey]
        public string UserId
        {
            get; set;
        }

        public string FirstName
        {
            get; set;
        }

        public string LastName
        {
            get; set;
        }

        public string Email
        {
            get; set;
        }

        public bool TermsAgreed
        {
            get; set;
        }

        public DateTime UpdateTime
        {
            get; set;
        }

        [Ignore]
        public Address Address
        {
            get; set;
        }
    }
}
