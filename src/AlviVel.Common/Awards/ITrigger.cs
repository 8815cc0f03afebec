/*
 * Describes what caused an award check and which dogs it affects. TriggerType is a flags enum in
 * which each base member has its own power of two, so members combine with bitwise OR. Aliases
 * such as EndOfDay and GoalStreak share DogDayChange's bit.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using AlviVel.Common.Domain;

namespace AlviVel.Common.Awards
{
	public interface ITrigger
	{
		TriggerType TriggerType { get; }
		[NotNull] List<Dog> DogsAffected { get; }
	}

	[Flags]
	public enum TriggerType
	{
		MonitorFetch = 1,
		CloudDataSync = 2,
		WeightMeasurement = 4,
		IdealWeightSet = 8,
		AddProfilePhoto = 16,
		AppStart = 32,
		AppResume = 64,
		DogDayChange = 128,
		RefurFriend = 256,
		OnLogIn = 512,
		LocationMonitorActive = 1024,
		AppDownload = 2048,
		DailyActivityGoalAchieved = 4096,
		DailyActivityGoalAchieved3YearsInARow = 8192,
		DogBirthday = 16384,
		MembershipAnniversary = 32768,
		AttemptedMonitorEvent = 65536,
		EndOfDay = DogDayChange,
		ActivityCreated = MonitorFetch,
		/// <summary>
		/// Equals 32 | 64 = 96, so a flag test for either app start or app resume matches it.
		/// </summary>
		AppOpened = AppStart | AppResume,
		NewActivityData = MonitorFetch | CloudDataSync,

		// Helpful combinations of triggers
		ActivityChange = MonitorFetch | CloudDataSync | AppStart | OnLogIn,
		AppOpenTimeChange = AppResume | AppStart | DogDayChange,
		DailyHikeSessions = 131072,
		WeeklySessions = 262144,
		YearlyDistance = 524288,
		YearlyDuration = 1048576,
		LabAnalyses = 2097152,
		GoalStreak = EndOfDay,
		OwnerMembershipAnniversary = MembershipAnniversary,
		/// <summary>
		/// ~0 sets every bit, including bits that no member names.
		/// </summary>
		AllTriggers = ~0
	}
}
