/*
 * Adapts a dog facade that works on mobile model dogs into one that works on domain dogs: each
 * call forwards to the inner facade and maps with IMap, model to domain on the way out and domain
 * to model for saves. Nothing is cached here, so every call reaches the inner facade. Maybe
 * results stay Nothing when the inner facade returns Nothing, and mapped lists keep the inner
 * order.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Utilities.ResultTypes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DogModel = AlviVel.Mobile.Models.Dog;

namespace AlviVel.Mobile.UI.Facades.Dogs
{
    public class DomainDogFacade : IDomainDogFacade
	{
		private IDogFacade _dogFacade;
		private IMap _mapper;

		public DomainDogFacade(IDogFacade dogFacade, IMap mapper)
		{
			_dogFacade = dogFacade;
			_mapper = mapper;
		}

		public async Task Fetch(CancellationTokenSource cts = null)
		{
			await _dogFacade.Fetch(cts);
		}

		/// <summary>
		/// Nothing from the inner facade is passed on as Nothing; otherwise every model is mapped
		/// to a domain dog.
		/// </summary>
		public async Task<Maybe<List<Dog>>> FetchDogs(int numberOfSecondsForTimeout)
		{
			Maybe<List<DogModel>> maybeModels = await _dogFacade.FetchDogs(numberOfSecondsForTimeout);
			if (maybeModels.IsNothing())
				return Maybe<List<Dog>>.Nothing;

			List<Dog> mapped = MapMultipleToDomain(maybeModels.Value);
			return mapped.ToMaybe();
		}

		public async Task<List<Dog>> Get()
		{
			List<DogModel> models = await _dogFacade.Get();
			return MapMultipleToDomain(models);
		}

        /// <summary>
        /// Same Nothing passthrough as FetchDogs, applied to the remote get-and-store call.
        /// </summary>
        public async Task<Maybe<List<Dog>>> GetAndStoreFromRemote()
		{
			Maybe<List<DogModel>> maybeModels = await _dogFacade.GetAndStoreFromRemote();
			if (maybeModels.IsNothing())
				return Maybe<List<Dog>>.Nothing;

			List<Dog> mapped = MapMultipleToDomain(maybeModels.Value);
			return mapped.ToMaybe();
		}

		public async Task<Dog> GetDogByIdFromLocal(Guid dogId)
		{
			DogModel model = await _dogFacade.GetDogByIdFromLocal(dogId);

			return MapToDomain(model);
		}
        
		/// <summary>
		/// The only single lookup here that checks for a missing dog: a null model becomes Nothing
		/// instead of reaching the mapper.
		/// </summary>
		public async Task<Maybe<Dog>> GetDogForMonitorFromLocal(string ieeeAddress)
		{
			DogModel model = await _dogFacade.GetDogForMonitorFromLocal(ieeeAddress);
			if (model is null) return Maybe<Dog>.Nothing;

			return MapToDomain(model).ToMaybe();
		}

		/// <summary>
		/// Here a null model goes straight to the mapper, so what comes back for a missing dog
		/// depends on IMap.
		/// </summary>
		public async Task<Dog> GetDogForMonitorFromLocal(Guid monitorId)
		{
			DogModel model = await _dogFacade.GetDogForMonitorFromLocal(monitorId);

			return MapToDomain(model);
		}

		public async Task<Dog> GetDogForMonitorFromRemote(string ieeeAddress)
		{
			DogModel model = await _dogFacade.GetDogForMonitorFromRemote(ieeeAddress);

			return MapToDomain(model);
		}

		public async Task<Dog> GetDogForMonitorFromRemote(Guid monitorId)
		{
			DogModel model = await _dogFacade.GetDogForMonitorFromRemote(monitorId);

			return MapToDomain(model);
		}

		public async Task<Dog> GetDogForMonitorIdFromLocal(Guid monitorId)
		{
			DogModel model = await _dogFacade.GetDogForMonitorIdFromLocal(monitorId);

			return MapToDomain(model);
		}

		public async Task<List<Dog>> GetFromLocal()
		{
			List<DogModel> models = await _dogFacade.GetFromLocal();
			return MapMultipleToDomain(models);
		}

		public event EventHandler<DogsFetchedEventArgs> DogsFetched;
		public event DogsFetchedEventHandler DogsFetchedDelegateHandler;

		/// <summary>
		/// Success is judged by the returned Value, not by its status: a null model becomes a
		/// GeneralFailure, while a non-null one is mapped back so the caller gets the dog as the
		/// inner facade returned it.
		/// </summary>
		public async Task<ResultOrDefault<Dog>> SaveDog(Dog domainDog)
		{
			var saveableModelDog = _mapper.MapTo<DogModel>(domainDog);
			ResultOrDefault<DogModel> dogModelResult = await _dogFacade.SaveDog(saveableModelDog);

			if (dogModelResult.Value == null)
			{
				return ResultOrDefault<Dog>.Failure(ResultStatus.GeneralFailure, "Dog Model Facade Returned Null Model");
			}

			return ResultOrDefault<Dog>.Successful(MapToDomain(dogModelResult.Value));
		}

		/// <summary>
		/// Maps one by one into a new list in the same order; an empty input gives an empty list,
		/// and a null input throws NullReferenceException from the foreach.
		/// </summary>
		private List<Dog> MapMultipleToDomain(List<DogModel> models)
		{
			List<Dog> domainDogs = new List<Dog>();

			foreach (var model in models)
			{
				Dog dogDomain = MapToDomain(model);
				domainDogs.Add(dogDomain);
			}

			return domainDogs;
		}

		private Dog MapToDomain(DogModel model) => _mapper.MapTo<Dog>(model);
    }
}
