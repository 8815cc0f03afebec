/*
 * Runs the prerequisite checks one at a time and reports the first that fails, or Nothing when all
 * of them pass.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public class ServiceCheckRunner : IServiceCheckRunner
    {
        private readonly IPrerequisiteCheckProvider _prerequisiteCheckProvider;

        public ServiceCheckRunner(IPrerequisiteCheckProvider prerequisiteCheckProvider)
        {
            _prerequisiteCheckProvider = prerequisiteCheckProvider;
        }

        public async Task<Maybe<BluetoothPrerequisite>> FirstUnmetPrerequisite()
        {    
            // Enum.GetValues returns the values sorted by number, and that order decides which
            // unmet prerequisite is reported. Checks after the first failure are not run.
            foreach(var prerequisiteObject in Enum.GetValues(typeof(BluetoothPrerequisite)))
            {
                var prerequisite = (BluetoothPrerequisite) prerequisiteObject;
                var check = _prerequisiteCheckProvider.GetCheck(prerequisite);
                var passed = await check.Invoke();
                if (passed)
                {
                    continue;
                }

                return prerequisite.ToMaybe();
            }

            return Maybe<BluetoothPrerequisite>.Nothing;
        }
    }
}
