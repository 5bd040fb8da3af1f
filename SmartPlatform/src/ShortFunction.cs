/*
 * Fills the shared Application.Functions registry with the script functions the platform exposes,
 * by binding each public function name to a static handler of ShortFunction. Every registration
 * passes the same five things: a FunctionType category, the name scripts use, the handler as a
 * method group, an array of parameter descriptor strings, and a one-line description. Nothing is
 * registered until Initial runs, and it adds the entries in the order written. The prefixes on the
 * descriptors (asterisk, plus, pipe, hash) are passed on as plain text; this method never reads
 * them.
 */
using SmartPlatform.Security;
using System;
using System.Data;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static partial class ShortFunction {
    /// <summary>
    /// A flat run of Application.Functions.Add calls with no branches or loops, so each call runs
    /// once per invocation, top to bottom. The #region blocks only group the lines in the editor;
    /// the FunctionType argument alone sets a function's category, and several lines in one region
    /// use a different category. Because ShortFunction is a static class, every handler named here
    /// is a static method, and the method group is converted to whatever delegate type Add expects.
    /// </summary>
    public static void Initial() {
        #region String
        // Add returns the new registration, so a property can be set in the same statement. Here
        // Params[0].Hint is set on the first parameter entry. That works because this descriptor
        // array has exactly one element, "*Name"; with an empty array there would be no entry at
        // position 0 to index.
        Application.Functions.Add(FunctionType.String, "Len", Len, new string[] { "*Name" }, "String Length").Params[0].Hint = "Field Name or Detail Name";
        // Left and Right take three descriptors. The second one, "*Count|string", carries a
        // pipe-separated suffix inside a single string, and this method hands it to the registry
        // unchanged.
        Application.Functions.Add(FunctionType.String, "Left", Left, new string[] { "*Str", "*Count|string", "string" }, "Cut left string Special length");
        Application.Functions.Add(FunctionType.String, "Right", Right, new string[] { "*Str", "*Count|string", "string" }, "Cut right string Special length");
        // LeftHtml and RightHtml repeat the first two descriptors of Left and Right but have no
        // third "string" entry, so their declared parameter lists are one shorter.
        Application.Functions.Add(FunctionType.String, "LeftHtml", LeftHtml, new string[] { "*Str", "*Count|string" }, "Cut left Html Special length");
        Application.Functions.Add(FunctionType.String, "RightHtml", RightHtml, new string[] { "*Str", "*Count|string" }, "Cut Right Html Special length");
        // SubString is the only string function here whose three descriptors all carry the
        // asterisk prefix.
        Application.Functions.Add(FunctionType.String, "SubString", SubString, new string[] { "*Name", "*Start", "*Count" }, "Cut string form to length");
        Application.Functions.Add(FunctionType.String, "Comma", Comma, new string[] { "*Str", "type" }, "put Comma in string Use big number");
        Application.Functions.Add(FunctionType.String, "Clear", Clear, new string[] { "*String" }, "Clear Comma");
        Application.Functions.Add(FunctionType.String, "Lower", Lower, new string[] { "*Str" }, "Lower Case");
        Application.Functions.Add(FunctionType.String, "Upper", Upper, new string[] { "*Str" }, "Upper Case");
        Application.Functions.Add(FunctionType.String, "Trim", Trim, new string[] { "*Str", "Type" }, "Trim string Default Right and Left");
        // The name registered is the string "char", lower case, while the handler is Char. A
        // script sees the string, so the C# method can be renamed without changing this name, as
        // long as this reference is updated too.
        Application.Functions.Add(FunctionType.String, "char", Char, new string[] { "*Ascii" }, "Convert Ascii to Char");
        // Replace, ReplaceFirst and ReplaceLast have identical descriptors and descriptions but
        // separate handlers, so the three are told apart only by name.
        Application.Functions.Add(FunctionType.String, "Replace", Replace, new string[] { "*Base", "*Condition", "*Destination" }, "Replace string");
        Application.Functions.Add(FunctionType.String, "ReplaceFirst", ReplaceFirst, new string[] { "*Base", "*Condition", "*Destination" }, "Replace string");
        Application.Functions.Add(FunctionType.String, "ReplaceLast", ReplaceLast, new string[] { "*Base", "*Condition", "*Destination" }, "Replace string");
        // CharIndex and IndexOf are two names for one handler, IndexOf, with identical
        // descriptors. Any change to IndexOf changes both script functions.
        Application.Functions.Add(FunctionType.String, "CharIndex", IndexOf, new string[] { "*Base", "*Condition", "start" }, "Index of Char");
        Application.Functions.Add(FunctionType.String, "IndexOf", IndexOf, new string[] { "*Base", "*Condition", "start" }, "Index of Char");
        // Contains uses the same three descriptors as IndexOf but has its own handler.
        Application.Functions.Add(FunctionType.String, "Contains", Contains, new string[] { "*Base", "*Condition", "start" }, "Check Exist string");
        Application.Functions.Add(FunctionType.String, "Compact", Compact, new string[] { "*Base" }, "Check Exist string");
        // The registered name "LastIndexOf" and the handler LastIndexof differ in case. The string
        // literal, not the method name, is what gets registered.
        Application.Functions.Add(FunctionType.String, "LastIndexOf", LastIndexof, new string[] { "*Base", "*Condition", "start" }, "Check Last IndexOf");
        // CharCount and StrCount both bind to StringCount. They differ only in the label of the
        // second descriptor ("*char" versus "*string").
        Application.Functions.Add(FunctionType.String, "CharCount", StringCount, new string[] { "*Base", "*char" }, "Count Char or string");
        Application.Functions.Add(FunctionType.String, "StrCount", StringCount, new string[] { "*Base", "*string" }, "Count Char or string");
        // Quote and NQuote take the same two descriptors, a required string and an optional
        // "Market", and each has its own handler.
        Application.Functions.Add(FunctionType.String, "Quote", Quote, new string[] { "*String", "Market" }, "Add ' quote start and End string (when not null)");
        Application.Functions.Add(FunctionType.String, "NQuote", NQuote, new string[] { "*String", "Market" }, "Add N' quote start and End string (when not null)");
        Application.Functions.Add(FunctionType.String, "Space", Space, new string[] { "*Name" }, "Add Space when Empty");
        // Concat's second descriptor begins with "+" rather than "*". It is the only descriptor in
        // the String block with that prefix.
        Application.Functions.Add(FunctionType.String, "Concat", Concat, new string[] { "*string", "+string" }, "Add two strings together");
        Application.Functions.Add(FunctionType.String, "reverse", Reverse, new string[] { "*string" }, "Reverse strings together");
        Application.Functions.Add(FunctionType.String, "StartsWith", StartsWith, new string[] { "*Name", "*value" }, "");
        Application.Functions.Add(FunctionType.String, "EndsWith", EndsWith, new string[] { "*Name", "*value" }, "");
        // Text, Html, Url, UltraUrl, UrlEncode and UrlDecode each take the single descriptor
        // "*Name". Only Text carries a description; the others pass an empty string.
        Application.Functions.Add(FunctionType.String, "Text", Text, new string[] { "*Name" }, "Html To text");
        Application.Functions.Add(FunctionType.String, "Html", Html, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.String, "Url", Url, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.String, "UltraUrl", UltraUrl, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.String, "UrlEncode", UrlEncode, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.String, "UrlDecode", UrlDecode, new string[] { "*Name" }, "");
        // UrlRoot through UrlJavascript share the one descriptor "*Path". Each binds to a separate
        // handler, and their descriptions differ only in the target they name.
        Application.Functions.Add(FunctionType.String, "UrlRoot", UrlRoot, new string[] { "*Path" }, "User Base Url append root Url");
        Application.Functions.Add(FunctionType.String, "UrlAdmin", UrlAdmin, new string[] { "*Path" }, "User Base Url append Admin Url");
        Application.Functions.Add(FunctionType.String, "UrlUser", UrlUser, new string[] { "*Path" }, "User Base Url append User Url");
        Application.Functions.Add(FunctionType.String, "UrlPlatform", UrlPlatform, new string[] { "*Path" }, "User Base Url append Platform Url");
        // The registered name is "Urlthemes" while the handler is UrlThemes, so the name a script
        // uses is the lower-case-t spelling in the literal.
        Application.Functions.Add(FunctionType.String, "Urlthemes", UrlThemes, new string[] { "*Path" }, "User Base Url append Themes Url");
        Application.Functions.Add(FunctionType.String, "UrlJavascript", UrlJavascript, new string[] { "*Path" }, "User Base Url append Javascript Url");

        #endregion

        #region DateTime
        // Date, ToDate, Time and ToTime use exactly the same descriptor arrays as TryDate,
        // TryToDate, TryTime and TryToTime. A script can switch between a function and its Try
        // counterpart without changing its argument list.
        Application.Functions.Add(FunctionType.DateTime, "Date", Date, new string[] { "*date", "DateFormat", "Type", "Default" }, "convert Date to natual Date");
        Application.Functions.Add(FunctionType.DateTime, "ToDate", ToDate, new string[] { "*Date", "IsTime", "Default" }, "Natual date to Global date");
        Application.Functions.Add(FunctionType.DateTime, "Time", Time, new string[] { "*Time", "TimeFormat", "Default" }, "Return Time");
        Application.Functions.Add(FunctionType.DateTime, "ToTime", ToTime, new string[] { "*Time", "TimeFormat", "Default" }, "Return Time");

        // The Try variants bind to their own handlers (TryDate and so on), not to the non-Try
        // ones, so the two families can behave differently.
        Application.Functions.Add(FunctionType.DateTime, "TryDate", TryDate, new string[] { "*date", "DateFormat", "Type", "Default" }, "Try convert Date to natual Date(with out Log)");
        Application.Functions.Add(FunctionType.DateTime, "TryToDate", TryToDate, new string[] { "*Date", "IsTime", "Default" }, "Natual date to Global date(with out Log)");
        Application.Functions.Add(FunctionType.DateTime, "TryTime", TryTime, new string[] { "*Time", "TimeFormat", "Default" }, "Return Time(with out Log)");
        Application.Functions.Add(FunctionType.DateTime, "TryToTime", TryToTime, new string[] { "*Time", "TimeFormat", "Default" }, "Return Time(with out Log)");


        // GetDate and GetTime declare no descriptor with the asterisk prefix, unlike most entries
        // in this method.
        Application.Functions.Add(FunctionType.DateTime, "GetDate", GetDate, new string[] { "CalendarType", "ShowTime" }, "Get Current Date(Server)");
        Application.Functions.Add(FunctionType.DateTime, "GetTime", GetTime, new string[] { "Format" }, "Get Current Time(Server)");
        // GetZone, GetCurrency and GetCountry are filed under FunctionType.DateTime and share the
        // single descriptor "ViewLocal". Each has its own handler.
        Application.Functions.Add(FunctionType.DateTime, "GetZone", GetZone, new string[] { "ViewLocal" }, "Get User Zone");
        Application.Functions.Add(FunctionType.DateTime, "GetCurrency", GetCurrency, new string[] { "ViewLocal" }, "Get User Currency");
        Application.Functions.Add(FunctionType.DateTime, "GetCountry", GetCountry, new string[] { "ViewLocal" }, "Get User Country");


        // IsDate takes "*Name" followed by descriptors literally named "true" and "false". IsNull
        // further down uses the same three-entry shape.
        Application.Functions.Add(FunctionType.DateTime, "IsDate", IsDate, new string[] { "*Name", "true", "false" }, "Check Input is Date and run true or false");
        Application.Functions.Add(FunctionType.DateTime, "CleanDate", CleanDate, new string[] { "*Name", "Default" }, "");

        // DateAdd has three required descriptors, with the date part first and the base date last.
        Application.Functions.Add(FunctionType.DateTime, "DateAdd", DateAdd, new string[] { "*DatePart", "*Number", "*BaseDate" }, "Add Datetime(day,hour,..)");
        Application.Functions.Add(FunctionType.DateTime, "DateName", DateName, new string[] { "*Format", "*Date", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "DatePart", DatePart, new string[] { "*Format", "*Date", "CalendarType" }, "");
        // DateDiff and DiffDate are two names bound to the same DateDiff handler with identical
        // descriptors and descriptions.
        Application.Functions.Add(FunctionType.DateTime, "DateDiff", DateDiff, new string[] { "*BaseDate", "*DescDate", "CalendarType" }, "Calc Different date");
        Application.Functions.Add(FunctionType.DateTime, "DiffDate", DateDiff, new string[] { "*BaseDate", "*DescDate", "CalendarType" }, "Calc Different date");
        // FirstWeek through LastYear all share the descriptor pair "*Date" and "CalendarType" and
        // differ only in handler. Only LastYear carries a description.
        Application.Functions.Add(FunctionType.DateTime, "FirstWeek", FirstWeek, new string[] { "*Date", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "LastWeek", LastWeek, new string[] { "*Date", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "FirstMonth", FirstMonth, new string[] { "*Date", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "LastMonth", LastMonth, new string[] { "*Date", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "FirstYear", FirstYear, new string[] { "*Date", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "LastYear", LastYear, new string[] { "*Date", "CalendarType" }, "Last day of Year(calendar Type)");

        // RoundDate, FloorDate and CeilingDate share the descriptors "*Date", "*Span" and
        // "CalendarType", each bound to its own handler.
        Application.Functions.Add(FunctionType.DateTime, "RoundDate", RoundDate, new string[] { "*Date", "*Span", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "FloorDate", FloorDate, new string[] { "*Date", "*Span", "CalendarType" }, "");
        Application.Functions.Add(FunctionType.DateTime, "CeilingDate", CeilingDate, new string[] { "*Date", "*Span", "CalendarType" }, "");

        #endregion

        #region Other
        // In each array function, "Split" is the last descriptor. The registered names ArrayFirst
        // and ArrayLast bind to handlers named FirstArray and LastArray, so the word order differs
        // between the script name and the C# name.
        Application.Functions.Add(FunctionType.Other, "ArrayGet", ArrayGet, new string[] { "*Array", "*Index", "Split" }, "");
        Application.Functions.Add(FunctionType.Other, "ArrayFirst", FirstArray, new string[] { "*Array", "Split" }, "");
        Application.Functions.Add(FunctionType.Other, "ArrayLast", LastArray, new string[] { "*Array", "Split" }, "");
        Application.Functions.Add(FunctionType.Other, "ArrayLength", ArrayLength, new string[] { "*Array", "Split" }, "Array length");
        Application.Functions.Add(FunctionType.Other, "ArrayContains", ArrayContains, new string[] { "*Array", "*Value", "Split" }, "Contains in Array");
        Application.Functions.Add(FunctionType.Other, "ArrayIndexOf", ArrayIndexOf, new string[] { "*Array", "*Value", "Split" }, "Indexof in Array");
        // ArrayJoin is the only array function with four descriptors, placing an optional "Index"
        // before "Split".
        Application.Functions.Add(FunctionType.Other, "ArrayJoin", ArrayJoin, new string[] { "*Array", "*Value", "Index", "Split" }, "");
        // ArrayAgg uses the same three descriptors as Sum, Mini and Maxi further down
        // ("*BaseName", "*Result", "Count").
        Application.Functions.Add(FunctionType.Other, "ArrayAgg", ArrayAgg, new string[] { "*BaseName", "*Result", "Count" }, "");
        // This Split is a separate function, registered under FunctionType.Other. It is distinct
        // from the "Split" descriptor label used by the array functions above.
        Application.Functions.Add(FunctionType.Other, "Split", Split, new string[] { "*Name", "*character", "*size" }, "Get  part of split string");

        Application.Functions.Add(FunctionType.Other, "Clean", Clean, new string[] { "*Name", "Default" }, "");
        Application.Functions.Add(FunctionType.Other, "Raw", Raw, new string[] { "*name" }, "Raw Code without compile");
        // If, Or and And share the descriptor array "*Condition", "*True", "False", "null", each
        // bound to its own handler.
        Application.Functions.Add(FunctionType.Other, "If", If, new string[] { "*Condition", "*True", "False", "null" }, "");
        Application.Functions.Add(FunctionType.Other, "Or", Or, new string[] { "*Condition", "*True", "False", "null" }, "");
        Application.Functions.Add(FunctionType.Other, "And", And, new string[] { "*Condition", "*True", "False", "null" }, "");
        // In takes a required field name, one required value and one optional second value.
        Application.Functions.Add(FunctionType.Other, "In", In, new string[] { "*FieldName", "*Value1", "Value2" }, "Search Field Value in Values return Bool");
        Application.Functions.Add(FunctionType.Other, "Check", Check, new string[] { "*String", "FieldType", "ReturnValue" }, "Check Input is Number or Input Is not ' for Hack");
        Application.Functions.Add(FunctionType.Other, "Default", Default, new string[] { "*Name", "*FieldType", "Default" }, "");
        Application.Functions.Add(FunctionType.Other, "Checked", Checked, new string[] { "*Name", "Result" }, "Use in Input checkbox");
        Application.Functions.Add(FunctionType.Other, "Captcha", Captcha, new string[] { "Null" }, "");
        // Bool and Boolean are two names for the Bool handler, with identical descriptors.
        Application.Functions.Add(FunctionType.Other, "Bool", Bool, new string[] { "*Name", "NullReturn" }, "");
        Application.Functions.Add(FunctionType.Other, "Boolean", Bool, new string[] { "*Name", "NullReturn" }, "");
        Application.Functions.Add(FunctionType.Other, "BoolImage", BoolImage, new string[] { "*Name", "size" }, "");
        // Bit, ToBool and ToBit are three names for the ToBool handler, each taking only "*Name".
        Application.Functions.Add(FunctionType.Other, "Bit", ToBool, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "ToBool", ToBool, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "ToBit", ToBool, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "Not", Not, new string[] { "*Bool" }, "");
        // Equal passes the label "*Name" twice, so the registry receives two descriptors with the
        // same text.
        Application.Functions.Add(FunctionType.Other, "Equal", Equal, new string[] { "*Name", "*Name" }, "");

        Application.Functions.Add(FunctionType.Other, "IsNull", IsNull, new string[] { "*Name", "true", "false" }, "check input is null and run true or false");
        // IsError, IsWarning, IsSuccess and IsReport pass empty descriptor arrays, so they declare
        // no parameters. Unlike Len, they would have no entry at position 0 to index.
        Application.Functions.Add(FunctionType.Other, "IsError", IsError, new string[] { }, "");
        Application.Functions.Add(FunctionType.Other, "IsWarning", IsWarning, new string[] { }, "");
        Application.Functions.Add(FunctionType.Other, "IsSuccess", IsSuccess, new string[] { }, "");
        Application.Functions.Add(FunctionType.Other, "IsReport", IsReport, new string[] { }, "check Draw Type is Report(in Page Report)");
        Application.Functions.Add(FunctionType.Other, "IsDataSet", IsDataSet, new string[] { "Name" }, "check has Object DataSet in list and Page Object");
        // IsMobile through IsWindows also declare no parameters. Each has its own handler.
        Application.Functions.Add(FunctionType.Other, "IsMobile", IsMobile, new string[] { }, "user use Mobile device");
        Application.Functions.Add(FunctionType.Other, "IsTablet", IsTablet, new string[] { }, "check user use tablet device");
        Application.Functions.Add(FunctionType.Other, "IsLocal", IsLocal, new string[] { }, "check user use tablet device");
        Application.Functions.Add(FunctionType.Other, "IsWeb", IsWeb, new string[] { }, "check user use Web Browser");
        Application.Functions.Add(FunctionType.Other, "IsAndroid", IsAndroid, new string[] { }, "check user use andoird App");
        Application.Functions.Add(FunctionType.Other, "IsiOS", IsiOS, new string[] { }, "check user use ios App");
        Application.Functions.Add(FunctionType.Other, "IsWindows", IsWindows, new string[] { }, "check user use windows App");

        // Business takes a required business id and an optional field name. IsBranch and IsCentral
        // take only the id.
        Application.Functions.Add(FunctionType.Other, "Business", Business, new string[] { "*BusinessId", "FieldName" }, "get Business Information");
        Application.Functions.Add(FunctionType.Other, "IsBranch", IsBranch, new string[] { "*BusinessId" }, "check user use tablet device");
        Application.Functions.Add(FunctionType.Other, "IsCentral", IsCentral, new string[] { "*BusinessId" }, "check user use tablet device");

        // Program and Repository follow the same two-descriptor pattern as Business: a required
        // key plus an optional "FieldName".
        Application.Functions.Add(FunctionType.Other, "Program", Program, new string[] { "*ProgramId", "FieldName" }, "Get Program Information");

        Application.Functions.Add(FunctionType.Other, "Repository", Repository, new string[] { "*Structre", "FieldName" }, "Repository");


        // Detail, Variable and Parameter share the descriptor array "*Name", "*Value", "Add",
        // "FieldType" but bind to separate handlers.
        Application.Functions.Add(FunctionType.Other, "Detail", Detail, new string[] { "*Name", "*Value", "Add", "FieldType" }, "Add Item to Detail of Form");
        // DetailRemove and ParameterRemove take only the name of the item to remove.
        Application.Functions.Add(FunctionType.Other, "DetailRemove", DetailRemove, new string[] { "*Name" }, "Remove Item from Detail");
        Application.Functions.Add(FunctionType.Other, "Variable", Variable, new string[] { "*Name", "*Value", "Add", "FieldType" }, "Add Item to Variable");
        Application.Functions.Add(FunctionType.Other, "VariableRemove", DetailRemove, new string[] { "*Name" }, "Remove Item from Variable");
        Application.Functions.Add(FunctionType.Other, "Parameter", Parameter, new string[] { "*Name", "*Value", "Add", "FieldType" }, "Add User Global Parameter");
        Application.Functions.Add(FunctionType.Other, "ParameterRemove", ParameterRemove, new string[] { "*Name" }, "Remove User Global Parameter");
        // Set takes two required descriptors. SubSet takes a base and a target.
        Application.Functions.Add(FunctionType.Other, "Set", Set, new string[] { "*Name", "*Value" }, "set Value into detail or variable");
        Application.Functions.Add(FunctionType.Other, "SubSet", SubSet, new string[] { "*Base", "*Target" }, "get detail from subset");
        // Lookup takes one name, and AddData takes only an optional "Fields".
        Application.Functions.Add(FunctionType.Other, "Lookup", Lookup, new string[] { "*Name" }, "lookup detail from DataRow and Detail and all subsets");
        Application.Functions.Add(FunctionType.Other, "AddData", AddData, new string[] { "Fields" }, "Add Detail into DataSet");

        // User and UserSetting have identical descriptors and descriptions but separate handlers.
        Application.Functions.Add(FunctionType.Other, "User", User, new string[] { "*Name", "*Value" }, "Add User Setting");
        Application.Functions.Add(FunctionType.Other, "UserCheck", UserCheck, new string[] { "*Name" }, "Check User Name");
        Application.Functions.Add(FunctionType.Other, "UserSetting", UserSetting, new string[] { "*Name", "*Value" }, "Add User Setting");
        // CheckUser takes three required descriptors: name, email and mobile.
        Application.Functions.Add(FunctionType.Other, "CheckUser", CheckUser, new string[] { "*UserName", "*UserEmail", "*UserMobile" }, "");
        // Cookie has an optional third descriptor, "ExpireDate", which Cache lacks. Each has a
        // matching Remove function that takes just "*Name".
        Application.Functions.Add(FunctionType.Other, "Cookie", Cookie, new string[] { "*Name", "*Value", "ExpireDate" }, "set Cookie");
        Application.Functions.Add(FunctionType.Other, "CookieRemove", CookieRemove, new string[] { "*Name" }, "remove Cookie");
        Application.Functions.Add(FunctionType.Other, "Cache", Cache, new string[] { "*Name", "*Value" }, "set Cache");
        Application.Functions.Add(FunctionType.Other, "CacheRemove", CacheRemove, new string[] { "*Name" }, "remove Cache");
        #endregion

        #region Math
        // Lines from here to Power are the only registrations in this method that use
        // FunctionType.NumericMath.
        Application.Functions.Add(FunctionType.NumericMath, "Converter", Converter, new string[] { "*Type", "*Formula", "*Number" }, "Convert Number By Formula");
        // Cast and Convert have identical descriptors. The script name "Convert" is bound to the
        // handler RunConvert, so the two names differ.
        Application.Functions.Add(FunctionType.NumericMath, "Cast", Cast, new string[] { "*Expression", "*datatype", "length" }, "Convert Expression");
        Application.Functions.Add(FunctionType.NumericMath, "Convert", RunConvert, new string[] { "*Expression", "*datatype", "length" }, "Convert Expression");
        // Int and Number each take one required value and an optional second descriptor ("Count"
        // and "type").
        Application.Functions.Add(FunctionType.NumericMath, "Int", Int, new string[] { "*Name", "Count" }, "convert string to int");
        Application.Functions.Add(FunctionType.NumericMath, "Number", Number, new string[] { "*Value", "type" }, "Convert String number (type)");
        Application.Functions.Add(FunctionType.NumericMath, "NumberText", NumberText, new string[] { "*Value" }, "Convert String to number (for other language)");
        // Hex, ToHex and HexText, like NumberText above, each take a single "*Value" descriptor.
        Application.Functions.Add(FunctionType.NumericMath, "Hex", Hex, new string[] { "*Value" }, "Convert Hex to float");
        Application.Functions.Add(FunctionType.NumericMath, "ToHex", ToHex, new string[] { "*Value" }, "Convert float to Hex");
        Application.Functions.Add(FunctionType.NumericMath, "HexText", HexText, new string[] { "*Value" }, "Convert String to hex (for other language)");
        // AutoInc is the only math function whose entire parameter list is optional; its one
        // descriptor is "Count".
        Application.Functions.Add(FunctionType.NumericMath, "AutoInc", AutoInc, new string[] { "Count" }, "Auto Increment Variable(count is default one)");
        // Inc and Dec share the same descriptor pair, a required name and an optional "Count".
        Application.Functions.Add(FunctionType.NumericMath, "Inc", Inc, new string[] { "*Name", "Count" }, "increase number(count is default one)");
        Application.Functions.Add(FunctionType.NumericMath, "Dec", Dec, new string[] { "*Name", "Count" }, "decrease number(count is default one)");
        // The second descriptor here is one string, "*Name,+Name", so the array has two elements,
        // not three. Min, Minus, Add and Added use the same pair. How the embedded comma is read
        // is left to the registry.
        Application.Functions.Add(FunctionType.NumericMath, "Multi", Multi, new string[] { "*Name", "*Name,+Name" }, "multiple two or multi number");
        // Div and Mod each take exactly two descriptors, both "*Name", with no comma-joined entry.
        Application.Functions.Add(FunctionType.NumericMath, "Div", Div, new string[] { "*Name", "*Name" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Mod", Mod, new string[] { "*Name", "*Name" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Min", Minus, new string[] { "*Name", "*Name,+Name" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Minus", Minus, new string[] { "*Name", "*Name,+Name" }, "");
        // Add and Added are two names for the Added handler, with identical descriptors.
        Application.Functions.Add(FunctionType.NumericMath, "Add", Added, new string[] { "*Name", "*Name,+Name" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Added", Added, new string[] { "*Name", "*Name,+Name" }, "");
        // Round, Floor and Ceiling each take a required name and an optional "DigitCount".
        Application.Functions.Add(FunctionType.NumericMath, "Round", Round, new string[] { "*Name", "DigitCount" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Floor", Floor, new string[] { "*Name", "DigitCount" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Ceiling", Ceiling, new string[] { "*Name", "DigitCount" }, "");
        // Abs and Sqrt take one descriptor each. Power takes a second required "*Rate".
        Application.Functions.Add(FunctionType.NumericMath, "Abs", Abs, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Sqrt", Sqrt, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.NumericMath, "Power", Power, new string[] { "*Name", "*Rate" }, "");

        // Sum, Avg, Mini and Maxi sit in the Math region but are registered with
        // FunctionType.Other, so they are not in the NumericMath category.
        Application.Functions.Add(FunctionType.Other, "Sum", Sum, new string[] { "*BaseName", "*Result", "Count" }, "Sum multi Value to Result");
        Application.Functions.Add(FunctionType.Other, "Avg", Avg, new string[] { "*BaseName", "*Result", "*Count" }, "");
        Application.Functions.Add(FunctionType.Other, "Mini", Mini, new string[] { "*BaseName", "*Result", "Count" }, "");
        Application.Functions.Add(FunctionType.Other, "Maxi", Maxi, new string[] { "*BaseName", "*Result", "Count" }, "");


        // The image and file helpers below are all FunctionType.Other as well. ToImage, Image and
        // ImageStatic each take three descriptors.
        Application.Functions.Add(FunctionType.Other, "ToImage", ToImage, new string[] { "*FileName", "*Data", "Result" }, "");
        Application.Functions.Add(FunctionType.Other, "Image", Image, new string[] { "*Name", "Width", "Height" }, "");
        Application.Functions.Add(FunctionType.Other, "ImageStatic", ImageStatic, new string[] { "*Name", "*Width", "Height" }, "");
        // ImageCompress and ImageConvert each take a required input. ImageConvert also requires a
        // conversion target before the optional output.
        Application.Functions.Add(FunctionType.Other, "ImageCompress", ImageCompress, new string[] { "*Input", "Output" }, "Impgae Compress");
        Application.Functions.Add(FunctionType.Other, "ImageConvert", ImageConvert, new string[] { "*Input", "*Convert", "OutPut" }, "Convert Image");
        // File requires a file name. FileInfo, FileExist and Media declare only optional
        // descriptors.
        Application.Functions.Add(FunctionType.Other, "File", File, new string[] { "*FileName" }, "Check Validate File Url and Exist File");
        Application.Functions.Add(FunctionType.Other, "FileInfo", FileInfo, new string[] { "FileName", "DataType" }, "");
        Application.Functions.Add(FunctionType.Other, "FileExist", FileExist, new string[] { "FileName" }, "");
        Application.Functions.Add(FunctionType.Other, "Media", Media, new string[] { "FileName" }, "Get Type of Media(image/video/music,...)");

        // Login through HasAlarm pass empty descriptor arrays and so declare no parameters.
        // HasNotification and HasAlarm share a description but bind to separate handlers.
        Application.Functions.Add(FunctionType.Other, "Login", Login, new string[] { }, "check User is login");
        Application.Functions.Add(FunctionType.Other, "HasSupport", HasSupport, new string[] { }, "Is the user allowed to Support?");
        Application.Functions.Add(FunctionType.Other, "IsExpired", IsExpired, new string[] { }, "Is the app Expired ?");
        Application.Functions.Add(FunctionType.Other, "HasPublicKey", HasPublicKey, new string[] { }, "Is Public key available");
        Application.Functions.Add(FunctionType.Other, "IsValidPublicKey", IsValidPublicKey, new string[] { }, "Is PublicKey valid?");
        Application.Functions.Add(FunctionType.Other, "HasToken", HasToken, new string[] { }, "does user has token?");
        Application.Functions.Add(FunctionType.Other, "HasNotification", HasNotification, new string[] { }, "check Aalam in user notification");
        Application.Functions.Add(FunctionType.Other, "HasAlarm", HasAlarm, new string[] { }, "check Aalam in user notification");


        // Empty and IsNullEmpty are two names for the Empty handler.
        Application.Functions.Add(FunctionType.Other, "Empty", Empty, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "IsNullEmpty", Empty, new string[] { "*Name" }, "");
        // Exist takes one required name.
        Application.Functions.Add(FunctionType.Other, "Exist", Exist, new string[] { "*Name" }, "Check Exist of FieldName or DetailName");

        // Tag takes a required name followed by two optional link descriptors.
        Application.Functions.Add(FunctionType.Other, "Tag", Tag, new string[] { "*Name", "LinkUrl", "Link" }, "");
        // Json and ToJson share a description and take a required name plus one optional value.
        // The optional descriptor is labelled "EmptyValue" for Json and "ErrorValue" for ToJson.
        Application.Functions.Add(FunctionType.Other, "Json", Json, new string[] { "*Name", "EmptyValue" }, "Text prepare to json Text");
        Application.Functions.Add(FunctionType.Other, "ToJson", ToJson, new string[] { "*Name", "ErrorValue" }, "Text prepare to json Text");

        // JsonValue passes its three descriptors as separate array elements.
        Application.Functions.Add(FunctionType.Other, "JsonValue", JsonValue, new string[] { "*Name", "*FieldName", "Result" }, "Prepare Text and get fieldname");
        Application.Functions.Add(FunctionType.Other, "JsonLookup", JsonLookup, new string[] { "*Name,*FieldName,Result" }, "Prepare Text and lookup fieldname");
        // Serialize takes "*Names" plus an optional "EmptyValue". Deserialize takes one name.
        Application.Functions.Add(FunctionType.Other, "Serialize", Serialize, new string[] { "*Names", "EmptyValue" }, "Data To Json Serialize");
        Application.Functions.Add(FunctionType.Other, "Deserialize", Deserialize, new string[] { "*Name" }, "Json To Data Select by Name Or Index");
        // Xml and Ultra each take a single name.
        Application.Functions.Add(FunctionType.Other, "Xml", Xml, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "Ultra", Ultra, new string[] { "*Name" }, "Text prepare to ultra Text");
        // Lang and Language are two names for the Language handler.
        Application.Functions.Add(FunctionType.Other, "Lang", Language, new string[] { "*Name" }, "Translate Name to User language");
        Application.Functions.Add(FunctionType.Other, "Language", Language, new string[] { "*Name" }, "Translate Name to User language");

        // Rand and Guid both take "*Size". The script name "Guid" is bound to the handler RunGuid,
        // so the two names differ.
        Application.Functions.Add(FunctionType.Other, "Rand", Rand, new string[] { "*Size" }, "");
        Application.Functions.Add(FunctionType.Other, "Guid", RunGuid, new string[] { "*Size" }, "");

        // Begin and End share the optional "Type" descriptor. The script name "Count" binds to the
        // handler DataCount and declares no parameters.
        Application.Functions.Add(FunctionType.Other, "Begin", Begin, new string[] { "Type" }, "Type:(Row,Col,Data) Data is Default");
        Application.Functions.Add(FunctionType.Other, "End", End, new string[] { "Type" }, "Type:(Row,Col,Data) Data is Default");
        Application.Functions.Add(FunctionType.Other, "Count", DataCount, new string[] { }, "");

        Application.Functions.Add(FunctionType.Other, "ToText", ToText, new string[] { "*Name" }, "");

        // Get, GetIndex, Name and GetName each take a required key and an optional "Error".
        // RowName takes only "Error".
        Application.Functions.Add(FunctionType.Other, "Get", Get, new string[] { "*Name", "Error" }, "get Detail or Data By Name or ShortCode");
        Application.Functions.Add(FunctionType.Other, "GetIndex", GetIndex, new string[] { "*Index", "Error" }, "get Detail or Data By Index");
        Application.Functions.Add(FunctionType.Other, "Name", Name, new string[] { "*Index", "Error" }, "get Name Detail by Index");
        Application.Functions.Add(FunctionType.Other, "GetName", GetName, new string[] { "*Name", "Error" }, "get Detail or Data By Name(without check Name)");
        Application.Functions.Add(FunctionType.Other, "RowName", RowName, new string[] { "Error" }, "get Data Row Name");
        // GetItem and GetAttribute share the descriptors "*Name", "*ItemName", "Error" and bind to
        // different handlers.
        Application.Functions.Add(FunctionType.Other, "GetItem", GetItem, new string[] { "*Name", "*ItemName", "Error" }, "get Item");
        Application.Functions.Add(FunctionType.Other, "GetAttribute", GetAttribute, new string[] { "*Name", "*ItemName", "Error" }, "get Attribute");

        // The script name "this" is a C# keyword and cannot be a plain method name, so it is bound
        // to _This. Run is bound to _Run. Sleep takes the same two descriptors as Run.
        Application.Functions.Add(FunctionType.Other, "Run", _Run, new string[] { "*Action", "FieldName" }, "");
        Application.Functions.Add(FunctionType.Other, "this", _This, new string[] { "*ThisOption", "ResultName" }, "");
        Application.Functions.Add(FunctionType.Other, "Sleep", Sleep, new string[] { "*Action", "FieldName" }, "");
        // Redirect, Download and Upload each take a required URL or file name first. Download adds
        // an optional "checkExist".
        Application.Functions.Add(FunctionType.Other, "Redirect", Redirect, new string[] { "*Url", "RedirectEnd" }, "");
        Application.Functions.Add(FunctionType.Other, "Download", Download, new string[] { "*Url", "*FileName", "checkExist" }, "");
        Application.Functions.Add(FunctionType.Other, "Upload", Upload, new string[] { "*FileName", "*Url" }, "Upload File to url");

        #endregion

        #region Media
        // The directory and file operations here are the only registrations in this method that
        // use FunctionType.Media. Each takes a required path and an optional result name.
        Application.Functions.Add(FunctionType.Media, "MakeDir", MakeDir, new string[] { "*DirName", "ResultName" }, "");
        Application.Functions.Add(FunctionType.Media, "DeleteDir", DeleteDir, new string[] { "*DirName", "ResultName" }, "");
        Application.Functions.Add(FunctionType.Media, "DeleteFile", DeleteFile, new string[] { "*FileName", "ResultName" }, "");
        // CopyFile and MoveFile share three descriptors: source, destination and optional result
        // name.
        Application.Functions.Add(FunctionType.Media, "CopyFile", CopyFile, new string[] { "*BaseName", "*DescName", "ResultName" }, "");
        Application.Functions.Add(FunctionType.Media, "MoveFile", MoveFile, new string[] { "*BaseName", "*DescName", "ResultName" }, "");
        // SaveFile takes a file URL, a field name and an optional "Append".
        Application.Functions.Add(FunctionType.Media, "SaveFile", SaveFile, new string[] { "*FileUrl", "*FieldName", "Append" }, "");

        // The script name "OpenFile" is bound to the handler FileOpen.
        Application.Functions.Add(FunctionType.Media, "OpenFile", FileOpen, new string[] { "*FileName,ResultName" }, "");
        Application.Functions.Add(FunctionType.Media, "FileSize", FileSize, new string[] { "*FileName,ResultName" }, "");
        // OpenZip, OpenWeb and OpenExcel sit in the Media region but are registered under
        // FunctionType.Other.
        Application.Functions.Add(FunctionType.Other, "OpenZip", OpenZip, new string[] { "*FileZip", "*FileName", "DetailName" }, "");
        Application.Functions.Add(FunctionType.Other, "OpenWeb", OpenWeb, new string[] { "*Website", "DetailName", "Timeout" }, "");
        Application.Functions.Add(FunctionType.Other, "OpenExcel", OpenExcel, new string[] { "*Filename", "DataSheet" }, "");
        Application.Functions.Add(FunctionType.Other, "Import", Import, new string[] { "*FiledName", "*ResultName" }, "");
        Application.Functions.Add(FunctionType.Other, "Export", Export, new string[] { "*FieldName" }, "");
        // ToBase64 and ToBinary share the descriptors "*FileName", "DetailName".
        Application.Functions.Add(FunctionType.Other, "ToBase64", ToBase64, new string[] { "*FileName", "DetailName" }, "");
        Application.Functions.Add(FunctionType.Other, "ToBinary", ToBinary, new string[] { "*FileName", "DetailName" }, "");
        // The description argument is empty, and the note is instead assigned to FunctionNote on
        // the returned registration in the same statement.
        Application.Functions.Add(FunctionType.Other, "ToFile", ToFile, new string[] { "*FieldName", "*FileName", "FileType" }, "").FunctionNote = "Create File form Base64(temp when filename is temp)";
        // Base64 and ToString take the same descriptors ("*FieldName", "DetailName") with separate
        // handlers.
        Application.Functions.Add(FunctionType.Other, "Base64", Base64, new string[] { "*FieldName", "DetailName" }, "");
        Application.Functions.Add(FunctionType.Other, "ToString", ToString, new string[] { "*FieldName", "DetailName" }, "");
        // ParserJson and ParserXml share the descriptors "*Name", "*Result", "Remove".
        Application.Functions.Add(FunctionType.Other, "ParserJson", ParserJson, new string[] { "*Name", "*Result", "Remove" }, "");
        Application.Functions.Add(FunctionType.Other, "ParserXml", ParserXml, new string[] { "*Name", "*Result", "Remove" }, "");

        // HtmlEncode and HtmlDecode are the only registrations in this method under
        // FunctionType.Conversion. ToUnicode and Unicode, registered just after, go under Other.
        Application.Functions.Add(FunctionType.Conversion, "HtmlEncode", HtmlEncode, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Conversion, "HtmlDecode", HtmlDecode, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "ToUnicode", ToUnicode, new string[] { "*Name" }, "");
        Application.Functions.Add(FunctionType.Other, "Unicode", Unicode, new string[] { "*Name" }, "");
        // Color takes two required descriptors and an optional "Params".
        Application.Functions.Add(FunctionType.Other, "Color", Color, new string[] { "*value", "*Type", "Params" }, "");



        // Compile takes one required text.
        Application.Functions.Add(FunctionType.Other, "Compile", Compile, new string[] { "*Text" }, "");
        // ShowDetail and ShowData use a "#" prefix on their only descriptor, as Comment does on
        // its second. Console pairs "*Name" with a pipe-prefixed "|Name".
        Application.Functions.Add(FunctionType.Other, "ShowDetail", ShowDetail, new string[] { "#Name" }, "Show Base,Temp,Data Detail");
        Application.Functions.Add(FunctionType.Other, "ShowData", ShowData, new string[] { "#Name" }, "Show Current Data");
        Application.Functions.Add(FunctionType.Other, "Console", Console, new string[] { "*Name", "|Name" }, "Save Values in Transaction");
        // Access requires a type. Help takes a required name plus optional source and language.
        Application.Functions.Add(FunctionType.Other, "Access", Access, new string[] { "*Type" }, "Check Access and Rule Access");
        Application.Functions.Add(FunctionType.Other, "Help", Help, new string[] { "*Name", "Source", "Language" }, "Get Help");
        Application.Functions.Add(FunctionType.Other, "Comment", Comment, new string[] { "*Name", "#Comment" }, "Get Comment and Set New Comment");

        // Clipboard and Element each take one optional descriptor and bind to separate handlers.
        Application.Functions.Add(FunctionType.Other, "Clipboard", Clipboard, new string[] { "Category" }, "Show User Clipboard");
        Application.Functions.Add(FunctionType.Other, "Element", Element, new string[] { "type" }, "Show User Clipboard");
        #endregion

    }



}
