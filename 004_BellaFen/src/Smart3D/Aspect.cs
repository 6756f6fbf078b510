using System.Collections.Generic;
using System.Drawing;

namespace BellaFen.Smart3D;

/// <summary>
///     supporting class to aid in object aspect.
/// </summary>
public class Aspect
{
    /// <summary>
    ///     A listing of aspect names.
    /// </summary>
    public static Dictionary<int, string> List;

    /// <summary>
    ///     A listing of aspect patterns used for hatching operations.
    /// </summary>
    public static Dictionary<int, byte[]> Pattern;

    /// <summary>
    ///     A listing of aspect colors.
    /// </summary>
    public static Dictionary<int, Color> Color;

    /// <summary>
    ///     A listing of aspect users.
    /// </summary>
    public static Dictionary<int, List<string>> Items;
}
