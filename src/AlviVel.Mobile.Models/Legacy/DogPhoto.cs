/*
 * SQLite row holding one photo per dog, keyed by DogId, with the image as raw bytes plus owner,
 * deletion flag and update time.
 */
using System;
using SQLite;

namespace AlviVel.Mobile.Models.Legacy
{
    public class DogPhoto
    {
        [PrimaryKey]
        public string DogId
        {
            get; set;
        }

        public string UserId
        {
            get; set;
        }

        public byte[] Photo
        {
            get; set;
        }

        public bool Deleted
        {
            get; set;
        }

        public DateTime UpdateTime
        {
            get; set;
        }
    }
}
