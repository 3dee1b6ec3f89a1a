/*
 * Exception type for the library's errors, carrying only a message string.
 */
namespace ClipperLib
{
    class ClipperException : System.Exception
    {
        public ClipperException(string description) : base(description) { }
    }
}
