/*
 * The program's own exception type, carrying a message alone or with the exception that caused it.
 */
using System;

namespace Brarovo.Common
{
    public class BrarovoException : Exception
    {
        public BrarovoException(string message) : base(message)
        {
        }

        public BrarovoException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
