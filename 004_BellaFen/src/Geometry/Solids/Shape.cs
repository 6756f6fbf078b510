/*
 * Holds a flat shape either as a placement command or as drawing commands, and keeps the result in
 * the ToString field. The point constructor writes a colour header followed by the Body command
 * text. The string constructor parses the numbers after " PlaceShape" back into points and draws
 * them through a Renderer.
 */
using System;
using System.Linq;
using BellaFen.Algebra;
using BellaFen.Smart3D;

namespace BellaFen.Geometry.Solids
{
    public class Shape : Body
    {
        private Renderer _render;
        public string ToString;

        public Shape(Smart3D.Aspects aspect, Vector3D[] points, UnityEngine.Color32 color)
        {
            Color = color;

            var pointsArray = new double[points.Length * 3];
            int i = 0;
            foreach (var item in points)
            {
                pointsArray[i] = item.X;
                pointsArray[i + 1] = item.Y;
                pointsArray[i + 2] = item.Z;
                i += 3;
            }

            // The colour header runs alpha, red, green and blue together with no separator before
            // the command line.
            ToString = string.Format("'Color: {0}{1}{2}{3}{4}{5}", Color.a, Color.r, Color.g, Color.b, Environment.NewLine, Body.CommandString(aspect.ToString() + " PlaceShape", ref pointsArray));
        }

        public Shape(string input)
        {
            var argument0 = input.IndexOf(" PlaceShape");
            // Everything after " PlaceShape" is read as space-separated numbers, three per point.
            input = input.Substring(argument0 + " PlaceShape".Length).Trim();

            var pointsArray = input.Split(' ');

            var points = new Vector3D[pointsArray.Length / 3];
            for (int i = 0; i <= pointsArray.Length - 1; i += 3)
                points[i / 3] = new Vector3D(Helper.ToDouble(pointsArray[i]), Helper.ToDouble(pointsArray[i + 1]), Helper.ToDouble(pointsArray[i + 2]));

            Create(points);
            ToString = string.Join("\n", _render.OpenGlBuffer.ToArray());
        }

        void Create(Vector3D[] points)
        {
            _render = new Renderer(1);
            _render.PushMatrix();
            // Fewer than four points yield only a push and a pop. The last point is never drawn,
            // so four points give one triangle and more points give a fan from the first point.
            if (points.Length >= 4)
            {
                if (points.Length == 4)
                    _render.Begin(Renderer.Triangles);
                else
                    _render.Begin(Renderer.TriangleFan);

                for (int i = 0; i <= points.Length - 2; i += 1)
                    _render.Vertex3(points[i].X, points[i].Y, points[i].Z);
                _render.WriteEnd();
            }
            _render.PopMatrix();
        }
    }
}
