/*
 * Event data for progress reports. It carries a state enum value, a message and a position Index
 * out of MaxIndex, all fixed at construction, plus two settable flags.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Raylib.IO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ProgressEventArgs : EventArgs
    {
        public readonly Enum State;
        public readonly string Message;
        public readonly int Index;
        public readonly int MaxIndex;
        /// <summary>
        /// Active and Visible are not readonly and no constructor sets them. They start as false
        /// and can be changed after the object is created.
        /// </summary>
        public bool Active;
        public bool Visible;

        public ProgressEventArgs(Enum State)
        { 
            this.State = State; this.Message = ""; Index = 0; MaxIndex = 0;
        }

        public ProgressEventArgs(Enum State, string Message)
        {
            this.State = State; this.Message = Message; Index = 0; MaxIndex = 0;
        }

        public ProgressEventArgs(Enum State, string Message, int Index, int MaxIndex)
        { 
            this.State = State; this.Message = Message; this.Index = Index; this.MaxIndex = MaxIndex;
        }

        
    }
}
