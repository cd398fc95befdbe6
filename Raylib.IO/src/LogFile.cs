using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;


namespace Raylib.IO {
/// <summary>
/// Class for logging events to Logfile (debugging)
/// </summary>
public class LogFile : ILog {

  public readonly string FileName ;   // Read-only. Must be set in constructor
  public readonly bool append ;       // Read-only. Must be set in constructor

  public static string MSG_ERROR_CREATING_FILE = "Error creating file" ;
  public static string MSG_ERROR_ACCESSING_FILE = "Error accessing file" ;

  public bool Enabled;
  public bool IncludeThreadName;
  public bool TimeAbsolute;
  public bool IncludeDate;
  public uint LogLevel ;
  protected DateTime LastTime ;
  public bool Binary;              // if true, write binary
  public bool DecodeHex = true;    // if true, interpret hex characters and write as text

  /// <summary>
  /// Stopwatch ticks per millisecond, e.g. a 10,000,000 Hz counter gives 10,000 ticks per ms.
  /// </summary>
  private long fq = Stopwatch.Frequency / 1000 ;
  /// <summary>
  /// Start point for the relative time column; Log resets it on every entry.
  /// </summary>
  private long tick = Stopwatch.GetTimestamp();    // for measurement of time


  /// <summary>
  /// Constructor of LogFile
  /// </summary>
  public LogFile() {
    FileName = Environment.GetFolderPath ( Environment.SpecialFolder.Personal );
    // Falls back to the drive root when no personal folder is known.
    if ( FileName == "" ) FileName = "C:\\";
    FileName = Path.Combine ( FileName, @"Teldadex" );
    String AppName = Path.GetFileNameWithoutExtension( Application.ExecutablePath );
    FileName = Path.Combine ( FileName, AppName );
    // The directory must exist before StreamWriter can create the log file inside it.
    Directory.CreateDirectory ( FileName );  // Create directories if required
    FileName = Path.Combine ( FileName, AppName+".Log.txt" );

    Initialize( true );
    }

  public LogFile ( string aFileName ) {
    this.FileName = aFileName;
    Initialize ( true );
    }

  public LogFile ( string FileName, bool append, bool WriteInitialHeader ) {
    this.FileName = FileName;
    this.append = append;
    Initialize ( WriteInitialHeader );
    }


  /// <summary>
  /// Opening the writer here creates or truncates the file; with append false (the default for the
  /// first two constructors) each run starts an empty log.
  /// </summary>
  private void Initialize ( bool WriteInitialHeader ) {

    StreamWriter Stream = null;
    try {
      Stream = new StreamWriter ( FileName, append );
      }
    catch ( Exception e ) {
      MessageBox.Show ( LogFile.MSG_ERROR_CREATING_FILE + ": " + FileName +" : "+ e.Message,
        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error );
      // On failure no header is written and LastTime stays unset, but later Log calls still try to
      // open the file.
      return;
      }

    if ( WriteInitialHeader ) {
      Stream.WriteLine ( Path.GetFileName(FileName) +
        " : LogFile from : " + DateTime.Now.ToString() ) ;
      Stream.WriteLine ( );
      Stream.WriteLine ( "ms           LogEntry"  ) ;
      }
    Stream.Close();
    LastTime = DateTime.Now;
    }



  /// <summary>
  /// Logs the contents of a text to the Logfile
  /// </summary>
  /// <param name="value">Text to be logged</param>
  public void Log ( String value ) {
    if ( !Enabled ) return;

    bool Success = false ;
    int Retries = 0 ;
    string ErrText = "";
    DateTime now ;
    double DifferenceMillisecValue;

    // The file is reopened and closed on every entry, so the lock keeps concurrent callers from
    // interleaving lines or fighting over the file handle.
    lock ( this ) {
      now = DateTime.Now;	// get actual time
      // Milliseconds since the previous entry, e.g. 25,000 ticks at 10,000 ticks/ms gives 2.5.
      DifferenceMillisecValue = (double) ( Stopwatch.GetTimestamp() - tick ) / (double) fq ;
      tick = Stopwatch.GetTimestamp();
      StreamWriter LogStream = null;
      // Up to three attempts 200 ms apart, so a file briefly locked by another process is
      // tolerated for about 600 ms.
      do {
        // Open File in append mode:
        try {
          LogStream = new StreamWriter ( FileName, true );
          Success = true ;
          }
        catch ( Exception e ) {
          ErrText = e.Message ;
          Retries++ ;
          Thread.Sleep(200);
          }
        } while ( !Success && Retries<3 );

      if ( !Success ) {
        MessageBox.Show (LogFile.MSG_ERROR_ACCESSING_FILE + ": " + FileName + " : "+ErrText,
          Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        // Returning here releases the lock; the entry is lost.
        return;
        }

      TextWriter TW = TextWriter.Synchronized( LogStream );

      if ( TimeAbsolute ) {  // -> write time as absolute DatTime value
        if ( IncludeDate ) TW.Write ( now.ToShortDateString() + " " ) ;
        TW.Write ( now.ToString ( "HH:mm:ss,fff" )+" " );
        }
      else LogStream.Write ( DifferenceMillisecValue.ToString("000000.0000")+" " );

      // Write thread name to logfile:
      if ( IncludeThreadName ) TW.Write ( Thread.CurrentThread.Name + "  " ) ;

      // then write Logfile Entry
      if ( value != null ) {
        // Each char is cut to its low byte, so characters above 255 lose their high bits before
        // being written.
        if ( DecodeHex ) {        // Decode Hex values to chars:
          foreach ( char c in value ) {
            Byte b = (Byte) c;    // convert to value of byte
            // Binary mode writes every byte as two hex digits and a space, e.g. "AB" becomes "41
            // 42 ".
            if ( Binary ) TW.Write ( b.ToString ( "X2" ) + " " );
            else {
              //decode Hexadecimal character to text:
              if ( b < 32 || b > 127 ) TW.Write ("[" + b.ToString ( "X2")+ "]" ); // hex representation in text file
              else TW.Write ( (Char)b );               // standard ASCII character
              }
            }
          TW.WriteLine ( ) ;
          }
        else TW.WriteLine(value);

        // A null value writes only the time and thread prefix, without a line end.
        TW.Flush();
        }

      LogStream.Close();
      LastTime = now;
      }
    }



  /// <summary>
  /// Logs the contents of an Exception to the LogFile
  /// </summary>
  /// <param name="Exception">Exception object to be logged</param>
  /// <returns>Logged content of the Exception</returns>
  public String Log ( Exception Exception ) {
    // The full text is returned as well as logged so the caller can show it; it is logged even
    // when logging is disabled, since Log(String) checks Enabled itself.
    string Result = Application.ProductName + " " + Application.ProductVersion +" "+
    		DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() +
    		"\r\n   Exception:" + Exception.Message +
    		"\r\n       Source:" + Exception.Source +
    		"\r\n       Data:" + String.Join ( ", ", Exception.Data.Keys.Cast<Object> ( ).Select ( k => k + "=" + Exception.Data[k] ).ToArray ( ) ) +
    		"\r\n       TargetSite:" ;
    if ( Exception.TargetSite == null ) Result = Result + "null" ;
    else Result = Result + Exception.TargetSite.ToString ( ) ;
    Result = Result +
    		"\r\n       StackTrace:" + Exception.StackTrace +
    		"\r\n       HelpLink:" + Exception.HelpLink +
    		"\r\n\r\n" ;
    Log(Result);
    return ( Result ) ;
    } // method
  } // class
}  // Namespace
