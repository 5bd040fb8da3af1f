using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SmartPlatform {
    /// <summary>
    /// Language list class
    /// </summary>
    public class Languages : Disposable {
        /// <summary>
        /// Items becomes null after Dispose, which is why every member checks for null before using
        /// it.
        /// </summary>
        private DisposableList<Language> Items = new DisposableList<Language>();

        /// <summary>
        /// Getting a list item by its serial number
        /// </summary>
        public Language this[int Index] {
            get {
                // Out-of-range or negative indexes, and calls after Dispose, return null instead
                // of throwing.
                if (Items != null && Index >= 0 && Index < Items.Count) {
                    return Items[Index];
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Language list enumerator
        /// </summary>
        public IEnumerator<Language> GetEnumerator() {
            if (Items != null) {
                return Items.GetEnumerator();
            }
            // After Dispose, foreach over this list yields nothing instead of failing.
            return Enumerable.Empty<Language>().GetEnumerator();
        }

        /// <summary>
        /// Get a list item by its name
        /// </summary>
        public Language this[string LanguageName] {
            get {
                if (Items != null && !string.IsNullOrEmpty(LanguageName)) {
                    // Name lookup ignores case and returns the first match; a null or empty name
                    // returns null.
                    return Items.Find(x => x != null && x.LanguageName != null && string.Equals(x.LanguageName, LanguageName, StringComparison.OrdinalIgnoreCase));
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Get an item from the list by ID
        /// </summary>
        public Language GetById(int LanguageId) {
            if (Items != null) {
                // Ids are kept unique by Add, so at most one item can match.
                return Items.Find(x => x != null && x.LanguageId == LanguageId);
            }
            return null;
        }

        /// <summary>
        /// Delete the entire list of objects
        /// </summary>
        public void Clear() {
            if (Items != null) {
                Items.Clear();
            }
        }

        /// <summary>
        /// Remove an item from list by ID
        /// </summary>
        public void Remove(int LanguageId) {
            if (GetById(LanguageId) != null) {
                // The item is looked up a second time here; Remove(Language) removes by the list's
                // own equality.
                Remove(GetById(LanguageId));
            }
        }

        /// <summary>
        /// Remove an item from list
        /// </summary>
        public void Remove(Language Item) {
            if (Items != null && Item != null) {
                Items.Remove(Item);
            }
        }

        /// <summary>
        /// Number of elements in the list
        /// </summary>
        public int Count {
            get {
                if (Items != null) {
                    return Items.Count;
                } else {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Add a new item to the list
        /// </summary>
        public Language Add(Language Item) {
            // Adding after Dispose starts a fresh list, so the object can be filled again.
            if (Items == null) {
                Items = new DisposableList<Language>();
            }
            // An item whose id is already present is not added, but the caller's item is still
            // returned. A null Item throws here.
            if (!Items.Exists(x => x.LanguageId == Item.LanguageId)) {
                Items.Add(Item);
            }
            return Item;
        }

        /// <summary>
        /// Language selector
        /// </summary>
        private bool LanguageChoiser(Language Item, LanguageChoise LanguageChoise) {
            switch (LanguageChoise) {
                case LanguageChoise.All: return true;
                case LanguageChoise.Active: return Item.Status;
                case LanguageChoise.DisActive: return !Item.Status;
                // Any LanguageChoise value not handled above selects nothing.
                default: return false;
            }
        }

        /// <summary>
        /// Convert objects to axchange data
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption, LanguageChoise Choise) {
            int RowCounter = 0;
            AdvData ReturnValue = new AdvData();
            try {
                if (Count > 0) {
                    foreach (Language Item in this) {
                        if (Item != null && LanguageChoiser(Item, Choise)) {
                            // RowCounter counts only the rows that were added, so row numbers run
                            // from 0 with no gaps for filtered items.
                            ReturnValue.Table.Add(new AdvDataRow(Item, RowCounter++));
                        }
                    }
                }
                ReturnValue.SqlResult.ResultType = ResultType.Success;
            } catch (Exception e) {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), e.Message);
                ReturnValue.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Convert the list to string
        /// </summary>
        public override string ToString() {
            StringBuilder buffer = new StringBuilder();
            if (Count > 0) {
                foreach (Language item in this) {
                    // Every title is followed by a comma, so two languages give "A,B," with a
                    // trailing comma, and an empty list gives "".
                    buffer.Append(item.LanguageTitle + ",");
                }
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Delete not sending unmanaged resource
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing && Items != null) {
                    Items.Dispose();
                    Items = null;
                }
                disposed = true;
            }
            // The base is always called with true, whatever the disposing argument was.
            base.Dispose(true);
        }
    }
}
