namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// A message logged by a calculation.
    /// </summary>
    public class LogMessage
    {
        private readonly LogMessageType messageType;
        private readonly object subject;
        private readonly string message;

        /// <summary>
        /// Creates a log message.
        /// </summary>
        /// <param name="type">The kind of message.</param>
        /// <param name="subject">The object the message is about.</param>
        /// <param name="message">The text of the message.</param>
        public LogMessage(LogMessageType type, object subject, string message)
        {
            messageType = type;
            this.subject = subject;
            this.message = message;
        }

        /// <summary>
        /// Gets the kind of message.
        /// </summary>
        public LogMessageType MessageType
        {
            get { return messageType; }
        }

        /// <summary>
        /// Gets the object the message is about.
        /// </summary>
        public object Subject
        {
            get { return subject; }
        }

        /// <summary>
        /// Gets the text of the message.
        /// </summary>
        public string Message
        {
            get { return message; }
        }
    }
}
