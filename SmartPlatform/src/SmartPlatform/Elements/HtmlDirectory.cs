/*
 * Renders a media file browser. Draw builds a directory wrapper whose upload drop target points at
 * the current Address from BaseDetail, defaulting to "/files/". Inside it, a focusable list is
 * filled either from the item's data rows or, when the item has no data, from its compiled Value.
 * DrawItem turns each row into one entry. Directories become entries that open their contents, and
 * files become thumbnails with a metadata popup. Clicks either report back to a target, taken from
 * BaseDetail Result or the item's Ultra-Target attribute, or open media pages.
 */
using System;
using System.Data;
using System.IO;
using SmartPlatform.Objects;
using SmartPlatform.Ultras;

namespace SmartPlatform
{
    #region Nested classes to support running as "scripts"

    public class HtmlDirectory : SystemElement
    {
        #region 构造函数
        public HtmlDirectory()
        {
            // Registers the element as id 101 under the Directory name, with Platform as its only
            // type.
            _Id = 101; _Name = SystemElementType.Directory.ToString(); _Category = ComponentCategory.Global; _Icon = "/themes/base/images/elements/Directory.png";
            _Types = new string[] { HtmlDirectoryType.Platform.ToString() };
            _Attributes = new ComponentAttribute[]
            {
                  ComponentAttribute.Class
                , ComponentAttribute.Style
                , ComponentAttribute.Readonly
                , ComponentAttribute.Disable
            };
            _ReadOnlyAttribute = "disabled";
        }
        #endregion
        #region 输出区
        #region Draw
        /// <summary>
        /// Produces the wrapper and the inner list as two separately drawn tags. The list markup is
        /// appended to the wrapper before the wrapper itself is drawn.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Directory = new HtmlTag(Item.Id.ToString(), "directory", ""))
            {
                string Address = "/files/";
                // For example, Address "/files/docs/" gives the drop URL
                // "/admin/media/upload/?Directory=/files/docs/". Without an Address entry, uploads
                // go to "/files/".
                if (BaseDetail["Address"] != null) { Address = BaseDetail["Address"].ToString(); }
                Directory.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Directory.AddAttribute("ultra-drop", "/admin/media/upload/?Directory=" + Address);
                // The list is created standalone rather than through Directory.Add, which is why
                // it is drawn explicitly below.
                HtmlTag DirectoryList = new HtmlTag(Item.Id.ToString(), "div", "");
                DirectoryList.Id = "DirectoryList";
                DirectoryList.Class.Append("sp-dictionary-select");
                DirectoryList.Style.Append("min-height:300px;text-align:left;");
                DirectoryList.AddAttribute("tabindex", "0");
                // data-base and data-file stay "/files/" whatever Address is.
                DirectoryList.AddAttribute("data-base", "/files/");
                DirectoryList.AddAttribute("data-type", "parent");
                DirectoryList.AddAttribute("data-file", "/files/");
                // Data rows take precedence. Value is used only when the item has no data source.
                if (Item.HasData())
                {
                    using (AdvData DirectoryListData = Item.GetData(User, RunOption, DataRow, BaseDetail))
                    {
                        // A null data result leaves the list empty rather than failing.
                        if (DirectoryListData != null)
                        {
                            foreach (AdvDataRow ir in DirectoryListData)
                            {
                                DirectoryList.InnerHtml.Append(DrawItem(User, RunOption, Item, ir, DrawOption, DataRow, BaseDetail));
                            }
                        }
                    }
                }
                else if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    // Value is compiled by UltraCompiler against the current row and inserted as
                    // markup.
                    DirectoryList.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
                }
                Directory.InnerHtml.Append(DirectoryList.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                return new ActionResult(Directory.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        #endregion
        #region DrawItem
        /// <summary>
        /// Renders one row as an entry, with defaults for each missing column. A missing FileType
        /// makes the row a directory, and a missing FileName shows as "Unknown".
        /// </summary>
        public ActionResult DrawItem(AdvUser User, RunOption RunOption, ObjectItem Parent, AdvDataRow Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Li = new HtmlTag(Parent.Id.ToString(), "directory-item", ""))
            {
                Li.Class.Append("sp-directory-item");
                string FileType = "Directory"; if (Item["FileType"] != null) { FileType = Item["FileType"].ToString(); }
                string FileImage = User.GetIcon(RunOption, "/images/extensions/dir.png"); if (Item["FileImage"] != null) { FileImage = Item["FileImage"].ToString(); }
                string FileName = "Unknown"; if (Item["FileName"] != null) { FileName = Item["FileName"].ToString(); }
                string FileClass = ""; if (Item["FileClass"] != null) { FileClass = Item["FileClass"].ToString(); }
                string FileAddress = ""; if (Item["FileAddress"] != null) { FileAddress = Item["FileAddress"].ToString(); }
                // Target precedence is BaseDetail Result, then the parent's Ultra_Target
                // attribute, then the parent's ItemName. Because ItemName is the fallback, Target
                // is empty only when that name is empty.
                string Target = Parent.ItemName; if (BaseDetail["Result"] != null) { Target = BaseDetail["Result"].ToString(); } else if (Parent.CheckAttribute(ItemAttribute.Ultra_Target)) { Target = Parent.GetAttribute(ItemAttribute.Ultra_Target); }

                // The directory check ignores case, so "directory" and "DIRECTORY" also count.
                if (String.Equals(FileType, "Directory", StringComparison.OrdinalIgnoreCase))
                {
                    HtmlTag DirectoryBox = Li.Add(Parent.Id.ToString(), "directory-box");
                    HtmlTagImg DirectoryBoxImage = DirectoryBox.AddImage(Parent.Id.ToString());
                    DirectoryBoxImage.Source = FileImage;
                    DirectoryBoxImage.Title = FileName;
                    HtmlTag DirectoryBoxLabel = DirectoryBox.Add(Parent.Id.ToString(), "label");
                    DirectoryBoxLabel.InnerHtml.Append(System.Net.WebUtility.HtmlEncode(FileName));
                    // With a target, opening a directory reloads divDirectory with the target
                    // passed on, so the choice survives navigation. For example, FileAddress
                    // "/files/a" with Target "img" gives "/admin/media/files/a?Result=img".
                    if (!String.IsNullOrEmpty(Target))
                    {
                        using (HtmlUltra ui = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Run, "divDirectory", "", 0, 0))
                        {
                            ui.Action = "/admin/media" + FileAddress + "?Result=" + Target;
                            Li.Ultra = ui.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    else
                    {
                        // Without a target, the directory opens as a page, and a popup URL is
                        // provided for the same folder.
                        using (HtmlUltra ui = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Page, "divDirectory", "", 0, 0))
                        {
                            ui.Action = "/admin/media" + FileAddress;
                            ui.Popup = "/admin/media/popup/?directory=" + FileAddress;
                            Li.Ultra = ui.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    return new ActionResult(Li.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
                else
                {
                    // With a target, a file entry sets the target to the URL form of its address.
                    // Close is set to "-1" on that ultra.
                    if (!String.IsNullOrEmpty(Target))
                    {
                        using (HtmlUltra ai = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.None, Target, Code.UltraUrl(FileAddress), 0, 0))
                        {
                            ai.Close = "-1";
                            ai.Action = "set";
                            Li.Ultra = ai.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }
                    else
                    {
                        // Without a target, a double-click opens the file, the main action loads
                        // its detail page, and a popup is provided. The type is switched from Page
                        // to Quick after construction, before Create.
                        using (HtmlUltra ai = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Page, Target, "", 0, 0))
                        {
                            ai.BaseUltra = "dblclick(page('/admin/media/open/?fileName=" + Code.UltraUrl(FileAddress) + "'));";
                            ai.Action = "/admin/media/detail/?fileName=" + FileAddress;
                            ai.Popup = "/admin/media/popup/?fileName=" + FileAddress;
                            ai.UltraType = Ultra_Type.Quick;
                            Li.Ultra = ai.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                    }

                    HtmlTag DirectoryBox = Li.Add(Parent.Id.ToString(), "directory-box");
                    // The thumbnail comes from the extension registered for the file's address.
                    // Image files also get the sp-directory-image class.
                    ExtensionItem Extension = Extensions.GetByFile(FileAddress);
                    if (Extension != null)
                    {
                        HtmlTagImg DirectoryBoxImage = DirectoryBox.AddImage(Parent.Id.ToString());
                        DirectoryBoxImage.Source = Extension.Thumbnail(User, RunOption, FileAddress, BaseDetail).ToString();
                        DirectoryBoxImage.Title = FileName;
                        if (Extension.ExtensionType == ExtensionType.Image)
                        {
                            DirectoryBox.Class.Append("sp-directory-image");
                        }
                    }
                    else
                    {
                        // Files with no known extension show the generic none.png icon.
                        HtmlTagImg DirectoryBoxImage = DirectoryBox.AddImage(Parent.Id.ToString());
                        DirectoryBoxImage.Source = User.GetIcon(RunOption, "/images/extensions/none.png");
                        DirectoryBoxImage.Title = FileName;
                    }
                    HtmlTag DirectoryBoxLabel = DirectoryBox.Add(Parent.Id.ToString(), "label");
                    DirectoryBoxLabel.InnerHtml.Append(System.Net.WebUtility.HtmlEncode(FileName));
                    // The popup list gets one li per metadata column that is present, in a fixed
                    // order: length, read-only, creation, last access, last write.
                    HtmlTag DirectoryBoxList = DirectoryBox.Add(Parent.Id.ToString(), "ul");
                    DirectoryBoxList.Class.Append("sp-directory-popup");
                    if (Item["FileLength"] != null) { DirectoryBoxList.Add(Parent.Id.ToString(), "li").InnerHtml.Append(Item["FileLength"].ToString()); }
                    if (Item["FileIsReadOnly"] != null) { DirectoryBoxList.Add(Parent.Id.ToString(), "li").InnerHtml.Append(Item["FileIsReadOnly"].ToString()); }
                    if (Item["FileCreationTime"] != null) { DirectoryBoxList.Add(Parent.Id.ToString(), "li").InnerHtml.Append(Item["FileCreationTime"].ToString()); }
                    if (Item["FileLastAccessTime"] != null) { DirectoryBoxList.Add(Parent.Id.ToString(), "li").InnerHtml.Append(Item["FileLastAccessTime"].ToString()); }
                    if (Item["FileLastWriteTime"] != null) { DirectoryBoxList.Add(Parent.Id.ToString(), "li").InnerHtml.Append(Item["FileLastWriteTime"].ToString()); }
                    return new ActionResult(Li.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
        }
        #endregion
        #endregion

        #region Options
        /// <summary>
        /// Exposes a single Ultra-Target option.
        /// </summary>
        public override JsonList Options()
        {
            JsonArray Options = new JsonArray();
            Options.Add("Ultra-Target", "Ultra-Target:=");
            return Options;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Marks the instance disposed once; base disposal runs on every call, always with true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }
    #endregion
}
