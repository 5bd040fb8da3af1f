/*
 * Sets one word's translation in a language's .ini file, then copies the file's entries into the
 * in-memory Language.Words. The file is read, parsed into a dictionary, updated, serialized and
 * written back, so its other entries are kept.
 */
using System;

public static class LanguageControl
{
    public static AdvResult Save(AdvUser User, RunOption RunOption, Language Language, string Word, string Transfer, bool BaseDirectory)
    {
        // 保存先ファイル
        string FileName = Application.DefaultPlatformUrl + "/Language/" + Language.Name + ".ini";

        // フォルダ名が指定されている場合は上書く
        if (!BaseDirectory)
        {
            // A non-empty AppLanguageDirectory setting replaces the Language folder, lowercased.
            // Nothing is added between it and the language name, so the setting needs its own
            // trailing slash.
            string Directory = "";
            if (Application.Settings["AppLanguageDirectory"] != null)
            {
                Directory = Application.Settings["AppLanguageDirectory"].ToString().ToLower();
            }
            if (!string.IsNullOrEmpty(Directory))
            {
                FileName = Application.DefaultPlatformUrl + "/" + Directory + Language.Name + ".ini";
            }
        }

        // 現在の内容
        using (var Words = DictionaryCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, FileName)))
        {
            // An existing word gets the new translation, and a missing word is added.
            if (Words.ContainsKey(Word))
            {
                Words[Word] = Transfer;
            }
            else
            {
                Words.Add(Word, Transfer);
            }

            // 保存
            using (var NewText = DictionaryCompiler.SaveToText(User, RunOption, Words, FileName))
            {
                var Result = Platform.PlatformFiles.WriteText(User, RunOption, FileName, NewText.ToString());
                // Memory is updated only after a successful write, and every entry from the file
                // goes in, not just the changed word.
                if (Result.ResultType == ResultType.Success)
                {
                    foreach (string key in Words)
                    {
                        Language.Words.AddReplace(key, Words[key]);
                    }
                }
                return Result;
            }
        }
    }
}
