/*
 * Exception that PageInfo throws when CurrentPage is set outside the range 1 to MaxPages,
 * including when GoToNextPage or GoToPreviousPage steps past either end.
 */
using System;
using System.Runtime.Serialization;

namespace CalvoTra.UnityCommons.Util.Exception
{
    public class PageDoesNotExistException : ApplicationException
    {
        public PageDoesNotExistException() {}

        public PageDoesNotExistException(string message) {}

        public PageDoesNotExistException(string message, System.Exception inner) {}

        protected PageDoesNotExistException(SerializationInfo info, StreamingContext context) {}
    }
}
