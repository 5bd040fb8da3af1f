using System.ComponentModel.DataAnnotations;
using static System.Collections.Specialized.BitVector32;

namespace SmartPlatform.DataControl.Business
{
    /// <summary>
    /// مدیریت وضعیت
    /// </summary>
    internal class BusinessStatusHandler
    {
    }
}
