using System.ComponentModel.DataAnnotations;
using static System.Collections.Specialized.BitVector32;

namespace SmartPlatform.Business
{
    /// <summary>
    /// مدیریت ترتیب اولیه
    /// </summary>
    internal class BusinessInitial
    {
    }
}
