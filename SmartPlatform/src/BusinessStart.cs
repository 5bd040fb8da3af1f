/// <summary>
/// Extends BaseStart with an application class id, four menu texts and a save date, the last five
/// marked Equal. It loads from a JsonList only when one is given.
/// </summary>
public class BusinessStart : BaseStart
{
    #region Span Properties"
        public int ApplicationClassId { get; set; }

        [Equal]
        public string StartQuickMenu { get; set; }

        [Equal]
        public string StartMainMenu { get; set; }

        [Equal]
        public string StartProfileMenu { get; set; }
        
        [Equal]
        public string StartApplicationMenu { get; set; }

        [Equal]
        public string SaveDate { get; set; }
        #endregion

        #region Span Constructor"

        public BusinessStart() { }

	    public BusinessStart(JsonList Base)
        {
	        if (Base != null)
	        {
	            Load(Base);
	        }
        }


        #endregion

}
