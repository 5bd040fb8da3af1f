using System.Collections.Generic;
using System;
using System.Security.Cryptography;

public static class PlatformTransfer
{
    /// <summary>
    /// One static registry shared by every caller and every import; it maps a section name to the
    /// handler that imports that section.
    /// </summary>
    private static Transfers Transfers = new Transfers();

    /// <summary>
    /// Initail must run before Check, Get or ImportObject; until then the registry is empty and
    /// every section name is reported as unknown.
    /// </summary>
    public static void Initail()
    {
        Transfers.Add(new Transfer("Application", TransferApplication.Run));
        Transfers.Add(new Transfer("Begins", TransferBegin.Run));
        Transfers.Add(new Transfer("Classes", TransferClass.Run));
        Transfers.Add(new Transfer("Icons", TransferIcon.Run));
        Transfers.Add(new Transfer("Manifests", TransferManifest.Run));
        Transfers.Add(new Transfer("Parameters", TransferParameter.Run));
        Transfers.Add(new Transfer("Roles", TransferRole.Run));
        Transfers.Add(new Transfer("Starts", TransferStart.Run));

        Transfers.Add(new Transfer("BusinessAuthorizations", TransferBusinessAuthorization.Run));
        Transfers.Add(new Transfer("BusinessBegines", TransferBusinessBegin.Run));
        Transfers.Add(new Transfer("BusinessDefaults", TransferBusinessDefault.Run));

        Transfers.Add(new Transfer("Programs", TransferProgram.Run));
        Transfers.Add(new Transfer("ProgramContents", TransferProgramContent.Run));
        Transfers.Add(new Transfer("ProgramDefaults", TransferProgramDefault.Run));
        
        // "Object" and "Objects" both map to TransferObject.Run. ImportObject looks for "Object"
        // as a top-level key before it dispatches anything else.
        Transfers.Add(new Transfer("Object", TransferObject.Run));
        Transfers.Add(new Transfer("Objects", TransferObject.Run));
        Transfers.Add(new Transfer("Components", TransferComponent.Run));

        Transfers.Add(new Transfer("Permissions", TransferPermissions.Run));
        Transfers.Add(new Transfer("SettingPages", TransferSettingPages.Run));
    }

    public static bool Check(string Name)
    {
        return Transfers.ContainsKey(Name);
    }

    /// <summary>
    /// Callers use Check first, so Get is reached only for names in the registry.
    /// </summary>
    public static Transfer Get(string Name)
    {
        return Transfers[Name];
    }

    public static SqlResult ImportObject(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, ImportOption Option, string Text)
    {
        try
        {
            // The text is parsed with the user's number format; when parsing fails, the list is
            // null and Message describes why.
            using (JsonList List = JsonParser.Parser(Text, User.NumberFormat(RunOption), out ActionMessage Message))               
            {
                if (List != null)
                {
                    // The program id is set on a new RunOption built from the caller's, not on the
                    // caller's own object.
                    using (RunOption Db = new RunOption(RunOption))
                    {
                        if (SelectProgram != null)
                        {
                            Db.ProgramId = SelectProgram.ProgramId;
                        }

                        // When a top-level "Object" key exists, the whole parsed list goes to that
                        // one handler and no other top-level key is dispatched.
                        if (List["Object"] != null)
                        {
                            if (Check("Object"))
                            {
                                return Get("Object").TransferAction(User, Db, Option, List);
                            }
                            else
                            {
                                return new SqlResult(ResultType.Warning, "Notfoundtransfer");
                            }
                        }
                        else
                        {
                            // Otherwise each top-level key is dispatched with its child items. For
                            // input like {"Roles":[...],"Foo":[...]}, Roles is imported and Foo is
                            // recorded as a Notfoundtransfer warning, and the loop continues after
                            // that warning.
                            SqlResults Results = new SqlResults();
                            foreach (JsonItem Item in List)
                            {
                                if (Check(Item.Name))
                                {
                                    Results.Add(Item.Name, Get(Item.Name).TransferAction(User, Db, Option, Item.Items));
                                }
                                else
                                {
                                    Results.Add(Item.Name, new SqlResult(ResultType.Warning, "Notfoundtransfer"));
                                }
                            }
                            // The collected per-section results are reduced to one result type and
                            // one note.
                            return new SqlResult(Results.ResultType, Results.Note);
                        }
                    }
                }
                else
                {
                    // A parse failure is logged and returned as a Warning with -1 and the parser's
                    // note.
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Import Object", "Error Import Data", "Json");
                    return new SqlResult(ResultType.Warning, -1, Message.Note);
                }
            }
        }
        catch (Exception ex)
        {
            // An exception thrown from any handler ends the whole import; it is logged and
            // returned as a Warning carrying the exception message.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Import Object", "Error Import Data", ex.Message);
            return new SqlResult(ResultType.Warning, -1, ex.Message);
        }
    }
}
