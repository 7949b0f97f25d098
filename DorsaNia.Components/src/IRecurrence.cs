namespace DorsaNia.Components
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Base functionality for all recurrence rules
	/// </summary>
	internal interface IRecurrence
	{
		/// <summary>
		/// Gets matching dates over a range.
		/// </summary>
		/// <param name="start">The start.</param>
		/// <param name="end">The end.</param>
		List<DateTime> GetAllMatchingDatesOverRange(DateTime start, DateTime end);

		/// <summary>
		/// Gets all matching dates.
		/// </summary>
		/// <returns>List of dates</returns>
		List<DateTime> GetAllMatchingDates();

		/// <summary>
		/// Checks to see if this value falls within the recurrance.
		/// </summary>
		/// <param name="value">Value to check for recurrance.</param>
		/// <returns>Returns true if matches.</returns>
		bool Matches(DateTime value);

		/// <summary>
		/// Gets next match
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>Next recurrance.</returns>
		DateTime Next(DateTime value);

		/// <summary>
		/// Gets the previous recurrance.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>Previous recurrance.</returns>
		DateTime Previous(DateTime value);

		/// <summary>
		/// iCal RRULE
		/// </summary>
		/// <returns>RRULE</returns>
		string GetRule();

	}

	/// <summary>
	/// Recurrence frequence
	/// </summary>
	public enum RecurrenceFrequence
	{
		SECONDLY = 1,
		MINUTELY = 2,
		HOURLY = 3,
		DAILY = 4,
		WEEKLY = 5,
		MONTHLY = 6,
		YEARLY = 7
	}

	/// <summary>
	/// Represents recurrence grammar keys
	/// </summary>
	public enum RecurrenceGrammarKey
	{
		FREQ = 1,
		INTERVAL = 2,
		UNTIL = 3,
		COUNT = 4,
		BYMONTH = 5,
		BYWEEKNO = 6,
		WKST = 7,
		BYYEARDAY = 8,
		BYMONTHDAY = 9,
		BYDAY = 10,
		BYHOUR = 11,
		BYMINUTE = 12,
		BYSECOND = 13,
		BYSETPOS = 14
	}


	/// <summary>
	/// Represents the DateTime day of week.
	/// </summary>
	public enum RecurrenceWeekDay
	{
		SU = 0,
		MO = 1,
		TU = 2,
		WE = 3,
		TH = 4,
		FR = 5,
		SA = 6
	}
}
