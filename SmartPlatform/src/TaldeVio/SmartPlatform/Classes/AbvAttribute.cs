
/*
 * Declares an attribute that keeps the one string passed to its constructor in a private field.
 */
namespace TaldeVio.SmartPlatform.Classes
{
    internal class AbvAttribute : System.Attribute
    {
        string v;
        public AbvAttribute(string v)
        {
            this.v = v;
        }
    }
}
