/*
 * Keeps a static, case-insensitive registry of named page sizes, which Initial fills with the ISO
 * A0–A9 sizes as width by height in millimetres. GetLayout looks a size up by name and falls back
 * to A4, and ToData offers a fixed choice list for selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class PageLayout
{
    public int Width = 0;
    public int Height = 0;
    public string Name = "";
    public PageLayout(string Name, int Width, int Height)
    {
        this.Name = Name;
        this.Width = Width;
        this.Height = Height;
    }
}


public static class PageLayouts
{
    public static void Initial()
    {
        Add("A0", 841, 1189);
        Add("A1", 594, 841);
        Add("A2", 420, 594);
        Add("A3", 297, 420);
        Add("A4", 210, 297);
        Add("A5", 148, 210);
        Add("A6", 105, 148);
        Add("A7", 74, 105);
        Add("A8", 52, 74);
        Add("A9", 37, 52);
    }
    public static int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }
    public static PageLayout GetLayout(string LayoutName)
    {
        // Unknown names, and lookups made before Initial runs, get a new unregistered A4 layout of
        // 210 by 297.
        if ((Items != null) && (Items.Count > 0) && Items.ContainsKey(LayoutName.ToLower()))
            return Items[LayoutName.ToLower()];

        return new PageLayout("A4", 210, 297);
    }
    public static IEnumerator<PageLayout> GetEnumerator()
    {
        if (Items != null)
            return Items.Values.GetEnumerator();

        return Enumerable.Empty<PageLayout>().GetEnumerator();
    }
    public static PageLayout Add(string Name, int Width, int Height)
    {
        PageLayout PageLayout = new PageLayout(Name, Width, Height);
        // A name already present in any letter case is skipped, but a new unstored layout is still
        // returned.
        if ((Items != null) && (PageLayout != null) && (!Items.ContainsKey(Name)))
        {
            Items.Add(Name.ToLower(), PageLayout);
        }
        return PageLayout;
    }

    public static AdvData ToData(AdvUser User, RunOption RunOption)
    {
        // The choices are fixed and do not follow the registry contents.
        return UltraData.Create(User, RunOption, new[] { "None", "A3", "A4", "A5" });
    }
    private static SortedDictionary<string, PageLayout> Items = new SortedDictionary<string, PageLayout>(StringComparer.OrdinalIgnoreCase);
}
