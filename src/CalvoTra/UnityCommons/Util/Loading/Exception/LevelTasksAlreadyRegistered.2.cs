/*
 * Exception with no members of its own, named for level tasks registered twice; each constructor
 * forwards its arguments, including serialization data, to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Util.Loading.Exception
{
    public class LevelTasksAlreadyRegistered : ApplicationException
    {
        public LevelTasksAlreadyRegistered() { }
        public LevelTasksAlreadyRegistered(String message) : base(message) { }
        public LevelTasksAlreadyRegistered(String message, System.Exception inner) : base(message, inner) { }
        protected LevelTasksAlreadyRegistered(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
