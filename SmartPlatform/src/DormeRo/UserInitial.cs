/*
 * Stores, for each pair of business and program ids, a JsonList of named values. It converts the
 * whole set to and from JSON using the short keys BId, PId and Ims. UserInitials keeps at most one
 * entry per pair when filled through Add, which replaces the list of an existing pair. Check
 * reports whether a pair has any values at all.
 */
using System;
using System.Text.Json.Serialization;

namespace DormeRo
{
    [ClassProperty(Name = "UserInitial")]
    public class UserInitial : Disposable
    {
        public int BusinessId { get; set; }
        public int ProgramId { get; set; }
        public JsonList Items { get; set; }
        /// <summary>
        /// Returns the named value as text, or null when there is no list or no such name; the
        /// indexer is left out of JSON and Load.
        /// </summary>
        [JsonIgnore, LoadIgnore]
        public string this[string Name]
        {
            get
            {
                if (Items != null && Items[Name] != null)
                {
                    return Items[Name].ToString();
                }
                return null;
            }
        }
        public UserInitial(int BusinessId, int ProgramId, JsonList JsonList)
        {
            this.BusinessId = BusinessId;
            this.ProgramId = ProgramId;
            this.Items = JsonList;
        }
    }
    [ClassProperty(Name = "UserInitials")]
    public class UserInitials : Disposable
    {
        /// <summary>
        /// Returns the first entry matching both ids, or null.
        /// </summary>
        public UserInitial this[int BusinessId, int ProgramId]
        {
            get
            {
                if (Items != null && Items.Count > 0)
                    return Items.Find(x => x != null && x.BusinessId == BusinessId && x.ProgramId == ProgramId);
                return null;
            }
        }
        private DisposableList<UserInitial> Items = new DisposableList<UserInitial>();
        public UserInitials() { }
        /// <summary>
        /// Parses Value as a JSON collection. For each element, a BId or PId that is missing or not
        /// an integer becomes 0, and an element without Ims is skipped. The parsed Json is disposed
        /// at the end of the using block, and each stored list is a new JsonObject built from the
        /// Ims items.
        /// </summary>
        public UserInitials(AdvUser User, RunOption RunOption, string Value)
        {
            using (Json UserInitials = JsonParser.ParserJson(Value, User.NumberFormat(RunOption), out ActionMessage Message))
            {
                if (UserInitials != null && UserInitials.Count > 0)
                    foreach (JsonItem Item in UserInitials)
                        if (Item.Items != null)
                        {
                            int PId = 0;
                            if (Item.Items["PId"] != null)
                                int.TryParse(Item.Items["PId"].ToString(), out PId);
                            int BId = 0;
                            if (Item.Items["BId"] != null)
                                int.TryParse(Item.Items["BId"].ToString(), out BId);
                            JsonItem JsonInitial = Item.Items["Ims"];
                            if (JsonInitial != null)
                                Add(BId, PId, new JsonObject(JsonInitial.Items));
                        }
            }
        }
        public int Count { get { return Items.Count; } }
        /// <summary>
        /// Writes one element per pair that has values, each holding BId, PId and Ims. Pairs whose
        /// list is null or empty are left out, so they do not survive a round trip through the
        /// parsing constructor.
        /// </summary>
        public override Json ToJson()
        {
            Json UserInitials = new Json();
            UserInitials.Type = DataType.Collection;
            foreach (UserInitial Item in Items)
            {
                if (Item.Items != null && Item.Items.Count > 0)
                {
                    JsonItem User = UserInitials.Add(string.Empty);
                    User.Type = DataType.Single;
                    User.Items = new JsonObject();
                    User.Items.Add("BId", Item.BusinessId);
                    User.Items.Add("PId", Item.ProgramId);
                    JsonItem Items = User.Items.Add("Ims");
                    Items.Items = new JsonObject(Item.Items);
                    Items.Type = DataType.Single;
                }
            }
            return UserInitials;
        }
        /// <summary>
        /// An existing pair gets Value as its new list; otherwise a new entry is appended.
        /// </summary>
        public void Add(int BusinessId, int ProgramId, JsonList Value)
        {
            if (Items == null)
                Items = new DisposableList<UserInitial>();
            UserInitial User = this[BusinessId, ProgramId];
            if (User != null)
            {
                User.Items = Value;
            }
            else Items.Add(new UserInitial(BusinessId, ProgramId, Value));
        }
        public bool Check(int BusinessId, int ProgramId) 
        {
            UserInitial Current = this[BusinessId, ProgramId];
            return Current != null && Current.Items != null && Current.Items.Count > 0;
        }
    }
}
