using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Typed reads over MiniJSON values (long, double, string, bool, null). A missing key, a null or
/// a value that does not convert gives the default. Numbers may also arrive as strings ("12",
/// "1.5"), and bools as 1/0 or "true"/"false"/"1"/"0".
/// </summary>
public static class JsonUtil
{
	public static int ReadInt(IDictionary<string, object> d, string key, int def)
	{
		object o;
		return TryGet(d, key, out o) ? ParseInt(o, def) : def;
	}

	public static float ReadFloat(IDictionary<string, object> d, string key, float def)
	{
		object o;
		return TryGet(d, key, out o) ? ParseFloat(o, def) : def;
	}

	public static bool ReadBool(IDictionary<string, object> d, string key, bool def)
	{
		object o;
		return TryGet(d, key, out o) ? ParseBool(o, def) : def;
	}

	public static string ReadString(IDictionary<string, object> d, string key, string def)
	{
		object o;
		if (!TryGet(d, key, out o) || o == null)
		{
			return def;
		}
		string s = o as string;
		return s ?? Convert.ToString(o, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A date string ("yyyy-MM-dd HH:mm:ss" or any invariant form) or Unix seconds, as local time;
	/// DateTime.MinValue when missing or unreadable.
	/// </summary>
	public static DateTime ReadDateTime(IDictionary<string, object> d, string key)
	{
		object o;
		if (!TryGet(d, key, out o) || o == null)
		{
			return DateTime.MinValue;
		}
		string s = o as string;
		DateTime date;
		if (s != null && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
		{
			return date;
		}
		double seconds;
		if (ToDouble(o, out seconds))
		{
			return DateTimeOffset.FromUnixTimeSeconds((long)seconds).LocalDateTime;
		}
		return DateTime.MinValue;
	}

	public static int ParseInt(object o, int def = 0)
	{
		if (o is long)
		{
			return (int)(long)o;
		}
		double v;
		return ToDouble(o, out v) ? (int)v : def;
	}

	public static float ParseFloat(object o, float def = 0)
	{
		double v;
		return ToDouble(o, out v) ? (float)v : def;
	}

	public static bool ParseBool(object o, bool def = false)
	{
		if (o is bool)
		{
			return (bool)o;
		}
		string s = o as string;
		bool b;
		if (s != null && bool.TryParse(s.Trim(), out b))
		{
			return b;
		}
		double v;
		return ToDouble(o, out v) ? v != 0 : def;
	}

	/// <summary>
	/// A JSON array of strings, e.g. ["a","b"].
	/// </summary>
	public static string ListToJsonStr(List<string> list)
	{
		return MiniJSON.Json.Serialize(list);
	}

	private static bool TryGet(IDictionary<string, object> d, string key, out object o)
	{
		o = null;
		return d != null && key != null && d.TryGetValue(key, out o);
	}

	private static bool ToDouble(object o, out double v)
	{
		v = 0;
		if (o == null)
		{
			return false;
		}
		if (o is bool)
		{
			v = (bool)o ? 1 : 0;
			return true;
		}
		string s = o as string;
		if (s != null)
		{
			return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		}
		IConvertible c = o as IConvertible;
		if (c == null)
		{
			return false;
		}
		try
		{
			v = c.ToDouble(CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
