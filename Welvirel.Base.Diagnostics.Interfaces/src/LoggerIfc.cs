namespace Welvirel.Base.Diagnostics.Interfaces
{
    /// <summary>
    /// this interface is for logging entries    
    /// </summary>
    public interface LoggerIfc
    {
        /// <summary>
        /// writes the log entry to some log output. Can be the console, an output windows, a file or a data base table. There
        /// is no constraint for a implementation.
        /// </summary>
        /// <param name="entry">the entry to write to the log</param>
        void WriteEntry(LogEntry entry);
    }
}
