/*
 * Thrown by LoadLevelUtil.RegisterLevelLoadingTasks when the same level enum is registered a
 * second time; the message is the level's ToString text.
 */
using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Util.Loading.Exception
{
    public class LevelTasksAlreadyRegistered : ApplicationException
    {

        public LevelTasksAlreadyRegistered() {
        }

        public LevelTasksAlreadyRegistered(string message) : base(message) { }

        public LevelTasksAlreadyRegistered(string message, System.Exception inner) : base(message, inner) {
        }

        protected LevelTasksAlreadyRegistered(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
