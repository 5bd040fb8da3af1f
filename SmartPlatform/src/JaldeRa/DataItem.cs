/*
 * Wraps one BaseDataList in an object whose BaseData can be replaced later.
 */
namespace JaldeRa
{
    internal class DataItem
    {
        public BaseDataList BaseData { get; set; }
        public DataItem(BaseDataList baseData)
        {
            this.BaseData = baseData;
        }
    }
}
