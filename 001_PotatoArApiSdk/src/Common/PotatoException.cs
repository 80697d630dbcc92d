/*
 * Exception raised when a server envelope reports failure; its message is also kept in a public
 * error field that GetError returns.
 */
using System;

namespace Potato.Ar.Api.Sdk.Common
{
    public class PotatoException : Exception
    {
        public string error;
        private Exception innerException;


        /// <summary>
        /// The parameterless form leaves error null.
        /// </summary>
        public PotatoException() { }

        public PotatoException(string msg) : base(msg) {
            error = msg;
        }

        public PotatoException(string msg, Exception innerException) : base(msg, innerException) {
            this.innerException = innerException;
            error = msg;
        }

        public string GetError() {
            return error;
        }
    }
}
