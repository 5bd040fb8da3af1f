/*
 * Serves the admin pages for application icons. Draw checks Update access, reads the action from
 * the request and routes to the listing, save, insert form or export of all icons; when an
 * ApplicationIconId parses as an integer it can also route to edit, delete or single export. The
 * listing binds one card template to all icons loaded by ApplicationIconHandler. The insert and
 * edit pages share FormIcon, which posts back to BaseUrl with a "/save/" action so that Save runs.
 * Delete takes two requests: the first renders a confirm form, and that form posts back with the
 * flag that performs the deletion.
 */
using System;
using System.Text;
using Microsoft.AspNetCore.Http;
using SmartPortal.Model;

/// <summary>
/// Stateless apart from the BaseUrl field, which every link, form action and page path is built
/// from.
/// </summary>
static internal class ManageApplicationIcon
{
    /// <summary>
    /// The Update check runs before the action is read, so a user without Update access gets the
    /// warning page for every action, including the plain listing, insert and export. The warning's
    /// Back link goes to the parent of BaseUrl.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   if(RunOption.CheckAccess(User, AccessRole.Update)==false)
        {   using(AdvObjectItem objLinks=new AdvObjectItem("PageLinks", ComponentType.Redirect))
            {   objLinks.Items=new AdvObjectItems();
                AdvObjectItem objItem=objLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                objItem.Action=User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                objItem.Title=new AdvObjectPart(User.Title(Titles.Manage));
                objItem.Image=User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowWarning(User, RunOption, BaseUrl, "Back.png", Titles.Warning, Messages.Edit_Deny, Suggestions.All, "", "", objLinks, BaseDetail);
            }
        }

