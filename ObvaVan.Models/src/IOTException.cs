/*
 * Defines an exception that carries only a message, which it hands unchanged to the base
 * Exception.
 */
using System;

namespace ObvaVan.Models
{
    public class IOTException : Exception
    {
        public IOTException(string message) : base(message)
        {

        }
    }
}
