/*
 * Holds colour constants shared by detectors: opaque green and red.
 */
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors
{
    public class Detector
    {
        public static readonly Color Green = new Color(0, 1, 0, 1);
        public static readonly Color Red = new Color(1, 0, 0);
    }
}
