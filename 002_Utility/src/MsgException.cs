/*
 * An exception whose only content is the message string passed to it.
 */
using System;

namespace Utility
{
    public class MsgException : Exception
    {
        public MsgException(string msg) : base(msg) { }
    }

}
