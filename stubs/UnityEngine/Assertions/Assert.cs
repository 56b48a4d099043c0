// Stand-in for the engine's assertions (namespace UnityEngine.Assertions): a failed assertion logs and throws an AssertionException.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    internal class AssertionException : Exception
    {
        readonly string m_UserMessage;
        internal AssertionException(string message, string userMessage) : base(message) { m_UserMessage = userMessage; }
        public override string Message => m_UserMessage == null ? base.Message : base.Message + "\n" + m_UserMessage;
    }

    internal static class Assert
    {
        /// <summary>When true (the engine's default), a failed assertion throws; else it is only logged.</summary>
        internal static bool raiseExceptions = true;

        static void Fail(string message, string userMessage)
        {
            Debug.LogAssertion("Assertion failed. " + message + (userMessage == null ? "" : " " + userMessage));
            if (raiseExceptions) throw new AssertionException(message, userMessage);
        }
        internal static void IsNull<T>(T value, string message) where T : class
        {
            bool isNull = value is Object o ? o == null : value == null;
            if (!isNull) Fail("Value was not Null", message);
        }
    }
}
