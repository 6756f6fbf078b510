using System;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// The placeholder connector that the connector shape definitions draw.
    /// </summary>
    public static class PipingConnectorShapeDefinition
    {
        /// <summary>
        /// The 3D form of PipingConnector2D's symbol: a thin stem globalScale long running back
        /// along -X from the connection point, with a disc of diameter globalScale/5 across the
        /// connection point. Rotation in radians.
        /// </summary>
        public static PseudoMesh PlaceDummyConnector(double globalScale, double rx, double ry, double rz,
            double tx, double ty, double tz, Color32? color)
        {
            // Profile pairs (distance back along -X, radius), revolved about the X axis.
            double[] profile =
            {
                0, 0, 0, globalScale / 10, globalScale / 50, globalScale / 10, globalScale / 50, globalScale / 50,
                globalScale, globalScale / 50, globalScale, 0
            };
            return RotationalSolidShapeDefinition.PlaceRotationalSolid(2 * Math.PI, 0, rx, ry, rz, tx, ty, tz, profile, 12, color);
        }
    }
}
