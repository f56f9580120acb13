/*
 * Represents a game time or span as a float count of minutes, which may be negative or fractional;
 * days, hours and minutes are derived from it at 1440 minutes per day. Arithmetic, comparison and
 * equality all act on that single value. Implicit conversions to and from float let callers mix
 * times with plain numbers. Text output is built from the absolute value, and the real-time
 * conversions scale by the game time manager's normal speed.
 */
using elbeRo;
using System;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;

namespace Caravan.GameTime
{
	[Serializable]
	[DataContract]
	public struct CaravanTime
	{
		[IgnoreDataMember]
		public const int MINUTES_PER_HOUR = 60;

		[IgnoreDataMember]
		public const int MINUTES_PER_DAY = 1440;

		[DataMember]
		[SerializeField]
		public float val;

		[IgnoreDataMember]
		public bool IsTimeOfDayOnly => val >= 0f && val < 1440f;

		[IgnoreDataMember]
		public float TotalDays => val / 1440f;

		[IgnoreDataMember]
		public float TotalHours => val / 60f;

		[IgnoreDataMember]
		public float TotalMinutes => val;

		/// <summary>
		/// Days, Hours and Minutes use the absolute value, so -90 gives 0 days, 1 hour and 30
		/// minutes; the sign survives only in ToString.
		/// </summary>
		[IgnoreDataMember]
		public int Days => Mathf.FloorToInt(Mathf.Abs(val) / 1440f);

		[IgnoreDataMember]
		public int Hours => Mathf.FloorToInt(Mathf.Abs(val) % 1440f / 60f);

		[IgnoreDataMember]
		public int Minutes => Mathf.FloorToInt(Mathf.Abs(val) % 60f);

		/// <summary>
		/// The fraction of a minute: 90.25 gives 0.25, which GetRemainderString shows as .250.
		/// </summary>
		[IgnoreDataMember]
		public float Remainder => Mathf.Abs(val) % 1f;

		public CaravanTime(float value)
		{
			val = value;
		}

		public CaravanTime(int days, int hours, int minutes)
		{
			val = (float)minutes + (float)hours * 60f + (float)days * 1440f;
		}

		public static CaravanTime FromMinutes(int minutes)
		{
			// The int widens to float and then becomes a CaravanTime through the implicit
			// conversion, so the user-defined + performs the addition.
			return default(CaravanTime) + minutes;
		}

		public static CaravanTime FromHours(int hours)
		{
			return default(CaravanTime) + hours * 60;
		}

		public static CaravanTime FromDays(int days)
		{
			return default(CaravanTime) + days * 1440;
		}

		public CaravanTime GetTimeOfDay()
		{
			// Drops the sign before wrapping: 1530 gives 90, and -90 also gives 90.
			return Mathf.Abs(val) % 1440f;
		}

		public void AddHours(int hours)
		{
			val += hours * 60;
		}

		public void AddDays(int days)
		{
			val += (float)(days * MINUTES_PER_DAY);
		}

		public void AddMinutes(int minutes)
		{
			val += (float)minutes;
		}

		public override int GetHashCode()
		{
			return val.GetHashCode();
		}

		public override bool Equals(object other)
		{
			// Uses float.Equals, which, unlike ==, treats NaN as equal to itself.
			if (!(other is CaravanTime))
			{
				return false;
			}
			CaravanTime caravanTime = (CaravanTime)other;
			return val.Equals(caravanTime.val);
		}

		public override string ToString()
		{
			// Prints a minus sign only when there are no whole days: 1530 gives "1d 01h 30m", -90
			// gives "- 01h 30m" and -1530 prints as "1d 01h 30m", losing its sign.
			return ((Days != 0) ? (Days + "d") : ((val < 0f) ? "-" : string.Empty)) + " " + string.Format("{0:00}", Hours) + "h " + string.Format("{0:00}", Minutes) + "m";
		}

		public string GetLocalized()
		{
			// Minutes are left out, so any value under one hour yields an empty string.
			StringBuilder stringBuilder = new StringBuilder();
			if (Days != 0)
			{
				stringBuilder.Append(Days.ToString());
				stringBuilder.Append(" ");
				stringBuilder.Append((Days != 1) ? Localizer.Get("Days", null) : Localizer.Get("Day", null));
			}
			if (Hours != 0)
			{
				if (Days != 0)
				{
					stringBuilder.Append(" ");
				}
				stringBuilder.Append(Hours.ToString());
				stringBuilder.Append(" ");
				stringBuilder.Append((Hours != 1) ? Localizer.Get("Hours", null) : Localizer.Get("Hour", null));
			}
			return stringBuilder.ToString();
		}

		public string GetLocalizedShort()
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (Days != 0)
			{
				stringBuilder.Append(Days.ToString());
				stringBuilder.Append("d");
			}
			if (Hours != 0)
			{
				if (Days != 0)
				{
					stringBuilder.Append(" ");
				}
				stringBuilder.Append(Hours.ToString());
				stringBuilder.Append("h");
			}
			return stringBuilder.ToString();
		}

		public string GetRemainderString()
		{
			return $".{Mathf.RoundToInt(Remainder * 1000f):000}";
		}

		public static CaravanTime FromRealtimeSeconds(float seconds)
		{
			// NormalSpeed acts as game minutes per real second here; both conversions need the
			// GameTimeManager instance to exist.
			return GameTimeManager.Instance.NormalSpeed * seconds;
		}

		public float ToRealtimeSeconds()
		{
			return val / (float)GameTimeManager.Instance.NormalSpeed;
		}

		public static CaravanTime operator +(CaravanTime t1, CaravanTime t2)
		{
			return new CaravanTime
			{
				val = t1.val + t2.val
			};
		}

		public static CaravanTime operator -(CaravanTime t1, CaravanTime t2)
		{
			return new CaravanTime
			{
				val = t1.val - t2.val
			};
		}

		public static bool operator ==(CaravanTime t1, CaravanTime t2)
		{
			return t1.val == t2.val;
		}

		public static bool operator !=(CaravanTime t1, CaravanTime t2)
		{
			return t1.val != t2.val;
		}

		public static bool operator >(CaravanTime t1, CaravanTime t2)
		{
			return t1.val > t2.val;
		}

		public static bool operator >=(CaravanTime t1, CaravanTime t2)
		{
			return t1.val >= t2.val;
		}

		public static bool operator <(CaravanTime t1, CaravanTime t2)
		{
			return t1.val < t2.val;
		}

		public static bool operator <=(CaravanTime t1, CaravanTime t2)
		{
			return t1.val <= t2.val;
		}

		public static implicit operator float(CaravanTime t)
		{
			return t.val;
		}

		public static implicit operator CaravanTime(float t)
		{
			return new CaravanTime
			{
				val = t
			};
		}
	}
}
