/*
 * Turns a list of meshes into shape definitions, either fitted primitives or raw mesh wrappers.
 * DetectShape maps the mode to three flags and emits one colour entry from the first mesh. It then
 * runs a fixed chain of detectors on each mesh and keeps the first hit, with RevitDetection as the
 * first link for the names it recognises. A hit is kept only if the fitted shape's bounds stay
 * within a relative tolerance of the mesh's bounds. Otherwise every entry appended for that mesh
 * is removed, using a start index saved beforehand, and the mesh is exported raw, optionally
 * followed by its detected circles.
 */
using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Detectors;

namespace BellaFen.Geometry.Solids.Detection
{
    public class Body
    {
        /// <summary>
        /// Returns entries in output order: one colour entry, then for each mesh either the
        /// detector's entries or a raw wrapper plus optional circles. An empty meshes list gives an
        /// empty list with no colour entry. The name must not be null, since it is lower-cased
        /// before the loop.
        /// </summary>
        public List<ShapeDefinition> DetectShape(IList<PseudoMesh> meshes, DetectionMode mode, Guid guid, string name,
            BoundsD bounds, double allowedRelativeDeviation = 0.1f, bool plyAddVertexColor = true)
        {
            bool green = false;
            bool usePly = true;
            bool circles = false;
            // usePly stays true only for the Primitives modes and switches on the detector chain.
            // Every Ply mode sets it false, so success stays false and each mesh is exported raw.
            // green is only handed on to the detectors, and circles only affects raw exports.
            switch (mode)
            {
                case DetectionMode.Ply:
                    usePly = false;
                    break;
                case DetectionMode.PlyAndCircles:
                    usePly = false;
                    circles = true;
                    break;
                case DetectionMode.PrimitivesAndCircles:
                    circles = true;
                    break;
                case DetectionMode.PlyAndGreen:
                    usePly = false;
                    green = true;
                    break;
                case DetectionMode.PlyAndCirclesAndGreen:
                    usePly = false;
                    circles = true;
                    green = true;
                    break;
                case DetectionMode.PrimitivesAndGreen:
                    green = true;
                    break;
                case DetectionMode.PrimitivesAndCirclesAndGreen:
                    circles = true;
                    green = true;
                    break;
                // Enum values not listed here throw; the Primitives case below keeps all three
                // defaults.
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
                case DetectionMode.Primitives:
                    break;
            }

            List<ShapeDefinition> export = new List<ShapeDefinition>();
            bool color = true;
            bool pipe = name.ToLowerInvariant().StartsWith("pipe");

            foreach (PseudoMesh mesh in meshes)
            {
                // Only the first mesh's colour is exported, once, with black when it has none. It
                // is added before startCount is taken, so a later rollback never removes it.
                if (color)
                {
                    export.Add(new ColorShapeDefinition(1, mesh.Color ?? new UnityEngine.Color(0, 0, 0)));
                    color = false;
                }

                bool success = false;
                // The pipe flag is recomputed for every mesh, because the branches below change it
                // for the mesh at hand.
                pipe = name.ToLowerInvariant().StartsWith("pipe");
                // Entries at or after this index belong to the current mesh and are the ones a
                // failed bounds check removes.
                int startCount = export.Count;

                if (usePly)
                {
                    success = RevitDetection(mesh, ref export, green, name, allowedRelativeDeviation);

                    // A revit-named hit has already passed its own bounds check inside
                    // RevitDetection, so setting pipe here skips the second check below.
                    if (success && name.ToLowerInvariant().StartsWith("revit"))
                    {
                        pipe = true;
                    }

                    if (!success)
                    {
                        // Only a name of exactly "pipe" sets the last argument; a name such as
                        // "pipe2" still sets the pipe flag but passes false here.
                        success = CylinderDetector.DetectCylinder(mesh, ref export, green, name.ToLowerInvariant() == "pipe");
                    }

                    if (!success)
                    {
                        // A torus hit clears pipe, so torus results are bounds-checked even on
                        // pipe-named meshes.
                        success = TorusDetector.DetectTorus(mesh, ref export, green);
                        if (success)
                        {
                            pipe = false;
                        }
                    }

                    if (!success)
                    {
                        success = TorusDetector.DetectSpecialTorus(mesh, ref export, green, false);
                        if (success)
                        {
                            pipe = false;
                        }
                    }

                    if (!success)
                    {
                        success = ConeDetector.DetectCone(mesh, ref export, green);
                    }

                    if (!success)
                    {
                        success = CircleDetector.DetectCircle(mesh, ref export, green);
                    }

                    // Each axis gets its own tolerance, the mesh size times
                    // allowedRelativeDeviation. For a mesh 2 units wide in X and the default 0.1,
                    // jx is about 0.2, so a fitted shape whose min or max X is 0.3 away is
                    // rejected. Only the last exported entry is compared, with its mesh built at
                    // quality 9.
                    if (success && !pipe && export.Count > 0)
                    {
                        BoundsD comparisonMeshBounds = mesh.GetBounds(false);
                        BoundsD resultMeshBounds = export[export.Count - 1].GetMesh(9).GetBounds(false);
                        double jx = Math.Abs(comparisonMeshBounds.Size.X) * allowedRelativeDeviation;
                        double jy = Math.Abs(comparisonMeshBounds.Size.Y) * allowedRelativeDeviation;
                        double jz = Math.Abs(comparisonMeshBounds.Size.Z) * allowedRelativeDeviation;
                        if (Math.Abs(comparisonMeshBounds.Min.X - resultMeshBounds.Min.X) > jx ||
                            Math.Abs(comparisonMeshBounds.Min.Y - resultMeshBounds.Min.Y) > jy ||
                            Math.Abs(comparisonMeshBounds.Min.Z - resultMeshBounds.Min.Z) > jz ||
                            Math.Abs(comparisonMeshBounds.Max.X - resultMeshBounds.Max.X) > jx ||
                            Math.Abs(comparisonMeshBounds.Max.Y - resultMeshBounds.Max.Y) > jy ||
                            Math.Abs(comparisonMeshBounds.Max.Z - resultMeshBounds.Max.Z) > jz)
                        {

                            // This drops every entry the detector appended for this mesh, the green
                            // colour before the shape included.
                            export.RemoveRange(startCount, export.Count - startCount);
                            success = false;
                        }
                    }
                }

                if (!success)
                {
                    if (plyAddVertexColor)
                    {
                        // Raw fallback, reached when no detector succeeded or when the bounds
                        // check rolled the result back.
                        export.Add(new PlyShapeDefinition(1, mesh));
                    }
                    else
                    {
                        // Clears the list GetColors returns before wrapping, and the same mesh
                        // object is exported in both branches.
                        mesh.GetColors().Clear();
                        export.Add(new PlyShapeDefinition(1, mesh));
                    }

                    if (circles)
                    {
                        // This runs only for meshes kept raw; the circles found are added after the
                        // raw mesh, as one detection-circles shape.
                        mesh.Circles();
                        // Circles() is called first because _circles is read right after it; an
                        // empty result adds no entry.
                        if (mesh._circles.Count > 0)
                        {
                            export.Add(new DetectionCirclesShapeDefinition(1, mesh._circles));
                        }
                    }
                }
            }

            return export;
        }

