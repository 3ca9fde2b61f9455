/*
 * Exception type for a C++ module that fails to load, offering message, inner-exception and
 * serialization constructors. NestedExceptionMessage is shared text for a second failure that
 * follows the first.
 */
using System;
using System.Runtime.Serialization;

namespace CppLoaderExceptions
{
    [Serializable]
    internal class CppModuleLoadException: Exception
    {
        public const string NestedExceptionMessage = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Deserialization constructor, which lets the serializer rebuild the exception from
        /// SerializationInfo.
        /// </summary>
        protected CppModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public CppModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CppModuleLoadException(string message) : base(message)
        {
        }
    }
}
