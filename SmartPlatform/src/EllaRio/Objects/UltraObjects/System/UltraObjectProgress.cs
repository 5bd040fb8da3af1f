/*
 * Declares an UltraObject subclass whose empty constructor adds no state or behavior.
 */
using System.Data.Odbc;

namespace EllaRio.Objects.UltraObjects.System
{
    class UltraObjectProgress : UltraObject
    {
        public UltraObjectProgress()
        {
        }
    }
}
