using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SmartPlatform
{
    /// <summary>
    /// Cross-platform menu class
    /// </summary>
    public class MenuPlatforms: Disposable
    {
        /// <summary>
        /// Each platform holds at most one ProgramMenus entry.
        /// </summary>
        private Dictionary<ObjectPlatform, ProgramMenus> Items = new Dictionary<ObjectPlatform, ProgramMenus>();

        public MenuPlatforms()
        {
        }

        /// <summary>
        /// Number of elements in the list
        /// </summary>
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
        /// Getting a list item with p
        /// </summary>
        /// <param name="platform">نام پلتفرم مورد نظر</param>
        public ProgramMenus this[ObjectPlatform platform]
        {
            get
            {
                // A platform with no menus gives null here, whereas Get creates an empty entry.
                if (Items.ContainsKey(platform))
                {
                    return Items[platform];
                }
                return null;
            }
        }

        /// <summary>
        /// انتساب منوها به استفاده کننده
        /// </summary>
        public ProgramMenus Add(ObjectPlatform platform, ProgramMenus Menus)
        {
            // An existing platform keeps its current menus; the Menus argument is returned even
            // when it was not stored.
            if (!Items.ContainsKey(platform))
            {
                Items.Add(platform, Menus);
            }
            return Menus;
        }

        /// <summary>
        /// دریافت منو 
        /// </summary>
        internal ProgramMenus Get(ObjectPlatform platform)
        {
            // Asking for a missing platform stores a new empty ProgramMenus, so Count grows as a
            // side effect.
            if (!Items.ContainsKey(platform))
            {
                Items.Add(platform, new ProgramMenus());
            }
            return Items[platform];
        }

        /// <summary>
        /// Delete the entire list of objects
        /// </summary>
        public void Clear()
        {
            // Unlike Count and GetEnumerator, this does not check Items for null.
            Items.Clear();
        }

        /// <summary>
        /// برگرداندن شمارنده لیست
        /// </summary>
        /// <returns>شمارنده لیست</returns>
        public IEnumerator<ProgramMenus> GetEnumerator()
        {
            if (Items != null)
            {
                // Only the menu sets are enumerated, without their platform keys, in the
                // dictionary's own order.
                return Items.Values.GetEnumerator();
            }
            return Enumerable.Empty<ProgramMenus>().GetEnumerator();
        }
    }
}
