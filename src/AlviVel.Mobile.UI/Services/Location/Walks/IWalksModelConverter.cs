/*
 * Converts walk DTOs into view models: months of walks for a dog in its time zone, and a Maybe
 * walk list mapped to a Maybe model list using the dog's current date.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Domain;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.ViewModels.Location.Walks;
using AlviVel.Mobile.UI.ViewModels.Location.Walks.Models;

namespace AlviVel.Mobile.UI.Services.Location.Walks
{
    public interface IWalksModelConverter
    {
        /// <summary>
        /// Takes a plain list, so unlike ConvertWalks it has no Maybe wrapping on input or output.
        /// </summary>
        List<MonthOfWalksViewModel> ConvertMonths(
            Guid dogId,
            List<MonthOfWalks> monthsOfWalks,
            TimeZoneInfo dogsTimeZone);

        Maybe<List<WalkListItemModel>> ConvertWalks(
            Maybe<List<WalkListItem>> walks,
            Date dateNowForDog,
            TimeZoneInfo dogsTimeZone);
    }
}
