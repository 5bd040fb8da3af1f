/*
 * Builds the platform's on-screen input tools (calculator, full keyboard and numeric pad) as trees
 * of AdvObjectItem divisions and renders them through ElementCompiler. Initial registers the
 * public handlers with Application, and each handler builds a fresh tree per request. Keyboard
 * creates the outer container and then fills its body with one of two layouts, chosen by the
 * "language" request parameter: KeyboardNumpad for "numpad", otherwise KeyboardLanguage. Every key
 * carries an Ultra_Value attribute with the text or command it sends, and letter and number keys
 * may also carry an Ultra_Shift alternate. The switch keys reuse the "language:" prefix, so their
 * suffixes match the values Keyboard reads.
 */
using System;
using System.Linq;

internal static class PlatformTools
{

    /// <summary>
    /// Registers the three tools so they can be reached at their "/platform/..." paths. Each
    /// registration gets a handler delegate, the Systemic and Base action types, high security,
    /// user themes, and a localized title key set afterwards through ActTitle.
    /// </summary>
    public static void Initial()
    {
        Application.Add("Platform.Calculator", "Calculator", Calculator, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/calculator/", "").ActTitle = new AdvObjectPart("language.Calculator");
        Application.Add("Platform.keyboard", "Keyboard", Keyboard, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/Keyboard/", "").ActTitle = new AdvObjectPart("language.Keyboard");
        Application.Add("Platform.NumPad", "NumPad", NumPad, new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/NumPad/", "").ActTitle = new AdvObjectPart("language.NumPad");
    }


    /// <summary>
    /// Loads a fixed page file from the platform pages folder and runs it through
    /// ShortCodes.Compile with the request parameters. It builds no element tree.
    /// </summary>
    public static ActionResult Calculator(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result;
        // The page is kept in full-memory cache. The returned ActionMessage is not inspected, so a
        // failed open is passed straight on to the shortcode compiler.
        Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/Calendar/ShowCalendar.htm", ActionCache.Full_Memory, out ActionMessage ActionMessage);
        // Shortcodes are compiled against the request's parameter list, so placeholders in the
        // page can read the query values.
        Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail.GetList());
        return Result;
    }

    /// <summary>
    /// Fills Body with the symbol layout of the full keyboard: a number row, two symbol rows and a
    /// control row. Keyboard calls it when "language" is "numpad". The BaseDetail argument is
    /// accepted but not read here.
    /// </summary>
    public static void KeyboardNumpad(AdvUser User, RunOption RunOption, AdvObjectItem Body, JsonList BaseDetail)
    {
        // Each row needs its own Items collection before keys can be added to it. Rows and keys
        // use NoContainer divisions, so only the sp-keyboard-* classes give them their layout.
        AdvObjectItem LineNumber = Body.Items.Add("LineNumber", ComponentType.Division, HtmlDivisionType.NoContainer);
        LineNumber.Items = new AdvObjectItems();
        LineNumber.Class.Append("sp-keyboard-line");

        // Backspace shows an icon and a localized tooltip instead of a text value. Its Ultra_Value
        // is the command word "backspace", not a character.
        AdvObjectItem BackSpace = LineNumber.Items.Add("BackSpace", ComponentType.Division, HtmlDivisionType.NoContainer);
        BackSpace.Title = new AdvObjectPart(User.Title(Titles.Delete));
        BackSpace.Class.Append("sp-keyboard-key");
        BackSpace.Class.Append("sp-keyboard-backspace");
        BackSpace.AddAttribute(ItemAttribute.Ultra_Value, "backspace");

        BackSpace.Items = new AdvObjectItems();
        BackSpace.Items.Add("Key-backspace", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/backSpace.svg"));


        // Zero is added ahead of the loop, so the row reads backspace, 0, 9, 8 … 1, close.
        AdvObjectItem Number0 = LineNumber.Items.Add("Key-0", ComponentType.Division, HtmlDivisionType.NoContainer);
        Number0.Value = new ActionResult("0");
        Number0.Class.Append("sp-keyboard-key");
        Number0.AddAttribute(ItemAttribute.Ultra_Value, "0");
        // NumberShift is indexed by the digit itself. Together with the loop below, this needs
        // NumberShift to hold at least 10 entries (indices 0–9).
        Number0.AddAttribute(ItemAttribute.Ultra_Shift, LanguageKeyboards.NumberShift[0]);

        // Counts down from 9 to 1, so the keys appear in descending order after 0. For example, i
        // = 9 gives key "Key-9" with value "9" and shift NumberShift[9].
        for (int i = 9; i >= 1; i--)
        {
            AdvObjectItem Number = LineNumber.Items.Add("Key-" + i, ComponentType.Division, HtmlDivisionType.NoContainer);
            Number.Value = new ActionResult(i.ToString());
            Number.Class.Append("sp-keyboard-key");
            // Here the value is passed as the int i, while the 0 key above passes the string "0".
            Number.AddAttribute(ItemAttribute.Ultra_Value, i);
            Number.AddAttribute(ItemAttribute.Ultra_Shift, LanguageKeyboards.NumberShift[i]);
        }

        // Close ends the number row. It shows the localized "Close" title and sends the command
        // word "close".
        AdvObjectItem close = LineNumber.Items.Add("close", ComponentType.Division, HtmlDivisionType.NoContainer);
        close.Value = new ActionResult(User.Title(Titles.Close));
        close.Class.Append("sp-keyboard-key");
        close.Class.Append("sp-keyboard-close");
        close.AddAttribute(ItemAttribute.Ultra_Value, "close");

        // Fills this row from NumberLine2 in reverse, last symbol first. If NumberLine2 were
        // {"a","b","c"}, the keys would be added as c, b, a. These symbol keys get no Ultra_Shift.
        AdvObjectItem Line1 = Body.Items.Add("Line1", ComponentType.Division, HtmlDivisionType.NoContainer);
        Line1.Items = new AdvObjectItems();
        Line1.Class.Append("sp-keyboard-line");

        for (int i = LanguageKeyboards.NumberLine2.Length - 1; i >= 0; i--)
        {
            string Symbol = LanguageKeyboards.NumberLine2[i];
            AdvObjectItem Number = Line1.Items.Add("Key-" + Symbol, ComponentType.Division, HtmlDivisionType.NoContainer);
            Number.Value = new ActionResult(Symbol);
            Number.Class.Append("sp-keyboard-key");
            Number.AddAttribute(ItemAttribute.Ultra_Value, Symbol);
        }

        // Fills this row from NumberLine3, built the same reversed way as the row above.
        AdvObjectItem Line3 = Body.Items.Add("Line3", ComponentType.Division, HtmlDivisionType.NoContainer);
        Line3.Items = new AdvObjectItems();
        Line3.Class.Append("sp-keyboard-line");

        for (int i = LanguageKeyboards.NumberLine3.Length - 1; i >= 0; i--)
        {
            string Symbol = LanguageKeyboards.NumberLine3[i];
            AdvObjectItem Number = Line3.Items.Add("Key-" + Symbol, ComponentType.Division, HtmlDivisionType.NoContainer);
            Number.Value = new ActionResult(Symbol);
            Number.Class.Append("sp-keyboard-key");
            Number.AddAttribute(ItemAttribute.Ultra_Value, Symbol);
        }



        // The control row is built in this order: enter, dot, space and the language switch.
        // Unlike the language layout, it has no "Num" key.
        AdvObjectItem Line4 = Body.Items.Add("Line4", ComponentType.Division, HtmlDivisionType.NoContainer);
        Line4.Items = new AdvObjectItems();
        Line4.Class.Append("sp-keyboard-line");



        // Enter is icon-only, using the white enter icon, and sends the command word "enter".
        AdvObjectItem Enter = Line4.Items.Add("Key-Enter", ComponentType.Division, HtmlDivisionType.NoContainer);
        Enter.Class.Append("sp-keyboard-key");
        Enter.Class.Append("sp-keyboard-enter");
        Enter.AddAttribute(ItemAttribute.Ultra_Value, "enter");

        Enter.Items = new AdvObjectItems();
        Enter.Items.Add("Key-enter", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/white/enter.svg"));


        AdvObjectItem Dot = Line4.Items.Add("Key-dot", ComponentType.Division, HtmlDivisionType.NoContainer);
        Dot.Value = new ActionResult(".");
        Dot.Class.Append("sp-keyboard-key");
        Dot.Class.Append("sp-keyboard-dot");
        Dot.AddAttribute(ItemAttribute.Ultra_Value, ".");


        // The space key shows "[ ]" as its label but sends a single space character.
        AdvObjectItem Space = Line4.Items.Add("Key-Space", ComponentType.Division, HtmlDivisionType.NoContainer);
        Space.Value = new ActionResult("[ ]");
        Space.Class.Append("sp-keyboard-key");
        Space.Class.Append("sp-keyboard-space");
        Space.AddAttribute(ItemAttribute.Ultra_Value, " ");

        // The language key's value is "language:" followed by the user's own language name, so the
        // suffix names the layout to show next.
        AdvObjectItem KeyboardLanguage = Line4.Items.Add("Key-language", ComponentType.Division, HtmlDivisionType.NoContainer);
        KeyboardLanguage.Class.Append("sp-keyboard-key");
        KeyboardLanguage.Class.Append("sp-keyboard-language");
        KeyboardLanguage.AddAttribute(ItemAttribute.Ultra_Value, "language:" + User.Language.LanguageName);

        KeyboardLanguage.Items = new AdvObjectItems();
        KeyboardLanguage.Items.Add("Key-language", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/global.svg"));

    }


    /// <summary>
    /// Fills Body with the letter layout of the keyboard in the language picked by the "language"
    /// parameter, falling back to the user's language. The layout has a number row, three letter
    /// rows and a control row. If LanguageKeyboards has no layout for the resolved language id,
    /// nothing is added and Body stays empty.
    /// </summary>
    public static void KeyboardLanguage(AdvUser User, RunOption RunOption, AdvObjectItem Body, JsonList BaseDetail)
    {
        // Defaults to the user's language when the parameter is missing or empty.
        Language Language = User.Language;
        if (!BaseDetail.IsNullOrEmpty("language"))
        {
            // Looks the name up in Application.Languages. A miss returns null and is handled just
            // below.
            Language = Application.Languages[BaseDetail["language"].ToString()];
            // An unknown name falls back to the user's language. This includes "English" when the
            // lookup fails, because the English check below is only reached after a successful
            // lookup.
            if (Language == null)
            {
                Language = User.Language;
            }
            else if (string.Equals(BaseDetail["language"].ToString(), "English", StringComparison.OrdinalIgnoreCase))
            {
                // When "English" resolves (the comparison ignores case), LanguagePlatform.Default
                // replaces the looked-up entry, so that layout is the one that gets drawn.
                Language = LanguagePlatform.Default;
            }
        }
        // The layout is keyed by LanguageId. Its Number, Line1, Line2 and Line3 strings supply the
        // keys, and ShiftNumber, Shift1, Shift2 and Shift3 supply the shifted characters at the
        // same positions.
        LanguageKeyboard Keyboard = LanguageKeyboards.GetById(Language.LanguageId);
        if (Keyboard != null)
        {
            AdvObjectItem LineNumber = Body.Items.Add("LineNumber", ComponentType.Division, HtmlDivisionType.NoContainer);
            LineNumber.Items = new AdvObjectItems();
            LineNumber.Class.Append("sp-keyboard-line");
            // Each row walks its string from the last character to the first, so Items holds the
            // keys in reverse order. If Number is "1234567890", the first key added is "0".
            for (int i = Keyboard.Number.Length - 1; i >= 0; i--)
            {
                string Symbol = Keyboard.Number[i].ToString();
                AdvObjectItem KeyNumber = LineNumber.Items.Add("Key-" + Symbol, ComponentType.Division, HtmlDivisionType.NoContainer);
                KeyNumber.Value = new ActionResult(Symbol);
                KeyNumber.Class.Append("sp-keyboard-key");
                KeyNumber.AddAttribute(ItemAttribute.Ultra_Value, Symbol);
                // Shift strings may be shorter than their rows, and positions past their end get
                // no Ultra_Shift. For example, with Number of length 10 and ShiftNumber of length
                // 8, positions 8 and 9 get none.
                if (i < Keyboard.ShiftNumber.Length)
                {
                    KeyNumber.AddAttribute(ItemAttribute.Ultra_Shift, Keyboard.ShiftNumber[i].ToString());
                }
            }


            AdvObjectItem Line1 = Body.Items.Add("Line1", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line1.Items = new AdvObjectItems();
            Line1.Class.Append("sp-keyboard-line");
            // Line1 characters are added in reverse and paired with Shift1 by the same index.
            for (int i = Keyboard.Line1.Length - 1; i >= 0; i--)
            {
                string Symbol = Keyboard.Line1[i].ToString();
                AdvObjectItem Number = Line1.Items.Add("Key-" + Symbol, ComponentType.Division, HtmlDivisionType.NoContainer);
                Number.Value = new ActionResult(Symbol);
                Number.Class.Append("sp-keyboard-key");
                Number.AddAttribute(ItemAttribute.Ultra_Value, Symbol);
                if (i < Keyboard.Shift1.Length)
                {
                    Number.AddAttribute(ItemAttribute.Ultra_Shift, Keyboard.Shift1[i].ToString());
                }
            }


            AdvObjectItem Line2 = Body.Items.Add("Line1", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line2.Items = new AdvObjectItems();
            Line2.Class.Append("sp-keyboard-line");

            // In this layout, backspace opens the second letter row, before its characters.
            AdvObjectItem BackSpace = Line2.Items.Add("BackSpace", ComponentType.Division, HtmlDivisionType.NoContainer);
            BackSpace.Title = new AdvObjectPart(User.Title(Titles.Delete));
            BackSpace.Class.Append("sp-keyboard-key");
            BackSpace.Class.Append("sp-keyboard-backspace");
            BackSpace.AddAttribute(ItemAttribute.Ultra_Value, "backspace");
            BackSpace.Items = new AdvObjectItems();
            BackSpace.Items.Add("Key-backspace", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/backSpace.svg"));


            // Line2 characters are added in reverse after backspace and paired with Shift2.
            for (int i = Keyboard.Line2.Length - 1; i >= 0; i--)
            {
                string Symbol = Keyboard.Line2[i].ToString();
                AdvObjectItem Number = Line2.Items.Add("Key-" + Symbol, ComponentType.Division, HtmlDivisionType.NoContainer);
                Number.Value = new ActionResult(Symbol);
                Number.Class.Append("sp-keyboard-key");
                Number.AddAttribute(ItemAttribute.Ultra_Value, Symbol);
                if (i < Keyboard.Shift2.Length)
                {
                    Number.AddAttribute(ItemAttribute.Ultra_Shift, Keyboard.Shift2[i].ToString());
                }
            }



            AdvObjectItem Line3 = Body.Items.Add("Line3", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line3.Items = new AdvObjectItems();
            Line3.Class.Append("sp-keyboard-line");

            // This row is wrapped by two shift keys, one added before the Line3 characters and one
            // after. Both send "shift" and show "⇧".
            AdvObjectItem ShiftLow = Line3.Items.Add("Key-Shift", ComponentType.Division, HtmlDivisionType.NoContainer);
            ShiftLow.Value = new ActionResult("⇧");
            ShiftLow.Class.Append("sp-keyboard-key");
            ShiftLow.AddAttribute(ItemAttribute.Ultra_Value, "shift");

            // Line3 characters are added in reverse and paired with Shift3.
            for (int i = Keyboard.Line3.Length - 1; i >= 0; i--)
            {
                string Symbol = Keyboard.Line3[i].ToString();
                AdvObjectItem Number = Line3.Items.Add("Key-" + Symbol, ComponentType.Division, HtmlDivisionType.NoContainer);
                Number.Value = new ActionResult(Symbol);
                Number.Class.Append("sp-keyboard-key");
                Number.AddAttribute(ItemAttribute.Ultra_Value, Symbol);
                if (i < Keyboard.Shift3.Length)
                {
                    Number.AddAttribute(ItemAttribute.Ultra_Shift, Keyboard.Shift3[i].ToString());
                }
            }

            AdvObjectItem ShiftUp = Line3.Items.Add("Key-Shift", ComponentType.Division, HtmlDivisionType.NoContainer);
            ShiftUp.Value = new ActionResult("⇧");
            ShiftUp.Class.Append("sp-keyboard-key");
            ShiftUp.AddAttribute(ItemAttribute.Ultra_Value, "shift");



            // The control row is built in this order: enter, dot, space, Num, then the language
            // switch.
            AdvObjectItem Line4 = Body.Items.Add("Line4", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line4.Items = new AdvObjectItems();
            Line4.Class.Append("sp-keyboard-line");



            AdvObjectItem Enter = Line4.Items.Add("Key-Enter", ComponentType.Division, HtmlDivisionType.NoContainer);
            Enter.Class.Append("sp-keyboard-key");
            Enter.Class.Append("sp-keyboard-enter");
            Enter.AddAttribute(ItemAttribute.Ultra_Value, "enter");

            Enter.Items = new AdvObjectItems();
            Enter.Items.Add("Key-enter", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/white/enter.svg"));


            AdvObjectItem Dot = Line4.Items.Add("Key-dot", ComponentType.Division, HtmlDivisionType.NoContainer);
            Dot.Value = new ActionResult(".");
            Dot.Class.Append("sp-keyboard-key");
            Dot.Class.Append("sp-keyboard-dot");
            Dot.AddAttribute(ItemAttribute.Ultra_Value, ".");


            AdvObjectItem Space = Line4.Items.Add("Key-Space", ComponentType.Division, HtmlDivisionType.NoContainer);
            Space.Value = new ActionResult("[ ]");
            Space.Class.Append("sp-keyboard-key");
            Space.Class.Append("sp-keyboard-space");
            Space.AddAttribute(ItemAttribute.Ultra_Value, " ");


            // Num sends "language:numpad". Its suffix matches the "numpad" value that makes
            // Keyboard draw the symbol layout.
            AdvObjectItem Num = Line4.Items.Add("Key-Num", ComponentType.Division, HtmlDivisionType.NoContainer);
            Num.Value = new ActionResult("Num");
            Num.Class.Append("sp-keyboard-key");
            Num.Class.Append("sp-keyboard-numpad");
            Num.AddAttribute(ItemAttribute.Ultra_Value, "language:numpad");




            AdvObjectItem KeyboardLanguage = Line4.Items.Add("Key-language", ComponentType.Division, HtmlDivisionType.NoContainer);
            KeyboardLanguage.Class.Append("sp-keyboard-key");
            KeyboardLanguage.Class.Append("sp-keyboard-language");
            // This key toggles between layouts. While the user's own language is shown, it points
            // to "english". Otherwise it points back to the user's language name. For example,
            // after "English" resolves to LanguagePlatform.Default, the key offers the user's
            // language again. The reference comparison also sends the user to "english" when an
            // unknown name fell back to the user's language.
            if (Language == User.Language)
            {
                KeyboardLanguage.AddAttribute(ItemAttribute.Ultra_Value, "language:english");
            }
            else
            {
                KeyboardLanguage.AddAttribute(ItemAttribute.Ultra_Value, "language:" + User.Language.LanguageName);
            }

            KeyboardLanguage.Items = new AdvObjectItems();
            KeyboardLanguage.Items.Add("Key-language", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/global.svg"));
        }

    }

    /// <summary>
    /// Builds the keyboard container, fills its body with the layout chosen from the "language"
    /// parameter, and compiles it. The result is a full HTML page for Html requests and the
    /// compiled fragment otherwise.
    /// </summary>
    public static ActionResult Keyboard(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The container is disposed when the method returns. Compilation happens inside the using
        // block, so the returned result is produced before disposal.
        using (AdvObjectItem Container = new AdvObjectItem("Container", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            Container.Items = new AdvObjectItems();
            Container.Class.Append("sp-keyboard");

            AdvObjectItem Body = Container.Items.Add("Body", ComponentType.Division, HtmlDivisionType.NoContainer);
            Body.Items = new AdvObjectItems();
            Body.Class.Append("sp-keyboard-body");
            // A missing or empty parameter leaves type empty, which selects the language layout
            // with the user's own language.
            string type = "";
            if (!BaseDetail.IsNullOrEmpty("language"))
            {
                type = BaseDetail["language"].ToString();
            }
            // Only "numpad" selects the symbol layout, ignoring case. Any other value, such as
            // "english" or a language name, goes to KeyboardLanguage, which resolves it further.
            if (string.Equals(type, "numpad", StringComparison.OrdinalIgnoreCase))
            {
                KeyboardNumpad(User, RunOption, Body, BaseDetail.GetList());
            }
            else
            {
                KeyboardLanguage(User, RunOption, Body, BaseDetail.GetList());
            }

            // Html requests get the compiled element wrapped as a page named "keyboard". Other act
            // types get just the compiled element, ready to be placed into an existing page.
            if (RunOption.ActType == ActType.Html)
            {
                return UltraPage.ShowHtml(User, RunOption, "keyboard", ElementCompiler.Compile(User, RunOption, Container, RunOption.DrawOption, BaseDetail.GetList()));
            }
            else
            {
                return ElementCompiler.Compile(User, RunOption, Container, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }


    /// <summary>
    /// Builds a fixed 4×4 numeric pad with these rows: 1 2 3 backspace, then 4 5 6 clear, then 7 8
    /// 9 close, then 000 0 . enter. It renders the pad like Keyboard does, as a full page for Html
    /// requests and as a fragment otherwise.
    /// </summary>
    public static ActionResult NumPad(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Container = new AdvObjectItem("Container", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            Container.Items = new AdvObjectItems();
            Container.Class.Append("sp-numpad");

            // The title division is created with no Items and no value, so it renders empty unless
            // filled elsewhere.
            AdvObjectItem Title = Container.Items.Add("Title", ComponentType.Division, HtmlDivisionType.NoContainer);
            Title.Class.Append("sp-numpad-title");

            AdvObjectItem Body = Container.Items.Add("Body", ComponentType.Division, HtmlDivisionType.NoContainer);
            Body.Items = new AdvObjectItems();
            Body.Class.Append("sp-numpad-body");

            // Digit keys use the "sp-numpad-key" class, while backspace, clear, close and enter
            // use "sp-numpad-action". Styling can tell inputs from commands by that class alone.
            AdvObjectItem Line1 = Body.Items.Add("Line1", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line1.Items = new AdvObjectItems();
            Line1.Class.Append("sp-numpad-line");

            AdvObjectItem Number1 = Line1.Items.Add("Number1", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number1.Value = new ActionResult("1");
            Number1.Class.Append("sp-numpad-key");
            Number1.AddAttribute(ItemAttribute.Ultra_Value, "1");

            AdvObjectItem Number2 = Line1.Items.Add("Number2", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number2.Value = new ActionResult("2");
            Number2.Class.Append("sp-numpad-key");
            Number2.AddAttribute(ItemAttribute.Ultra_Value, "2");

            AdvObjectItem Number3 = Line1.Items.Add("Number3", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number3.Value = new ActionResult("3");
            Number3.Class.Append("sp-numpad-key");
            Number3.AddAttribute(ItemAttribute.Ultra_Value, "3");

            // Backspace is icon-only and sends the command word "backspace".
            AdvObjectItem backspace = Line1.Items.Add("backspace", ComponentType.Division, HtmlDivisionType.NoContainer);
            backspace.Class.Append("sp-numpad-action");
            backspace.Class.Append("sp-numpad-backspace");
            backspace.AddAttribute(ItemAttribute.Ultra_Value, "backspace");
            backspace.Items = new AdvObjectItems();
            backspace.Items.Add("Key-backspace", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/backSpace.svg"));


            AdvObjectItem Line2 = Body.Items.Add("Line2", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line2.Items = new AdvObjectItems();
            Line2.Class.Append("sp-numpad-line");


            AdvObjectItem Number4 = Line2.Items.Add("Number4", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number4.Value = new ActionResult("4");
            Number4.Class.Append("sp-numpad-key");
            Number4.AddAttribute(ItemAttribute.Ultra_Value, "4");

            AdvObjectItem Number5 = Line2.Items.Add("Number5", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number5.Value = new ActionResult("5");
            Number5.Class.Append("sp-numpad-key");
            Number5.AddAttribute(ItemAttribute.Ultra_Value, "5");

            AdvObjectItem Number6 = Line2.Items.Add("Number6", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number6.Value = new ActionResult("6");
            Number6.Class.Append("sp-numpad-key");
            Number6.AddAttribute(ItemAttribute.Ultra_Value, "6");

            // Clear shows the localized title and sends the command word "clear".
            AdvObjectItem Clear = Line2.Items.Add("Clear", ComponentType.Division, HtmlDivisionType.NoContainer);
            Clear.Value = new ActionResult(User.Title(Titles.Clear));
            Clear.Class.Append("sp-numpad-action");
            Clear.AddAttribute(ItemAttribute.Ultra_Value, "clear");


            AdvObjectItem Line3 = Body.Items.Add("Line3", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line3.Items = new AdvObjectItems();
            Line3.Class.Append("sp-numpad-line");


            AdvObjectItem Number7 = Line3.Items.Add("Number7", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number7.Value = new ActionResult("7");
            Number7.Class.Append("sp-numpad-key");
            Number7.AddAttribute(ItemAttribute.Ultra_Value, "7");

            AdvObjectItem Number8 = Line3.Items.Add("Number8", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number8.Value = new ActionResult("8");
            Number8.Class.Append("sp-numpad-key");
            Number8.AddAttribute(ItemAttribute.Ultra_Value, "8");

            AdvObjectItem Number9 = Line3.Items.Add("Number9", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number9.Value = new ActionResult("9");
            Number9.Class.Append("sp-numpad-key");
            Number9.AddAttribute(ItemAttribute.Ultra_Value, "9");

            AdvObjectItem close = Line3.Items.Add("close", ComponentType.Division, HtmlDivisionType.NoContainer);
            close.Value = new ActionResult(User.Title(Titles.Close));
            close.Class.Append("sp-numpad-action");
            close.AddAttribute(ItemAttribute.Ultra_Value, "close");


            AdvObjectItem Line4 = Body.Items.Add("Line4", ComponentType.Division, HtmlDivisionType.NoContainer);
            Line4.Items = new AdvObjectItems();
            Line4.Class.Append("sp-numpad-line");


            // "000" is a single key whose value is the three-character string "000".
            AdvObjectItem Number000 = Line4.Items.Add("Number000", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number000.Value = new ActionResult("000");
            Number000.Class.Append("sp-numpad-key");
            Number000.AddAttribute(ItemAttribute.Ultra_Value, "000");

            AdvObjectItem Number0 = Line4.Items.Add("Number0", ComponentType.Division, HtmlDivisionType.NoContainer);
            Number0.Value = new ActionResult("0");
            Number0.Class.Append("sp-numpad-key");
            Number0.AddAttribute(ItemAttribute.Ultra_Value, "0");

            AdvObjectItem dot = Line4.Items.Add("dot", ComponentType.Division, HtmlDivisionType.NoContainer);
            dot.Value = new ActionResult(".");
            dot.Class.Append("sp-numpad-key");
            dot.AddAttribute(ItemAttribute.Ultra_Value, ".");

            AdvObjectItem Enter = Line4.Items.Add("Enter", ComponentType.Division, HtmlDivisionType.NoContainer);
            Enter.Class.Append("sp-numpad-action");
            Enter.Class.Append("sp-numpad-enter");
            Enter.AddAttribute(ItemAttribute.Ultra_Value, "enter");

            Enter.Items = new AdvObjectItems();
            Enter.Items.Add("Key-enter", ComponentType.Icon).Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/white/enter.svg"));


            // The page name "NumPad" is passed to ShowHtml for Html requests, mirroring the
            // "keyboard" page in Keyboard.
            if (RunOption.ActType == ActType.Html)
            {
                return UltraPage.ShowHtml(User, RunOption, "NumPad", ElementCompiler.Compile(User, RunOption, Container, RunOption.DrawOption, BaseDetail.GetList()));
            }
            else
            {
                return ElementCompiler.Compile(User, RunOption, Container, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }

}
