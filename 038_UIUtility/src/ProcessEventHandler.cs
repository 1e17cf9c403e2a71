/*
 * Background-run callbacks: one computes a result from input, one receives the result and one
 * receives the exception.
 */
using System;

namespace UIUtility
{
    public delegate object ProcessEventHandler(object values);
    public delegate void CompleteEventHandler(object result);
    public delegate void ErrorEventHandler(Exception exception);
}
