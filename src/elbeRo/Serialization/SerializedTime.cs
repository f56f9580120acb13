/*
 * Stores a calendar date and time, to the minute, as five ints that both Unity and DataContract
 * serialization can persist. It converts to and from DateTime for arithmetic and comparison. Every
 * Add method and the + and - operators round-trip through DateTime, so any seconds in a result are
 * dropped. The comparison operators also go through ToDateTime, so both sides must be valid dates;
 * the zero defaults of the constructor are not. Ticks computes its value with its own range
 * checks, the way DateTime counts ticks since 1 January of year 1.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace elbeRo.Serialization
{

[Serializable]
[DataContract]
public struct SerializedTime
{
	[SerializeField]
	[DataMember]
	private int year;
	[SerializeField]
	[DataMember]
	private int month;
	[SerializeField]
	[DataMember]
	private int day;
	[SerializeField]
	[DataMember]
	private int hour;
	[SerializeField]
	[DataMember]
	private int minute;

	/// <summary>
	/// 10,000 ticks per millisecond matches DateTime's 100-nanosecond tick.
	/// </summary>
	private const long TicksPerMillisecond = 10000;
	private const long TicksPerSecond = TicksPerMillisecond * 1000;
	private const long TicksPerMinute = TicksPerSecond * 60;
	private const long TicksPerHour = TicksPerMinute * 60;
	private const long TicksPerDay = TicksPerHour * 24;

	public SerializedTime(int year = 0, int month = 0, int day = 0, int hour = 0, int minute = 0) {
		this.year = year;
		this.month = month;
		this.day = day;
		this.hour = hour;
		this.minute = minute;
	}

	/// <summary>
	/// Cumulative days before each month, with index 12 holding the year length; for example, index
	/// 2 gives 59 days before March in a common year.
	/// </summary>
	private static readonly int[] DaysToMonth365 = {
        0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365
    };
    private static readonly int[] DaysToMonth366 = {
        0, 31, 60, 91, 121, 152, 182, 213, 244, 274, 305, 335, 366
    };


	[IgnoreDataMember]
	public int Year {
		get { return year; }
	}
	[IgnoreDataMember]
	public int Month {
		get { return month; }
	}
	[IgnoreDataMember]
	public int Day {
		get { return day; }
	}
	[IgnoreDataMember]
	public int Minute {
		get { return minute; }
	}
	[IgnoreDataMember]
	public long Ticks {
		// Midnight of the date plus the time of day; hour and minute must be in range, or the
		// getter throws.
		get { return (DateToTicks(year, month, day) + TimeToTicks(hour, minute)); }
	}

	public DateTime ToDateTime() {
		// Seconds are always 0, since only minutes are stored.
		return new DateTime(year, month, day, hour, minute, 0);
	}

	public static SerializedTime FromDateTime(DateTime dateTime) {
		// Seconds and milliseconds of dateTime are discarded here.
		return new SerializedTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute);
	}

	public SerializedTime AddYears(int years) {
		return FromDateTime(ToDateTime().AddYears(years));
	}

	public SerializedTime AddMonths(int months) {
		return FromDateTime(ToDateTime().AddMonths(months));
	}

	public SerializedTime AddDays(int days) {
		return FromDateTime(ToDateTime().AddDays(days));
	}

	public SerializedTime AddMinutes(int minutes) {
		return FromDateTime(ToDateTime().AddMinutes(minutes));
	}

	// overriden so the compiler does not complain
	public override int GetHashCode()
	{
		// Year is not part of the hash, so values that differ only in year share a hash; Equals
		// still compares all five fields.
		return (month.GetHashCode () ^ (day.GetHashCode () << 2) ^ (hour.GetHashCode () >> 2) ^ (minute.GetHashCode () >> 1));
	}

	public override bool Equals(object other)
	{
		if (!(other is SerializedTime)) {
			return false;
		}
		SerializedTime d = (SerializedTime)other;
		// Field-by-field comparison, which works even for invalid dates, whereas == converts both
		// sides and can throw.
		return this.year.Equals(d.year) && this.month.Equals(d.month) && this.day.Equals(d.day) && this.hour.Equals(d.hour) && this.minute.Equals(d.minute);
	}

	private static long DateToTicks(int year, int month, int day)
    {
        if (year >= 1 && year <= 9999 && month >= 1 && month <= 12) {
            Int32[] daysTo = DateTime.IsLeapYear(year)? DaysToMonth366: DaysToMonth365;
            // The month length is the difference of neighbouring table entries; for February in a
            // leap year that is 60 - 31 = 29.
            if (day >= 1 && day <= daysTo[month] - daysTo[month - 1]) {
                int y = year - 1;
                // Days before this date: y * 365 plus the leap years before the year (y/4 - y/100
                // + y/400), plus the days before the month and within it. For 1 January of year 2,
                // y = 1, giving n = 365.
                int n = y * 365 + y / 4 - y / 100 + y / 400 +
                    daysTo[month - 1] + day - 1;
                return n * TicksPerDay;
            }
        }
        throw new ArgumentOutOfRangeException(null, "BadYearMonthDay");
    }

    private static long TimeToTicks(int hour, int minute)
    {
        if (hour >= 0 && hour < 24 && minute >= 0 && minute < 60) {
            // For 1:30 this is 5400 seconds, or 54,000,000,000 ticks.
            long seconds = hour * 3600L + minute * 60L;
            return seconds * TicksPerSecond;
        }
        throw new ArgumentOutOfRangeException(null, "BadHourMinuteSecond");
    }

	public static SerializedTime operator +(SerializedTime d, TimeSpan t)
    {
        return FromDateTime(d.ToDateTime() + t);
    }

	public static SerializedTime operator -(SerializedTime d, TimeSpan t)
    {
        return FromDateTime(d.ToDateTime() - t);
    }

	public static bool operator ==(SerializedTime d1, SerializedTime d2)
    {
        // Compares whole DateTimes, which throw for invalid fields, rather than fields as Equals
        // does.
        return d1.ToDateTime() == d2.ToDateTime();
    }

    public static bool operator !=(SerializedTime d1, SerializedTime d2)
    {
        return d1.ToDateTime() != d2.ToDateTime();
    }

    public static bool operator <(SerializedTime t1, SerializedTime t2)
    {
        return t1.ToDateTime() < t2.ToDateTime();
    }

    public static bool operator <=(SerializedTime t1, SerializedTime t2)
    {
        return t1.ToDateTime() <= t2.ToDateTime();
    }

    public static bool operator >(SerializedTime t1, SerializedTime t2)
    {
        return t1.ToDateTime() > t2.ToDateTime();
    }

    public static bool operator >=(SerializedTime t1, SerializedTime t2)
    {
        return t1.ToDateTime() >= t2.ToDateTime();
    }
}

}
