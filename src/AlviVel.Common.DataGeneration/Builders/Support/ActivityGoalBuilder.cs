/*
 * Collects a breed, date of birth, weight and dog settings through chained setters and hands them
 * to the ActivityGoal constructor when Build is called. The setters may be called in any order.
 * Any that is skipped leaves its field at its default, which is passed on unchanged.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class ActivityGoalBuilder : IBuilder<ActivityGoal>
    {
        private DogBreed _breed;
        private DateOfBirth _dateOfBirth;
        private Weight _weight;
        private DogSettings _dogSettings;

        public ActivityGoalBuilder WithBreed(DogBreed breed)
        {
            _breed = breed;
            return this;
        }
        
        public ActivityGoalBuilder WithDateOfBirth(DateOfBirth dateOfBirth)
        {
            _dateOfBirth = dateOfBirth;
            return this;
        }
        
        public ActivityGoalBuilder WithWeight(Weight weight)
        {
            _weight = weight;
            return this;
        }
        
        public ActivityGoalBuilder WithDogSettings(DogSettings dogSettings)
        {
            _dogSettings = dogSettings;
            return this;
        }

        /// <summary>
        /// Each call constructs a fresh ActivityGoal from whatever the four fields hold at that
        /// moment. Nothing is checked here, so any validation happens in the constructor.
        /// </summary>
        public ActivityGoal Build()
        {
            return new ActivityGoal(_breed, _dateOfBirth, _weight, _dogSettings);
        }     
    }
}
