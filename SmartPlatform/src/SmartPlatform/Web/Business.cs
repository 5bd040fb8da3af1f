/*
 * Keeps the businesses loaded into the platform and the types that hang off each one. Businesses
 * wraps a disposable list of Business objects. It finds entries by id, by name ignoring case or by
 * position, turns them into AdvData rows for display, and converts itself to and from a
 * comma-separated id string. BusinessInfo holds one business's stored settings and fills them from
 * a JsonList, working out the connection values that BusinessProgram later falls back on when it
 * is given no connection of its own. BusinessInitial saves and sends a business's status and then
 * pulls emergency tasks and public notifications; BusinessRequestCount turns request counters into
 * name, value and title rows, and BusinessRule carries one rule flag per business.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
namespace SmartPlatform.Web
{
    public class Businesses : Disposable
    {
        /// <summary>
        /// Owned by this collection and disposed with it. Dispose sets it to null, which is why
        /// most members below test it before use. Entries may be null, and the lookups skip them.
        /// </summary>
        private DisposableList<Business> Items = new DisposableList<Business>();

        public Businesses()
        {
        }

        /// <summary>
        /// Builds a Business from Data and appends it, passing the list's count before the add, so
        /// the first business added receives 0 as that argument and the next 1. With null Data
        /// nothing is added and null is returned.
        /// </summary>
        public Business Add(AdvUser User, RunOption RunOption, JsonList Data)
        {
            if (Data != null)
            {
                Business newItem = new Business(User, RunOption, Items.Count, Data);
                Items.Add(newItem);
                return newItem;
            }
            return null;
        }
        /// <summary>
        /// Appends the given object itself, with no null or duplicate check, so one business can
        /// sit in two collections at once; GetList relies on this.
        /// </summary>
        public Business Add(Business Item)
        {
            Items.Add(Item);
            return Item;
        }

        /// <summary>
        /// Takes a deleted business out of the running ones.
        /// </summary>
        public void Remove(int BusinessId)
        {
            // Removes every entry with that id, not just the first, and leaves null entries in
            // place.
            Items.RemoveAll(x => x != null && x.BusinessId == BusinessId);
        }

        public Business this[int BusinessId]
        {
            // Returns the first business whose BusinessId matches, or null when none does.
            get => Items.Find(x => x != null && x.BusinessId == BusinessId);
        }

        public Business this[string BusinessName]
        {
            get
            {
                // BusinessName must not be null, because ToLower is called on it. The match itself
                // is ordinal and ignores case, so "SHOP" finds a business named "Shop".
                BusinessName = BusinessName.ToLower();
                return Items.Find(x => x != null && x.BusinessName != null && string.Equals(x.BusinessName, BusinessName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public Business GetIndex(int Index)
        {
            // Only the upper bound is tested: with three items, index 3 or higher gives null,
            // while 0 to 2 return the entry at that position, which may itself be null.
            if (Items != null && Index < Count)
            {
                return Items[Index];
            }
            return null;
        }

        /// <summary>
        /// foreach over a Businesses variable uses this method. A disposed or empty collection
        /// yields an empty sequence instead of throwing.
        /// </summary>
        public new IEnumerator<Business> GetEnumerator()
        {
            if (Items != null && Items.Count > 0)
            {
                return Items.GetEnumerator();
            }
            else
            {
                return Enumerable.Empty<Business>().GetEnumerator();
            }
        }

        public new int Count
        {
            get
            {
                // Reports 0 once Dispose has set the list to null.
                if (Items != null)
                    return Items.Count;
                return 0;
            }
        }

        public void Clear()
        {
            if (Items != null && Items.Count > 0)
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// Returns the entry at position 0 whatever user is passed, or null when the list is empty
        /// or disposed.
        /// </summary>
        public Business Current(AdvUser User)
        {
            if (Items != null && Items.Count > 0)
                return Items[0];
            return null;
        }

        /// <summary>
        /// Scans in list order and returns the first business whose BusinessCentral is true; false
        /// and null both count as not central.
        /// </summary>
        public Business GetCentral()
        {
            foreach (Business item in this.Items)
            {
                if (item.BusinessCentral == true)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Builds one row per non-null business. Rows are numbered from 0 by a counter that only
        /// advances for non-null entries, so a null between two businesses still gives indexes 0
        /// and 1. Each row then gets, through AddReplace, the title translated into the user's
        /// language and the logo, cover and background resolved for this user and run option.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new AdvData();
            try
            {
                int index = 0;
                if (Items != null && Items.Count > 0)
                {
                    foreach (Business Item in Items)
                    {
                        if (Item != null)
                        {
                            AdvDataRow BusinessRow = Item.ToData(index++);
                            BusinessRow.AddReplace("BusinessTitle", User.Language.GetString(Item.BusinessTitle));
                            BusinessRow.AddReplace("BusinessLogo", Item.GetLogo(User, RunOption));
                            BusinessRow.AddReplace("BusinessCover", Item.GetCover(User, RunOption));
                            BusinessRow.AddReplace("BusinessBackground", Item.GetBackground(User, RunOption));
                            Data.Table.Add(BusinessRow);
                        }
                    }
                }
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported through SqlResult with id -1; rows added
                // before the failure stay in Data.Table.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
            }
            return Data;
        }

        /// <summary>
        /// Resets the branches of each business in turn and returns true in every case, including
        /// an empty collection.
        /// </summary>
        public bool Reset(AdvUser User, RunOption RunOption)
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (Business Item in Items)
                {
                    Item.Branches.Reset(User, RunOption);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each id followed by a comma, so ids 3 and 7 give "3,7," and an empty collection
        /// gives an empty string. GetList reads this format back.
        /// </summary>
        public string ToList()
        {
            StringBuilder Result = new StringBuilder();
            if (Items != null && Items.Count > 0)
            {
                foreach (Business Item in Items)
                {
                    if (Item != null)
                    {
                        Result.Append(Item.BusinessId.ToString() + ",");
                    }
                }
            }
            return Result.ToString();
        }

        /// <summary>
        /// Turns an id string such as "3,7," into a new collection. The trailing empty part, any
        /// part that is not an integer and any id not found here are skipped. The new collection
        /// holds the same Business objects as this one, not copies. The argument must not be null,
        /// since Split is called on it.
        /// </summary>
        internal Businesses GetList(string Businesses)
        {
            Businesses Result = new Businesses();
            foreach (string Part in Businesses.Split(','))
            {
                if (int.TryParse(Part, out int PartInt))
                {
                    if (this[PartInt] != null)
                        Result.Add(this[PartInt]);
                }
            }
            return Result;
        }

        /// <summary>
        /// Appends " | " after every entry, so two businesses give their two texts each followed by
        /// the separator, including a trailing one.
        /// </summary>
        public override string ToString()
        {
            StringBuilder Result = new StringBuilder();
            if (Items != null && Items.Count > 0)
            {
                foreach (Business Item in Items)
                {
                    Result.Append(Item.ToString() + " | ");
                }
            }
            return Result.ToString();
        }

        /// <summary>
        /// Disposes the owned list once and sets it to null. The disposed flag makes repeated calls
        /// skip that step, while the base Dispose still runs on each call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                    {
                        Items.Dispose();
                        Items = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }

        /// <summary>
        /// Pushes selectProgram into the program of the same name in each business that is
        /// initialised and already has programs. Businesses that are not initialised, have no
        /// programs or lack a program by that name are left unchanged.
        /// </summary>
        public void UpdateProgram(ProgramInfo selectProgram)
        {
            foreach (var business in Items)
            {
                if (business.IsInitial && business.Programs != null && business.Programs.Count > 0)
                {
                    var program = business.Programs[selectProgram.ProgramName];
                    if (program != null)
                    {
                        program.Update(selectProgram);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the stored settings of one business. The three ids are kept out of JSON output by
    /// JsonIgnore, and Equals compares two instances through AdvCompare.
    /// </summary>
    public class BusinessInfo : Disposable, ICompare<BusinessInfo>
    {
        [JsonIgnore]
        public int BusinessId { get; set; }
        [JsonIgnore]
        public int ParentId { get; set; }
        [JsonIgnore]
        public int LanguageId { get; set; }
        [Equal()]
        public bool? BusinessActive { get; set; }
        [Equal()]
        public bool? BusinessCentral { get; set; }
        [Equal()]
        public string BusinessCode { get; set; }
        [Equal()]
        public string BusinessName { get; set; }
        [Equal()]
        public string BusinessTitle { get; set; }
        [Equal()]
        public string BusinessLogo { get; set; }
        [Equal()]
        public string BusinessCover { get; set; }
        [Equal()]
        public string BusinessBackground { get; set; }
        [Equal()]
        public string BusinessWebsite { get; set; }
        [Equal()]
        public string BusinessEmail { get; set; }
        [Equal()]
        public string BusinessTaxId { get; set; }
        [Equal()]
        public string BusinessTel { get; set; }
        [Equal()]
        public string BusinessPost { get; set; }
        [Equal()]
        public string BusinessAddress { get; set; }
        [Equal()]
        public string BusinessDataBase { get; set; }
        [Equal()]
        public string BusinessDomain { get; set; }
        [Equal()]
        public string BusinessDirectory { get; set; }
        public int BusinessOrder { get; set; }
        [Equal()]
        public string BusinessConnection { get; set; }
        /// <summary>
        /// Filled by LoadInfo: the business's own BusinessConnection when it is non-empty,
        /// otherwise Application.ConnectionString.
        /// </summary>
        public string ConnectionString { get; set; }
        [Sequre()]
        public string BusinessData { get; set; }
        /// <summary>
        /// Filled by LoadInfo: BusinessData when it is non-empty, otherwise
        /// Application.ConnectionString. BusinessProgram tries this value before ConnectionString.
        /// </summary>
        [Sequre()]
        public string ConnectionData { get; set; }
        [Equal()]
        public int BusinessZone { get; set; }
        [Equal()]
        public int BusinessCountry { get; set; }
        [Equal()]
        public int BusinessCurrency { get; set; }
        [Equal()]
        public int BusinessCalendar { get; set; }
        [Equal()]
        public string BusinessToken { get; set; }

        public BusinessInfo()
        {
        }

        public BusinessInfo(JsonList Data)
        {
            // With null Data the object keeps its default values.
            if (Data != null)
            {
                this.LoadInfo(Data);
            }
        }

        public BusinessInfo(BusinessInfo Base)
        {
            // A null Base leaves the defaults in place.
            if(Base != null)
                Copy(Base);
        }

        /// <summary>
        /// Delegates to the base Copy and returns its result; returns false without copying when
        /// Base is null.
        /// </summary>
        public bool Copy(BusinessInfo Base)
        {
            if (Base != null)
            {
                return base.Copy(Base);
            }
            return false;
        }

        public override string ToString()
        {
            return this.BusinessName;
        }

        public override Json ToJson()
        {
            return new Json(this);
        }

        /// <summary>
        /// Runs the general Load first and then reads the short keys. A short key such as "Name"
        /// therefore overrides whatever Load put in BusinessName, and a missing key leaves the
        /// property as it was.
        /// </summary>
        public void LoadInfo(JsonList Data)
        {
            if (Data != null)
            {
                this.Load(Data);
                if (Data["Code"] != null)
                {
                    this.BusinessCode = Data["Code"].ToString();
                }
                if (Data["Active"] != null)
                {
                    this.BusinessActive = Code.CheckBoolean(Data["Active"].ToString());
                }
                if (Data["Central"] != null)
                {
                    this.BusinessCentral = Code.CheckBoolean(Data["Central"].ToString());
                }
                if (Data["Name"] != null)
                {
                    this.BusinessName = Data["Name"].ToString();
                }
                if (Data["Title"] != null)
                {
                    this.BusinessTitle = Data["Title"].ToString();
                }
                if (Data["Logo"] != null)
                {
                    this.BusinessLogo = Data["Logo"].ToString();
                }
                if (Data["Website"] != null)
                {
                    this.BusinessWebsite = Data["Website"].ToString();
                }
                if (Data["Email"] != null)
                {
                    this.BusinessEmail = Data["Email"].ToString();
                }
                if (Data["TaxId"] != null)
                {
                    this.BusinessTaxId = Data["TaxId"].ToString();
                }
                if (Data["Tel"] != null)
                {
                    this.BusinessTel = Data["Tel"].ToString();
                }
                if (Data["Post"] != null)
                {
                    this.BusinessPost = Data["Post"].ToString();
                }
                if (Data["Address"] != null)
                {
                    this.BusinessAddress = Data["Address"].ToString();
                }
                if (Data["Domain"] != null)
                {
                    this.BusinessDomain = Data["Domain"].ToString();
                }
                if (Data["DataBase"] != null)
                {
                    this.BusinessDataBase = Data["DataBase"].ToString();
                }
                if (Data["Directory"] != null)
                {
                    this.BusinessDirectory = Data["Directory"].ToString();
                }
                // Numeric keys are applied only when they parse: an Order of "abc" keeps the
                // previous BusinessOrder.
                if (Data["Order"] != null && int.TryParse(Data["Order"].ToString(), out int order))
                {
                    this.BusinessOrder = order;
                }
                if (Data["Zone"] != null && int.TryParse(Data["Zone"].ToString(), out int zone))
                {
                    this.BusinessZone = zone;
                }
                if (Data["Country"] != null && int.TryParse(Data["Country"].ToString(), out int country))
                {
                    this.BusinessCountry = country;
                }
                if (Data["Currency"] != null && int.TryParse(Data["Currency"].ToString(), out int currency))
                {
                    this.BusinessCurrency = currency;
                }
                if (Data["Calendar"] != null && int.TryParse(Data["Calendar"].ToString(), out int calendar))
                {
                    this.BusinessCalendar = calendar;
                }
                if (Data["Connection"] != null)
                {
                    this.BusinessConnection = Data["Connection"].ToString();
                }
                // A missing or empty Connection leaves ConnectionString as the application-wide
                // string.
                this.ConnectionString = Application.ConnectionString;
                if (!string.IsNullOrEmpty(this.BusinessConnection))
                    this.ConnectionString = this.BusinessConnection;
                // "BusinessData" takes precedence; "Data" is read only when "BusinessData" is
                // absent.
                if (Data["BusinessData"] != null)
                {
                    this.BusinessData = Data["BusinessData"].ToString();
                }
                else if (Data["Data"] != null)
                {
                    this.BusinessData = Data["Data"].ToString();
                }
                // Same fallback as ConnectionString, but driven by BusinessData.
                this.ConnectionData = Application.ConnectionString;
                if (!string.IsNullOrEmpty(this.BusinessData))
                    this.ConnectionData = this.BusinessData;
            }
        }

        public override AdvDataRow ToData(int Index)
        {
            return base.ToData(Index);
        }

        public AdvCompare Equals(BusinessInfo other)
        {
            // Returns an AdvCompare built from both objects rather than a bool, so this is an
            // overload alongside object.Equals, not an override of it.
            return new AdvCompare(this, other);
        }

        protected override void Dispose(bool disposing)
        {
            // Holds no resources of its own; it only marks itself disposed before calling the base
            // Dispose.
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }

    internal static class BusinessInitial
    {
        /// <summary>
        /// The status block runs only when BusinessStatusHandler.HasData is false, a business is
        /// given, and the business's IsProcessStatus flag is not already set. The emergency task
        /// and notification fetches at the end run on every call.
        /// </summary>
        public static ActionResult SendStatus(AdvUser User, RunOption RunOption, Business Business)
        {
            Console.WriteLine("Start SendStatus.....");
            if (!BusinessStatusHandler.HasData(User, RunOption) && Business != null && !Business.IsProcessStatus)
            {
                // Set before any work and cleared in the finally below, so an exception while
                // saving or sending still clears the flag for the next call.
                Business.IsProcessStatus = true;
                // A business with no status gets a new one, initialised for this user, before the
                // save.
                if (Business.Status == null)
                {
                    Business.Status = new BusinessStatus();
                    Business.Status.Initial(User, RunOption);
                }
                try
                {
                    // The status is saved through the handler first. Its ResultId becomes
                    // BusinessStatusId before the send, so the sent record carries the saved id.
                    SqlResult BusinessStatusResult = BusinessStatusHandler.SaveStatus(User, RunOption, Business, Business.Status);
                    if (BusinessStatusResult.ResultType == ResultType.Success)
                    {
                        Business.Status.BusinessStatusId = (int)BusinessStatusResult.ResultId;
                        SqlResult Result = RepositoryBusiness.SendStatus(User, RunOption, Business.Status);
                        if (Result.ResultType == ResultType.Success)
                        {
                            // On a successful send, Note is read as a business id; a Note that
                            // does not parse leaves ResultBusinessId unchanged.
                            if (int.TryParse(Result.Note.ToString(), out int BusinessId))
                            {
                                Business.Status.ResultBusinessId = BusinessId;
                            }
                            BusinessStatusHandler.UpdateStatus(User, RunOption, Business.Status);
                            Business.AddNofitication(LogType.Event, ResultType.Empty, Titles.Start, Code.Message(BusinessStatusResult.ResultType), "Send Status");
                        }
                        else
                        {
                            // The stored status is updated after a failed send as well as after a
                            // successful one.
                            BusinessStatusHandler.UpdateStatus(User, RunOption, Business.Status);
                            Business.AddNofitication(LogType.Error, ResultType.Empty, Titles.Send, Code.Message(BusinessStatusResult.ResultType), BusinessStatusResult.Note);
                        }
                        // This test repeats the enclosing one, so the manifest is initialised
                        // after every successful save, whether or not the send succeeded.
                        if (BusinessStatusResult.ResultType == ResultType.Success)
                        {
                            ApplicationInitial.InitialAplicationManifest(User, RunOption);
                        }
                    }
                    else
                    {
                        // A failed save is both logged and added as a notification on the
                        // business, and nothing is sent.
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, Titles.Start, Code.Message(BusinessStatusResult.ResultType), BusinessStatusResult.Note);
                        Business.AddNofitication(LogType.Error, ResultType.Empty, Titles.Start, Code.Message(BusinessStatusResult.ResultType), BusinessStatusResult.Note);
                    }
                }
                finally
                {
                    Business.IsProcessStatus = false;
                }
            }
            // These two calls run even when the status block was skipped.
            RepositoryBusiness.GetEmergencyTaskFromServer(User, RunOption, Business);
            BusinessStatusHandler.GetAndSavePublicBusinessNotifications(User, RunOption, Business);
            // Always reports Success; failures appear only in the log and the notifications.
            return new ActionResult(ResultType.Success);
        }
    }

    /// <summary>
    /// A program tied to one business. It takes its query and user groups from that parent and
    /// picks its file store and database connection from the parent's settings.
    /// </summary>
    public class BusinessProgram : ProgramBase
    {
        public readonly Business Parent;

        public override AdvObjectRules Rules(AdvUser User, RunOption RunOption)
        {
            // Returns the cached rules when present, otherwise the result of LoadRules.
            if (_Rules != null)
                return _Rules;
            return LoadRules(User, RunOption);
        }
        public override ProgramModels Models(AdvUser User, RunOption RunOption)
        {
            // Returns the cached models when present, otherwise the result of LoadModels.
            if (_Models != null)
                return _Models;
            return LoadModels(User, RunOption);
        }
        public override AdvQueryBase BaseQuery()
        {
            return Parent.Query();
        }
        public override UserGroups BaseGroup()
        {
            return Parent.Groups;
        }

        /// <summary>
        /// Parent must not be null: its BusinessId is read in the base constructor call before the
        /// body runs.
        /// </summary>
        public BusinessProgram(AdvUser User, RunOption RunOption, Business Parent, ProgramInfo Base, string ProgramConnection)
            : base(Base, Parent.BusinessId)
        {
            this.ProgramSystemic = false;
            this.Parent = Parent;
            if (Base != null)
            {
                // A file store is chosen only when none is set yet. Local uses a folder under
                // RootPath named by BusinessDirectory, Ftp uses BusinessDirectory on the FTP
                // store, and any other type falls back to the database store.
                if (Files == null)
                {
                    if (ProgramFile == FileSystemType.Local)
                    {
                        Files = new FileWindows(Application.RootPath + Parent.BusinessDirectory, Application.DefaultFilesUrl);
                    }
                    else if (ProgramFile == FileSystemType.Ftp)
                    {
                        Files = new FileFtp(this, Parent.BusinessDirectory, Application.DefaultFilesUrl);
                    }
                    else
                    {
                        Files = new FileDataBase(Application.RootPath, Application.Files.RootDirectory);
                    }
                }
                // The connection is picked in this order: the argument, then the parent's
                // ConnectionData, then its ConnectionString.
                if (string.IsNullOrEmpty(ProgramConnection))
                {
                    if (!string.IsNullOrEmpty(Parent.ConnectionData))
                    {
                        ProgramConnection = Parent.ConnectionData;
                    }
                    else
                    {
                        ProgramConnection = Parent.ConnectionString;
                    }
                }
                // The query is created only when Base is given.
                _Query = Application.DataBase.CreateQuery(User, RunOption, ProgramDataType, ProgramDataVersion, ProgramConnection);
            }
        }

        /// <summary>
        /// Releases Defaults and ReportSetting and empties Dashboards, then sets all three to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (Defaults != null)
                    {
                        Defaults.Dispose();
                    }
                    Defaults = null;
                    if (ReportSetting != null)
                    {
                        ReportSetting.Dispose();
                    }
                    ReportSetting = null;
                    if (Dashboards != null)
                    {
                        Dashboards.Clear();
                    }
                    Dashboards = null;
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }

    /// <summary>
    /// Plain counters for requests of different kinds; ToData turns them into rows for display.
    /// </summary>
    public class BusinessRequestCount
    {
        public int DefaultCount { get; set; }
        public int ImageRequest { get; set; }
        public int SpecialImageRequest { get; set; }
        public int PageRequest { get; set; }
        public int BaseFileRequest { get; set; }
        public int SpecialFileRequest { get; set; }
        public int ErrorRequest { get; set; }
        public int MediaRequest { get; set; }
        public int DocumentRequest { get; set; }
        public int ZipRequest { get; set; }
        public int HtmlRequest { get; set; }
        public int ServiceRequest { get; set; }
        public int WebAppRequest { get; set; }
        public int ThemesRequest { get; set; }
        public int RewriteRequest { get; set; }
        public int LoadObject { get; set; }
        public int FetchObject { get; set; }
        public int LoadFile { get; set; }
        public int FetchFile { get; set; }

        /// <summary>
        /// Emits 17 rows with the columns Name, Value and Title, in the order below rather than
        /// declaration order; ServiceRequest and WebAppRequest get no row. Name is a literal
        /// string, so renaming a property means changing the string to match.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            var Data = new AdvData();
            try
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Name", "DefaultCount");
                Row.Add("Value", DefaultCount.ToString());
                // The title key need not match the counter's name: DefaultCount uses
                // Titles.DefaultPage and BaseFileRequest uses Titles.FileRequest.
                Row.Add("Title", User.Title(Titles.DefaultPage));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "ImageRequest");
                Row.Add("Value", ImageRequest.ToString());
                Row.Add("Title", User.Title(Titles.ImageRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "SpecialImageRequest");
                Row.Add("Value", SpecialImageRequest.ToString());
                Row.Add("Title", User.Title(Titles.SpecialImage));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "PageRequest");
                Row.Add("Value", PageRequest.ToString());
                Row.Add("Title", User.Title(Titles.PageRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "ErrorRequest");
                Row.Add("Value", ErrorRequest.ToString());
                Row.Add("Title", User.Title(Titles.ErrorRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "MediaRequest");
                Row.Add("Value", MediaRequest.ToString());
                Row.Add("Title", User.Title(Titles.MediaRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "DocumentRequest");
                Row.Add("Value", DocumentRequest.ToString());
                Row.Add("Title", User.Title(Titles.DocumentRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "ZipRequest");
                Row.Add("Value", ZipRequest.ToString());
                Row.Add("Title", User.Title(Titles.ZipRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "HtmlRequest");
                Row.Add("Value", HtmlRequest.ToString());
                Row.Add("Title", User.Title(Titles.HtmlRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "ThemesRequest");
                Row.Add("Value", ThemesRequest.ToString());
                Row.Add("Title", User.Title(Titles.ThemesRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "BaseFileRequest");
                Row.Add("Value", BaseFileRequest.ToString());
                Row.Add("Title", User.Title(Titles.FileRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "SpecialFileRequest");
                Row.Add("Value", SpecialFileRequest.ToString());
                Row.Add("Title", User.Title(Titles.SpecialFile));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "RewriteRequest");
                Row.Add("Value", RewriteRequest.ToString());
                Row.Add("Title", User.Title(Titles.RewriteRequest));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "LoadObject");
                Row.Add("Value", LoadObject.ToString());
                Row.Add("Title", User.Title(Titles.LoadObject));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "FetchObject");
                Row.Add("Value", FetchObject.ToString());
                Row.Add("Title", User.Title(Titles.FetchObject));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "LoadFile");
                Row.Add("Value", LoadFile.ToString());
                Row.Add("Title", User.Title(Titles.LoadFile));
                Data.Table.Add(Row);

                Row = new AdvDataRow();
                Row.Add("Name", "FetchFile");
                Row.Add("Value", FetchFile.ToString());
                Row.Add("Title", User.Title(Titles.FetchFile));
                Data.Table.Add(Row);
                Data.SqlResult.ResultType = ResultType.Success;
            }
            catch (Exception ex)
            {
                // A failure is logged and reported with id -1; rows built before it stay in the
                // table.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Empty, "", Application.Message(Messages.ErrorConvertData), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
            }
            return Data;
        }
    }

    /// <summary>
    /// Links one object rule to one business with a CanUse flag.
    /// </summary>
    public class BusinessRule : Disposable
    {
        [JsonIgnore]
        public int BusinessRuleId { get; set; }
        [JsonIgnore]
        public int BusinessId { get; set; }
        [JsonIgnore]
        public int ObjectRuleId { get; set; }
        [Equal()]
        public bool CanUse { get; set; }

        public BusinessRule(JsonList Base)
        {
            if (Base != null)
            {
                Load(Base);
            }
        }

        /// <summary>
        /// RuleId is stored in ObjectRuleId.
        /// </summary>
        public BusinessRule(int BusinessRuleId, int BusinessId, int RuleId, bool CanUse)
        {
            this.BusinessRuleId = BusinessRuleId;
            this.BusinessId = BusinessId;
            this.ObjectRuleId = RuleId;
            this.CanUse = CanUse;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
