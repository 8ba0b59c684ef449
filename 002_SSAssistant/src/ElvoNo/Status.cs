/*
 * Four named states with implicit values ON = 0 through READ_ONLY = 3.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace SSAssistant.ElvoNo
{
    public enum Status
    {
        ON,
        OFF,
        CITRIX_MACHINE_ONLY,
        READ_ONLY,
    }
}
