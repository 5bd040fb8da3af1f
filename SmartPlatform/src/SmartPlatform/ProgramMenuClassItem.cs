/*
 * A class-bound menu entry that may hold child entries, built either as a copy with its own child
 * collection or from JSON with its class looked up by id. It is emitted as a data row or as JSON,
 * with the children nested under "Items".
 */
using System.Text.Json.Serialization;
using System;
using System.Data;

namespace SmartPlatform
{
    public class ProgramMenuClassItem : BaseMenuItem
    {
        [JsonIgnore]
        public int ProgramMenuClassId { get; set; }
        [JsonIgnore]
        public ApplicationClass ApplicationClass { get; set; }

        public ProgramMenuClassItem(ProgramMenuClassItem Base)
        {
            if (Base != null)
            {
                Copy(Base);
                if (Base.Items != null)
                {
                    // Children are placed in a new BaseMenuItems, so adding or removing children
                    // on the copy leaves Base's collection unchanged.
                    Items = new BaseMenuItems(Base.Items);
                }
            }
        }

        public ProgramMenuClassItem(JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
                // A missing or non-numeric ApplicationClassId leaves ApplicationClass null.
                if (Base["ApplicationClassId"] != null && int.TryParse(Base["ApplicationClassId"].ToString(), out var ApplicationClassId))
                {
                    ApplicationClass = Application.ApplicationInfo.Classes[ApplicationClassId];
                }
            }
        }

        public override AdvDataRow ToDataRow(AdvUser User, RunOption RunOption, int Index)
        {
            AdvDataRow DataRow = new AdvDataRow(this, Index);
            if (Items != null)
            {
                // Child entries are converted with the same user and run option, giving a nested
                // AdvData under the "Items" column.
                DataRow.Add("Items", Items.ToData(User, RunOption));
            }
            return DataRow;
        }

        public override Json ToJson()
        {
            Json json = new Json(this);
            if (Items != null)
            {
                JsonItem JI = json.Add("Items", null);
                JI.Type = DataType.Array;
                // Unlike the menu containers, the children go straight into one Array-typed entry
                // instead of a Json entry of unnamed arrays.
                JI.Items = Items.ToJson().ToArray();
            }
            return json;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        Items.Dispose();
                    }
                    Items = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        public AdvCompare Equals(ProgramMenuClassItem Other)
        {
            return new AdvCompare(this, Other);
        }
    }
}
