/*
 * Holds report watermarks in an owned list and exposes them through the BaseWaterMarks count and
 * enumeration members. When the list is null, these members report zero and enumerate nothing.
 */
using System.Collections.Generic;
    using System.Linq;

    public class ReportWaterMarks : BaseWaterMarks
    {
        #region ReportWaterMarks
        
    public override int Count
    {
            get
            {
                if (Items != null)
                    return Items.Count;
                else
                    return 0;
            }
        }
        private DisposableList<ReportWaterMark> Items = new DisposableList<ReportWaterMark>();

        public ReportWaterMarks()
        {
        }

        public ReportWaterMarks(BaseWaterMarks WaterMarks)
        {
            if (WaterMarks != null)
            {
                // Each base watermark is converted into a new ReportWaterMark, so the collection
                // holds its own wrappers rather than the source entries.
                foreach (BaseWaterMark WaterMark in WaterMarks)
                    Items.Add(new ReportWaterMark(WaterMark));
            }

        }
        public void Add(ReportWaterMark WaterMark)
        {
            Items.Add(WaterMark);
        }
        public override IEnumerator<BaseWaterMark> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();

            return Enumerable.Empty<BaseWaterMark>().GetEnumerator();
        }
        #endregion
    }
