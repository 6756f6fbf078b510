/*
 * A list-backed stack of strings. Push formats numbers with the invariant culture, so decimals use
 * a point. Pop turns "true" and "false", in any case, into "-1" and "0", and the typed pops parse
 * that text through Helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaFen.Calculus;

public class StringStack
{
    private readonly List<string> _items = new List<string>();

    public void Push(object o) => _items.Add(o is IFormattable formattable ? Convert.ToString(formattable, CultureInfo.InvariantCulture) : o.ToString());

    public string Pop()
    {
        string text = _items.Last();
        _items.RemoveAt(_items.Count - 1);

        switch (text.ToLowerInvariant())
        {
            case "true":
                return "-1";

            case "false":
                return "0";

            default:
                return text;
        }
    }

    public double PopDouble() => Helper.ToDouble(Pop());

    public int PopInt() => Helper.ToInt(Pop());

    public bool PopBool() => Pop() != "0";

    public long Count => _items.Count;

    public StringStack()
    {
        _items.Clear();
    }
}
