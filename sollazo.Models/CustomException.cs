/*
 * Exception that carries only the message it is handed.
 */
using System;

namespace sollazo.Models
{
    public class CustomException : Exception
    {
        public CustomException(string msg):base(msg)
        {

        }
    }
}
