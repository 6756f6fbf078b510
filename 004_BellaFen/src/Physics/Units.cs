using System;
using System.Collections.Generic;
using System.Globalization;

namespace BellaFen.Physics
{
    /// <summary>
    /// A unit symbol and the factor (invariant number text) that turns a value in it into the base
    /// unit of its quantity (metre, radian).
    /// </summary>
    public class UnitOfMeasure
    {
        public string Symbol { get; }

        public string Factor { get; }

        public UnitOfMeasure(string symbol, double factor)
        {
            Symbol = symbol;
            Factor = factor.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The units a formula may name after a value, such as "5 mm" or "90°".
    /// </summary>
    public static class Units
    {
        public static IEnumerable<UnitOfMeasure> Items { get; } = new List<UnitOfMeasure>
        {
            new UnitOfMeasure("m", 1),
            new UnitOfMeasure("mm", 0.001),
            new UnitOfMeasure("cm", 0.01),
            new UnitOfMeasure("km", 1000),
            new UnitOfMeasure("in", 0.0254),
            new UnitOfMeasure("ft", 0.3048),
            new UnitOfMeasure("°", Math.PI / 180),
            new UnitOfMeasure("rad", 1)
        };

        /// <summary>
        /// Turns a value in the base unit into the unit of the symbol. Text that is not a number,
        /// or a symbol that is not known, gives the value back unchanged.
        /// </summary>
        public static string ConvertFromBase(string numericValue, string symbol)
        {
            if (!Helper.IsNumeric(numericValue))
            {
                return numericValue;
            }
            foreach (UnitOfMeasure unit in Items)
            {
                if (unit.Symbol == symbol)
                {
                    return (Helper.ToDouble(numericValue) / Helper.ToDouble(unit.Factor)).ToString("R", CultureInfo.InvariantCulture);
                }
            }
            return numericValue;
        }
    }
}
