/*
 * Builds an inline style value as semicolon-separated declarations in a StringBuilder created on
 * first write. Empty input is skipped, and a separator is added only when text already exists.
 */
using System;
using System.Text;

namespace PlatformSmart
{
    public class HtmlStyle : Disposable
    {
        StringBuilder Value;

        public HtmlStyle()
        {

        }

        public HtmlStyle(string Name)
        {
            this.Append(Name);
        }

        /// <summary>
        /// On a non-empty value the declaration is inserted with a trailing semicolon, so Insert(0,
        /// "color:red") on "margin:0" gives "color:red;margin:0".
        /// </summary>
        public void Insert(int Index, string Name)
        {
            if (string.IsNullOrEmpty(Name) == true) return;

            if (this.Value == null)
            {
                this.Value = new StringBuilder();
            }
            if (this.Value.Length > 0)
            {
                this.Value.Insert(Index, Name + ';');
                return;
            }
            this.Value.Insert(Index, Name);
        }
        /// <summary>
        /// For example, Append("color:red") then Append("margin:0") gives "color:red;margin:0".
        /// </summary>
        public void Append(string Class)
        {
            if (string.IsNullOrEmpty(Class) == true) return;

            if (this.Value == null)
            {
                this.Value = new StringBuilder();
            }
            if (this.Value.Length > 0)
            {
                this.Value.Append(';' + Class);
                return;
            }
            this.Value.Append(Class);
        }
        public void Append(HtmlStyle Name)
        {
            this.Append(Name.ToString());
        }
        public bool IsNullOrEmpty()
        {
            return this.Value == null || this.Value.Length == 0;
        }
        public override string ToString()
        {
            if (this.Value != null)
            {
                return this.Value.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Tests for a substring of the whole text, so "color" also matches "background-color".
        /// </summary>
        public bool Contains(string Name)
        {
            return this.Value != null && this.Value.ToString().Contains(Name);
        }
        protected override void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                if (this.Value != null)
                {
                    this.Value = null;
                }
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
}
