/*
 * Builds the value of an HTML class attribute as space-separated names in a StringBuilder that is
 * created on first write. Append and Insert add a space separator only when text already exists,
 * and the string paths skip empty names, so an empty value gains no leading space.
 */
using System;
using System.Text;

namespace PlatformSmart
{
    public class HtmlClass : Disposable
    {
        StringBuilder Value;

        public HtmlClass()
        {

        }

        public HtmlClass(string Name)
        {
            this.Append(Name);
        }

        /// <summary>
        /// On a non-empty value the name is inserted with a trailing space, so Insert(0, "a") on
        /// "b" gives "a b".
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
                this.Value.Insert(Index, Name + ' ');
                return;
            }
            this.Value.Insert(Index, Name);
        }
        /// <summary>
        /// The enum name is lowercased and underscores become hyphens, so a member named
        /// Btn_Primary is added as "btn-primary". Unlike the string overload, this one has no empty
        /// check.
        /// </summary>
        public void Append(PlatformClass Class)
        {
            if (this.Value == null)
            {
                this.Value = new StringBuilder();
            }

            if (this.Value.Length > 0)
            {
                this.Value.Append(' ' + Class.ToString().ToLower().Replace('_', '-'));
                return;
            }
            this.Value.Append(Class.ToString().ToLower().Replace('_', '-'));
        }
        public void Append(string Class)
        {
            if (string.IsNullOrEmpty(Class) == true)
            {
                return;
            }

            if (this.Value == null)
            {
                this.Value = new StringBuilder();
            }
            if (this.Value.Length > 0)
            {
                this.Value.Append(' ' + Class);
                return;
            }
            this.Value.Append(Class);
        }
        public void Append(HtmlClass Name)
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
        /// Tests for a substring of the joined text, so "btn" also matches "btn-primary".
        /// </summary>
        public bool Contains(string Name)
        {
            return this.Value != null && this.Value.ToString().Contains(Name);
        }
        /// <summary>
        /// Empties the builder but keeps it, so IsNullOrEmpty then returns true.
        /// </summary>
        public void Clear()
        {
            if (this.Value != null)
            {
                this.Value.Clear();
            }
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
