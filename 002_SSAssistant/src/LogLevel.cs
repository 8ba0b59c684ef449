/*
 * Seven severity levels with implicit values, ordered from Trace = 0 up to Off = 6.
 */
namespace SSAssistant
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        Off,
    }
}
