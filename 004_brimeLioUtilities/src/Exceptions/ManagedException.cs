/*
 * An application exception that carries a Title and an ExceptionType saying whether its message is
 * to be shown to the user as a warning or not shown. The parameterless constructor marks it
 * UserNoShow, and each constructor taking a message marks it UserShowAsWarning. The serialization
 * constructor leaves the enum at its default 0, which is UserShowAsWarning.
 */
namespace brimeLio.Utilities.Exceptions
{
    public class ManagedException : System.ApplicationException
    {
        public string Title { get; set; }
        public ManagedExceptionType ExceptionType { get; set; }
        public enum ManagedExceptionType : short
        {
            UserShowAsWarning,
            UserNoShow
        }

        public ManagedException()
        {
            ExceptionType = ManagedExceptionType.UserNoShow;
        }

        public ManagedException(string message)
            : base(message)
        {
            ExceptionType = ManagedExceptionType.UserShowAsWarning;
        }

        /// <summary>
        /// The message is a composite format filled from args, so "Item {0} of {1}" with "3" and
        /// "5" gives "Item 3 of 5". A placeholder with no matching arg throws FormatException
        /// before the base constructor runs.
        /// </summary>
        public ManagedException(string message, params string[] args)
            : base(string.Format(message, args))
        {
            ExceptionType = ManagedExceptionType.UserShowAsWarning;
        }

        public ManagedException(string message, System.Exception innerException)
            : base(message, innerException)
        {
            ExceptionType = ManagedExceptionType.UserShowAsWarning;
        }

        protected ManagedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
