using System.Globalization;
using System.Net.Mail;
using System.Text;


namespace SmartPlatform
{
    /// <summary>
    /// HTML Ultra Framework Rules.
    /// </summary>
    public class HtmlUltra : Disposable
    {
        /// <summary>
        /// UltraBase
        /// Renders the Ultra Base attribute
        /// </summary>
        public Ultra_Base UltraBase { get; set; }

        /// <summary>
        /// Ultra Framework Entity.
        /// Action name of the Ultra framework.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Ultra Base attributes.
        /// </summary>
        public string BaseUltra { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// ID of the target-content of a rule Ultra.
        /// </summary>
        public string Target { get; set; }
        /// <summary>
        /// The names a page gives a button's target, in the order they are read (see the item constructor).
        /// </summary>
        static readonly ItemAttribute[] TargetNames =
        {
            ItemAttribute.Ultra_Target, ItemAttribute.UltraTarget, ItemAttribute.BusinessName, ItemAttribute.AjaxId, ItemAttribute.Output,
            ItemAttribute.TargetId, ItemAttribute.Alert, ItemAttribute.UpdateTarget, ItemAttribute.HtmlContainer, ItemAttribute.Dest, ItemAttribute.Name, ItemAttribute.FormId,
            ItemAttribute.Result_Script, ItemAttribute.OnClickId, ItemAttribute.Message, ItemAttribute.Div_Id, ItemAttribute.DivAttribute, ItemAttribute.ClickOutputName,
            ItemAttribute.ResultTo, ItemAttribute.Div, ItemAttribute.action_result, ItemAttribute.ItemForResult
        };

        /// <summary>
        /// Ultra Framework Entity
        /// Parameters for rule Ultra.
        /// </summary>
        public string Param { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// The value of an entered data.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// The role of an ultra for Options ultra-model.
        /// </summary>
        public string Role { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Function JavaScript for success of the rule ultra.
        /// </summary>
        public string Success { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Function JavaScript for error of the rule ultra.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Allows you to move the window back and forth and the actions to be performed for this.
        /// </summary>
        public string Drop { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// The Effect of moving on the y-axis.
        /// </summary>
        public string Drag { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Return button on the popup to close the box Dialogue.
        /// </summary>
        public string Popup { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Close button on the popup to close the box Dialogue.
        /// </summary>
        public string Close { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Ultra Framework function is running code for the beginning of this rule.
        /// </summary>
        public string Start { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Ultra framework function is JavaScript code that is executed for the Submit event.
        /// </summary>
        public string Submit { get; set; }

        /// <summary>
        /// Ultra Framework Entity
        /// Popup attribute of the rule ultra.
        /// </summary>
        public string PopUp { get; set; }

        //=============================
        private string UltraWidth { get; set; }
        /// <summary>
        /// These raw strings hold the dialog size from the item and may contain short codes; Create
        /// compiles and parses them into Width and Height.
        /// </summary>
        private string UltraHeight { get; set; }

        /// <summary>
        /// When set, this holds the modal flag and is written as JSON after Param, but only for
        /// Dialog and Quick.
        /// </summary>
        public Dictionary Option { get; set; }

        /// <summary>
        /// When false, every Compile call returns its input unchanged, so short codes are written
        /// literally.
        /// </summary>
        public bool isCompile { get; set; } = true;

        /// <summary>
        /// The model and type are kept as raw text and resolved in Create, because they may hold
        /// short codes that depend on the row being drawn.
        /// </summary>
        private string _UltraModel = "";

        /// <summary>
        /// Ultra Framework Entity.
        /// Display type of Ultra Framework.
        /// </summary>
        public Ultra_Model UltraModel { get; set; } = Ultra_Model.Ultra;

        private string _UltraType = "";

        /// <summary>
        /// Ultra Framework Entity.
        /// Display type of Ultra Framework.
        /// </summary>
        public Ultra_Type UltraType { get; set; } = Ultra_Type.Page;

        /// <summary>
        /// Ultra base action.
        /// Default : click
        /// </summary>
        public string BaseAction { get; set; } = "click";

        /// <summary>
        /// Ultra Framework Entity
        /// Determine the width of the dialog window.
        /// </summary>
        public float Width { get; set; } = 0.7f;//Between zero and one

        /// <summary>
        /// Ultra Framework Entity
        /// Defines the height of the Dialogue.
        /// </summary>
        public float Height { get; set; } = 0.7f;

        /// <summary>
        /// HTML Ultra Framework.
        /// </summary>
        public HtmlUltra() { }

        /// <summary>
        /// Wraps a ready-made base behaviour string only.
        /// </summary>
        public HtmlUltra(string BaseUltra)
        {
            this.BaseUltra = BaseUltra;
        }

        /// <summary>
        /// HTML Ultra Framework.
        /// </summary>
        public HtmlUltra(Ultra_Model UltraModel, Ultra_Type Type, string Target, string Param, float Width, float Height)
        {
            this.UltraModel = UltraModel;
            this.UltraType = Type;
            
            if (!string.IsNullOrEmpty(Target))
                this.Target = Target;
            //
            this.Target = SetTarget(Type, this.Target);
            this.Param = Param;
            this.Width = Width;
            this.Height = Height;
        }

        /// <summary>
        /// Reads the whole behaviour from the item's attributes. An Action passed in takes priority
        /// over the item's own action attribute.
        /// </summary>
        public HtmlUltra(RunOption RunOption, ObjectItem Item, string Action)
        {
            if (Item != null)
            {
                if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
                    BaseUltra = Item.Ultra.ToString();

                //
                if (Item.CheckAttribute(ItemAttribute.Ultra_Model))
                    _UltraModel = Item.GetAttribute(ItemAttribute.Ultra_Model);

                if (Item.CheckAttribute(ItemAttribute.Ultra_Type))
                    _UltraType = Item.GetAttribute(ItemAttribute.Ultra_Type);

                //
                if (!string.IsNullOrEmpty(Action))
                    this.Action = Action.Trim();
                else if (Item.CheckAttribute(ItemAttribute.Ultra_Action))
                    this.Action = Code.Trim(Item.GetAttribute(ItemAttribute.Ultra_Action));
                //
                Role = Item.GetAttribute(ItemAttribute.Ultra_Role);

                // Target (pages also name it UltraTarget: the IranTax console's buttons; the media
                // manager's items BusinessName; the user import's buttons AjaxId; the studio
                // function form's buttons Output; the studio's rule form, the access pages TargetId;
                // the theme editor's Save and Refresh Alert; the export page's and the program
                // permission forms' buttons UpdateTarget; the language helper's HtmlContainer; the
                // backup forms' buttons Dest; the object form's buttons Name; the barcode help's Draw FormId;
                // the studio's setting page form Result_Script, component form OnClickId, detail form
                // Message, option and rule forms Div_Id, parameter and help forms DivAttribute, initial
                // page ClickOutputName, tag form ResultTo, option event form Div, detail event form
                // action_result, object type form ItemForResult)
                foreach (ItemAttribute TargetName in TargetNames)
                {
                    if (Item.CheckAttribute(TargetName))
                    {
                        Target = Item.GetAttribute(TargetName);
                        break;
                    }
                }
                // The object form's buttons name their type AjaxMode where they name no place (a
                // Slide, a panel over the page, is the script's dialog).
                if (!Item.CheckAttribute(ItemAttribute.Ultra_Type) && string.IsNullOrEmpty(Target) && Item.CheckAttribute(ItemAttribute.AjaxMode))
                    _UltraType = Item.GetAttribute(ItemAttribute.AjaxMode).Replace("Slide", "Dialog");

                //
                Param = Item.GetAttribute(ItemAttribute.Ultra_Param);
                Success = Item.GetAttribute(ItemAttribute.Ultra_Success);
                Error = Item.GetAttribute(ItemAttribute.Ultra_Error);
                Start = Item.GetAttribute(ItemAttribute.Ultra_Start);
                Submit = Item.GetAttribute(ItemAttribute.Ultra_Submit);
                Drop = Item.GetAttribute(ItemAttribute.Ultra_Drop);
                Drag = Item.GetAttribute(ItemAttribute.Ultra_Drag);
                Close = Item.GetAttribute(ItemAttribute.Ultra_Close);

                PopUp = Item.GetAttribute(ItemAttribute.Ultra_Popup);

                UltraWidth = Item.GetAttribute(ItemAttribute.Ultra_Width);
                UltraHeight = Item.GetAttribute(ItemAttribute.Ultra_Height);

                //Option
                if (Item.CheckAttribute(ItemAttribute.Modal) || Item.CheckAttribute(ItemAttribute.Ultra_Modal))
                {
                    // The plain modal attribute wins over the Ultra modal attribute when both are
                    // present.
                    Option = new Dictionary();
                    if (Item.CheckAttribute(ItemAttribute.Modal))
                        Option.Add("modal", Code.CheckBoolean(Item.GetAttribute(ItemAttribute.Modal)));
                    else if (Item.CheckAttribute(ItemAttribute.Ultra_Modal))
                        Option.Add("modal", Code.CheckBoolean(Item.GetAttribute(ItemAttribute.Ultra_Modal)));
                }
            }
        }

        /// <summary>
        /// Only BaseUltra is tested; Action and the other fields are not considered.
        /// </summary>
        public bool IsNullOrEmpty() { return string.IsNullOrEmpty(BaseUltra); }

        public bool IsNullOrWhiteSpace() { return string.IsNullOrWhiteSpace(BaseUltra); }

        /// <summary>
        /// Types such as Dialog, Quick, Blank, Self and Download get no target region. Region types
        /// keep the target they were given.
        /// </summary>
        private string SetTarget(Ultra_Type Type, string Target)
        {
            switch (Type)
            {
                case Ultra_Type.None:
                    return Target;
                case Ultra_Type.Run:
                    return !string.IsNullOrEmpty(Target) ? Target : string.Empty;
                case Ultra_Type.InPage:
                    return Target;
                case Ultra_Type.Refresh:
                    return Target;
                case Ultra_Type.Dialog:
                    return string.Empty;
                case Ultra_Type.InDialog:
                    return Target;
                case Ultra_Type.Quick:
                    return string.Empty;
                case Ultra_Type.Blank:
                    return string.Empty;
                case Ultra_Type._Blank:
                    return string.Empty;
                case Ultra_Type.Self:
                    return string.Empty;
                case Ultra_Type._Self:
                    return string.Empty;
                case Ultra_Type.Frame:
                    return Target;
                case Ultra_Type.Download:
                    return string.Empty;
                default:
                    return Target;
            }
        }
        /// <summary>
        /// Compile
        /// </summary>
        private string Compile(AdvUser User, RunOption RunOption, string Html, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (isCompile)
                return ShortCodes.Compile(User, RunOption, Html, DataRow, BaseDetail);
            else 
                return Html;
        }

        /// <summary>
        /// Builds the behaviour script. When ShowUltra is true (the default) the result is a set of HTML
        /// attributes; otherwise it is the raw script text.
        /// </summary>
        public string Create(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, bool ShowUltra = true)
        {
            StringBuilder sb = new StringBuilder();
            bool isClickEvent = false;

            //Extended model check Attribute
            if (!string.IsNullOrEmpty(_UltraModel))
            {
                // The raw model and type are compiled against the current row first, and an
                // unknown value falls back to Ultra and Page.
                if (Code.CheckShortCode(_UltraModel))
                    UltraModel = Code.ToEnum(Compile(User, RunOption, _UltraModel, DataRow, BaseDetail), Ultra_Model.Ultra);
                else
                    UltraModel = Code.ToEnum(_UltraModel, Ultra_Model.Ultra);
            }
            //
            if (!string.IsNullOrEmpty(_UltraType))
            {
                if (Code.CheckShortCode(_UltraType))
                    UltraType = Code.ToEnum(Compile(User, RunOption, _UltraType, DataRow, BaseDetail), Ultra_Type.Page);
                else
                    UltraType = Code.ToEnum(_UltraType, Ultra_Type.Page);

                //Target
                SetTarget(UltraType, Target);
            }

            //
            StringBuilder sbUltra = new StringBuilder();

            // Check Ultra Framework =======================
            if (!string.IsNullOrEmpty(BaseUltra))
            {
                if (BaseUltra.Contains('[') && BaseUltra.Contains(']'))
                    sbUltra.Append(Compile(User, RunOption, BaseUltra, DataRow, BaseDetail));
                else
                    sbUltra.Append(BaseUltra);
                
                // Every statement ends with ";" so the generated click call can be joined to it,
                // for example "a()" becomes "a();click(".
                if (!sbUltra.ToString().EndsWith(';'))
                    sbUltra.Append(';');
            }

            //Check URL Menu
            if (!string.IsNullOrEmpty(Action))
            {
                // Search Menu Action ============================
                if (Action.StartsWith('/') && UltraModel == Ultra_Model.Ultra && RunOption.DevelopMode != DevelopMode.None)
                    Action = User.GetUrl(RunOption, Action);
            }

            // Add click event =============================
            if (UltraBase == Ultra_Base.None && !string.IsNullOrEmpty((Action)))
            {
                // The script takes the form BaseAction(call(action,target,size...,param)); and the
                // closing "));" below must match the two brackets opened here and in the model
                // switch.
                sbUltra.Append(BaseAction + "(");

                // Default target ------------
                switch (UltraType)
                {
                    //Refresh To main
                    case Ultra_Type.Refresh:
                        if (string.IsNullOrEmpty(Target))
                            Target = JavaScript.SectionMain;
                        break;
                    //Load in page
                    case Ultra_Type.Page:
                        if (string.IsNullOrEmpty(Target))
                            Target = JavaScript.SectionMain;
                        break;
                    //Blank
                    case Ultra_Type.Blank:
                    case Ultra_Type._Blank:
                        if (string.IsNullOrEmpty(Target))
                            Target = "";
                        break;
                    case Ultra_Type.Self:
                    case Ultra_Type._Self:
                        if (string.IsNullOrEmpty(Target))
                            Target = JavaScript.SectionMain;
                        break;
                    //Attach
                    case Ultra_Type.Frame:
                        if (string.IsNullOrEmpty(Target))
                            Target = JavaScript.SectionMain;
                        break;
                    default:
                        break;
                }

                //Form
                switch (UltraModel)
                {
                    case Ultra_Model.Ultra:
                        switch (UltraType)
                        {
                            // With type None, the compiled action is used as a function name and
                            // its arguments follow directly.
                            case Ultra_Type.None:
                                sbUltra.Append(Compile(User, RunOption, Action, DataRow, BaseDetail) + "(");
                                break;
                            //Load by page
                            case Ultra_Type.Page:
                            case Ultra_Type.InPage:
                            case Ultra_Type.Blank:
                            case Ultra_Type._Blank:
                            case Ultra_Type.Self:
                            case Ultra_Type._Self:
                            case Ultra_Type.Frame:
                                sbUltra.Append("load(" + Code.UltraQuote(Compile(User, RunOption, Action, DataRow, BaseDetail), "'") + ",");
                                break;
                            default:
                                sbUltra.Append(UltraType.ToString().ToLower() + "(" + Code.UltraQuote(Compile(User, RunOption, Action, DataRow, BaseDetail), "'") + ",");
                                break;
                        }
                        break;
                    
                    // A model with no call of its own (a button's Ajax, Button, Default ...) submits
                    // as Form does, as HtmlButton's fallback to Form means.
                    case Ultra_Model.Form:
                    default:
                        // Form and Send pass the lower-case type name as their first argument, for
                        // example submit('dialog','/x',...).
                        sbUltra.Append("submit('" + UltraType.ToString().ToLower() + "'," + Code.UltraQuote(Compile(User, RunOption, Action, DataRow, BaseDetail), "'") + ",");
                        break;

                    case Ultra_Model.Send:
                        sbUltra.Append("send('" + UltraType.ToString().ToLower() + "'," + Code.UltraQuote(Compile(User, RunOption, Action, DataRow, BaseDetail), "'") + ",");
                        break;
                }

                // Dialog and Quick get sizes in the place of a target argument.
                if (UltraType != Ultra_Type.Dialog && UltraType != Ultra_Type.Quick)
                {
                    // In design mode the target is written uncompiled so the designer sees the
                    // short code itself.
                    if (!DrawOption.IsDesign)
                        sbUltra.Append("'" + Compile(User, RunOption, Target, DataRow, BaseDetail) + "',");
                    else
                        sbUltra.Append("'" + Target + "',");
                }

                if (UltraType == Ultra_Type.Dialog)
                {
                    //Width
                    if (!string.IsNullOrWhiteSpace(UltraWidth))
                    {
                        // A width that does not parse falls back to 0.8 for dialogs; with no width
                        // at all, the current Width is kept, 0.7 by default.
                        if (float.TryParse(Compile(User, RunOption, UltraWidth, DataRow, BaseDetail), out float w))
                            Width = w;
                        else
                            Width = 0.8f;//For Mobile
                    }

                    // The number is written with invariant separators, so the script's argument
                    // list keeps one value per size.
                    sbUltra.Append(Width.ToString(CultureInfo.InvariantCulture) + ",");


                    //Height

                    if (!string.IsNullOrWhiteSpace(UltraHeight))
                    {
                        if (float.TryParse(Compile(User, RunOption, UltraHeight, DataRow, BaseDetail), out float h))
                            Height = h;
                        else
                            Height = 0.7f;
                    }

                    sbUltra.Append(Height.ToString(CultureInfo.InvariantCulture) + ",");
                }else if (UltraType == Ultra_Type.Quick)
                {
                    //Width
                    if (float.TryParse(UltraWidth, out float w))
                        Width = w;
                    else
                        Width = 0.3f;

                    sbUltra.Append(Width.ToString(CultureInfo.InvariantCulture) + ",");
                }

                //Param
                switch (UltraType)
                {
                    case Ultra_Type.InPage:
                    case Ultra_Type.Blank:
                    case Ultra_Type._Blank:
                    case Ultra_Type.Self:
                    case Ultra_Type._Self:
                    case Ultra_Type.Frame:
                        // Region types add the type name as a last argument after the param, for
                        // example '', 'Frame'.
                        sbUltra.Append(Code.UltraQuote(Param, "'") + "," + Code.UltraQuote(UltraType.ToString(), "'"));
                        break;
                    case Ultra_Type.Quick:
                    case Ultra_Type.Dialog:
                        if (Option != null)
                            sbUltra.Append(Code.UltraQuote(Param, "'") + "," + DictionaryCompiler.SaveToJson(Option, '\''));
                        else if (!string.IsNullOrEmpty(Param))
                            sbUltra.Append(Code.UltraQuote(Param, "'"));
                        break;
                    default:
                        // A param that holds brackets is treated as a script call and written
                        // unquoted. A null Param throws here.
                        if (Param.Contains('(') && Param.Contains(')'))
                            sbUltra.Append(Param);
                        else
                            sbUltra.Append(Code.UltraQuote(Param, "'"));
                        break;
                }

                sbUltra.Append("));");

                //Close
                if (!string.IsNullOrWhiteSpace(Close))
                {
                    string CloseValue = Close;

                    if (Code.CheckShortCode(Close))
                        CloseValue = Compile(User, RunOption, Close, DataRow, BaseDetail);

                    if(!string.IsNullOrWhiteSpace(CloseValue))
                    {
                        // The "all" check uses the raw Close value, not the compiled CloseValue.
                        if (string.Equals(Close, "all", StringComparison.OrdinalIgnoreCase))
                            sbUltra.Append("click(close(all));");
                        else
                            sbUltra.Append("click(close());");
                    }

                    // This marks close as handled by the click script, so no separate ultra-close
                    // attribute is written below.
                    isClickEvent = true;
                }
            }

            if (ShowUltra)
            {
                // With a base behaviour set, the action and type are written as separate
                // attributes named after the model, for example "Form-action".
                if (UltraBase == Ultra_Base.None)
                {
                    if (sbUltra.Length > 0)
                        sb.Append(" ultra=" + Code.Quote(Code.Trim(sbUltra.ToString()), "\""));
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(Action))
                    {
                        sb.Append(" " + UltraModel.ToString() + "-action=" + Code.UltraQuote(Compile(User, RunOption, Action, DataRow, BaseDetail), "\""));
                        if (UltraType != Ultra_Type.None)
                            sb.Append(" " + UltraModel.ToString() + "-type=" + Code.Quote(UltraType.ToString(), "\""));
                    }
                }
                //Role
                if (!string.IsNullOrWhiteSpace(Role))
                {
                    sb.Append(" ultra-role=" + Code.Quote(Role, "\""));

                    if (!string.IsNullOrWhiteSpace(Target))
                    {
                        if (!DrawOption.IsDesign)
                            sb.Append(" " + UltraModel.ToString() + "-target=" + Code.Quote(Compile(User, RunOption, Target, DataRow, BaseDetail), "\""));
                        else
                            sb.Append(" " + UltraModel.ToString() + "-target=" + Code.Quote(Target, "\""));
                    }
                }

                //Drop
                if (!string.IsNullOrWhiteSpace(Drop))
                {
                    sb.Append(" ultra-drop=" + Code.Quote(Drop, "\""));

                    //
                    if (!string.IsNullOrWhiteSpace(Target))
                    {
                        if (!DrawOption.IsDesign)
                            sb.Append(" " + UltraModel.ToString() + "-target=" + Code.Quote(Compile(User, RunOption, Target, DataRow, BaseDetail), "\""));
                        else
                            sb.Append(" " + UltraModel.ToString() + "-target=" + Code.Quote(Target, "\""));
                    }

                    sb.Append(" " + UltraModel.ToString() + "-type=" + Code.Quote(UltraType.ToString(), "\""));
                }

                // @@@ Param =============================
                if (!string.IsNullOrWhiteSpace(Param))
                    sb.Append(" ultra-param=" + Code.Quote(Compile(User, RunOption, Param, DataRow, BaseDetail), "\""));

                //Start
                if (!string.IsNullOrWhiteSpace(Start))
                    sb.Append(" ultra-start=" + Code.Quote(Compile(User, RunOption, Start, DataRow, BaseDetail), "\""));

                //Success
                if (!string.IsNullOrWhiteSpace(Success))
                    sb.Append(" ultra-success=" + Code.Quote(Compile(User, RunOption, Success, DataRow, BaseDetail), "\""));

                // Submit
                if (!string.IsNullOrWhiteSpace(Submit))
                    sb.Append(" ultra-Submit=" + Code.Quote(Compile(User, RunOption, Submit, DataRow, BaseDetail), "\""));

                //Error
                if (!string.IsNullOrWhiteSpace(Error))
                    sb.Append(" ultra-error=" + Code.Quote(Compile(User, RunOption, Error, DataRow, BaseDetail), "\""));

                //Drag
                if (!string.IsNullOrWhiteSpace(Drag))
                    sb.Append(" ultra-drag=" + Code.Quote(Compile(User, RunOption, Drag, DataRow, BaseDetail), "\""));

                //Close
                if (!string.IsNullOrWhiteSpace(Close) && !isClickEvent)
                    sb.Append(" ultra-close=" + Code.Quote(Compile(User, RunOption, Close, DataRow, BaseDetail), "\""));

                //Popup
                if (!string.IsNullOrWhiteSpace(Popup))
                    sb.Append(" ultra-popup=" + Code.Quote(Compile(User, RunOption, Popup, DataRow, BaseDetail), "\""));

                //Value
                if (!string.IsNullOrWhiteSpace(Value))
                    sb.Append(" ultra-value=" + Code.Quote(Compile(User, RunOption, Value, DataRow, BaseDetail), "\""));

                //PopUp
                if (!string.IsNullOrWhiteSpace(PopUp))
                    sb.Append(" ultra-popup=" + Code.Quote(Compile(User, RunOption, PopUp, DataRow, BaseDetail), "\""));
            }
            else
            {
                // The script text is appended without quoting, for callers that embed it
                // themselves.
                sb.Append(sbUltra);
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            return BaseUltra;
        }

        /// <summary>
        /// Only sets the flag; this class holds no resources of its own to release.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
