/*
 * Stored trace event with a type, UTC timestamp, notes and links to a user and an optional dog;
 * only the ids and a DateTime copy of the timestamp reach the SQLite table, since the objects and
 * UtcTime are marked Ignore.
 */
using System;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models.Base;
using SQLite;

namespace AlviVel.Mobile.Models
{
    public class UserTraceEvent
    {
        private Dog _dog;

        private User _user;

        private UtcTime _timestamp;

        [PrimaryKey]
        public Guid Id { get; set; }

        public AlviVel.Common.Legacy.DTO.UserTraceEvent.TraceEventType Type { get; set; }

        [Column("Timestamp")]
        public DateTime TimestampDateTime
        {
            get => TimeConvert.ToDateTime(_timestamp);
            set => _timestamp = TimeConvert.ToUtcTime(value);
        }

        [Ignore]
        public UtcTime Timestamp
        {
            get => _timestamp;
            set => _timestamp = value;
        }

        [Ignore]
        public User User
        {
            get => _user;
            set
            {
                _user = value;
                // Only this setter keeps UserId in step; a null user stores Guid.Empty, and
                // setting UserId directly leaves User unchanged.
                UserId = value?.Id ?? Guid.Empty;
            }
        }

        public Guid UserId { get; set; }

        [Ignore]
        public Dog Dog
        {
            get => _dog;
            set
            {
                _dog = value;
                // A null dog stores a null DogId rather than Guid.Empty, so events without a dog
                // carry no dog id.
                DogId = value?.Id;
            }
        }

        public Guid? DogId { get; set; }

        public string Notes { get; set; }
    }
}
