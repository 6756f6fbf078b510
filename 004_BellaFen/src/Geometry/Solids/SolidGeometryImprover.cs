/*
 * Runs shape detectors over triangle meshes and returns what they find, either as each detected
 * shape's command strings or as the shape definitions themselves. GetPrimitives passes the meshes,
 * identity, name and bounds straight to the detectors. DetectGeometry first wraps a bare vertex
 * and index list into a single mesh. Both methods walk the same detector list, which the
 * constructor builds once.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;

namespace BellaFen.Geometry.Solids
{
    public class SolidGeometryImprover
    {
        /// <summary>
        /// Holds the single Detection.Body that the constructor adds; both detection methods read
        /// this list.
        /// </summary>
        private readonly IList<Detection.Body> _detectors;

        public SolidGeometryImprover()
        {
            _detectors = new List<Detection.Body>
            {
                new Detection.Body()
            };
        }

        public List<string> GetPrimitives(List<PseudoMesh> triangleMeshes, DetectionMode mode, Guid guid, string name,
            BoundsD bounds, double allowedRelativeDeviation, bool plyAddVertexColor = true)
        {
            List<ShapeDefinition> shapeDefinitions = null;

            // Each detector's result replaces the one before it, so the definitions used below
            // come from the last detector in the list; with an empty list they stay null.
            foreach (var detector in _detectors)
            {
                shapeDefinitions = detector.DetectShape(triangleMeshes, mode, guid, name, bounds,
                    allowedRelativeDeviation, plyAddVertexColor);
            }

            var primitives = new List<string>();

            // A null result gives an empty list; otherwise the command strings of every shape are
            // appended in shape order.
            if (shapeDefinitions != null)
                foreach (var shape in shapeDefinitions)
                    primitives.AddRange(shape.CommandString());

            return primitives;
        }

        /// <summary>
        /// Forwards to the full overload with a default Guid, an empty name and default bounds.
        /// </summary>
        public List<string> GetPrimitives(List<PseudoMesh> triangleMeshes, DetectionMode mode,
            double allowedRelativeDeviation, bool plyAddVertexColor = true)
        {
            return GetPrimitives(triangleMeshes, mode, new Guid(), "", new BoundsD(), allowedRelativeDeviation,
                plyAddVertexColor);
        }

        public List<ShapeDefinition> DetectGeometry(List<Vector3D> vertices, List<int> triangleIndices,
            DetectionMode mode, double allowedRelativeDeviation, bool plyAddVertexColor = true)
        {
            var shapeDefinitions = new List<ShapeDefinition>();

            foreach (var detector in _detectors)
            {
                // A fresh mesh is built for each detector: one PseudoMesh over the given vertices
                // and indices, with one normal of (0, 1, 0) per vertex so the normal count matches
                // the vertex count.
                var triangleMeshes = new List<PseudoMesh>();
                var normals = new List<Vector3D>();
                for (var i = 0; i < vertices.Count; i++)
                    normals.Add(new Vector3D(0, 1, 0));
                triangleMeshes.Add(new PseudoMesh(vertices, triangleIndices, normals, null, null));
                shapeDefinitions = detector.DetectShape(triangleMeshes, mode, new Guid(), "", new BoundsD(),
                    allowedRelativeDeviation, plyAddVertexColor);
                // The first detector that returns non-null wins, and the ones after it are not
                // run.
                if (shapeDefinitions != null) break;
            }

            // Returns that first non-null result, or null when every detector returned null; with
            // no detectors, the initial empty list is returned.
            if (shapeDefinitions != null) return shapeDefinitions;

            return null;
        }
    }
}
