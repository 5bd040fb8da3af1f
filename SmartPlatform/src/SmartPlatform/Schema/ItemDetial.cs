/*
 * Declares ItemDetial, a MyTable subclass that adds nothing beyond the base constructor.
 */
using System.Data.Common;

namespace SmartPlatform.Schema
{
    public class ItemDetial : MyTable
    {
        public ItemDetial() : base()
        {

        }
    }
}
