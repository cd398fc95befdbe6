/*
 * Serializable ApplicationException subclass carrying only an optional message, catchable apart
 * from the other error types.
 */
using System;

namespace Raylib.IO.Serial
{
    [Serializable]
    public class MiErrorException : ApplicationException
    {
        public MiErrorException() : base() { }
        public MiErrorException(string message) : base(message) { }
    }
}
