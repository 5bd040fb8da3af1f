
/*
 * Holds one HTML attribute as a key and value pair; Dispose only marks the object disposed before
 * calling the base Dispose.
 */
namespace PlatformSmart
{
    public class HtmlAttribute: Disposable
    {
        public string Key = string.Empty;
        public string Value =string.Empty;

        public HtmlAttribute(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }
        protected override void Dispose(bool disposing)
        {
            if (this.disposed == false)
            {
                this.disposed = true;
            }
            base.Dispose(true);
        }
    }
}
