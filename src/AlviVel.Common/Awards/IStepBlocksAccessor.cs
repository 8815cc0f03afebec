/*
 * Source of a dog's step blocks, loaded asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.Domain;

namespace AlviVel.Common.Awards
{
	public interface IStepBlocksAccessor
	{
		Task<List<StepBlock>> GetStepBlocks(Dog dog);
	}
}
