/*
 * Stores and reads typed settings under full registry key paths, each type having a Save and a
 * matching Load that must agree on the stored form. Each Load hands its default to
 * Registry.GetValue, so a missing value yields the default, and it also returns the default when
 * GetValue gives null.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.Globalization;

namespace Raylib.IO {
  /// <summary>
  /// static helper methods for accessing registry
  /// </summary>
  public static class RegAccess {

    public static void Save ( string key, string valueName, string value ) {
      Registry.SetValue ( key, valueName, value, RegistryValueKind.String );
      }
    public static string Load ( string key, string valueName, string defaultValue ) {
      object aValue = Registry.GetValue ( key, valueName, defaultValue ) ;
      if ( aValue != null ) return ( (string) aValue);
      return ( defaultValue );
      }

    public static void Save ( string key, string valueName, bool value ) {
      int iValue = (value ? 1 : 0);
      Registry.SetValue ( key, valueName, iValue );
      }
    /// <summary>
    /// The default is turned into the same 1/0 form that Save writes. Any stored number other than
    /// 1 reads as false.
    /// </summary>
    public static bool Load ( string key, string valueName, bool defaultValue ) {
      int defaultIValue = 0;
      if ( defaultValue ) defaultIValue = 1;

      object aValue = Registry.GetValue ( key, valueName, defaultIValue ) ;
      if ( aValue != null ) return ( ((int)aValue) == 1 );
      return ( defaultValue );
      }

    public static void Save ( string key, string valueName, int value ) {
      Registry.SetValue ( key, valueName, value );
      }
    public static int Load ( string key, string valueName, int defaultValue ) {
      object aValue = Registry.GetValue ( key, valueName, defaultValue ) ;
      if ( aValue != null ) return ( (int)aValue);
      return ( defaultValue );
      }

    /// <summary>
    /// Saved as the 32-bit ARGB integer, so alpha is kept; opaque red, for example, is stored as
    /// 0xFFFF0000.
    /// </summary>
    public static void Save ( string key, string valueName, Color value ) {
      Registry.SetValue ( key, valueName, value.ToArgb() ) ;
      }
    public static Color Load ( string key, string valueName, Color defaultValue ) {
      object aValue = Registry.GetValue ( key, valueName, defaultValue.ToArgb() ) ;
      if ( aValue != null ) return ( Color.FromArgb ( (int) aValue ) );
      return ( defaultValue );
      }

    /// <summary>
    /// A float is neither an int nor a string, so SetValue stores its text in the current culture
    /// as a string value, for example 2,5 under a comma-decimal culture.
    /// </summary>
    public static void Save ( string key, string valueName, float value ) {
      Registry.SetValue ( key, valueName, value );
      }
    public static float Load ( string key, string valueName, float defaultValue ) {
      object aValue = Registry.GetValue ( key, valueName, defaultValue ) ;
      // Both points and commas are turned into the current separator, so stored 2.5 and 2,5 both
      // read back as 2.5.
      if ( aValue != null ) return ( Convert.ToSingle ( aValue.ToString ( ).Replace ( ".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator )
        .Replace ( ",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) ) );
      return ( defaultValue );
      }

    public static void Save ( string key, string valueName, double value ) {
      Registry.SetValue ( key, valueName, value );
      }
    public static double Load ( string key, string valueName, double defaultValue ) {
      object aValue = Registry.GetValue ( key, valueName, defaultValue ) ;
      if ( aValue != null ) {
        string s = aValue.ToString ( );
        // Points and commas are turned into the current decimal separator so values written
        // under a point- or comma-decimal culture can be read under another.
        s = s.Replace (".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ).Replace (",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) ;
        return ( Convert.ToDouble ( s ) );
        }
      return ( defaultValue );
      }

    /// <summary>
    /// Width and then height are written as 4-byte integers, then Fx*Fy floats of 4 bytes each,
    /// with x running fastest. A 3 by 2 array takes 8 + 6*4 = 32 bytes.
    /// </summary>
    public static void Save ( string key, string valueName, float [ , ] f ) {
      int Fx = f.GetLength ( 0 );
      int Fy = f.GetLength ( 1 );
      MemoryStream fs = new MemoryStream ( );

      // write Dimensions:
      fs.Write ( BitConverter.GetBytes ( Fx ), 0, 4);
      fs.Write ( BitConverter.GetBytes ( Fy ), 0, 4 );

      // write data:
      for ( int y = 0; y < Fy; y++ )
        for ( int x = 0; x < Fx; x++ ) {
          fs.Write ( BitConverter.GetBytes ( f[x,y] ), 0, 4 );
          }
      Registry.SetValue ( key, valueName, fs.ToArray ( ), RegistryValueKind.Binary );
      fs.Close ( );
      fs.Dispose ( );
      }

    /// <summary>
    /// When the value is missing, f keeps what the caller passed in; otherwise it is replaced by a
    /// new array of the stored size.
    /// </summary>
    public static void Load ( string key, string valueName, ref float [ , ] f ) {
      object aValue = Registry.GetValue ( key, valueName, null);
      if ( aValue != null ) {
        byte [ ] b = (byte[]) aValue;

        // get Dimensions:
        int Fx = BitConverter.ToInt32 (b, 0);
        int Fy = BitConverter.ToInt32 ( b, 4 );

        f = new float [ Fx, Fy ];
        // read data
        for ( int y = 0; y < Fy; y++ )
          for ( int x = 0; x < Fx; x++ ) {
            // The offset skips the 8 header bytes, so in a 3 by 2 array, element [1,1] starts at 8
            // + (1*3 + 1)*4 = 24.
            int pos = 8 + ( y * Fx + x ) * 4;
            f[x,y] = BitConverter.ToSingle ( b, pos );
            }
        return ;
        }
      } // method
    }
  } // namespace
