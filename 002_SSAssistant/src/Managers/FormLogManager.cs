/*
 * Passes messages to OnLog subscribers; with none subscribed, a message is dropped.
 */
using System;

namespace SSAssistant.Managers
{
    public static class FormLogManager
    {
        public static event Action<String> OnLog;

        public static void AddLog(String message) => OnLog?.Invoke(message);
    }
}
