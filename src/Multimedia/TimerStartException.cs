/*
 * An ApplicationException that only passes its message to the base class.
 */
using System;

namespace Multimedia
{
    public class TimerStartException : ApplicationException
    {
        public TimerStartException(string message)
            : base(message)
        {
        }
    }
}
