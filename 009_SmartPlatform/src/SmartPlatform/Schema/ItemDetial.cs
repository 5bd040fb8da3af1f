using System.Data.Common;
using SmartFrameware.Utility;

namespace SmartPlatform.Schema
{
    public class ItemDetial : MyTable
    {
        public ItemDetial() : base()
        {

        }
    }
}
