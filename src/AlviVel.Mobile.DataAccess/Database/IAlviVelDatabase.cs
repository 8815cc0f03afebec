/*
 * Groups the app's local repositories behind one object, alongside Init and Clear calls for the
 * database as a whole. Each repository is a settable property, so the holder can swap instances
 * after construction. The using aliases pin each repository name to its Database sub-namespace,
 * while the step block repository comes from the EncapsulatedDatabase namespace.
 */
using AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Repositories;
using System.Threading.Tasks;
using IActivityBlockRepository = AlviVel.Mobile.DataAccess.Database.ActivityBlock.IActivityBlockRepository;
using IDogBreedRepository = AlviVel.Mobile.DataAccess.Database.DogBreed.IDogBreedRepository;
using IDogRepository = AlviVel.Mobile.DataAccess.Database.Dog.IDogRepository;
using IMonitorRepository = AlviVel.Mobile.DataAccess.Database.Monitor.IMonitorRepository;
using IUpgradeRepository = AlviVel.Mobile.DataAccess.Database.Upgrade.IUpgradeRepository;
using IUserRepository = AlviVel.Mobile.DataAccess.Database.User.IUserRepository;
using IUserTraceEventRepository = AlviVel.Mobile.DataAccess.Database.UserTraceEvent.IUserTraceEventRepository;

namespace AlviVel.Mobile.DataAccess.Database
{
	public interface IAlviVelDatabase
	{
		Task Init();
		Task Clear();

		IDogBreedRepository DogBreedRepository { get; set; }

		IDogRepository DogRepository { get; set; }

		IUserRepository UserRepository { get; set; }

		IMonitorRepository MonitorRepository { get; set; }

		IActivityBlockRepository ActivityBlockRepository { get; set; }

		IUserTraceEventRepository UserTraceEventRepository { get; set; }

		IUpgradeRepository UpgradeRepository { get; set; }

		IStepBlockRepository StepBlockRepository { get; set; }
	}
}
