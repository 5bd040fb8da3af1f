/*
 * Reads and edits per-language .ini word lists kept in the platform's files. Save resolves the
 * file path, parses the file into a Dictionary, adds or replaces one word, and writes the whole
 * file back. Only after a successful write does it copy every entry into the Language's in-memory
 * Words. The first ToData overload turns a file's entries into Word/Translate rows with an
 * optional text filter, and the second turns a Languages collection into numbered rows; both catch
 * errors, log them and return an AdvData marked Error instead of throwing.
 */
using System;
using System.IO;

public static class LanguageHandler
{
    #region Public
    public static AdvResult Save(AdvUser User, RunOption RunOption, Language Language, string Word, string Transfer, bool BaseDirectory) {
        // Get full file path
        string FilePath = Application.DefaultPlatformUrl + "/Language/" + Language.LanguageName + ".ini";
        if (BaseDirectory == false) {
            string Directory = string.Empty;
            if (Application.Settings.IsNullOrEmpty(SettingBase.AppLanguageDirectory) == false) {
                Directory = Application.Settings.Get(SettingBase.AppLanguageDirectory).ToString().ToLower();
            }
            if (string.IsNullOrEmpty(Directory) == false) {
                // The configured directory is lowercased and joined to the file name with no
                // separator. A setting of "lang/" for language "en" gives "/lang/en.ini", while
                // "lang" would give "/langen.ini".
                FilePath = Application.DefaultPlatformUrl + "/" + Directory + Language.LanguageName + ".ini";
            }
        }
        
        // Load
        using (Dictionary Detail = DictionaryCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, FilePath))) {
            // Add
            if (Detail.ContainsKey(Word)) {
                // An existing word keeps its key and gets the new translation; a new word is
                // added.
                Detail[Word] = Transfer;
            } else {
                Detail.Add(Word, Transfer);
            }
            
            // Save
            using (ActionResult Text = DictionaryCompiler.SaveToText(User, RunOption, Detail, FilePath)) {
                // The text rebuilt from Detail replaces the whole file, so every entry read above
                // is written back along with the change.
                AdvResult Result = Platform.PlatformFiles.WriteText(User, RunOption, FilePath, Text.ToString());
                // Words is refreshed only on success, so a failed write leaves the in-memory list
                // as it was.
                if (Result.ResultType == ResultType.Successfully) {
                    foreach(string Key in Detail) {
                        Language.Words.AddReplace(Key, Detail[Key]);
                    }
                }
                return Result;
            }
        }
    }

    public static AdvData ToData(AdvUser User, RunOption RunOption, string LanguageName, string Text) {
        AdvData Data = new AdvData();
        try {
            string Directory = string.Empty;
            if (Application.Settings.IsNullOrEmpty(SettingBase.AppLanguageDirectory) == false) {
                Directory = Application.Settings.Get(SettingBase.AppLanguageDirectory).ToString().ToLower();
            }

            JsonList LanguagesList = new JsonArray();
            if (string.IsNullOrEmpty(Directory) == false) {
                // The path follows the same rule as Save, minus the BaseDirectory choice: the
                // lowercased setting directory when set, otherwise Language/.
                LanguagesList = DetailCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, Application.DefaultPlatformUrl + "/" + Directory + LanguageName + ".ini"));
            } else {
                LanguagesList = DetailCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, Application.DefaultPlatformUrl + "/Language/" + LanguageName + ".ini"));
            }
            // A null list gives a successful result with no rows.
            if (LanguagesList != null) {
                if (string.IsNullOrEmpty(Text) == false) {
                    foreach (JsonItem Item in LanguagesList) {
                        // When filtering, entries with an empty translation are skipped. A
                        // case-insensitive match on either the word or the translation is enough,
                        // so text "ok" matches the word "Book".
                        if (string.IsNullOrEmpty(Item.ToString()) == false) {
                            if (Item.Name.Contains(Text, StringComparison.OrdinalIgnoreCase) || Item.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase)) {
                                AdvDataRow Row = new AdvDataRow();
                                Row.Add("Word", Item.Name);
                                Row.Add("Translate", Item.ToString());
                                Data.Table.Add(Row);
                            }
                        }
                    }
                } else {
                    // With no filter text, every entry becomes a row, including those with an
                    // empty translation.
                    foreach (JsonItem Item in LanguagesList) {
                        AdvDataRow Row = new AdvDataRow();
                        Row.Add("Word", Item.Name);
                        Row.Add("Translate", Item.ToString());
                        Data.Table.Add(Row);
                    }
                }
            }
            Data.SqlResult.ResultType = ResultType.Successfully;
        } catch (Exception e) {
            Data.SqlResult.ResultType = ResultType.Error;
            // On failure, rows collected so far stay in Data.Table, but the result is marked Error
            // and the exception message is logged.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", "Language", e.Message);
        }
        return Data;
    }

    public static AdvData ToData(AdvUser User, RunOption RunOption, Languages Select) {
        int logId = 0;
        AdvData Data = new AdvData();
        try {
            foreach (Language Language in Select) {
                // Each language row gets a running number, starting at 0, from logId.
                Data.Table.Add(Language.ToData(logId++));
            }
            Data.SqlResult.ResultType = ResultType.Successfully;
        } catch (Exception e) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData, null), e.Message);
            // The SqlResult is replaced with one carrying -1 and the exception message. Rows
            // already added stay in the table.
            Data.SqlResult = new SqlResult(ResultType.Error, -1, e.Message);
        }
        return Data;
    }
    #endregion
}
