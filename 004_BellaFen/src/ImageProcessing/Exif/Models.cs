using System.Collections.Generic;

namespace BellaFen.ImageProcessing.Exif
{

    /// <summary>
    /// Модели устройств и их размеры (без учёта корпуса или для большинства телефонов в чехле по умолчанию).
    /// Ключи -- название модели.
    /// Значения размера -- длинна диагонали (мм).
    /// </summary>
    public static partial class Models
    {
        /// <summary>
        /// Lookups use the default case-sensitive string comparer, so keys must match model names
        /// exactly. A duplicate key here would throw when the class is first initialized.
        /// </summary>
        public static Dictionary<string, double> Size = new Dictionary<string, double>() {
            {"iPhone 15", 55.13 },
            {"iPhone 11", 52.18 },
            {"iPhone 13 mini", 52.21 },
            {"iPhone 12 mini", 53.09 },
            {"iPhone 13", 56.10 },
            {"iPhone 12", 55.15 },
            {"iPhone 8", 44.87 },
            {"iPhone XR", 53.14 },


        };
    }
}
