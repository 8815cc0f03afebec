/*
 * Holds a Date and a day-guessed flag and passes both to the DateOfBirth constructor. The flag
 * stays false unless WithIsDayGuessed(true) is called, and an unset date keeps its type's default.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class DateOfBirthBuilder : IBuilder<DateOfBirth>
    {
        private Date _date;
        private bool _isDayGuessed;
        public DateOfBirthBuilder WithDate(Date date)
        {
            _date = date;
            return this;
        }

        public DateOfBirthBuilder WithIsDayGuessed(bool isDayGuessed)
        {
            _isDayGuessed = isDayGuessed;
            return this;
        }

        public DateOfBirth Build()
        {
            return new DateOfBirth(_date, _isDayGuessed);
        }
    }
}
