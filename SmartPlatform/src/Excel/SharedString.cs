/*
 * Holds one public string field, t, with no other behavior.
 */
namespace Excel
{
    public class SharedString
    {
        public string t;
    }
}
