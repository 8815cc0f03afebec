/*
 * Groups the app's local database behind one object. Init and Clear act on the whole store, and
 * each table type has its own repository property. Callers reach tables through these properties,
 * and because every property is settable, the repository instances wired in can be replaced after
 * construction.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Services.Database.ActivityBlock;
using AlviVel.Mobile.Services.Database.ActivityDay;
using AlviVel.Mobile.Services.Database.ActivityMonth;
using AlviVel.Mobile.Services.Database.DataPoint;
using AlviVel.Mobile.Services.Database.DogBreed;
using AlviVel.Mobile.Services.Database.Monitor;
using AlviVel.Mobile.Services.Database.StepPoint;
using AlviVel.Mobile.Services.Database.Upgrade;
using AlviVel.Mobile.Services.Database.Dog;
using AlviVel.Mobile.Services.Database.User;
using AlviVel.Mobile.Database.Repositories;
using AlviVel.Mobile.Services.Database.UserTraceEvent;

namespace AlviVel.Mobile.Services.Database
{
    public interface IAlviVelDatabase
    {
        /// <summary>
        /// Both calls are asynchronous and must be awaited before their effects can be relied on.
        /// </summary>
        Task Init();

        Task Clear();

        IDogBreedRepository DogBreedRepository { get; set; }

        IDogRepository DogRepository { get; set; }

        IUserRepository UserRepository { get; set; }

        IMonitorRepository MonitorRepository { get; set; }

        IDataPointRepository DataPointRepository { get; set; }

        IStepPointRepository StepPointRepository { get; set; }

        IActivityMonthRepository ActivityMonthRepository { get; set; }

        IActivityDayRepository ActivityDayRepository { get; set; }

        IActivityBlockRepository ActivityBlockRepository { get; set; }

        IUserTraceEventRepository UserTraceEventRepository { get; set; }

        IUpgradeRepository UpgradeRepository { get; set; }

        IStepBlockRepository StepBlockRepository { get; set; }
    }
}
