using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;


namespace Raylib.IO {
public class Processes {
  public const string STR_REPLACE = "###";
  public static string STR_WARNING = "Warning";
  public static string MSG_INSTANCE_ALREADY_RUNNING = "An Instance of '###' is already running.\nThis instance will be terminated!";
  public static string MSG_FOLLOWING_INSTANCES = "Following Instances containing '###1' are \nalready running and may cause conflicts:\n###2"+
    "\n\nDo you want to continue?";


  /// <summary>
  /// Frame 1 is the caller of this method; file and line are only filled when debug symbols are
  /// available.
  /// </summary>
  public static string ExceptionInfo() {
    StackFrame Frame = new StackFrame (1,true);
    String Str = "\nException at: " + Frame.GetFileName();
    Str += "\nMethod: " + Frame.GetMethod();
    Str += "\nLine,Column: ["+Frame.GetFileLineNumber()+","+Frame.GetFileColumnNumber()+"]";

    return ( Str );
    }
  
  
  /// <summary>
  /// Determines if another instance of the running application is running
  /// and optionally shows a message box and terminates this instance.
  /// </summary>
  /// <param name="Mode">Action to be taken in case another instance is running</param>
  /// <returns>true if another instance is already running</returns>
  public static bool ApplicationInstancesRunning ( TerminationMode Mode ) {
    // Get Application Name
    String ProcessName = Path.GetFileNameWithoutExtension ( Application.ExecutablePath );

    // Get actual process:
    Process ActualProcess = Process.GetCurrentProcess ( ) ;

    // Get all instances of this application:
    Process [] Prcs = Process.GetProcessesByName ( ProcessName );
    // The current process is itself in the list, so more than one entry means another copy exists.
    bool multi = (Prcs.Length > 1);

    if ( Prcs.Length > 1 && Mode != TerminationMode.NoAction ) {

      // If another instance is running, raise a message
      if ( Mode == TerminationMode.CloseThisInstance ) {
        MessageBox.Show ( MSG_INSTANCE_ALREADY_RUNNING.Replace ( STR_REPLACE, ProcessName ),
          STR_WARNING, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        // Application.Exit only asks message loops to end; the caller must act on the true return
        // value.
        Application.Exit();
        return true ;
        }

      else if ( Mode == TerminationMode.KillOtherInstances ) {
        // Kill All other instances:
        for ( int i = 0; i < Prcs.Length ; i++ ) {
          // HasExited is checked because a process may end between listing and killing it, and
          // Kill on an exited process throws.
          if ( Prcs[i].Id != ActualProcess.Id && !Prcs[i].HasExited ) Prcs [ i ].Kill ( ) ;
          }
        multi = false;
        }

      else if ( Mode == TerminationMode.CloseOtherInstances ) {
        // Close All other instances:
        for ( int i = 0; i < Prcs.Length ; i++ ) {
          // CloseMainWindow asks the other instance to close through its main window.
          if ( Prcs[i].Id != ActualProcess.Id && !Prcs[i].HasExited ) Prcs [ i ].CloseMainWindow ( ) ; }
        multi = false;
        }
      }

    return ( multi );
    } // method


  /// <summary>
  /// Determines if other instances of applications with a specific
  /// NameSubString are running and optionally shows a warning message box.
  /// Instances may be excluded with a list of program names.
  /// </summary>
  /// <param name="NameSubString">Substring in names of applications to be checked</param>
  /// <param name="ExcludeInstances">Names of applications to be excluded</param>
  /// <param name="ShowMessageBox">Shows a warning message box if true</param>
  /// <returns>true if instances are running and continue of processing is not allowed</returns>
  public static bool NameInstancesRunning ( string NameSubString, bool ShowMessageBox, string ExcludeInstances ) {
    // Names are compared in upper case so the match ignores case.
    NameSubString = NameSubString.ToUpper();

    // Get actual process:
    String ActualProcess = Path.GetFileNameWithoutExtension ( Application.ExecutablePath );

    // Get all active processes:
    Process [] Prcs = Process.GetProcesses ( );
    String Error = "";

    ExcludeInstances = ExcludeInstances.ToUpper();
    for ( int i = 0; i < Prcs.Length ; i++ ) {

      // Only the first process with this program's own name is skipped; further copies of it are
      // reported.
      if ( Prcs [ i ].ProcessName == ActualProcess ) ActualProcess = "";
      else {
        String aProcess = Prcs [ i ].ProcessName.ToUpper();
        // The exclude list is a plain string searched by substring, so any name contained in it is
        // excluded.
        if ( ExcludeInstances.IndexOf(aProcess)<0 && aProcess.IndexOf ( NameSubString ) >= 0 ) Error += "\n\t" + Prcs [ i ].ProcessName;
        }
      }

    if ( Error != "" ) {
      // Without a message box the method returns false even when matches were found.
      if ( ShowMessageBox && MessageBox.Show ( MSG_FOLLOWING_INSTANCES.Replace ( STR_REPLACE+'1', NameSubString).Replace ( STR_REPLACE+'2', Error ),
          STR_WARNING, MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) != DialogResult.Yes ) {
        // If another instance is running, raise a message
        Application.Exit();
        // True only when the user declined to continue.
        return true ;
        }
      }
    return false;
    }

  public static bool NameInstancesRunning ( string NameSubString, bool ShowMessageBox){
    return ( NameInstancesRunning ( NameSubString, ShowMessageBox, "" ) ) ;
    }
  } // class
}  //namespace
