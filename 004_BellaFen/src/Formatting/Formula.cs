/*
 * Reformats formula text for display. Operators are padded with spaces outside double-quoted
 * sections, repeated spaces are collapsed, and a fixed list of case-insensitive replacements then
 * tidies parentheses, degree signs and function names. The result is built on the first call and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BellaFen.Formatting;

public class Formula
{
    private string _formula;
    private string _prettyPrintedValue;

    /// <summary>
    /// The first call also overwrites _formula with the padded text; later calls only return the
    /// cache.
    /// </summary>
    public string PrettyPrint()
    {
        if (_prettyPrintedValue == null)
        {
            string str;
            // Padding applies only while outsideQuotes is true. It starts true and flips at each
            // double quote, so text between a pair of double quotes is copied unchanged.
            bool outsideQuotes = true;

            // quote strings do not contain formulae!
            if (_formula.IndexOf('\'') > -1)
            {
                str = _formula;
            }
            else
            {
                var prettyPrintedValue = new StringBuilder();
                char character;
                // The index is one-based: the current character is _formula[i - 1] and the
                // previous one _formula[i - 2].
                for (int i = 1; i <= _formula.Length; i++)
                {
                    character = _formula[i - 1];

                    if (character == '"')
                        outsideQuotes = !outsideQuotes;

                    if (outsideQuotes)
                    {
                        var rpadChar = false;
                        var lpadChar = false;

                        switch (character)
                        {
                            case '+':
                            case '-':
                                // A sign gets spaces on both sides unless it follows a digit and
                                // an "e", as in "1e-5", where it belongs to the exponent. The i <=
                                // 2 test comes first because the digit check reads two characters
                                // back.
                                if (i <= 2 || (char.ToLowerInvariant(_formula[i - 1 - 1]) != 'e' || !Helper.IsNumeric(_formula.Substring(i - 2 - 1, 1))))
                                {
                                    rpadChar = true;
                                    lpadChar = true;
                                }

                                break;

                            case '*':
                            case '/':
                            case '=':
                            case '\\':
                            case '^':
                                // rpadChar adds the space before the character, and lpadChar adds
                                // it after.
                                rpadChar = true;
                                lpadChar = true;

                                break;

                            case ',':
                            case '°':
                                lpadChar = true;

                                break;
                        }

                        if (rpadChar)
                            prettyPrintedValue.Append(' ');

                        prettyPrintedValue.Append(character);

                        if (lpadChar)
                            prettyPrintedValue.Append(' ');
                    }
                    else
                    {
                        prettyPrintedValue.Append(character);
                    }
                }

                _formula = prettyPrintedValue.ToString();

                // Copies the padded text, dropping each space whose predecessor is a space, so "a
                // *  b" becomes "a * b". With one character or none, the builder still holds the
                // padded text.
                if (_formula.Length > 1)
                {
                    prettyPrintedValue.Length = 0;
                    prettyPrintedValue.Append(_formula[0]);

                    for (int i = 2; i <= _formula.Length; i++)
                    {
                        character = _formula[i - 1];

                        if (!(character == ' ' && _formula[i - 1 - 1] == ' '))
                            prettyPrintedValue.Append(character);
                    }
                }

                // These keys assume the single-spaced form, so " sqr " needs a space on each side,
                // and a function name followed by " (" is joined to its parenthesis. Matching
                // ignores case, so "arccos (" also becomes "Acos(".
                var dict = new Dictionary<string, string>
                           {
                               { Environment.NewLine, "" },
                               { " sqr ", " Sqrt " },
                               { " deg ", "° " },
                               { "° )", "°)" },
                               { "+(", "+ (" },
                               { "-(", "- (" },
                               { "*(", "* (" },
                               { "/(", "/ (" },
                               { "^(", "^ (" },
                               { ")+", ") +" },
                               { ")-", ") -" },
                               { ")*", ") *" },
                               { ")/", ") /" },
                               { ")^", ") ^" },
                               { "( ", "(" },
                               { " °", "°" },
                               { "Abs (", "Abs(" },
                               { "ArcCos (", "Acos(" },
                               { "ArcSin (", "Asin(" },
                               { "ArcCos(", "Acos(" },
                               { "ArcSin(", "Asin(" },
                               { "Acos (", "Acos(" },
                               { "Asin (", "Asin(" },
                               { "ArcTan (", "Atan(" },
                               { "ArcTan(", "Atan(" },
                               { "Atan (", "Atan(" },
                               { "Cos (", "Cos(" },
                               { "Exp (", "Exp(" },
                               { "Fix (", "Fix(" },
                               { "IIf (", "IIf(" },
                               { "Int (", "Int(" },
                               { "Ln (", "Ln(" },
                               { "Max (", "Max(" },
                               { "Min (", "Min(" },
                               { "Rnd (", "Rnd(" },
                               { "Now (", "Now(" },
                               { "Sgn (", "Sgn(" },
                               { "Sin (", "Sin(" },
                               { "Sqrt (", "Sqrt(" },
                               { "Tan (", "Tan(" },
                               { "Time (", "Time(" }
                           };

                foreach (KeyValuePair<string, string> kvp in dict)
                    Replace(kvp.Key, kvp.Value, prettyPrintedValue);

                // Trim drops the spaces that padding left at either end.
                str = prettyPrintedValue.ToString().Trim();
            }

            _prettyPrintedValue = str;
        }

        return _prettyPrintedValue;
    }

    /// <summary>
    /// Replaces every case-insensitive occurrence in place, left to right. After each hit the scan
    /// resumes just past the inserted text, so a replacement is never searched again.
    /// </summary>
    private void Replace(string searchValue, string replaceValue, StringBuilder source)
    {
        int searchValueLength = searchValue.Length;
        int replaceValueLength = replaceValue.Length;
        for (int i = 0; i <= source.Length - searchValueLength; i++)
        {
            int num = IndexOf(searchValue, i, source);
            if (num != -1)
            {
                source.Remove(num, searchValueLength);
                source.Insert(num, replaceValue);
                i = num + replaceValueLength - 1;
            }
        }
    }

    /// <summary>
    /// Returns the first position at or after startIndex where searchValue matches after
    /// ToLowerInvariant on both sides. It returns -1 if there is no match or searchValue is longer
    /// than the text.
    /// </summary>
    private int IndexOf(string searchValue, int startIndex, StringBuilder source)
    {
        int searchValueLength = searchValue.Length;
        int sourceLength = source.Length;

        if (searchValueLength > sourceLength)
            return -1;

        for (int i = startIndex; i <= sourceLength - searchValueLength; i++)
        {
            for (int j = 0; j < searchValueLength; j++)
            {
                if (char.ToLowerInvariant(searchValue[j]) != char.ToLowerInvariant(source[i + j]))
                    break;
                if (j == searchValueLength - 1)
                    return i;
            }
        }

        return -1;
    }

    public Formula(string formula) => _formula = formula;
}
