/*
 * Reads typed values out of a string-to-object dictionary. Each getter falls back to a default
 * instead of throwing when the dictionary is null, the key is null or empty, or the key is absent.
 * The numeric, date and bool getters convert through the value's ToString and a TryParse, so a
 * failed parse also yields the default. The sex and constellation getters instead unbox the stored
 * value directly.
 */
using System;
using System.Collections.Generic;
using Protocols;

public class DictionaryTool
{
	public static string TryGetString(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			return dic[key].ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// The stored value must be a boxed int for the cast to succeed; a boxed long or a string
	/// throws instead of returning ESex.None.
	/// </summary>
	public static ESex TryGetSex(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			return (ESex)((int)dic[key]);
		}
		return ESex.None;
	}

	public static long TryGetLong(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			long result = 0L;
			// Parsing the text form accepts any boxed numeric type or a numeric string; text such
			// as "12abc" fails to parse and gives 0.
			bool parsed = long.TryParse(dic[key].ToString(), out result);
			return (!parsed) ? 0 : result;
		}
		return 0L;
	}

	public static ulong TryGetULong(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			ulong result = 0uL;
			bool parsed = ulong.TryParse(dic[key].ToString(), out result);
			return (!parsed) ? 0 : result;
		}
		return 0uL;
	}

	public static int TryGetInt(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			int result = 0;
			bool parsed = int.TryParse(dic[key].ToString(), out result);
			return (!parsed) ? 0 : result;
		}
		return 0;
	}

	public static uint TryGetUInt32(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			uint result = 0u;
			bool parsed = uint.TryParse(dic[key].ToString(), out result);
			return (!parsed) ? 0 : result;
		}
		return 0u;
	}

	/// <summary>
	/// An absent key and unparsable text both return the same fixed fallback date, so callers
	/// cannot tell the two cases apart.
	/// </summary>
	public static DateTime TryGetDate(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			DateTime result = default(DateTime);
			bool parsed = DateTime.TryParse(dic[key].ToString(), out result);
			return (!parsed) ? new DateTime(1990, 1, 1) : result;
		}
		return new DateTime(1990, 1, 1);
	}

	public static bool TryGetBool(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			// Parsing as a byte means "1" or "255" is true and "0" is false, while "true" or "256"
			// fail to parse and give false.
			byte result = 0;
			bool parsed = byte.TryParse(dic[key].ToString(), out result);
			return parsed && result != 0;
		}
		return false;
	}

	public static EConstellation TryGetConstellation(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			// Like TryGetSex, this needs a boxed int, and any other stored type throws.
			return (EConstellation)((int)dic[key]);
		}
		return EConstellation.None;
	}

	public static EBloodType TryGetBloodType(Dictionary<string, object> dic, string key)
	{
		if (dic != null && !string.IsNullOrEmpty(key) && dic.ContainsKey(key))
		{
			int result = 0;
			// Unlike the two unboxing getters, this goes through the value's text form, so any
			// numeric type works, and unparsable text maps to enum value 0.
			bool parsed = int.TryParse(dic[key].ToString(), out result);
			return (EBloodType)((!parsed) ? 0 : result);
		}
		return EBloodType.None;
	}
}
