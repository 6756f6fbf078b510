using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;

namespace BellaFen.Geometry.Solids.Generation
{
    /// <summary>
    /// Builds the vertices and triangle indices of the shape kinds it supports.
    /// </summary>
    interface IShapeGenerator
    {
        IEnumerable<ShapeType> SupportedShapes { get; }

        void GenerateMeshData(ShapeDefinition shapeDefinition, out IList<Vector3D> outVertices, out IList<int> outTriangleIndices);
    }
}
