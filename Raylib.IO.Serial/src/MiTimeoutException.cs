/*
 * Serializable ApplicationException subclass with only an optional message, letting callers catch
 * timeouts apart from other errors.
 */
using System;

namespace Raylib.IO.Serial
{
    [Serializable]
    public class MiTimeoutException : ApplicationException
    {
        public MiTimeoutException() : base() { }
        public MiTimeoutException(string message) : base(message) { }
    }
}
