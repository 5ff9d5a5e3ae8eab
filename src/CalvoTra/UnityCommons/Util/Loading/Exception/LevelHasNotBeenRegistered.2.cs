/*
 * Exception with no members of its own, named for a level that has not been registered;
 * constructors forward message and inner exception to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Util.Loading.Exception
{
    public class LevelHasNotBeenRegistered : ApplicationException
    {
        public LevelHasNotBeenRegistered() { }
        public LevelHasNotBeenRegistered(String message) : base(message) { }
        public LevelHasNotBeenRegistered(String message, System.Exception inner) : base(message, inner) { }
        protected LevelHasNotBeenRegistered(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
