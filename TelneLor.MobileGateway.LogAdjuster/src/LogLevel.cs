namespace TelneLor.MobileGateway.LogAdjuster
{
    //enum of log levels for log4net, etc.
    //order here is important for adjusting logging levels
    //please keep DEBUG = 1 and set all other levels as order associated with the DEBUG
    //ALL is used to turn on all logging levels
    //OFF is used to turn off all logging levels

    public enum LogLevel
    {
        /// <summary>
        /// The combo box lists these names in value order, and the names are written to the files
        /// as-is.
        /// </summary>
        ALL = 0,
        DEBUG = 1,
        INFO = 2,
        WARN = 3,
        ERROR = 4,
        OFF = 5
    }
}
