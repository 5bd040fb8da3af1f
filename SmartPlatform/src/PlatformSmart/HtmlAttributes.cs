/*
 * Keeps an ordered list of HTML attributes, with lookup by key that ignores case. Add appends
 * without checking for an existing key, so duplicates can exist and the indexer returns the first
 * match.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PlatformSmart
{
    public class HtmlAttributes : Disposable
    {
        public int Count 
        {
            get 
            {
                if (Items != null)
                {
                    return Items.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// Returns null when the key is absent or the list has been released.
        /// </summary>
        public HtmlAttribute this[string key] 
        {
            get 
            {
                if (Items != null)
                {
                    return Items.Find(x => x != null && x.Key != null && string.Equals(x.Key, key, System.StringComparison.OrdinalIgnoreCase));
                }
                return null;
            }
        }

        public void Add(string key, string value) 
        {
            Items.Add(new HtmlAttribute(key, value));
        }

        public bool Contains(string key)
        {
            if (Items != null)
            {
                key = key.ToLower();
                return Items.Find(x => x != null && x.Key != null && string.Equals(x.Key, key, System.StringComparison.OrdinalIgnoreCase)) != null;
            }
            return false;
        }
        internal void Clear() 
        {
            if (Items != null)
            {
                Items.Clear();
            }
        }
        public IEnumerator<HtmlAttribute> GetEnumerator()
        {
            if (Items != null)
            {
                return Items.GetEnumerator();
            }
            return Enumerable.Empty<HtmlAttribute>().GetEnumerator();
        }
        /// <summary>
        /// Items is released and set to null only when it holds entries. After that, Count reads 0
        /// and enumeration yields nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (disposing == true)
                {
                    if (Items != null && Items.Count > 0)
                    {
                        Items.Dispose();
                        Items = null;
                    }
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }
        public DisposableList<HtmlAttribute> Items = new DisposableList<HtmlAttribute>();
    }
}