        // Code.GetActionType derives the action from the request parameter list and BaseUrl. An
        // empty result means no action was given, and the icon list is shown.
        String ActionType=Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {   case "":    return Show(User, RunOption, BaseDetail);
            case "save":    return Save(User, RunOption, BaseDetail);
            case "insert":  return InsertIcon(User, RunOption, BaseDetail);
            case "exportall":   return ExportAll(User, RunOption, BaseDetail);
            // Any action other than the four above is handled only when a usable icon id comes
            // with it.
            default:
                int ApplicationIconId;
                // TryParse accepts any integer, so 0 or a negative id still reaches the inner
                // switch. A missing or non-numeric id gives a Need_Key failure note, even when the
                // action itself is unknown.
                if(BaseDetail.IsNullOrEmpty("ApplicationIconId")==false && int.TryParse(BaseDetail["ApplicationIconId"].ToString(), out ApplicationIconId)==true)
                {   String Action=Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
                    switch (Action)
                    {   case "edit":    return EditIcon(User, RunOption, BaseDetail, ApplicationIconId);
                        case "delete":    return DeleteIcon(User, RunOption, BaseDetail, ApplicationIconId);
                        case "export":  return Export(User, RunOption, BaseDetail, ApplicationIconId);
                        // A recognised id with an unrecognised action returns an empty result
                        // rather than an error page.
                        default:    return new ActionResult("");
                    }
                }
                else
                    return UltraPage.ShowNote(User, RunOption, ResultType.Fail, Titles.Incomplete, Messages.Need_Key, Suggestions.Guide, "", "");
        }
    }

    /// <summary>
    /// Builds the page links (Back, Export, Insert) and wraps the card grid from ShowIcon in a full
    /// page.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   using(AdvObjectItem objPageLinks=new AdvObjectItem("PageLinks", ComponentType.Redirect))
        {   objPageLinks.Items=new AdvObjectItems();
            AdvObjectItem objItem=objPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            objItem.Title=new AdvObjectPart(User.Title(Titles.Manage));
            // The comparison ignores case, so "_Source=Detail" also sends Back to the parent's
            // "/Detail/" view instead of the parent itself.
            if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase) == true)
                objItem.Action=User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
            else
                objItem.Action=User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
            objItem.Image=User.CreateIcon(RunOption, "/object/back.png");

            // Export links to "/ExportAll/", which Draw routes to ExportAll.
            objItem=objPageLinks.Items.Add("Export", ComponentType.Button, HtmlButtonType.Button);
            objItem.Action=User.CreateUrl(RunOption, BaseUrl, "/ExportAll/");
            objItem.Title=new AdvObjectPart(User.Language.GetString("Export"));
            objItem.Image=User.CreateIcon(RunOption, "/object/Export.png");

            objItem=objPageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
            objItem.Action=User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            objItem.Title=new AdvObjectPart(User.Title(Titles.Insert));
            objItem.Image=User.CreateIcon(RunOption, "/object/Insert.png");
            // The Insert button gets the same access attributes as the card and insert buttons in
            // ShowIcon, and SetAccess ties it to the Insert role rather than Update.
            objItem.AddAttribute(ItemAttribute.DataTypeLocation, Ultra_Type.Manage.ToString());
            objItem.AddAttribute(ItemAttribute.AutoCheckAccess, 0.6);
            objItem.AddAttribute(ItemAttribute.AdvShowEditMaintenance, 0.6);
            objItem.SetAccess(User, RunOption, AccessRole.Insert);

            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Icon), ShowIcon(User, RunOption, BaseDetail), "Icon", "", "", objPageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Loads every icon once, inside a using block, and returns compiled markup. With rows, a
    /// single Card item is the template for the whole data set. Without rows, a suggestion page
    /// with its own Insert button is shown instead.
    /// </summary>
    public static ActionResult ShowIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   using(AdvData objResult=ApplicationIconHandler.Loads(User, RunOption))
        {   using(AdvObjectItem objShow=new AdvObjectItem("Page", ComponentType.Article))
            {   objShow.Items=new AdvObjectItems();
                objShow.Class.Append("sp-p-flat");
                if(objResult.Empty()==false)
                {   AdvObjectItem objRow=objShow.Items.Add("Section", ComponentType.Section);
                    objRow.Items=new AdvObjectItems();
                    // The data is attached to the section, so bracketed names in the card below,
                    // such as [IconSource] and [ApplicationIconId], refer to columns of these
                    // rows.
                    objRow.Data=objResult;
                    objRow.Class.Append("sp-r");

                    AdvObjectItem objCard=objRow.Items.Add("Card", ComponentType.Card);
                    objCard.Image=new AdvObjectImage("[IconSource]");
                    objCard.Footer=new AdvObjectPart("[IconSize] [IconType]");
                    // The edit link passes the id as the ApplicationIconId query value, which
                    // Draw's default branch parses before calling EditIcon. For example, the row
                    // with id 7 links to BaseUrl + "/edit/?ApplicationIconId=7".
                    objCard.AddAttribute(ItemAttribute.Action, User.GetUrl(RunOption, BaseUrl + "/edit/?ApplicationIconId=[ApplicationIconId]"));
                    objCard.AddAttribute(ItemAttribute.AdvHtmlType, HtmlCardType.Card.ToString());
                    objCard.AddAttribute(ItemAttribute.DataTypeLocation, Ultra_Type.Manage.ToString());
                    objCard.AddAttribute(ItemAttribute.AutoCheckAccess, 0.6);
                    objCard.AddAttribute(ItemAttribute.AdvShowEditMaintenance, 0.6);
                    objCard.AddAttribute(ItemAttribute.ResponsiveClass, "sp-c-2");
                    // The card is tied to the Update role, while the Insert buttons are tied to
                    // the Insert role.
                    objCard.SetAccess(User, RunOption, AccessRole.Update);
                }
                else
                {   AdvObjectItem objSuggestionPage=objShow.Items.Add("SuggestionPage", SystemElementType.Page);
                    objSuggestionPage.Title=new AdvObjectPart("No Result Found");
                    objSuggestionPage.Note=new AdvObjectPart("Get Start by Create New Icon ");
                    objSuggestionPage.Image=new AdvObjectImage(User.GetIcon(RunOption, "/image/insertIcon.png"));
                    objSuggestionPage.Items=new AdvObjectItems();
                    AdvObjectItem objInsert=objSuggestionPage.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                    objInsert.Title=new AdvObjectPart(User.Title(Titles.Insert));
                    objInsert.Action=User.CreateUrl(RunOption, BaseUrl, "/Insert/");
                    objInsert.AddAttribute(ItemAttribute.DataTypeLocation, Ultra_Type.Manage.ToString());
                    objInsert.AddAttribute(ItemAttribute.AutoCheckAccess, 0.6);
                    objInsert.AddAttribute(ItemAttribute.AdvShowEditMaintenance, 0.6);
                    objInsert.SetAccess(User, RunOption, AccessRole.Insert);
                }
                // The request parameter list is passed to the compiler together with the element
                // tree.
                return ElementCompiler.Compile(User, RunOption, objShow, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Handles the form post from FormIcon. Update access was already checked in Draw; this adds an
    /// Insert check only when the request describes a new icon.
    /// </summary>
    static private ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   int SaveIconId;
        // A request counts as an insert when the id is missing, not an integer, or zero or below.
        // For example, an id of "0" or "abc" needs Insert access, while "12" skips this check.
        if((BaseDetail.IsNullOrEmpty("ApplicationIconId")==true || int.TryParse(BaseDetail["ApplicationIconId"].ToString(), out SaveIconId)==false || SaveIconId<=0) && RunOption.CheckAccess(User, AccessRole.Insert)==false)
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Insert_Deny, Messages.Insert_Deny);
        // The model is built from the whole request list, so the form field names
        // (ApplicationIconId, IconCode, IconSource, IconSize, IconType) are the values it
        // receives.
        using(ApplicationIcon ApplicationIcon=new ApplicationIcon(BaseDetail.GetList()))
        {   using(SqlResult objResult=ApplicationIconHandler.Save(User, RunOption, ApplicationIcon))
            {   if(objResult.ResultType==ResultType.Successful)
                    return JavaScript.ShowNotice(User, LogType.Creation, Titles.Successful, Messages.Updated).Append(JavaScript.ShowPage(BaseUrl, ""));
                else
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Fail, objResult);
            }
        }
    }
    /// <summary>
    /// Renders the insert/edit form for the given icon. The form posts to BaseUrl; the Save button
    /// adds the "/save/" action that Draw routes to Save.
    /// </summary>
    static private ActionResult FormIcon(AdvUser User, RunOption RunOption, ApplicationIcon Icon)
    {   using(AdvObjectItem objForm=new AdvObjectItem("Form", ComponentType.Form))
        {   objForm.Items=new AdvObjectItems();
            objForm.Action=User.CreateUrl(RunOption, BaseUrl);
            objForm.Class.Append(PlatformClass.Row_Align_Item_Stretch);

            // The hidden key carries the icon's own id, so Save can tell an edit from an insert.
            // Insert and edit share this form.
            AdvObjectItem objApplicationIconId=objForm.Items.Add("ApplicationIconId", ComponentType.Hidden);
            objApplicationIconId.Value=new ActionResult(Icon.ApplicationIconId.ToString());
            // IconCode travels as a hidden value and cannot be edited, so an edit posts back the
            // code that was loaded.
            AdvObjectItem objIconCode=objForm.Items.Add("IconCode", ComponentType.Hidden);
            objIconCode.Value=new ActionResult(Icon.IconCode);

            AdvObjectItem objIconSource=objForm.Items.Add("IconSource", ComponentType.TextBox);
            objIconSource.Title=new AdvObjectPart(User.Title(Titles.Source));
            objIconSource.Value=new ActionResult(Icon.IconSource);
            objIconSource.AddAttribute(ItemAttribute.AdvHtmlType, HtmlImageType.Url.ToString());

            AdvObjectItem objIconSize=objForm.Items.Add("IconSize", ComponentType.TextSuggest);
            objIconSize.Title=new AdvObjectPart(User.Title(Titles.Size));
            objIconSize.Value=new ActionResult(Icon.IconSize);
            // Each entry is a value/label pair. The stored value is the bare size, such as
            // "57x57", while the label may add "(iOS)".
            using(JsonList objJsonListSize=new JsonArray())
            {   objJsonListSize.Add("48x48", "48x48");
                objJsonListSize.Add("57x57", "57x57(iOS)");
                objJsonListSize.Add("60x60", "60x60(iOS)");
                objJsonListSize.Add("72x72", "72x72(iOS)");
                objJsonListSize.Add("76x76", "76x76(iOS)");
                objJsonListSize.Add("96x96", "96x96");
                objJsonListSize.Add("114x114", "114x114(iOS)");
                objJsonListSize.Add("120x120", "120x120(iOS)");
                objJsonListSize.Add("144x144", "144x144");
                objJsonListSize.Add("152x152", "152x152(iOS)");
                objJsonListSize.Add("180x180", "180x180(iOS)");
                objJsonListSize.Add("192x192", "192x192");
                objJsonListSize.Add("256x256", "256x256");
                objJsonListSize.Add("384x384", "384x384");
                objJsonListSize.Add("512x512", "512x512");
                // The list is converted into a data source for the suggest box inside the using
                // block, before the JsonArray is disposed.
                objIconSize.Data=UltraData.Create(User, RunOption, objJsonListSize);
            }
            objIconSize.AddAttribute(ItemAttribute.AdvHtmlType, HtmlTextSuggestType.Text.ToString());
            objIconSize.AddAttribute(ItemAttribute.AdvSuggestMinimum, 6);

            AdvObjectItem objIconType=objForm.Items.Add("IconType", ComponentType.TextSuggest);
            objIconType.Title=new AdvObjectPart(User.Title(Titles.Type));
            objIconType.Value=new ActionResult(Icon.IconType);
            using(JsonList objJsonListType=new JsonArray())
            {   objJsonListType.Add("image/png", "image/png");
                objJsonListType.Add("image/webp", "image/webp");
                objIconType.Data=UltraData.Create(User, RunOption, objJsonListType);
            }
            objIconType.AddAttribute(ItemAttribute.AdvHtmlType, HtmlTextSuggestType.Text.ToString());
            objIconType.AddAttribute(ItemAttribute.AdvSuggestMinimum, 6);

            AdvObjectItem objSave=objForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            // This action value is what Code.GetActionType must resolve to "save" for Draw to call
            // Save.
            objSave.Action=new ActionResult("/save/");
            objSave.Title=new AdvObjectPart(User.Title(Titles.Save));
            objSave.Class.Append(PlatformClass.Button);
            objSave.Class.Append(PlatformClass.Button_Outline_Primary);
            objSave.AddAttribute(ItemAttribute.DataTypeLocation, Ultra_Type.Application);
            // The Target must match the name of the Message item added right after it
            // ("divMessage"), which receives the notice and script returned by Save.
            objSave.AddAttribute(ItemAttribute.Target, "divMessage");

            objSave=objForm.Items.Add("divMessage", ComponentType.Message);
            objSave.AddAttribute(ItemAttribute.AdvHtmlType, HtmlDivisionType.Division.ToString());

            // The form is compiled with an empty JsonObject rather than the request list, so field
            // values come only from the icon passed in.
            return ElementCompiler.Compile(User, RunOption, objForm, RunOption.DrawOption, new JsonObject());
        }
    }
    /// <summary>
    /// Shows an empty form for a new icon under BaseUrl + "/insert/", and needs Insert access on
    /// top of Draw's Update check. Back returns to the icon list.
    /// </summary>
    static public ActionResult InsertIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   if(RunOption.CheckAccess(User, AccessRole.Insert)==false)
            return UltraPage.ShowNote(User, RunOption, ResultType.Deny, User.Title(Titles.Insert_Deny), User.Message(Messages.Insert_Deny), "", "", "");
        else
        {   using(AdvObjectItem objPageLinks=new AdvObjectItem("PageLinks", ComponentType.Redirect))
            {   objPageLinks.Items=new AdvObjectItems();
                AdvObjectItem objItem=objPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                objItem.Action=User.CreateUrl(RunOption, BaseUrl);
                objItem.Title=new AdvObjectPart(User.Title(Titles.Manage));
                objItem.Image=User.CreateIcon(RunOption, "/object/back.png");
                // ShowPage's arguments, including the compiled FormIcon output, are evaluated
                // before the using block disposes the icon.
                using(ApplicationIcon Icon=new ApplicationIcon()){
                return UltraPage.ShowPage(User, RunOption, BaseUrl+"/insert/", User.Title(Titles.Create), FormIcon(User, RunOption, Icon), "Icon", "", "", objPageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Needs Update access, which Draw has already checked. Loads the icon by id and shows the
    /// shared form filled with its values.
    /// </summary>
    static public ActionResult EditIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationIconId)
    {   if(RunOption.CheckAccess(User, AccessRole.Update)==false)
            return UltraPage.ShowNote(User, RunOption, ResultType.Deny, User.Title(Titles.Warning), User.Message(Messages.Edit_Deny), "", "", "");
        else
        {   using(AdvObjectItem objPageLinks=new AdvObjectItem("PageLinks", ComponentType.Redirect))
            {   objPageLinks.Items=new AdvObjectItems();
                AdvObjectItem objItem=objPageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                objItem.Action=User.CreateUrl(RunOption, BaseUrl);
                objItem.Title=new AdvObjectPart(User.Title(Titles.Manage));
                objItem.Image=User.CreateIcon(RunOption, "/object/back.png");
                // ToDetailByRead turns the loaded result into a field list. A count of zero is
                // taken to mean no icon has that id.
                using(JsonList v=ApplicationIconHandler.Load(User, RunOption, ApplicationIconId).ToDetailByRead())
                {   if(v.Count>0)
                    {   using(ApplicationIcon Icon=new ApplicationIcon(v)){
                            // The page title names the icon by its size; for example, an icon of
                            // size 192x192 gives the Edit title followed by " : 192x192".
                            String Title=User.Title(Titles.Edit) + " : " + Icon.IconSize;
                            return UltraPage.ShowPage(User, RunOption, BaseUrl+"/edit/", Title, FormIcon(User, RunOption, Icon), "Business", "", "", objPageLinks, BaseDetail);
                        }
                    }
                    else
                        return UltraPage.ShowWarning(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), "", Titles.NotExist, Messages.Non_Existed, Suggestions.Edit_Or_Delete, "", "", objPageLinks, BaseDetail);
                }
            }
        } 
    }

    /// <summary>
    /// Works in two steps. A request without Confirm returns a confirm form, and that form
    /// resubmits with Confirm=true and the same id. Needs Delete access.
    /// </summary>
    static public ActionResult DeleteIcon(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationIconId)
    {   if(RunOption.CheckAccess(User, AccessRole.Delete)==false)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Disable, "DeleteObject", User.Title(Titles.Successful), User.Message(Messages.Delete_Deny));

        // Only the presence of Confirm is tested here; its text is then read by Code.CheckBoolean,
        // and a false reading returns a retry message without deleting.
        if(BaseDetail["Confirm"]!=null)
        {   if(Code.CheckBoolean(BaseDetail["Confirm"].ToString())==true)
            {   SqlResult objResult=ApplicationIconHandler.Delete(User, RunOption, ApplicationIconId);
                if(objResult.ResultType==ResultType.Successful)
                {   if(BaseDetail["ReturnURL"]!=null)
                        return new ActionResult("1");
                    else
                        return JavaScript.ShowPage(BaseUrl, "");
                }
                else
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Fail, objResult);
            }
            else
                return new ActionResult(User.Message(Messages.Operation_Retry));
        }
        else
        {   using(AdvObjectItem objForm=new AdvObjectItem("Page", ComponentType.Message))
            {   objForm.Items=new AdvObjectItems();
                AdvObjectItem objConfirm=objForm.Items.Add("Form", ComponentType.Form);
                objConfirm.Items=new AdvObjectItems();
                objConfirm.Action=User.CreateUrl(RunOption, BaseUrl);

                // Hidden rather than a checkbox, so clicking Delete always sends Confirm=true and
                // takes the delete path on the next request.
                AdvObjectItem objCheckbox=objConfirm.Items.Add("Confirm", ComponentType.Hidden);
                objCheckbox.Value=new ActionResult("true");

                // The id must travel with the form because Draw's default branch needs
                // ApplicationIconId before it will route to DeleteIcon.
                AdvObjectItem objHidden=objConfirm.Items.Add("ApplicationIconId", ComponentType.Hidden);
                objHidden.Value=new ActionResult(ApplicationIconId.ToString());

                AdvObjectItem Delete=objConfirm.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Submit);
                Delete.Title=new AdvObjectPart(User.Title(Titles.Delete));
                Delete.Action=new ActionResult("/delete/");
                Delete.AddAttribute(ItemAttribute.DataTypeLocation, Ultra_Type.Application);
                // "Message" matches the Message item added below, which receives the result of the
                // confirmed delete.
                Delete.AddAttribute(ItemAttribute.Target, "Message");

                AdvObjectItem objDivision=objForm.Items.Add("Message", ComponentType.Message);
                return ElementCompiler.Compile(User, RunOption, objForm, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Exports one icon wrapped in an "Icons" array, so a single export has the same shape as
    /// ExportAll. As in ExportAll, a null json from SaveToJson shows its message.
    /// </summary>
    static private ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ApplicationIconId)
    {   using(ApplicationIcon ApplicationIcon = ApplicationIconHandler.Open(User, RunOption, ApplicationIconId))
        {   if(ApplicationIcon == null)
                return UltraPage.ShowNote(User, RunOption, ResultType.Fail, Titles.NotExist, Messages.Non_Existed, Suggestions.Guide, "", "");
            // Set by SaveToJson and shown as the error page when it returns null.
            ActionMessage ActionMessage;
            using(Json json = ApplicationIconHandler.SaveToJson(User, RunOption, ApplicationIcon, out ActionMessage))
            {   if(json == null)
                    return UltraPage.ShowError(User, RunOption, ActionMessage);
                // The output has the shape {"Icons":[{...icon fields...}]}, one element long.
                Json objJson = new Json();
                JsonItem Items = objJson.Add("Icons", "");
                Items.Type = DataType.Array;
                Items.Items = new JsonArray();
                JsonItem ApplicationIconItem = Items.Items.Add("", "");
                ApplicationIconItem.Type = DataType.Object;
                ApplicationIconItem.Items = json.ToArray();
                return PortalPage.ShowJson(User, RunOption, objJson.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
            }
        }
    }
    
    /// <summary>
    /// Serialises every icon into one "Icons" array and shows the JSON. With no icons, the array is
    /// empty. The first icon whose SaveToJson returns null ends the export with that icon's
    /// message, and nothing that was already collected is shown.
    /// </summary>
    static private ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   using(ApplicationIcons ApplicationIcons = ApplicationIconHandler.Opens(User, RunOption))
        {   Json objJson = new Json();
            JsonItem Items = objJson.Add("Icons", "");
            Items.Type = DataType.Array;
            Items.Items = new JsonArray();
            // The order of elements follows the order in which ApplicationIconHandler.Opens
            // returns the icons.
            foreach(ApplicationIcon ApplicationIcon in ApplicationIcons)
            {   ActionMessage ActionMessage;
                using(Json json = ApplicationIconHandler.SaveToJson(User, RunOption, ApplicationIcon, out ActionMessage))
                {   if(json != null)
                    {   JsonItem ApplicationIconItem = Items.Items.Add("", "");
                        ApplicationIconItem.Type = DataType.Object;
                        ApplicationIconItem.Items = new JsonObject(json.ToArray());
                    }
                    else
                        return UltraPage.ShowError(User, RunOption, ActionMessage);
                }
            }
            return PortalPage.ShowJson(User, RunOption, objJson.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail);
        }
    }

    /// <summary>
    /// The root for all URLs on these pages. UltraUrl.ParentUrl of it is used for Back links, and
    /// sub-paths such as "/insert/" and "/edit/" are combined onto it.
    /// </summary>
    private static string BaseUrl="/admin/application/Icon/";
}
