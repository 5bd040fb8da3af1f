/// <summary>
/// Html Jquery Tree View
/// </summary>

public enum HtmlTreeViewType
    {
        /// <summary>
        /// Numeric values are stored in configuration; keep them stable.
        /// </summary>
        Tree = 0,
        Level = 1,
        Hierarchy = 2
    }
