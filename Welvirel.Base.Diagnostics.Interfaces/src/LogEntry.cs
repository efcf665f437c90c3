using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// each instance of this class represents a log entry for the logging service.
    /// A log entry has a message, a category and an unlimited amount of properties.    
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// dictionary for possible extended properties that may occur.
        /// </summary>
        private IDictionary<string, object> m_extendedProperties;

        /// <summary>
        /// Held as a string; the constructor fills it from the managed thread id.
        /// </summary>
        private string m_threadId;

        private string m_threadName;

        private DateTime m_timeStamp;

        /// <summary>
        /// the message itself. Currently this implementation will be set to [string.Empty] as default (to prevent message null pointers)
        /// </summary>
        private string m_message = string.Empty;

        /// <summary>
        /// the log entry category. The default value is also [string.Empty]
        /// </summary>
        private string m_category = string.Empty;

        /// <summary>
        /// Getter and setter for the message
        /// </summary>
        public string Message
        {
            get
            {
                return this.m_message;
            }
            set
            {
                this.m_message = value;
            }
        }

        /// <summary>
        /// Getter and setter for the category of the log entry
        /// </summary>
        public string Category
        {
            get
            {
                return this.m_category;
            }
            set
            {
                this.m_category = value;
            }
        }

        /// <summary>
        /// Getter and setter for the dictionary of extended properties
        /// </summary>
        public IDictionary<string, object> ExtendedProperties
        {
            get
            {
                // Created on first read, so reading never returns null even after the setter was
                // given null.
                if (this.m_extendedProperties == null)
                {
                    this.m_extendedProperties = new Dictionary<string, object>();
                }

                return this.m_extendedProperties;
            }

            set
            {
                this.m_extendedProperties = value;
            }
        }

        /// <summary>
        /// Getter and setter for the thread name
        /// </summary>
        public string ThreadName
        {
            get
            {
                return this.m_threadName;
            }

            set
            {
                this.m_threadName = value;
            }
        }

        /// <summary>
        /// Getter and setter for the thread id
        /// </summary>
        public string ThreadId
        {
            get
            {
                return this.m_threadId;
            }

            set
            {
                this.m_threadId = value;
            }
        }

        /// <summary>
        /// Getter and setter for the time stamp
        /// </summary>
        public DateTime TimeStamp
        {
            get
            {
                return this.m_timeStamp;
            }

            set
            {
                this.m_timeStamp = value;
            }
        }

        /// <summary>
        /// default constructor
        /// </summary>
        public LogEntry()
        {
            ThreadId = Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
            ThreadName = Thread.CurrentThread.Name;
            // Stored in UTC, so loggers must convert if they show local time.
            TimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// advanved constructor taking message, category and extended properties
        /// </summary>
        /// <param name="message">the log message</param>
        /// <param name="category">the category of the message (i.e. error, warning, info, ...)</param>
        /// <param name="properties">some dictionary of properties (meta information)</param>
        public LogEntry(object message, string category, IDictionary<string, object> properties)
            : this()
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // An empty category is rejected too, but reported as ArgumentNullException.
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentNullException("category");
            }

            // Any object is accepted and stored as its ToString result, e.g. the number 42 becomes
            // "42".
            Message = message.ToString();
            Category = category;
            // A null dictionary is allowed here; the getter replaces it with an empty one when
            // read.
            ExtendedProperties = properties;
        }
    }
}
