/*
 * Serializable ApplicationException subclass with only an optional message, so callers can catch
 * not-implemented commands apart from other errors.
 */
using System;

namespace Raylib.IO.Serial
{
    [Serializable]
    public class MiCmdNotImplementedException : ApplicationException
    {
        public MiCmdNotImplementedException() : base() { }
        public MiCmdNotImplementedException(string message) : base(message) { }
    }
}
