using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using UnityEngine;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Common base for detected shapes: snap geometry, mesh, bounds and the command that places the
    /// shape again. Callers should check the Supports flags first, because unsupported getters
    /// throw NotSupportedException.
    /// </summary>
    public abstract class ShapeDefinition
    {
        #region Properties
        public string Name;
        public string Path;
        public Color32? Color;
        public bool Visible = true;
        public int Aspect;
        public abstract Dimension Dimension { get; }
        public abstract ShapeType ShapeType { get; }
        public bool SupportsPathGeneration => this.Dimension == Dimension.TwoD;

        /// <summary>
        /// Whether the shape definition supports circles.
        /// </summary>
        public abstract bool SupportsCircles { get; }

        /// <summary>
        /// Whether the shape definition supports edges.
        /// </summary>
        public abstract bool SupportsEdges { get; }

        /// <summary>
        /// Whether the shape definition supports handles.
        /// </summary>
        public abstract bool SupportsHandles { get; }

        /// <summary>
        /// Whether the shape definition supports corner points (independent of actual geometry, i.e. the. center of a
        /// sphere is a corner point).
        /// </summary>
        public abstract bool SupportsCornerPoints { get; }

        /// <summary>
        /// Whether the shape definition supports mid points (independent of actual geometry, i.e. the center radius points
        /// of a sphere are mid points).
        /// </summary>
        public abstract bool SupportsMidPoints { get; }

        /// <summary>
        /// Whether the shape definition supports mesh generation.
        /// </summary>
        public abstract bool SupportsMeshGeneration { get; }

        /// <summary>
        /// Whether the shape definition supports bounds generation.
        /// </summary>
        public abstract bool SupportsBounds { get; }

        /// <summary>
        /// Whether the shape definition supports the center property.
        /// </summary>
        public abstract bool SupportsCenter { get; }

        /// <summary>
        /// Whether the shape definition supports automatic collider generation (derived from <see cref="SupportsMeshGeneration"/>).
        /// </summary>
        public virtual bool SupportsCollider => SupportsMeshGeneration;

        /// <summary>
        /// Class does not swapp Y with Z (Src, FreeCAD)
        /// </summary>
        public abstract Vector3D Rotation { get; set; }

        /// <summary>
        /// Class does not swapp Y with Z (Src, FreeCAD)
        /// </summary>
        public abstract Vector3D Translation { get; set; }

        public virtual IEnumerable<string> CommandString() => throw new NotSupportedException();
        #endregion
        #region Getters
        public virtual IEnumerable<Circle3D> GetCircles() => throw new NotSupportedException();
        public virtual IEnumerable<Polygon3D> GetEdges() => throw new NotSupportedException();
        public virtual IEnumerable<AngularHandleShapeDefinition> GetAngularHandles() => throw new NotSupportedException();
        public virtual IEnumerable<LinearHandleShapeDefinition> GetLinearHandles() => throw new NotSupportedException();
        public virtual IEnumerable<Vector3D> GetCornerPoints() => throw new NotSupportedException();
        public virtual IEnumerable<Vector3D> GetMidPoints() => throw new NotSupportedException();
        /// <summary>
        /// Returns the mesh, based on the quality value.
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public virtual PseudoMesh GetMesh(int quality) => throw new NotSupportedException();
        public virtual IEnumerable<Vector2D> GetPath(int quality) => throw new NotSupportedException();
        public virtual Vector3D GetCenter() => throw new NotSupportedException();
        public virtual int TriangleCount(int quality) => throw new NotSupportedException();
        public virtual Collider GetCollider() => throw new NotSupportedException();
        #endregion
        #region Protected
        /// <summary>
        /// Output layout: aspect, a space, the command name, then each parameter preceded by a
        /// space.
        /// </summary>
        protected static string CommandString(int aspect, string command, params double[] parameters)
        {
            // Create the string
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(aspect);
            stringBuilder.Append(" ");
            stringBuilder.Append(command);

            // Parameters
            for (var i = 0; i <= parameters.Length - 1; i++)
            {
                stringBuilder.Append(" ");
                AppendNumericParameterToCommandString(parameters[i], stringBuilder);
            }

            // Return the string
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Creates a string with the specified value, rounding it to three decimals.
        /// </summary>
        /// <param name="numericValue"></param>
        /// <param name="stringBuilder"></param>
        protected static void AppendNumericParameterToCommandString(double numericValue, StringBuilder stringBuilder)
        {
            // NaN would print as "NaN"; it is replaced by a small number so the command stays
            // numeric.
            if (double.IsNaN(numericValue))
            {
                numericValue = 0.001f;
            }

            // Invariant culture keeps '.' as the decimal separator whatever the locale. Example:
            // 1.23456 is written as 1.235.
            numericValue = Math.Round(numericValue, 3);
            stringBuilder.Append(numericValue.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Should have its own implementation for better performance.
        /// </summary>
        public virtual BoundsD GetBounds(int quality, bool swapYWithZ)
        {
            if (!SupportsBounds) throw new NotSupportedException();
            // Flat shapes without a mesh take the bounds of their outline.
            if (!SupportsMeshGeneration) return new PseudoMesh(GetPath(quality).Select(p => (Vector3D)p).ToList(), new List<int>()).GetBounds(swapYWithZ);
            return GetMesh(quality).GetBounds(swapYWithZ);
        }
        #endregion
        public void SetColor(byte r, byte g, byte b, byte a)
        {
            Color = new Color32(r, g, b, a);
        }

        /// <summary>
        /// Creates a clone of this object, with the specified values changed.
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="translation"></param>
        /// <returns>The cloned object</returns>
        public ShapeDefinition Clone(Vector3D rotation, Vector3D translation)
        {
            // Shallow copy: reference fields such as the Vertices list stay shared with the
            // original.
            var val = (ShapeDefinition)MemberwiseClone();
            val.Translation = translation;
            val.Rotation = rotation;

            return val;
        }

        /// <summary>
        /// Transforms this object, by moving/rotating it by the specified values.
        /// </summary>
        /// <param name="rotation"></param>
        /// <param name="translation"></param>
        public virtual void Transform(Vector3D rotation, Vector3D translation)
        {
            var transform = new Matrix4D(rotation, translation);
            var current = new Matrix4D(Rotation, Translation);
            // The new transform is applied after the current one, so the shape turns about the
            // world origin and is then moved, as PlyShapeDefinition moves its vertices.
            var final = transform * current;
            Rotation = final.Angles();
            Translation = final.Translation();
        }
    }
}
