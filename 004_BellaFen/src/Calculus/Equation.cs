/*
 * Evaluates a formula string in three stages. First it normalises the text into space-separated
 * tokens: spaces inside double quotes become tabs, parentheses and commas are split off, and unit
 * symbols are replaced by their factors. Then it converts the infix tokens to postfix with an
 * operator stack, and finally computes the postfix sequence on a value stack. Both stacks are
 * StringStack instances, so every value travels as text and booleans become -1 and 0. Operands it
 * cannot resolve itself go through the parser dictionary and then the CalculateExpression
 * callback, and caught exceptions are reported in the returned text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaFen.Calculus;

using Physics;
using Geometry.Solids;

public class Equation
{
    /// <summary>
    /// Resolves one operand token, such as a name, together with the reference list given to the
    /// constructor (null with the three-argument constructor). Its answer is pushed as a value. An
    /// answer longer than four characters that starts with "Error" ends Evaluate at once and is
    /// returned unchanged.
    /// </summary>
    public delegate string CalculateExpression(string expression, List<TreeCell> fromReferences);

    /// <summary>
    /// Operator stack of the infix-to-postfix pass; Evaluate creates a new one before each
    /// conversion.
    /// </summary>
    private StringStack _infixStack;
    private string _output;
    /// <summary>
    /// Rewritten in place by Evaluate: after a run that reaches the conversion it holds the postfix
    /// form, not the text given to the constructor.
    /// </summary>
    private string _equation;
    private readonly List<TreeCell> _fromReferences;
    private readonly CalculateExpression _calculateExpression;
    /// <summary>
    /// Consulted for every postfix token before the keyword and number checks. The empty
    /// initializer value survives only with the parameterless constructor, because the others
    /// assign the caller's dictionary.
    /// </summary>
    private readonly Dictionary<string, string> _parserDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Tokens after which a unit symbol is read as a bare factor rather than a multiplier. The
    /// previous token is lowercased first, so "MOD" or "And" also match.
    /// </summary>
    private static readonly string[] NonOperands = { "(", "+", "-", "*", "/", "\\", "^", "mod", "&", "=", "<>", "<", ">", "and", "or", "xor", "not" };

    /// <summary>
    /// Text that Helper.IsNumeric accepts is returned as it is, and text starting with an
    /// apostrophe is returned without that apostrophe; neither is parsed.
    /// </summary>
    public string Evaluate()
    {
        var result = "";
        try
        {
            if (Helper.IsNumeric(_equation)) return _equation;

            if (!Convert.ToBoolean(_equation[0] == '\''))
            {
                _infixStack = new StringStack();
                _output = "";
                bool insideQuote = false;
                // Toggling at each double quote marks the spaces between a pair of quotes. Those
                // spaces become tabs, so a quoted string such as "a b" stays one token when the
                // text is split on spaces; the finally block turns tabs back into spaces.
                if (_equation.Length > 0)
                    for (int z = 0; z <= _equation.Length - 1; z++)
                    {
                        if (_equation[z] == '"') insideQuote = !insideQuote;

                        if (_equation[z] == ' ')
                            if (insideQuote)
                            {
                                // Remove then Insert at z keeps the length unchanged, so the loop
                                // index stays aligned with the text.
                                _equation = _equation.Remove(z, 1);
                                _equation = _equation.Insert(z, "\t");
                            }
                    }

                // A space before each degree sign makes it a token of its own, which the unit pass
                // can compare with the unit symbols.
                _equation = _equation.Replace("°", " °");

                _equation = _equation.Replace("(", " ( ");
                _equation = _equation.Replace(")", " ) ");
                // A comma closes the current argument group and opens the next, so "max(1,2)"
                // becomes "max ( 1 ) ( 2 )". In postfix this emits 1 and 2 before max, which then
                // pops them as two operands.
                _equation = _equation.Replace(",", " ) (");

                // Each pass halves runs of spaces, so three passes reduce a run of up to eight
                // spaces to one.
                _equation = _equation.Replace("  ", " ");
                _equation = _equation.Replace("  ", " ");
                _equation = _equation.Replace("  ", " ");
                var split = _equation.Trim().Split(' ');
                // A token equal to a unit symbol is replaced by its factor. After an operand (a
                // number, a name or a closing parenthesis) it becomes "* factor", so the value is
                // multiplied by the unit's factor. "*" becomes its own token once the text is
                // split again.
                if (split.GetUpperBound(0) >= 1)
                    for (int i = 1; i <= split.GetUpperBound(0); i++)
                    {
                        // The loop starts at the second token because it inspects the previous
                        // one; a unit symbol as the first token stays as it is.
                        if (!NonOperands.Contains(split[i - 1].ToLowerInvariant()))
                        {
                            foreach (UnitOfMeasure unitOfMeasure in Units.Items)
                                if (split[i] == unitOfMeasure.Symbol)
                                    split[i] = "* " + unitOfMeasure.Factor;
                        }
                        else
                        {
                            // After an operator or "(" there is nothing to multiply, so "2 * u",
                            // with u a unit symbol, gets one multiplication, not two.
                            foreach (UnitOfMeasure unitOfMeasure in Units.Items)
                                if (split[i] == unitOfMeasure.Symbol)
                                    split[i] = unitOfMeasure.Factor;
                        }
                    }

                _equation = string.Join(" ", split);
                // The outer parentheses make the final ")" empty the operator stack back to its
                // "(". They also ensure a sign is never the first token, which keeps split[i - 1]
                // valid in the unary check below.
                _equation = "( " + _equation + " ) ";
                if (_equation.IndexOf(')') > -1 | _equation.IndexOf('(') > -1)
                {
                    int leftParenthesisCount = 0;
                    int rightParenthesisCount = 0;
                    for (int z = 0; z <= _equation.Length - 1; z++)
                    {
                        switch (_equation[z])
                        {
                            case '(':
                                leftParenthesisCount += 1;
                                break;
                            case ')':
                                rightParenthesisCount += 1;
                                break;
                        }
                    }

                    // When the counts differ, the whole equation becomes one token naming the
                    // missing parenthesis. It then travels as a lone operand to the
                    // CalculateExpression callback, unless the parser dictionary maps it first.
                    if (leftParenthesisCount > rightParenthesisCount)
                        _equation = ")-parenthesis";
                    else if (leftParenthesisCount < rightParenthesisCount)
                        _equation = "(-parenthesis";
                }

                split = _equation.Trim().Split(' ');
                for (int i = 0; i <= split.GetUpperBound(0); i++)
                {
                    string token = split[i];
                    // Rank of the incoming operator, from 0 (comparisons and "&") to 10 ("abs"). A
                    // value of -1 marks a non-operator and skips the popping step below.
                    int pre = -1;
                    switch (token.ToLowerInvariant())
                    {
                        case "=":
                        case "<>":
                        case "&":
                        case "<":
                        case ">":
                            pre = 0;
                            break;

                        case "xor":
                            pre = 1;
                            break;

                        case "or":
                            pre = 2;
                            break;

                        case "and":
                            pre = 3;
                            break;

                        case "not":
                            pre = 4;
                            break;

                        case "+":
                        case "-":
                            // A sign right after "(" is unary. The "0" pushed here ranks 8 in the
                            // popping loop, so it moves to the output ahead of the sign: "( - 3 )"
                            // becomes "0 3 -", which evaluates to -3.
                            if (split[i - 1] == "(") _infixStack.Push("0");
                            pre = 5;
                            break;

                        case "mod":
                            pre = 6;
                            break;

                        case "\\":
                            pre = 7;
                            break;

                        case "*":
                        case "/":
                            pre = 8;
                            break;

                        case "^":
                            pre = 9;
                            break;

                        case "abs":
                            pre = 10;
                            break;

                        // A function name stays under its "(" until an enclosing ")" or a later
                        // operator pops it. Its output therefore follows its argument: "sin ( x )"
                        // yields "x sin".
                        case "(":
                        case "cos":
                        case "atan":
                        case "exp":
                        case "fix":
                        case "iif":
                        case "int":
                        case "ln":
                        case "now":
                        case "min":
                        case "max":
                        case "rnd":
                        case "sgn":
                        case "sin":
                        case "asin":
                        case "acos":
                        case "arcsin":
                        case "arccos":
                        case "sqrt":
                        case "tan":
                            _infixStack.Push(token);
                            break;

                        case ")":
                            {
                                // Pops to the output until the matching "(", which is discarded. A
                                // ")" met with an empty stack is ignored.
                                if (_infixStack.Count == 0) break;

                                string s;
                                do
                                {
                                    s = _infixStack.Pop();
                                    if (s != "(") _output = _output + " " + s;
                                } while (!(s == "(" | _infixStack.Count <= 0));
                            }
                            break;

                        // Numbers, names, keywords and quoted strings go straight to the output.
                        default:
                            _output = _output + " " + token;
                            break;
                    }

                    // Stacked operators of equal or higher rank move to the output before the new
                    // one is pushed, so equal ranks associate to the left: "2 ^ 3 ^ 2" becomes "2
                    // 3 ^ 2 ^". Popping stops at a "(" or a lower rank, either of which is pushed
                    // back, or at an empty stack.
                    if (pre > -1)
                    {
                        int prg = 0;
                        if (_infixStack.Count != 0)
                        {
                            string s;
                            do
                            {
                                s = _infixStack.Pop();
                                if (s == "(")
                                {
                                    _infixStack.Push(s);
                                }
                                else
                                {
                                    // Ranks mirror the incoming ones, except that "\\" ranks 8
                                    // like "*" and "/". Any other entry, such as a function name
                                    // or a unary "0", also ranks 8.
                                    switch (s.ToLowerInvariant())
                                    {
                                        case "=":
                                        case "<>":
                                        case "&":
                                        case "<":
                                        case ">":
                                            prg = 0;
                                            break;

                                        case "xor":
                                            prg = 1;
                                            break;

                                        case "or":
                                            prg = 2;
                                            break;

                                        case "and":
                                            prg = 3;
                                            break;

                                        case "not":
                                            prg = 4;
                                            break;

                                        case "+":
                                        case "-":
                                            prg = 5;
                                            break;

                                        case "mod":
                                            prg = 6;
                                            break;

                                        case "\\":
                                        case "*":
                                        case "/":
                                            prg = 8;
                                            break;

                                        case "^":
                                            prg = 9;
                                            break;

                                        case "abs":
                                            prg = 10;
                                            break;

                                        default:
                                            prg = 8;
                                            break;
                                    }

                                    // In "1 + 2 * 3", the stacked "+" (5) is below the incoming
                                    // "*" (8), so it stays and the output ends as "1 2 3 * +".
                                    if (prg < pre)
                                        _infixStack.Push(s);
                                    else
                                        _output = _output + " " + s;
                                }
                            } while (!(prg < pre | s == "(" | _infixStack.Count == 0));
                        }

                        _infixStack.Push(token);
                    }
                }

                while (_infixStack.Count > 0) _output = _output + " " + _infixStack.Pop();

                // _output begins with a space before its first token, hence the Trim.
                _equation = _output.Trim();
                insideQuote = false;
                if (_equation.Length > 0)
                    for (int z = 0; z <= _equation.Length - 1; z++)
                    {
                        if (_equation[z] == '"') insideQuote = !insideQuote;

                        if (_equation[z] == ' ' & insideQuote)
                        {
                            _equation = _equation.Remove(z, 1);
                            _equation = _equation.Insert(z, "\t");
                        }
                    }

                _equation = _equation.Replace("  ", " ");
                split = _equation.Trim().Split(' ');
                // Value stack: each operand is pushed, and each operator pops its operands and
                // pushes its result.
                var vstack = new StringStack();
                for (int i = 0; i <= split.GetUpperBound(0); i++)
                {
                    // The dictionary runs first, so its replacement text is itself checked as a
                    // keyword, a number or an operator.
                    if (_parserDictionary.ContainsKey(split[i])) split[i] = _parserDictionary[split[i]];
                    // Keywords become numeric codes, case-insensitively; "true" is -1 and "false"
                    // 0, the same values StringStack.Pop gives for booleans.
                    switch (split[i].ToLowerInvariant())
                    {
                        case "pi":
                            split[i] = Math.PI.ToString(CultureInfo.InvariantCulture);
                            break;

                        case "false":
                        case "none":
                        case "din28011":
                        case "radial":
                            split[i] = "0";
                            break;

                        case "point":
                        case "din28013":
                        case "tangential":
                            split[i] = "1";
                            break;

                        case "line":
                        case "axial":
                            split[i] = "2";
                            break;

                        case "fill":
                        case "skew":
                            split[i] = "3";
                            break;

                        case "offsetskew":
                            split[i] = "4";
                            break;

                        case "axialelbow":
                            split[i] = "5";
                            break;

                        case "radialelbow":
                            split[i] = "6";
                            break;

                        case "offsetradialelbow":
                            split[i] = "7";
                            break;

                        case "positionbyplaneaxis":
                            split[i] = "8";
                            break;

                        case "positionbypoint":
                            split[i] = "9";
                            break;

                        case "distribflow_undefined":
                            split[i] = "0";
                            break;

                        case "distribflow_out":
                            split[i] = "1";
                            break;

                        case "distribflow_in":
                            split[i] = "2";
                            break;

                        case "distribflow_both":
                            split[i] = "3";
                            break;

                        case "distribflow_noflow":
                            split[i] = "4";
                            break;

                        case "true":
                            split[i] = "-1";
                            break;
                    }

                    if (Helper.IsNumeric(split[i]))
                    {
                        vstack.Push(split[i]);
                        continue;
                    }

                    string secondValue;
                    // Binary operators pop the right operand first. "-" negates that first pop,
                    // "/" takes the reciprocal of right/left, and ">" and "<" swap the comparison.
                    // So "7 2 -" gives -2 + 7 = 5, and "8 2 /" gives 1 / (2 / 8) = 4.
                    switch (split[i].ToLowerInvariant())
                    {
                        // Logical operators work bitwise on integers: with true as -1, "-1 and 0"
                        // gives 0 and "-1 or 0" gives -1.
                        case "xor":
                            vstack.Push(vstack.PopInt() ^ vstack.PopInt());
                            break;

                        case "or":
                            vstack.Push(vstack.PopInt() | vstack.PopInt());
                            break;

                        case "and":
                            vstack.Push(vstack.PopInt() & vstack.PopInt());
                            break;

                        // Any value other than "0" is true. The pushed bool becomes "True" or
                        // "False", which Pop later reads as -1 or 0.
                        case "not":
                            vstack.Push(!vstack.PopBool());
                            break;

                        // Text equality, where only the left operand has apostrophes trimmed from
                        // its ends.
                        case "=":
                            vstack.Push(vstack.Pop() == vstack.Pop().Trim(Convert.ToChar("'")));
                            break;

                        case "<>":
                            vstack.Push(!vstack.Pop().Equals(vstack.Pop()));
                            break;

                        case ">":
                            vstack.Push(vstack.PopDouble() < vstack.PopDouble());
                            break;

                        case "<":
                            vstack.Push(vstack.PopDouble() > vstack.PopDouble());
                            break;

                        case "+":
                            vstack.Push(vstack.PopDouble() + vstack.PopDouble());
                            break;

                        case "-":
                            vstack.Push(-vstack.PopDouble() + vstack.PopDouble());
                            break;

                        case "*":
                            vstack.Push(vstack.PopDouble() * vstack.PopDouble());
                            break;

                        case "abs":
                            vstack.Push(Math.Abs(vstack.PopDouble()));
                            break;

                        case "arccos":
                            vstack.Push(Math.Acos(vstack.PopDouble()));
                            break;

                        case "acos":
                            vstack.Push(Math.Acos(vstack.PopDouble()));
                            break;

                        case "arcsin":
                            vstack.Push(Math.Asin(vstack.PopDouble()));
                            break;

                        case "asin":
                            vstack.Push(Math.Asin(vstack.PopDouble()));
                            break;

                        case "atan":
                            vstack.Push(Math.Atan(vstack.PopDouble()));
                            break;

                        case "cos":
                            vstack.Push(Math.Cos(vstack.PopDouble()));
                            break;

                        case "exp":
                            vstack.Push(Math.Exp(vstack.PopDouble()));
                            break;

                        case "fix":
                            vstack.Push(vstack.PopInt());
                            break;

                        // Int floors, so Int(-2.5) is -3; Fix goes through Helper.ToInt instead.
                        case "int":
                            vstack.Push(Math.Floor(vstack.PopDouble()));
                            break;

                        case "ln":
                            vstack.Push(Math.Log(vstack.PopDouble()));
                            break;

                        case "sgn":
                            vstack.Push(Math.Sign(vstack.PopDouble()));
                            break;

                        case "sin":
                            vstack.Push(Math.Sin(vstack.PopDouble()));
                            break;

                        // Taking the absolute value first makes Sqrt(-4) give 2.
                        case "sqrt":
                            vstack.Push(Math.Sqrt(Math.Abs(vstack.PopDouble())));
                            break;

                        case "tan":
                            vstack.Push(Math.Tan(vstack.PopDouble()));
                            break;

                        case "time":
                            vstack.Push("0");
                            break;

                        case "rnd":
                            var random = new Random();
                            // Draws from 0 up to, but excluding, the popped value, which is
                            // converted to a 16-bit integer. Each call creates a new Random.
                            vstack.Push(random.Next(0, Convert.ToInt16(vstack.Pop())));
                            break;

                        // Joins left then right, with apostrophes trimmed from the ends of each.
                        case "&":
                            string sx = vstack.Pop();
                            string s2x = vstack.Pop();
                            vstack.Push(s2x.Trim(Convert.ToChar("'")) + sx.Trim(Convert.ToChar("'")));
                            break;

                        case "mod":
                            {
                                double divisor = vstack.PopDouble();
                                double dividend = vstack.PopDouble();
                                vstack.Push(dividend % divisor);
                                break;
                            }
                        // Divides left by right in double, and the int cast truncates toward zero:
                        // 7 \ 2 gives 3, and -7 \ 2 gives -3.
                        case "\\":
                            vstack.Push((int)(1.0 / (vstack.PopDouble() / vstack.PopDouble())));
                            break;

                        // A zero right operand makes the inner quotient zero, so the result is
                        // infinite rather than an exception.
                        case "/":
                            vstack.Push(1.0 / (vstack.PopDouble() / vstack.PopDouble()));
                            break;

                        case "^":
                            {
                                double exponent = vstack.PopDouble();
                                double baseValue = vstack.PopDouble();
                                vstack.Push(Math.Pow(baseValue, exponent));
                                break;
                            }
                        // Arguments pop in reverse order. A condition of "0", which includes
                        // false, selects the false value, and any other text selects the true one;
                        // both branches are already evaluated.
                        case "iif":
                            {
                                string falseValue = vstack.Pop();
                                string trueValue = vstack.Pop();
                                string condition = vstack.Pop();
                                vstack.Push((condition == "0") ? falseValue : trueValue);
                                break;
                            }
                        // The first pop is the last argument. If the second value is empty text,
                        // the array shrinks to one element and that first value is the result.
                        case "max":
                            {
                                var values = new double[2];
                                values[0] = vstack.PopDouble();
                                secondValue = vstack.Pop();
                                if (!string.IsNullOrEmpty(secondValue))
                                    values[1] = Helper.ToDouble(secondValue);
                                else
                                    Array.Resize(ref values, 1);

                                vstack.Push(values.Max());
                                break;
                            }
                        case "min":
                            {
                                var values = new double[2];
                                values[0] = vstack.PopDouble();
                                secondValue = vstack.Pop();

                                if (!string.IsNullOrEmpty(secondValue))
                                    values[1] = Helper.ToDouble(secondValue);
                                else
                                    Array.Resize(ref values, 1);

                                vstack.Push(values.Min());
                                break;
                            }
                        // Discards one value and pushes the current seconds as two digits.
                        case "now":
                            vstack.Pop();
                            vstack.Push(DateTime.Now.ToString("ss"));
                            break;

                        default:
                            // A token that starts and ends with a double quote is a literal,
                            // pushed without its quotes.
                            if (split[i].Substring(0, 1) == "\"" & split[i].LastIndexOf("\"", StringComparison.Ordinal) == split[i].Length - 1)
                            {
                                vstack.Push(split[i].Trim(Convert.ToChar("\"")));
                            }
                            else
                            {
                                // Anything left goes to the callback, and even a non-numeric
                                // answer is pushed as a value.
                                split[i] = _calculateExpression(split[i], _fromReferences);
                                if (split[i].Length > 4 && split[i].Substring(0, 5) == "Error") return split[i];
                                vstack.Push(split[i]);
                                if (!Helper.IsNumeric(split[i])) result = split[i].Contains("'") ? split[i].Substring(0, 2) : "Error";
                            }

                            break;
                    }
                }

                // Rounding to 14 decimals turns the 0.30000000000000004 of 0.1 + 0.2 into 0.3.
                string lastValue = vstack.Pop();
                result = Helper.IsNumeric(lastValue) ? Math.Round(Helper.ToDouble(lastValue), 14).ToString(CultureInfo.InvariantCulture) : lastValue;
            }
            else
            {
                result = _equation.Substring(1);
            }
        }
        catch (Exception ex)
        {
            // Messages that already start with "Error" are kept, and others get an "Error: "
            // prefix.
            result = ex.Message.Substring(0, 5) == "Error" ? ex.Message : "Error: " + ex.Message;
        }
        finally
        {
            // These checks change only result. The early returns inside try hand back their own
            // values untouched.
            if (result == "Infinity") result = "Error: Division by Zero";
            if (Helper.IsNumeric(result) && double.IsNaN(Helper.ToDouble(result))) result = "Error: Not a Number";
            if (result == "NaN") result = "Error: Not a Number";
            // Restores the spaces that were hidden as tabs inside quoted strings.
            result = result.Replace("\t", " ");
        }

        return result;
    }

    public Equation(string equation, List<TreeCell> fromReferences, CalculateExpression calculateExpression, Dictionary<string, string> parserDictionary)
    {
        _calculateExpression = calculateExpression;
        _equation = equation;
        _fromReferences = fromReferences;
        _parserDictionary = parserDictionary;
    }

    /// <summary>
    /// The callback then receives null as its reference list.
    /// </summary>
    public Equation(string equation, CalculateExpression calculateExpression, Dictionary<string, string> parserDictionary)
    {
        _calculateExpression = calculateExpression;
        _equation = equation;
        _fromReferences = null;
        _parserDictionary = parserDictionary;
    }

    /// <summary>
    /// Leaves the equation text and the callback unset.
    /// </summary>
    public Equation()
    {
    }
}
