/*
 * Extension method that turns the part of a string before any 'T' into a DateTime, by slicing
 * fixed positions counted from the end.
 */
using System;
namespace belroRel.Extensions
{
  public static class StringExtension
  {
      public static DateTime? formatDateString(this string str)
      {
				string v_dateOnly = str.Split('T')[0];
				string v_day = v_dateOnly.Substring(0, v_dateOnly.Length - 4);
				string v_year = v_dateOnly.Substring(v_dateOnly.Length - 4, 2);
	      string v_month = v_dateOnly.Substring(v_dateOnly.Length - 2, 2);
				// For "150612T…" the slices give day "15", year "06" and month "12", and
				// "06/12/15" is passed to DateTime.Parse. Fewer than four characters before the T
				// makes Substring throw, and the method never returns null.
				var dateNew = DateTime.Parse(v_year + "/" + v_month + "/" + v_day);
				return dateNew;
      }
  }
}
