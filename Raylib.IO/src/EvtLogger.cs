using System;
using System.Collections.Generic;
using System.IO;

namespace Raylib.IO
{
	/// <summary>
	/// Keeps one append-only text file per day in logDir, named from the event date, and answers
	/// range queries by picking files whose date falls in the range.
	/// </summary>
	public class EvtLogger
	{
		private const String logExt = ".log";

		public static String MSG_ERROR_CREATING_FILE = "Error creating file";
		public static String MSG_ERROR_ACCESSING_FILE = "Error accessing file";

		private DateTime oldestFileDate;
		public DateTime OldestFileDate { get { return oldestFileDate; } }

		/// <summary>
		/// Kinds are bit flags so GetEvents can take several at once, e.g. Alarm | SystemEvent = 5.
		/// </summary>
		[Flags]
		public enum EventType
		{
			None = 0,
			Alarm = 1,
			UserAction = 2,
			SystemEvent = 4
		}

		private char[] fieldSep = new char[] {'|'};
		private char[] dateSep = new char[] {'_'};

		// log file names are stored as yyyy_mm_dd.log
		private String logDir;
		public EvtLogger(String logDir)
		{
			this.logDir = logDir;
			oldestFileDate = FindOldestDate();
		}

		public void Log(EventType et, String evtString)
		{
			Log(et, DateTime.Now, evtString);
		}

		public void Log(EventType et, DateTime evtTime, String evtString)
		{
			String dtStr = evtTime.ToString("yyyy_MM_dd");
			// logDir is joined by plain concatenation, so it must end with a directory separator
			// or the file lands beside the folder.
			String fileName = logDir + dtStr + logExt;

			StreamWriter sw = null;
			try
			{
				// If the file cannot be opened the event is dropped silently; sw is still null
				// here, so the close in the catch never runs.
				sw = new StreamWriter(fileName, true);
			}
			catch
			{
				if (sw != null)
				{
					sw.Close();
				}
				return;
			}

			TextWriter tw = TextWriter.Synchronized(sw);

			try
			{
				// Line breaks become spaces so that each event stays one line of the file.
				String s = String.Format("{0}{1}{2}{3}{4}",
					(int) et, fieldSep[0], evtTime.ToBinary(), fieldSep[0], evtString
				).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
				tw.WriteLine(s);
			}
			finally
			{
				sw.Close();
			}
		}

		public List<DatedString> GetEvents(DateTime startDate, DateTime endDate, EventType eventTypes)
		{
			List<DatedString> result = new List<DatedString>();
			List<String> files = filesBetweenDates(startDate, endDate);
			String[] fields;

			StreamReader sr = null;
			TextReader tr = null;

			foreach (String fileName in files)
			{
				try
				{
					sr = new StreamReader(fileName);
					tr = TextReader.Synchronized(sr);
					while (tr.Peek() >= 0)
					{
						fields = tr.ReadLine().Split(fieldSep, 3);
						EventType et = (EventType) int.Parse(fields[0]);
						// Any shared bit selects the line; passing None matches nothing.
						if ((et & eventTypes) > 0)
						{
							// The message is everything after the second '|', so it may hold '|'
							// itself.
							result.Add(new DatedString(DateTime.FromBinary(long.Parse(fields[1])), fields[2]));
						}
					}
				}
				finally
				{
					if (sr != null)
					{
						sr.Close();
					}
				}
			}
			// Files come back from the directory in no set order, so the merged list is sorted by
			// time stamp here.
			result.Sort(); // by DateTime
			return result;
		}

		// find the oldest log file
		private DateTime FindOldestDate()
		{
			// With no files, or only newer ones, the answer is the current time.
			DateTime result = DateTime.Now;
			String[] fileNames = Directory.GetFiles(logDir, "????_??_??" + logExt);
			DateTime dt;
			foreach (String s in fileNames)
			{
				// Only names shaped like yyyy_MM_dd.log are listed, so other files in logDir are
				// passed over.
				dt = DateFromFileName(s);
				result = (dt < result) ? dt : result;
			}
			return result;
		}

		private List<String> filesBetweenDates(DateTime startDate, DateTime endDate)
		{
			String[] fileNames = Directory.GetFiles(logDir, "????_??_??" + logExt);
			DateTime dt;

			List<String> result = new List<String>();
			foreach (String s in fileNames)
			{
				dt = DateFromFileName(s);
				// File dates are midnight, so the start is taken at its day; a start or end date
				// with a time part still includes that day's file.
				if (dt >= startDate.Date && dt <= endDate)
				{
					result.Add(s);
				}
			}
			return result;
		}

		private DateTime DateFromFileName(String fileName)
		{
			String name = Path.GetFileNameWithoutExtension(fileName);
			// file names are stored as yyyy_mm_dd.log
			String[] fields = name.Split(dateSep);
			return new DateTime(int.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2]));
		}
	}
}
