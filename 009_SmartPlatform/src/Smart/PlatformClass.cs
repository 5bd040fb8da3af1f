namespace Smart;

/// <summary>
/// Member names are CSS class names with underscores. Renaming one changes the class name it stands
/// for.
/// </summary>
public enum PlatformClass
{
    sp_c_12,
    sp_mb_12,
    sp_center,
    sp_btn,
    sp_btn_run,
    sp_btn_save,
    sp_btn_insert,
    sp_btn_delete,
    sp_btn_send,
    sp_btn_search,
    sp_btn_clean,
    sp_html,
    sp_hn_3,
    sp_f_flat,
    sp_page,
    sp_header,
    sp_none,
    sp_p_flat
}
