/*
 * Builds JSON-like text in a StringBuilder. Each value is stripped down to an allowed set of
 * characters and then wrapped in quotes. Pairs are written as "key":"value", followed by an
 * optional comma.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;
using System.Text.RegularExpressions;

public static class StringBuilderJsonExtension
{
    private static ObscuredString EscapedQuote = "\"";
    private static ObscuredString LevelKeyDataDelimiter = ":";
    private static ObscuredString DataPairDelimiter = ",";
    /// <summary>
    /// Body of a regex character class: digits, letters, space and these punctuation marks.
    /// Anything else, including double quotes and backslashes, gets removed.
    /// </summary>
    private static ObscuredString SafeCharacters = @"0-9a-zA-Z\.\,\-_\:\;\{\}\[\]\@\ ";

    public static void AppendQuoted(this StringBuilder builder, string v)
    {
        v = CleanString(v);

        builder.Append(EscapedQuote);
        builder.Append(v);
        builder.Append(EscapedQuote);
    }

    public static void AppendQuotedPair(
            this StringBuilder builder,
            string s1,
            string s2,
            bool addDataPairDelimiter = true)
    {
        s1 = CleanString(s1);
        s2 = CleanString(s2);

        AppendQuoted(builder, s1);
        builder.Append(LevelKeyDataDelimiter);
        AppendQuoted(builder, s2);

        // Passing false leaves off the trailing comma, for example after a final pair.
        if (addDataPairDelimiter)
        {
            builder.Append(DataPairDelimiter);
        }
    }

    private static string CleanString(string str)
    {
        // The negated class matches runs of disallowed characters, so a"b<c becomes abc; a null
        // str makes Replace throw.
        var regex = new Regex(@"[^" + SafeCharacters + @"]+");

        return regex.Replace(str, string.Empty);
    }
}
