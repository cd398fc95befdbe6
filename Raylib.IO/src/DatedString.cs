/*
 * Pairs a text with a timestamp; CompareTo looks only at the timestamp, so sorting a list orders
 * it by time, and ToString prints date, time, then text.
 */
using System;

namespace Raylib.IO
{
	public struct DatedString : IComparable<DatedString>
	{
		public DateTime TimeStamp;
		public String value;
		public DatedString(DateTime dt, String s)
		{
			TimeStamp = dt;
			value = s;
		}

		public int CompareTo(DatedString other)
		{
			return TimeStamp.CompareTo(other.TimeStamp);
		}

		public override String ToString()
		{
			return String.Format("{0} {1} {2}", TimeStamp.ToLongDateString(), TimeStamp.ToLongTimeString(), value);
		}
	}
}
