namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// OnDraw is 0 and the default event.
    /// </summary>
    public enum ItemEvent
    {
        OnDraw,
        OnOrder,
        OnPaging,
        OnClick,
        OnDrawRow,
        OnChange,
        OnFilter,
        OnNoSection,
        OnContextMenu,
        OnSummary,
        OnTitle,
        OnCondition
    }
}
