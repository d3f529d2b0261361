using System;
using System.Globalization;

// a count-down to an expiry time (UTC wall clock); ToString() is the expiry time, which Attach() reads back
public class PRemainTime
{
	private const string FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffZ";

	private DateTime m_dtExpire;

	public PRemainTime()
	{
		m_dtExpire = _Now();
	}

	private static DateTime _Now()
	{
		return DateTime.UtcNow;
	}

	// expires h:m:s from now
	public void Reset(int hour, int min, int sec)
	{
		m_dtExpire = _Now().AddSeconds((double)hour * 3600 + (double)min * 60 + sec);
	}

	// expires day days from now
	public void ResetDay(int day)
	{
		m_dtExpire = _Now().AddDays(day);
	}

	// moves the expiry day days later
	public void AddDay(int day)
	{
		m_dtExpire = m_dtExpire.AddDays(day);
	}

	// reads a ToString() back; false (and unchanged) when str is empty or not a time
	public bool Attach(string str)
	{
		if (string.IsNullOrEmpty(str))
			return false;

		DateTime dt;
		if (!DateTime.TryParseExact(str, FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dt))
			return false;

		m_dtExpire = dt;
		return true;
	}

	public bool IsExpired()
	{
		return _Now() >= m_dtExpire;
	}

	// whole seconds left (rounded up), 0 once expired
	public int GetRemainSeconds()
	{
		double sec = Math.Ceiling((m_dtExpire - _Now()).TotalSeconds);
		return _Clamp(sec);
	}

	// whole seconds since the expiry, 0 before it
	public int GetPastSeconds()
	{
		double sec = Math.Floor((_Now() - m_dtExpire).TotalSeconds);
		return _Clamp(sec);
	}

	private static int _Clamp(double sec)
	{
		if (sec <= 0)
			return 0;
		if (sec >= int.MaxValue)
			return int.MaxValue;
		return (int)sec;
	}

	public override string ToString()
	{
		return m_dtExpire.ToString(FORMAT, CultureInfo.InvariantCulture);
	}

	// the time left as "hh:mm:ss" with the parts asked for; the first part shown holds the larger units left out
	public string ToFormatString(bool hour, bool min, bool sec)
	{
		int remain = GetRemainSeconds();
		string str = string.Empty;

		if (hour)
		{
			str = string.Format("{0:00}", remain / 3600);
			remain %= 3600;
		}

		if (min)
		{
			if (0 < str.Length)
				str += ":";
			str += string.Format("{0:00}", remain / 60);
			remain %= 60;
		}

		if (sec)
		{
			if (0 < str.Length)
				str += ":";
			str += string.Format("{0:00}", remain);
		}

		return str;
	}

	// days left, a started day counting as one
	public string ToDayString()
	{
		int remain = GetRemainSeconds();
		return (((long)remain + 86399) / 86400).ToString(CultureInfo.InvariantCulture);
	}
}
