// Stands in for the SingleInstancing library's MessageEventArgs: the message a later instance sent.

using System;

namespace SingleInstancing
{
    public class MessageEventArgs : EventArgs
    {
        private readonly object message;

        public MessageEventArgs(object message)
        {
            this.message = message;
        }

        public object Message
        {
            get { return message; }
        }
    }
}
