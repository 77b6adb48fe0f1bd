/*
 * Turns strings into bool or int with fallbacks and formats a time with an optional GMT offset.
 */
using System;

namespace AlvaVia.Functions
{
	/// <summary>
	/// Conversion functions
	/// </summary>
	public class Conversions
	{
		public static bool StringToBool(string value)
		{
			if (value==null)
				return (false);
			// "YES" lowers to "yes" and gives true, while "2" gives false.
			switch(value.ToLower())
			{
				case "true":
					return (true);
				case "yes":
					return (true);
				case "1":
					return (true);
				default:
					return (false);
			}
		}

		public static int StringToInt(string value,int FailValue)
		{
			try
			{
				return (int.Parse(value));
			}
			catch
			{
				//use the default value
				return (FailValue);
			}
		}

		public static string UtcDateToString(DateTime date,int UtcOffsetInMinutes,bool UtcOffsetSpecified)
		{
			// For an offset of -330, Hours is -5 and Minutes is -30 and Ticks is negative, which
			// gives "(GMT -5:30)". Only the time of day is printed.
			TimeSpan ts=new TimeSpan(0,UtcOffsetInMinutes,0);
			string s="";
			if (UtcOffsetSpecified)
			{
				s="(GMT "+(ts.Ticks<0 ? "-" : "+")+Math.Abs(ts.Hours).ToString();
				if (ts.Minutes!=0)
				{
					s+=":"+Math.Abs(ts.Minutes).ToString();
				}
				s+=")";
			}
			return (date.ToLongTimeString()+s);
		}
	}
}
