/*
 * Exception with no members of its own, named for an illegal loading-status update; each
 * constructor passes its arguments to ApplicationException unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Util.Loading.Exception
{
    public class IllegalLoadingStatusUpdate : ApplicationException
    {  
        public IllegalLoadingStatusUpdate() { }
        public IllegalLoadingStatusUpdate(String message) : base(message) { }
        public IllegalLoadingStatusUpdate(String message, System.Exception inner) : base(message, inner) { }
        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected IllegalLoadingStatusUpdate(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
