using System;
using System.Collections.Generic;

/// <summary>
/// The on-screen keyboards: the letter keyboard of each language that has one (English US,
/// Persian standard, Arabic 101, by language id) and the symbols of the number pad. ToEnglish
/// gives the English key at the place of a key typed on another language's keyboard.
/// </summary>
public static class LanguageKeyboards
{
    /// <summary>
    /// The shifted symbol of each digit key, by digit (0 gives ")").
    /// </summary>
    public static readonly string[] NumberShift = { ")", "!", "@", "#", "$", "%", "^", "&", "*", "(" };

    /// <summary>
    /// The operator row of the number pad.
    /// </summary>
    public static readonly string[] NumberLine2 = { "+", "-", "*", "/", "=", "%" };

    /// <summary>
    /// The punctuation row of the number pad.
    /// </summary>
    public static readonly string[] NumberLine3 = { "(", ")", ",", ":", "#", "@" };

    private static readonly LanguageKeyboard English = new LanguageKeyboard(9,
        new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", "=" },
        new[] { "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "_", "+" },
        new[] { "q", "w", "e", "r", "t", "y", "u", "i", "o", "p", "[", "]" },
        new[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", "{", "}" },
        new[] { "a", "s", "d", "f", "g", "h", "j", "k", "l", ";", "'" },
        new[] { "A", "S", "D", "F", "G", "H", "J", "K", "L", ":", "\"" },
        new[] { "z", "x", "c", "v", "b", "n", "m", ",", ".", "/" },
        new[] { "Z", "X", "C", "V", "B", "N", "M", "<", ">", "?" });

    private static readonly Dictionary<int, LanguageKeyboard> Items = new Dictionary<int, LanguageKeyboard>
    {
        { 9, English },
        { 41, new LanguageKeyboard(41,
            new[] { "۱", "۲", "۳", "۴", "۵", "۶", "۷", "۸", "۹", "۰", "-", "=" },
            new[] { "!", "٬", "٫", "﷼", "٪", "×", "،", "*", ")", "(", "ـ", "+" },
            new[] { "ض", "ص", "ث", "ق", "ف", "غ", "ع", "ه", "خ", "ح", "ج", "چ" },
            new[] { "ْ", "ٌ", "ٍ", "ً", "ُ", "ِ", "َ", "ّ", "]", "[", "}", "{" },
            new[] { "ش", "س", "ی", "ب", "ل", "ا", "ت", "ن", "م", "ک", "گ" },
            new[] { "ؤ", "ئ", "ي", "إ", "أ", "آ", "ة", "»", "«", ":", "؛" },
            new[] { "ظ", "ط", "ز", "ر", "ذ", "د", "پ", "و", ".", "/" },
            new[] { "ك", "ٓ", "ژ", "ٰ", "\u200C", "ٔ", "ء", "<", ">", "؟" }) },
        { 1, new LanguageKeyboard(1,
            new[] { "١", "٢", "٣", "٤", "٥", "٦", "٧", "٨", "٩", "٠", "-", "=" },
            new[] { "!", "@", "#", "$", "%", "^", "&", "*", ")", "(", "_", "+" },
            new[] { "ض", "ص", "ث", "ق", "ف", "غ", "ع", "ه", "خ", "ح", "ج", "د" },
            new[] { "َ", "ً", "ُ", "ٌ", "لإ", "إ", "‘", "÷", "×", "؛", "<", ">" },
            new[] { "ش", "س", "ي", "ب", "ل", "ا", "ت", "ن", "م", "ك", "ط" },
            new[] { "ِ", "ٍ", "]", "[", "لأ", "أ", "ـ", "،", "/", ":", "\"" },
            new[] { "ئ", "ء", "ؤ", "ر", "لا", "ى", "ة", "و", "ز", "ظ" },
            new[] { "~", "ْ", "}", "{", "لآ", "آ", "’", ",", ".", "؟" }) },
    };

    /// <summary>
    /// The keyboard of the language, or null when it has none.
    /// </summary>
    public static LanguageKeyboard GetById(int LanguageId)
    {
        return Items.TryGetValue(LanguageId, out LanguageKeyboard Keyboard) ? Keyboard : null;
    }

    /// <summary>
    /// The English key at the place of Key on the keyboard of Language (shifted stays shifted);
    /// Key itself when the language has no keyboard or the key is not on it.
    /// </summary>
    public static string ToEnglish(Language Language, string Key)
    {
        if (Language == null || string.IsNullOrEmpty(Key))
        {
            return Key;
        }
        LanguageKeyboard Keyboard = GetById(Language.LanguageId);
        if (Keyboard == null || Keyboard == English)
        {
            return Key;
        }
        string[][] Rows = Keyboard.Rows;
        string[][] EnglishRows = English.Rows;
        for (int Row = 0; Row < Rows.Length; Row++)
        {
            int Index = Array.IndexOf(Rows[Row], Key);
            if (Index >= 0 && Index < EnglishRows[Row].Length)
            {
                return EnglishRows[Row][Index];
            }
        }
        return Key;
    }
}
