/*
 * Thrown by LoadLevelUtil.LoadLevel when the requested level enum has no task list registered; the
 * message is the level's ToString text.
 */
using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Util.Loading.Exception
{
    public class LevelHasNotBeenRegistered : ApplicationException
    {

        public LevelHasNotBeenRegistered() {
        }

        public LevelHasNotBeenRegistered(string message) : base(message) { }

        public LevelHasNotBeenRegistered(string message, System.Exception inner) : base(message, inner) {
        }

        protected LevelHasNotBeenRegistered(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
