/*
 * Base for elements that act on a platform object. It works out the current action name and only
 * accepts it when the object's options, the built-in names "platform" and "setting", or the
 * subclass's _Actions list allow it. It also runs object events through ObjectCompiler. By default
 * an element renders itself through ElementCompiler and produces no JSON.
 */
using System;
using System.Data;
using SmartPlatform.Objects;
using SmartPlatform.Ultras;

namespace SmartPlatform
{
    public abstract class OrganismElement : Element
    {
        #region 扩展字段
        /// <summary>
        /// Subclasses list their accepted action names here. Entries should be lower case, because
        /// ActionType compares them against the lower-cased type.
        /// </summary>
        protected string[] _Actions = new string[] { };
        #endregion 扩展字段

        #region 输出
        /// <summary>
        /// Default JSON form is null; subclasses override it to supply one.
        /// </summary>
        public virtual JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return null;
        }
        #region Event
        /// <summary>
        /// Default event handling just renders the item again through ElementCompiler.
        /// </summary>
        public virtual ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return ElementCompiler.ParserObject(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        #endregion
        #endregion
        #region 扩展
        #region 类型扩展
        #region CheckOption
        /// <summary>
        /// True only when the named option exists and either has non-empty text or a structure
        /// other than None. A null options collection gives false.
        /// </summary>
        public bool CheckOption(RunOption RunOption, AdvObjectOptions Options, string OptionName)
        {
            if (Options != null)
            {
                AdvObjectOption Option = Options[OptionName];
                if (Option != null && (Option.ToString() != "" || Option.OptionStructure != ObjectOptionStructure.None))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region CheckEvent
        /// <summary>
        /// Same test as CheckOption, keyed by the event enum's name.
        /// </summary>
        public bool CheckEvent(RunOption RunOption, AdvObjectOptions Options, ObjectEvent EventName)
        {
            if (Options != null)
            {
                AdvObjectOption Option = Options[EventName.ToString()];
                if (Option != null && (Option.ToString() != "" || Option.OptionStructure != ObjectOptionStructure.None))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region ActionType
        /// <summary>
        /// Returns the resolved action only when it is allowed, checked in turn against the
        /// object's options, the built-in names "platform" and "setting", and _Actions. A
        /// disallowed name becomes an empty string. Without a current object the result is always
        /// empty.
        /// </summary>
        public string ActionType(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            if (RunOption.Object != null)
            {
                string Type = GetActionType(User, RunOption, BaseDetail, RunOption.Object.GetObjectUrl(RunOption, false));
                if (!string.IsNullOrEmpty(Type))
                {
                    if (CheckOption(RunOption, RunOption.Object.Options, Type))
                    {
                        return Type;
                    }
                    else if (Array.IndexOf(new string[] { "platform", "setting" }, Type.ToLower()) != -1)
                    {
                        return Type;
                    }
                    else if (_Actions != null && Array.IndexOf(_Actions, Type.ToLower()) != -1)
                    {
                        return Type;
                    }
                    else
                    {
                        return String.Empty;
                    }
                }
                // An empty resolved type is returned unchanged, skipping validation.
                return Type;
            }
            return string.Empty;
        }
        #region GetActionType
        /// <summary>
        /// BaseDetail ActionType, then Action, win over the path, and are returned lower-cased
        /// without trimming. Otherwise the path's first segment after BasePath is used. For
        /// example, "/admin/user/edit/5?x=1" with BasePath "/admin/user/" becomes "edit/5?x=1",
        /// then "edit/5", then "edit".
        /// </summary>
        private string GetActionType(AdvUser User, RunOption RunOption, JsonList BaseDetail, string BasePath = "")
        {
            // A single Replace pass collapses each "//" pair, so a run like "///" is left as "//".
            BasePath = BasePath.Replace("//", "/");
            if (BaseDetail != null)
            {
                if (!BaseDetail.IsNullOrEmpty("ActionType")) { return BaseDetail["ActionType"].ToString().ToLower(); }
                if (!BaseDetail.IsNullOrEmpty("Action")) { return BaseDetail["Action"].ToString().ToLower(); }
            }
            string Action = RunOption.Page.Path(RunOption).Trim().ToLower();
            if (!String.IsNullOrEmpty(Action))
            {
                if (!String.IsNullOrEmpty(BasePath))
                {
                    // The prefix is removed only when the lower-cased path starts with BasePath,
                    // compared ignoring case. Otherwise the whole path goes on to the cuts below.
                    if (Action.StartsWith(BasePath, StringComparison.OrdinalIgnoreCase))
                    {
                        Action = Action.Substring(BasePath.Length);
                    }
                }
                // The query string is cut before the first slash, so a slash inside the query
                // cannot shorten the action.
                if (Action.Contains('?')) { Action = Action.Substring(0, Action.IndexOf('?')); }
                if (Action.Contains('/')) { Action = Action.Substring(0, Action.IndexOf('/')); }
            }
            return Action;
        }
        #endregion
        #endregion 动作
        #region RunEvent
        /// <summary>
        /// Runs the named event through ObjectCompiler with the given BaseDetail. With null options
        /// it reports Success without running anything.
        /// </summary>
        public ActionResult RunEvent(AdvUser User, RunOption RunOption, AdvObjectEvents Options, ObjectEvent ActionName, JsonList BaseDetail)
        {
            if (Options != null)
            {
                return ObjectCompiler.RunObjectEvent(User, RunOption, Options, ActionName.ToString(), null, BaseDetail, true);
            }
            return new ActionResult(ResultType.Success);
        }
        #endregion
        #endregion 类型扩展

        #endregion
    }
}
