/*
 * Event argument types: one reports a connect or disconnect together with a device path, the other
 * reports a TransferType. Both hold readonly fields set only in their constructors.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Raylib.IO {
  [ClassInterface ( ClassInterfaceType.AutoDual )]
  public class ConnectEventArgs : EventArgs {
    public readonly bool Connected;
    public readonly string DevicePath;

    public ConnectEventArgs ( string DevicePath, bool Connected ) {
      this.Connected = Connected;
      this.DevicePath = DevicePath;
      }

    /// <summary>
    /// Used when no device path is known; the path is then an empty string.
    /// </summary>
    public ConnectEventArgs ( bool Connected ) : this ( "", Connected ) { }
    }

  [ClassInterface(ClassInterfaceType.AutoDual)]
  public class TransferEventArgs : EventArgs {
    public readonly TransferType TransferType;

    public TransferEventArgs ( TransferType Type ) {
      TransferType = Type;
      }
    }
  }