        /// <summary>
        /// Only revitpipe and revittorus, compared after ToLower, run a detector. Null, empty or
        /// any other name returns false without touching export.
        /// </summary>
        private bool RevitDetection(PseudoMesh mesh, ref List<ShapeDefinition> export, bool makeGreen, string name,
                double allowedRelativeDeviation = 0.1f)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            bool success = false;
            int startCount = export.Count;

            try
            {
                switch (name.ToLower())
                {
                    case "revitpipe":
                        // Same per-axis tolerance check as in DetectShape, against the last
                        // entry's bounds at quality 9.
                        success = CylinderDetector.DetectCylinderFromCaps(mesh, ref export, makeGreen);
                        if (success)
                        {
                            BoundsD comparisonMeshBounds = mesh.GetBounds(false);
                            BoundsD resultMeshBounds = export[export.Count - 1].GetMesh(9).GetBounds(false);
                            double xc = Math.Abs(comparisonMeshBounds.Size.X) * allowedRelativeDeviation;
                            double yc = Math.Abs(comparisonMeshBounds.Size.Y) * allowedRelativeDeviation;
                            double zc = Math.Abs(comparisonMeshBounds.Size.Z) * allowedRelativeDeviation;
                            if (Math.Abs(comparisonMeshBounds.Min.X - resultMeshBounds.Min.X) > xc ||
                                Math.Abs(comparisonMeshBounds.Min.Y - resultMeshBounds.Min.Y) > yc ||
                                Math.Abs(comparisonMeshBounds.Min.Z - resultMeshBounds.Min.Z) > zc ||
                                Math.Abs(comparisonMeshBounds.Max.X - resultMeshBounds.Max.X) > xc ||
                                Math.Abs(comparisonMeshBounds.Max.Y - resultMeshBounds.Max.Y) > yc ||
                                Math.Abs(comparisonMeshBounds.Max.Z - resultMeshBounds.Max.Z) > zc)
                            {
                                // A failed check here removes the detected shape, and its green
                                // colour, from the list before false is returned.
                                export.RemoveRange(startCount, export.Count - startCount);
                                success = false;
                            }
                        }

                        break;
                    case "revittorus":
                        // The PVC variant is tried first; the generic 90-degree torus runs only
                        // when it fails.
                        success = TorusDetector.DetectPvcTorus90FromCaps(mesh, ref export, makeGreen);

                        if (!success)
                        {
                            success = TorusDetector.DetectTorus90FromCaps(mesh, ref export, makeGreen);
                        }

                        if (success)
                        {
                            BoundsD comparisonMeshBounds = mesh.GetBounds(false);
                            double jx = Math.Abs(comparisonMeshBounds.Size.X) * allowedRelativeDeviation;
                            double jy = Math.Abs(comparisonMeshBounds.Size.Y) * allowedRelativeDeviation;
                            double jz = Math.Abs(comparisonMeshBounds.Size.Z) * allowedRelativeDeviation;
                            BoundsD resultMeshBounds = export[export.Count - 1].GetMesh(9).GetBounds(false);
                            // The elbow check grows the bounds to cover every non-colour entry
                            // added for this mesh, so the combined result is compared, not just the last shape.
                            for (int i = startCount; i < export.Count - 1; i++)
                            {
                                if (!(export[i] is ColorShapeDefinition))
                                {
                                    BoundsD postSize = export[i].GetMesh(9).GetBounds(false);
                                    // The bounds start from the last entry, and each earlier
                                    // non-colour entry is added to them. The loop stops one short
                                    // of the end because the last entry is already included.
                                    resultMeshBounds.Add(postSize);
                                }
                            }

                            if (Math.Abs(comparisonMeshBounds.Min.X - resultMeshBounds.Min.X) > jx ||
                                Math.Abs(comparisonMeshBounds.Min.Y - resultMeshBounds.Min.Y) > jy ||
                                Math.Abs(comparisonMeshBounds.Min.Z - resultMeshBounds.Min.Z) > jz ||
                                Math.Abs(comparisonMeshBounds.Max.X - resultMeshBounds.Max.X) > jx ||
                                Math.Abs(comparisonMeshBounds.Max.Y - resultMeshBounds.Max.Y) > jy ||
                                Math.Abs(comparisonMeshBounds.Max.Z - resultMeshBounds.Max.Z) > jz)
                            {
                                export.RemoveRange(startCount, export.Count - startCount);
                                success = false;
                            }
                        }

                        break;
                }
            }
            catch
            {
                // Any exception from a detector or from GetMesh counts as a miss, so DetectShape
                // moves on to the generic detectors.
                success = false;
            }

            return success;
        }
    }
}
