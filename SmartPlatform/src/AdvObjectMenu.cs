/*
 * Represents one menu entry of an object: plain fields marked [Equal], an optional attribute set
 * kept in Attributes, and a rule held as a numeric id. The JsonList constructor reads the stored
 * form, parsing MenuOption text into Attributes and resolving RuleCode into MenuRule; ToJson
 * writes those two keys back the other way. GetAttribute finds an attribute under a lowercased key
 * derived from an ItemAttribute name and expands shortcodes in its value against a data row.
 * Dispose releases the attribute set, so copies get their own set object.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

// Menu Option
public class AdvObjectMenu : Disposable
{
    #region Attribute
    // Attribute: Informations
    [JsonIgnore]
    public int ObjectMenuId { get; set; }
    [JsonIgnore]
    public int ObjectId { get; set; }
    [Equal]
    public string MenuCode { get; set; } = "";
    [Equal]
    public AdvObjectMenuType MenuType { get; set; } = AdvObjectMenuType.TopButton;
    [Equal]
    public AdvObjectMenuKind MenuKind { get; set; } = AdvObjectMenuKind.Button;
    [Equal]
    public string MenuName { get; set; } = "";
    [Equal]
    public string MenuImg { get; set; } = "";
    [Equal]
    public string MenuTitle { get; set; } = "";
    [Equal]
    public string MenuValue { get; set; } = "";
    [Equal]
    public int MenuRule { get; set; } = 0;
    [Equal]
    public string MenuIcon { get; set; } = "";
    [Equal]
    public int MenuOrder { get; set; } = 0;
    [Equal]
    public int MenuPlatform { get; set; } = 0;
    [Equal]
    public string MenuVisible { get; set; } = "";

    [LoadIgnore]
    [JsonIgnore]
    public JsonObject Attributes { get; set; } = null;
    #endregion

    #region Sync
    [LoadIgnore]
    [JsonIgnore]
    public Sync Sync { get; set; } = null;
    #endregion

    #region Constructor
    // Constructor 
    public AdvObjectMenu(AdvObjectMenu Base)
    {
        // A null Base leaves every field at its default.
        if (Base != null)
        {
            this.Copy(Base);
            if (Base.Attributes != null)
            {
                // Attributes gets its own JsonObject built from Base's, so the two menus do not
                // hold the same set object, which matters because Dispose disposes it.
                Attributes = new JsonObject(Base.Attributes);
            }
        }
    }

    // Constructor
    public AdvObjectMenu(AdvUser User, RunOption RunOption, JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);

            // Attribute
            if (Base["MenuOption"] != null)
            {
                // MenuOption is the key under which ToJson and GetDetailList write GetOption's
                // text, and it is parsed back into Attributes here.
                Attributes = Code.ParserAttribute(Base["MenuOption"].ToString());
            }

            // Rule
            if (Base["RuleCode"] != null)
            {
                // The rule is stored by code and resolved here to its numeric id for this user and
                // run option; ToJson turns the id back into a code.
                MenuRule = ObjectRuleHandler.GetByCode(User, RunOption, Base["RuleCode"].ToString());
            }
        }
    }

    public AdvObjectMenu(string Id, string Name)
    {
        // A non-numeric Id leaves ObjectMenuId at 0; the local named ObjectId shadows the
        // property, which this constructor leaves untouched.
        if (int.TryParse(Id, out int ObjectId))
        {
            this.ObjectMenuId = ObjectId;
        }

        this.MenuName = Name;
    }

    public AdvObjectMenu(int Id, string Name, string Title, string Value)
    {
        this.ObjectMenuId = Id;
        this.MenuName = Name;
        this.MenuTitle = Title;
        this.MenuValue = Value;
    }
    #endregion

    #region Attribute Handler

    // Get Option for String
    public string GetOption()
    {
        ActionResult Result = new ActionResult(ResultType.Ok);

        if (Attributes != null)
        {
            foreach (JsonItem Attribute in Attributes)
            {
                // Each attribute becomes one "name:=value;" segment, e.g. width=100 and align=left
                // give "width:=100;align:=left;"; with no attributes nothing is appended.
                Result.Append(Attribute.Name + ":=" + Attribute.ToString() + ";");
            }
        }

        return Result.ToString();
    }

    // Add Validate
    public JsonItem AddAttribute(string Name, string Value)
    {
        if (Attributes == null)
        {
            // The set is created on first use, so menus that never get an attribute keep it null
            // and ToJson leaves MenuOption out.
            Attributes = new JsonObject();
        }
        return Attributes.Add(Name, Value);
    }

    private string AttributeToString(ItemAttribute AttributeItem)
    {
        // Names starting with an underscore are only lowercased; others also have underscores
        // turned into hyphens, e.g. a member Max_Width maps to "max-width" while _Max_Width stays
        // "_max_width".
        if (AttributeItem.ToString().StartsWith("_"))
        {
            return AttributeItem.ToString().ToLower();
        }
        else
        {
            return AttributeItem.ToString().ToLower().Replace("_", "-");
        }
    }

    // Get String Item Detail
    public string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Attributes != null && Attributes[AttributeToString(Attribute)] != null)
        {
            // The stored value goes through ShortCodes.Compile with the data row and base detail,
            // so placeholders in it resolve per row; a missing attribute gives an empty string.
            return ShortCodes.Compile(User, RunOption, Attributes[AttributeToString(Attribute)].ToString(), DataRow, BaseDetail); ;
        }
        return string.Empty;
    }

    public bool CheckAttribute(ItemAttribute AttributeItem)
    {
        // Checks presence only, without compiling the value.
        return (Attributes != null && Attributes[AttributeToString(AttributeItem)] != null);
    }
    #endregion

    #region Convert
    // Convert: Get Detail List
    public static JsonList GetDetailList(AdvObjectMenu ObjectMenu)
    {
        // Adds MenuOption as ToJson does but never adds RuleCode.
        JsonList Detail = new JsonObject(ObjectMenu);
        if (ObjectMenu.Attributes != null)
        {
            Detail.Add("MenuOption", ObjectMenu.GetOption());
        }
        return Detail;
    }

    // Convert: Convert to Json
    public Json ToJson(AdvUser User, RunOption RunOption)
    {
        Json result = new Json(this);

        if (Attributes != null)
        {
            result.Add("MenuOption", GetOption());
        }

        // A MenuRule of 0 means no rule, so RuleCode is left out.
        if (MenuRule != 0)
        {
            result.Add("RuleCode", ObjectRuleHandler.GetCode(User, RunOption, MenuRule));
        }

        return result;
    }
    #endregion

    #region Convert
    public override AdvDataRow ToData(int Index)
    {
        // Index is the row position; AdvObjectMenus.ToData numbers rows from 0.
        return new AdvDataRow(this, Index);
    }
    #endregion

    #region Dispose	
    // Using: Dispose for Module
    protected override void Dispose(bool disposing)
    {
        // The guard makes a repeated call skip freeing Attributes again.
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Attributes != null)
                {
                    Attributes.Dispose(); // Dispose
                }
                Attributes = null;
            }

            this.disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
