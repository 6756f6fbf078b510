/*
 * Holds one cell of a tree of cells (Parent, Children): its value, an evaluated flag and an
 * attached Body, each stored separately per ForLoopPosition. Changing ForLoopPosition switches
 * which stored entry NumericValue, Body and Evaluated read and write. Precedents and Dependents
 * link the cell to its inputs and to the cells reading it. Resetting the evaluated state spreads
 * down the Dependents chain, and FormattedValue turns the stored value into display text.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;
using BellaFen.Physics;
using Vector2D = BellaFen.Algebra.Vector2D;

namespace BellaFen.Geometry.Solids
{
    public class TreeCell
    {
        /// <summary>
        /// Supplies the text StringValue returns; the cell passes itself in.
        /// </summary>
        public delegate string GetStringValue(TreeCell treeCell);

        private readonly GetStringValue _getStringValue;
        /// <summary>
        /// These three dictionaries are keyed by ForLoopPosition.
        /// </summary>
        private readonly Dictionary<int, string> _numericValue = new Dictionary<int, string>();
        private readonly Dictionary<int, Body> _body = new Dictionary<int, Body>();
        private readonly Dictionary<int, bool> _evaluated = new Dictionary<int, bool>();
        public TreeCell Parent;
        public List<TreeCell> Precedents = new List<TreeCell>();
        public List<TreeCell> Children = new List<TreeCell>();
        public List<TreeCell> Dependents = new List<TreeCell>();
        public string NodeType;
        public string ReversePolishNotation;
        public bool QuantityLock;

        public int Checked;
        public TreeRow TreeRow;

        public TreeCell()
        {
            // ForLoopPosition is still 0 here, so every constructor seeds position 0 as not
            // evaluated. Without this entry, the Evaluated getter would throw
            // KeyNotFoundException.
            _evaluated[ForLoopPosition] = false;
        }

        public TreeCell(GetStringValue getStringValue)
        {
            _getStringValue = getStringValue;
            _evaluated[ForLoopPosition] = false;
        }

        public TreeCell(string numericValue)
        {
            _evaluated[ForLoopPosition] = false;
            // Apostrophes are stripped on every write, here and in the NumericValue setter.
            _numericValue[ForLoopPosition] = numericValue.Replace("'", "");
        }

        public TreeCell(GetStringValue getStringValue, string numericValue)
        {
            _getStringValue = getStringValue;
            _evaluated[ForLoopPosition] = false;
            _numericValue[ForLoopPosition] = numericValue.Replace("'", "");
        }

        public string StringValue()
        {
            // Only cells built with a GetStringValue delegate can answer; for the others the
            // delegate is null and the call throws NullReferenceException.
            return _getStringValue(this);
        }

        public string Quantity { get; set; }
        public string NumberFormat { get; set; }
        public string Space { get; set; }

        public string Symbol { get; set; }

        public string Status { get; private set; }

        public int ForLoopPosition { get; set; }

        public string NumericValue
        {
            // Throws KeyNotFoundException until a value is stored for the current position, unlike
            // Body, which returns null.
            get { return _numericValue[ForLoopPosition]; }
            set { _numericValue[ForLoopPosition] = value.Replace("'", ""); }
        }

        public Body Body
        {
            get { return _body.ContainsKey(ForLoopPosition) ? _body[ForLoopPosition] : null; }
            set { _body[ForLoopPosition] = value; }
        }

        public bool Evaluated
        {
            get { return _evaluated[ForLoopPosition]; }
            set { _evaluated[ForLoopPosition] = value; }
        }

        public bool IsShape => ShapeType != ShapeType.Unknown;

        public string Formula { get; set; }


        public ShapeType ShapeType
        {
            get
            {
                ShapeType shapeType;
                // Matches NodeType case-insensitively against ShapeType names. Null or unmatched
                // text yields Unknown, which makes IsShape false. A numeric string also parses, to
                // that enum value.
                return Enum.TryParse(NodeType, true, out shapeType) ? shapeType : ShapeType.Unknown;
            }
        }

        public string Key => TreeRow?.Id;

        /// <summary>
        /// Lets callers check before reading Evaluated, whose getter throws on a missing position.
        /// </summary>
        public bool EvaluatedDictionaryContainsKey => _evaluated.ContainsKey(ForLoopPosition);

        public int EvaluatedDictionaryCount => _evaluated.Count;

        public void ClearEvaluated()
        {
            // Resets positions 0 through Count-1, relying on loop positions being numbered
            // consecutively from 0.
            for (var i = 0; i < _evaluated.Count; i++)
            {
                _evaluated[i] = false;
            }
        }

        public void CleanPrecedentsAndDependentsList()
        {
            if (Precedents.Count <= 0)
            {
                return;
            }

            // Removes this cell from each input's Dependents before Precedents is emptied, so the
            // two link lists stay mirrored. This cell's own Dependents list is left unchanged.
            foreach (var item in Precedents)
            {
                item.Dependents.Remove(this);
            }

            Precedents.Clear();
        }

        public void SetDependentNodesEvaluatedFalse()
        {
            // With more than one loop position recorded, all of them are reset; otherwise only the
            // current one is.
            if (EvaluatedDictionaryCount > 1)
            {
                EvaluatedDictionaryClear = false;
            }
            else
            {
                Evaluated = false;
            }

            // This cell is marked false before recursing, so a cycle leading back here stops at
            // the Evaluated check. A dependent that is already false is skipped along with
            // everything beyond it.
            foreach (var item in Dependents)
            {
                if (item.Evaluated)
                {
                    item.SetDependentNodesEvaluatedFalse();
                }
            }
        }

        public bool EvaluatedDictionaryClear
        {
            set
            {
                for (var i = 0; i <= _evaluated.Count - 1; i++)
                {
                    _evaluated[i] = value;
                }
            }
        }

        public string FormattedValue()
        {
            string displayValue;
            // Values starting with Error are shown unchanged and set Status to '!'.
            if (!NumericValue.StartsWith("Error"))
            {
                if (NumericValue.IndexOf("'", StringComparison.Ordinal) == -1)
                {
                    double number;

                    switch (Quantity)
                    {
                        case "Aspect":
                            Status = "";
                            // Convert.ToInt32 needs an integer string here. An unlisted code shows
                            // 'Unknown aspect' with Status '!'.
                            if (Smart3D.Aspect.List.ContainsKey(Convert.ToInt32(NumericValue)))
                            {
                                displayValue = Smart3D.Aspect.List[Convert.ToInt32(NumericValue)];
                                break;
                            }

                            displayValue = "Unknown aspect";
                            Status = "!";
                            break;
                        case "logical value":
                            Status = "";
                            if (Helper.IsNumeric(NumericValue))
                            {
                                number = Helper.ToDouble(NumericValue);
                                // A numeric 0 reads False and any other number True, e.g. 2.5;
                                // non-numeric text passes through.
                                displayValue = number == 0 ? "False" : "True";
                            }
                            else
                            {
                                displayValue = NumericValue;
                            }

                            break;
                        default:
                            if (Quantity == "time zone")
                            {
                                // The value is converted to the Symbol unit, divided by 86400, and
                                // shown with Space and Symbol but without NumberFormat.
                                var ts = Helper.ToDouble(Units.ConvertFromBase(NumericValue, Symbol)) / 86400;
                                displayValue = ts + Space + Symbol;
                            }
                            else
                            {
                                var str2 = Units.ConvertFromBase(NumericValue, Symbol);
                                if (Helper.IsNumeric(str2))
                                {
                                    number = Helper.ToDouble(str2);
                                    displayValue = number.ToString(NumberFormat) + Space + Symbol;
                                }
                                else
                                {
                                    displayValue = str2;
                                }
                            }

                            // Prettifies the unit text, e.g. 'kg*m^(-3)' becomes 'kg·m-³' and
                            // 'm^2' becomes 'm²'.
                            displayValue = displayValue.Replace("^(-1)", "-¹");
                            displayValue = displayValue.Replace("^(-2)", "-²");
                            displayValue = displayValue.Replace("^(-3)", "-³");

                            displayValue = displayValue.Replace("^2", "²");
                            displayValue = displayValue.Replace("^3", "³");
                            displayValue = displayValue.Replace("*", "·");


                            // An empty value is reported as unsolvable only for Distance and plane
                            // angle; every other quantity clears Status.
                            if (string.IsNullOrEmpty(NumericValue))
                            {
                                switch (Quantity)
                                {
                                    case "Distance":
                                    case "plane angle":
                                        displayValue = "Formula not solvable";
                                        Status = "!";
                                        break;
                                    default:
                                        Status = "";
                                        break;
                                }
                            }
                            else
                            {
                                Status = "";
                            }

                            break;
                    }
                }
                else
                {
                    displayValue = NumericValue.Substring(1);
                }
            }
            else
            {
                displayValue = NumericValue;
                Status = "!";
            }

            return displayValue;
        }
    }
}
