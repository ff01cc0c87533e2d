/*
 * Transliterates Russian Cyrillic text to Latin letters one character at a time;
 * Global.PrepareName uses it for every locale except ru.
 */
using System.Collections.Generic;

public class Translit
{
    /// <summary>
    /// Keys are single upper- and lower-case Russian letters. Multi-letter results carry the source
    /// letter's case on every letter, so Щ becomes SHCH. Ё maps like Е, the soft sign is dropped
    /// and the hard sign becomes an apostrophe.
    /// </summary>
    private static Dictionary<string, string> mTranslitDictionary = new Dictionary<string, string>()
                                                {
                                                    {"А", "A"}, {"Б", "B"}, {"В", "V"}, {"Г", "G"}, 
                                                    {"Д", "D"}, {"Е", "E"}, {"Ё", "E"}, {"Ж", "ZH"}, 
                                                    {"З", "Z"}, {"И", "I"}, {"Й", "Y"}, {"К", "K"}, 
                                                    {"Л", "L"}, {"М", "M"}, {"Н", "N"}, {"О", "O"}, 
                                                    {"П", "P"}, {"Р", "R"}, {"С", "S"}, {"Т", "T"}, 
                                                    {"У", "U"}, {"Ф", "F"}, {"Х", "KH"}, {"Ц", "TS"}, 
                                                    {"Ч", "CH"}, {"Ш", "SH"}, {"Щ", "SHCH"}, {"Ъ", "\'"}, 
                                                    {"Ы", "Y"}, {"Ь", string.Empty}, {"Э", "E"}, {"Ю", "YU"}, 
                                                    {"Я", "YA"}, {"а", "a"}, {"б", "b"}, {"в", "v"}, 
                                                    {"г", "g"}, {"д", "d"}, {"е", "e"}, {"ё", "e"}, 
                                                    {"ж", "zh"}, {"з", "z"}, {"и", "i"}, {"й", "y"}, 
                                                    {"к", "k"}, {"л", "l"}, {"м", "m"}, {"н", "n"}, 
                                                    {"о", "o"}, {"п", "p"}, {"р", "r"}, {"с", "s"}, 
                                                    {"т", "t"}, {"у", "u"}, {"ф", "f"}, {"х", "kh"}, 
                                                    {"ц", "ts"}, {"ч", "ch"}, {"ш", "sh"}, {"щ", "shch"}, 
                                                    {"ъ", "\'"}, {"ы", "y"}, {"ь", string.Empty}, {"э", "e"}, 
                                                    {"ю", "yu"}, {"я", "ya"}
                                                };

    /// <summary>
    /// Characters with no entry, such as Latin letters, digits and spaces, pass through unchanged,
    /// so "Щука 7" becomes "SHCHuka 7". Each character is looked up as a one-character string. A
    /// surrogate pair is copied half by half, since no key matches either half.
    /// </summary>
    public static string Transliterate(string str)
    {
        string res = string.Empty;
        for(int i = 0; i < str.Length; i++)
        {
            string c = str.Substring(i, 1);
            res += mTranslitDictionary.ContainsKey(c) ? mTranslitDictionary[c] : c;
        }
        return res;
    }
}
