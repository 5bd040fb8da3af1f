/*
 * Extends BaseDefault with business and row ids, both hidden from JSON, and an ApplicationClass
 * reference skipped by Load. The JsonList constructor loads values only when a list is given.
 */
using System.Text.Json.Serialization;
public class BusinessDefault : BaseDefault
{
    #region Span Properties"
        [JsonIgnore]
        public int BusinessDefaultId { get; set; }

        [JsonIgnore]
        public int BusinessId { get; set; }
        #endregion

        #region Span Load"
	[LoadIgnore]
	public ApplicationClass ApplicationClass { get; set; }
        #endregion

        #region Span Constructor"

        public BusinessDefault() { }

	    public BusinessDefault(JsonList Base)
        {
	        if (Base != null)
	        {
	            Load(Base);
	        }
        }
        #endregion
}
