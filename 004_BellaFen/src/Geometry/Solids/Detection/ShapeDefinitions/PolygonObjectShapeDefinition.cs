using System;
using System.Collections.Generic;
using UnityEngine;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using BellaFen.Geometry.Solids;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Based on a polygon object definition.
    /// </summary>
    public class PolygonObjectShapeDefinition : ShapeDefinition
    {
        /// <summary>
        /// Outer vertices of the polygon objects.
        /// </summary>
        public readonly List<Vector3D> Vertices1;

        /// <summary>
        /// Inner vertices of the polygon objects
        /// </summary>
        public readonly List<Vector3D> Vertices2;

        public sealed override Vector3D Rotation { get; set; }
        public sealed override Vector3D Translation { get; set; }

        /// <summary>
        /// Is 3D shape definition.
        /// </summary>
        public override Dimension Dimension => Dimension.ThreeD;

        /// <summary>
        /// Is polygon object based shape definition.
        /// </summary>
        public override ShapeType ShapeType => ShapeType.PolygonObject;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsCircles => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsEdges => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsHandles => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsCornerPoints => false;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsMidPoints => false;

        /// <summary>
        /// Supported.
        /// </summary>
        public override bool SupportsMeshGeneration => true;

        /// <summary>
        /// Supported.
        /// </summary>
        public override bool SupportsBounds => true;

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool SupportsCenter => false;

        /// <summary>
        /// The lists are kept by reference, so later changes made to them through the caller show
        /// up in meshes and commands.
        /// </summary>
        public PolygonObjectShapeDefinition(int aspect, List<Vector3D> vertices1, List<Vector3D> vertices2)
        {
            Aspect = aspect;
            Vertices1 = vertices1;
            Vertices2 = vertices2;
        }

        /// <summary>
        /// Copies visibility, colour, name, path and aspect from the body, and reads Vertices1 and
        /// Vertices2 from its flat x,y,z lists; an incomplete trailing triple is dropped.
        /// </summary>
        public PolygonObjectShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
            this.Visible = body.Visible;
            this.Color = body.Color;
            this.Name = body.Name;
            this.Path = body.Path;
            this.Aspect = body.Aspect;
            Vertices1 = new List<Vector3D>();
            for (int i = 0; i < body.Vertices.Count / 3; i++)
                Vertices1.Add(new Vector3D(Helper.ToDouble(body.Vertices[i * 3].NumericValue), Helper.ToDouble(body.Vertices[i * 3 + 1].NumericValue), Helper.ToDouble(body.Vertices[i * 3 + 2].NumericValue)));
            Vertices2 = new List<Vector3D>();
            for (int i = 0; i < body.Vertices2.Count / 3; i++)
                Vertices2.Add(new Vector3D(Helper.ToDouble(body.Vertices2[i * 3].NumericValue), Helper.ToDouble(body.Vertices2[i * 3 + 1].NumericValue), Helper.ToDouble(body.Vertices2[i * 3 + 2].NumericValue)));
        }

        /// <summary>
        /// Returns the collider.
        /// </summary>
        public override Collider GetCollider()
        {
            // The collider receives this definition itself.
            return new PolygonObjectCollider(this);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Circle3D> GetCircles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Polygon3D> GetEdges()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Vector3D> GetCornerPoints()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Vector3D> GetMidPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Collects the vertex coordinates and places the polygon object with them.
        /// </summary>
        /// <param name="quality">The quality of the mesh.</param>
        public override PseudoMesh GetMesh(int quality)
        {

            // Sized for two blocks of three coordinates per outer point, outer block first, inner
            // block second. With 2 outer points the array has 12 entries and inner points start at
            // index 6.
            double[] vertices = new double[Vertices1.Count * 6];
            if (Vertices1.Count > 0)
            {
                for (int i = 0; i <= Vertices1.Count - 1; i++)
                {
                    vertices[i * 3 + 0] = Vertices1[i].X;
                    vertices[i * 3 + 1] = Vertices1[i].Y;
                    vertices[i * 3 + 2] = Vertices1[i].Z;
                }
            }
            if (Vertices2.Count > 0)
            {
                // Inner point i pairs with outer point i, so inner points beyond the outer count
                // have no partner and are left out of the mesh.
                for (int i = 0; i < Math.Min(Vertices1.Count, Vertices2.Count); i++)
                {
                    // Inner points are offset by Vertices1.Count * 3, right after the outer block.
                    // Any entries not filled by inner points stay 0.
                    vertices[Vertices1.Count * 3 + i * 3 + 0] = Vertices2[i].X;
                    vertices[Vertices1.Count * 3 + i * 3 + 1] = Vertices2[i].Y;
                    vertices[Vertices1.Count * 3 + i * 3 + 2] = Vertices2[i].Z;
                }
            }
            // The quality value is passed on as the edges argument of PlacePolygonObject.
            return PlacePolygonObject(vertices, quality);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IEnumerable<Vector2D> GetPath(int quality)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override Vector3D GetCenter()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Places a polygon object by given points: both rings and the wall strip between them,
        /// closed around as PolygonObject draws it. Two points or fewer give no triangles.
        /// </summary>
        /// <param name="vertices">The points of polygon object.</param>
        /// <param name="edges">Number of edges in the polygon-objects.</param>
        public static PseudoMesh PlacePolygonObject(double[] vertices, int edges)
        {
            // The first half holds the outer ring and the second half the inner ring, so point i
            // of one ring faces point i of the other. The edges argument is not used.
            int count = vertices.Length / 6;
            List<Vector3D> points = new List<Vector3D>();
            List<int> triangles = new List<int>();
            for (int i = 0; i < count * 2; i++)
            {
                points.Add(new Vector3D(vertices[i * 3], vertices[i * 3 + 1], vertices[i * 3 + 2]));
            }
            for (int i = 0; count > 2 && i < count; i++)
            {
                int j = (i + 1) % count;
                triangles.AddRange(new[] { i, count + i, j, j, count + i, count + j });
            }
            PseudoMesh mesh = new PseudoMesh(points, triangles);
            mesh.CalculateNormals();
            return mesh;
        }

        public override IEnumerable<String> CommandString()
        {
            // Uses the layout of GetMesh, outer X, Y, Z triples then inner triples. Inner points
            // beyond the outer count are written too, so the command keeps every point it was given.
            double[] vertices = new double[Vertices1.Count * 3 + Math.Max(Vertices1.Count, Vertices2.Count) * 3];
            if (Vertices1.Count > 0)
            {
                for (int i = 0; i <= Vertices1.Count - 1; i++)
                {
                    vertices[i * 3 + 0] = Vertices1[i].X;
                    vertices[i * 3 + 1] = Vertices1[i].Y;
                    vertices[i * 3 + 2] = Vertices1[i].Z;
                }
            }
            if (Vertices2.Count > 0)
            {
                for (int i = 0; i <= Vertices2.Count - 1; i++)
                {
                    vertices[Vertices1.Count * 3 + i * 3 + 0] = Vertices2[i].X;
                    vertices[Vertices1.Count * 3 + i * 3 + 1] = Vertices2[i].Y;
                    vertices[Vertices1.Count * 3 + i * 3 + 2] = Vertices2[i].Z;
                }
            }
            // A single command line holds the whole point list.
            yield return CommandString(Aspect, nameof(PlacePolygonObject), vertices);
        }

        public override int TriangleCount(int quality)
        {
            // Number of triangles is independent of quality and edges count.
            return Vertices1.Count * 4;
        }

    }
}
