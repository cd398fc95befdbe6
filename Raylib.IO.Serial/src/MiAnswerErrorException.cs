/*
 * Serializable ApplicationException subclass with only an optional message, so callers can catch
 * answer errors by type.
 */
using System;

namespace Raylib.IO.Serial
{
    [Serializable]
    public class MiAnswerErrorException : ApplicationException
    {
        public MiAnswerErrorException() : base() { }
        public MiAnswerErrorException(string message) : base(message) { }
    }
}
