using System;

namespace SSAssistant
{
    /// <summary>
    /// Keep-alive state, updated by the "settings" info file: while the session is locked, the
    /// component keeps running until keepAlive, checked every keepAliveCheckInterval minutes.
    /// </summary>
    public class Settings
    {
        public DateTime keepAlive;

        public int keepAliveCheckInterval = 1;
    }
}
