/*
 * Builds a 3D mesh of extruded block letters from a fixed table of polygon outlines, and describes
 * that shape to the rest of the solid-detection code. The static constructor fills two tables
 * once: outlines keyed by character, plus numbered extra parts such as dots, and advance widths,
 * both on a grid where height 20 maps to Length2. GetMesh and GetExtrudedTextBounds walk the text
 * the same way, moving a cursor forward for each known character. The mesh path turns each outline
 * into side walls plus triangulated caps at X = 0 and X = Length1, all passed through the rotation
 * and translation. Most geometric queries are switched off and throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.BezierSplines;
using BellaFen.Geometry.Solids;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions.Colliders;
using BellaFen.Geometry.Triangles;

namespace BellaFen.Geometry.Solids.Detection.ShapeDefinitions
{
    /// <summary>
    /// Only mesh generation is offered: the Supports flags below are false for circles, edges,
    /// handles, corner points, mid points, bounds and center, and the matching getters throw.
    /// </summary>
    public class ExtrudedTextShapeDefinition : ShapeDefinition
    {
		/// <summary>
		/// Characters with no entry in Glyphs are skipped by both the mesh and the bounds code and
		/// take up no width.
		/// </summary>
		public readonly string Text;
        /// <summary>
        /// Length1 is the extrusion depth along local X. Length2 is the glyph height, because
        /// outline coordinates are scaled by Length2 / 20, so a 20-unit tall letter becomes Length2
        /// tall.
        /// </summary>
        public readonly double Length1, Length2;
        /// <summary>
        /// Held in radians: CommandString converts it to degrees, and GetMesh passes it with
        /// Translation into the Matrix4D given with every vertex.
        /// </summary>
        public override Vector3D Rotation { get; set; }
        public override Vector3D Translation { get; set; }

        /// <summary>
        /// Outline per key as flat x, y pairs whose last pair repeats the first. A base character
        /// key may be followed by keys with the digits 1 to 5 appended for extra closed parts. An
        /// empty array marks a character that has an advance but no outline.
        /// </summary>
        private static readonly Dictionary<string, double[]> Glyphs;
        /// <summary>
        /// Advance per base character on the same 20-unit grid; part keys such as "Ä1" have no
        /// width of their own and use the base character's.
        /// </summary>
        private static readonly Dictionary<string, double> GlyphWidth;

        /// <summary>
        /// Takes the text, sizes, transform, aspect and display settings from the body.
        /// </summary>
        public ExtrudedTextShapeDefinition(BellaFen.Geometry.Solids.Body body)
        {
			Text = body.Text;
			Visible = body.Visible;
			Color = body.Color;
			Name = body.Name;
            Path = body.Path;
			Aspect = body.Aspect;
			Length1 = body.Length1;
            Length2 = body.Length2;
            Rotation = body.Rotation;
            Translation = body.Translation;
		}

		/// <summary>
		/// Creates both tables before filling them, because CreateGlyphs writes into them. It runs
		/// once, before any static member is first used, so the bounds and mesh helpers find the
		/// tables filled.
		/// </summary>
		static ExtrudedTextShapeDefinition()
		{
			Glyphs = new Dictionary<string, double[]>();
			GlyphWidth = new Dictionary<string, double>();

            CreateGlyphs();
		}

        /// <summary>
        /// Sets only Aspect and the geometric fields; Visible, Color, Name and Path keep whatever
        /// the base class gives them.
        /// </summary>
        public ExtrudedTextShapeDefinition(int aspect, string text, double length1, double length2, Vector3D rotation, Vector3D translation)
		{
            Text = text;
			Aspect = aspect;
			Length1 = length1;
			Length2 = length2;
			Rotation = rotation;
			Translation = translation;
		}

		/// <summary>
		/// Same as the constructor above, then sets Color, which GetMesh hands to PlaceExtrudedText
		/// to tint the whole mesh.
		/// </summary>
		public ExtrudedTextShapeDefinition(int aspect, string text, double length1, double length2, Vector3D rotation, Vector3D translation, Color32 color) : this(aspect, text, length1, length2, rotation, translation)
		{
			Color = color;
		}

		/// <summary>
		/// Hit testing is delegated to an ExtrudedTextCollider built from this definition.
		/// </summary>
		public override Collider GetCollider()
		{
			return new ExtrudedTextCollider(this);
		}

		public override Dimension Dimension => Dimension.ThreeD;
		public override ShapeType ShapeType => ShapeType.ExtrudedText;

		/// <summary>
		/// Only SupportsMeshGeneration is true; the false flags for circles, edges, handles, corner
		/// points and mid points match getters below that throw.
		/// </summary>
		public override bool SupportsCircles => false;
		public override bool SupportsEdges => false;
		public override bool SupportsHandles => false;
		public override bool SupportsCornerPoints => false;
		public override bool SupportsMidPoints => false;
		public override bool SupportsMeshGeneration => true;
		public override bool SupportsBounds => false;
		public override bool SupportsCenter => false;

        /// <summary>
        /// Produces two entries: the command line with its numeric arguments, then the raw text on
        /// its own, so the text is never placed among the numbers.
        /// </summary>
        public override IEnumerable<string> CommandString()
        {
            // Sizes first, then the rotation converted from radians to degrees (π/2 becomes 90),
            // then the translation: eight numbers in all.
            yield return CommandString(Aspect, "PlaceExtrudedText", new double[]{Length1, Length2, Rotation.X * 180 / Math.PI, Rotation.Y * 180 / Math.PI, Rotation.Z * 180 / Math.PI, Translation.X, Translation.Y, Translation.Z});
            yield return Text;
        }

		/// <summary>
		/// Throws; SupportsCircles is false for this shape.
		/// </summary>
		public override IEnumerable<Circle3D> GetCircles()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Throws; SupportsEdges is false for this shape.
		/// </summary>
		public override IEnumerable<BellaFen.Algebra.Polygon3D> GetEdges()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The handle getters throw NotSupportedException rather than NotImplementedException;
		/// SupportsHandles is false.
		/// </summary>
		public override IEnumerable<AngularHandleShapeDefinition> GetAngularHandles()
		{
			throw new NotSupportedException();
		}

		public override IEnumerable<LinearHandleShapeDefinition> GetLinearHandles()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws; SupportsCornerPoints is false.
		/// </summary>
		public override IEnumerable<Vector3D> GetCornerPoints()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Throws; SupportsMidPoints is false.
		/// </summary>
		public override IEnumerable<Vector3D> GetMidPoints()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// quality is ignored: the mesh depends only on the text, sizes, transform and color, and
		/// it is rebuilt on each call.
		/// </summary>
		public override PseudoMesh GetMesh(int quality)
		{
			return PlaceExtrudedText(Text, Length1, Length2, Rotation.X, Rotation.Y, Rotation.Z, Translation.X, Translation.Y, Translation.Z, Color);
		}

		/// <summary>
		/// Throws; this shape offers no 2D path.
		/// </summary>
		public override IEnumerable<Vector2D> GetPath(int quality)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Throws; SupportsCenter is false.
		/// </summary>
		public override Vector3D GetCenter()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Fills both tables. Capitals mostly reach y = 20, descenders go down to -6 and accent
		/// dots rise to 24. A width is larger than its outline: "I" spans x 0 to 2 but advances 4,
		/// which leaves a gap before the next character.
		/// </summary>
		private static void CreateGlyphs()
		{
			// An empty outline gets its width added once inside the part loop and again after it,
			// so a space advances 8 units, which is 0.4 × Length2.
			Glyphs[" "] = new double[0];
			GlyphWidth[" "] = 4;
			Glyphs["!"] =
				new double[0];
			// These marks have no outline; with width 0.5, each one advances 1 unit in total
			// through the same double addition.
			GlyphWidth["!"] = 0.5;
			Glyphs["\""] =
				new double[0];
			GlyphWidth["\""] = 0.5;
			// Non-empty outlines like this one list their points in order and end on the starting
			// pair, here (3, 0). The mesh code relies on that repeat when it drops the first pair.
			Glyphs["#"] =
				new double[] { 3, 0, 5, 0, 5, 6, 7, 6, 7, 8, 5, 8, 5, 12, 9, 12, 9, 8, 7, 8, 7, 6, 9, 6, 9, 0, 11, 0, 11, 6, 14, 6, 14, 8, 11, 8, 11, 12, 14, 12, 14, 14, 11, 14, 11, 20, 9, 20, 9, 14, 5, 14, 5, 20, 3, 20, 3, 14, 0, 14, 0, 12, 3, 12, 3, 8, 0, 8, 0, 6, 3, 6, 3, 0 };
			GlyphWidth["#"] = 16;
			Glyphs["$"] =
				new double[0];
			GlyphWidth["$"] = 0.5;
			Glyphs["%"] =
				new double[0];
			GlyphWidth["%"] = 0.5;
			Glyphs["&"] =
				new double[0];
			GlyphWidth["&"] = 0.5;
			Glyphs["\'"]
				=
				new double[] { 0, 18, 2, 18, 2, 24, 0, 24, 0, 18 };
			GlyphWidth["\'"] = 4;
			Glyphs["("]
				=
				new double[] { 2, -2, 4, -2, 2, 9, 2, 11, 4, 22, 2, 22, 0, 11, 0, 9, 2, -2 };
			GlyphWidth["("] = 6;
			Glyphs[")"]
				=
				new double[] { 0, -2, 2, -2, 4, 9, 4, 11, 2, 22, 0, 22, 2, 11, 2, 9, 0, -2 };
			GlyphWidth[")"] = 6;
			Glyphs["*"]
				=
				new double[] { 1, 4, 3, 4, 5, 7, 7, 4, 9, 4, 7, 7, 10, 7, 10, 9, 7, 9, 9, 12, 7, 12, 5, 9, 3, 12, 1, 12, 3, 9, 0, 9, 0, 7, 3, 7, 1, 4 };
			GlyphWidth["*"] = 12;
			Glyphs["+"]
				=
				new double[] { 0, 7, 4, 7, 4, 3, 6, 3, 6, 7, 10, 7, 10, 9, 6, 9, 6, 13, 4, 13, 4, 9, 0, 9, 0, 7 };
			GlyphWidth["+"] = 12;
			Glyphs[","]
				=
				new double[] { 0, -5, 2, -5, 2, -4, 3, 0, 3, 2, 1, 2, 1, 1, 0, -3, 0, -5 };
			GlyphWidth[","] = 5;
			Glyphs["-"]
				=
				new double[] { 0, 7, 10, 7, 10, 9, 0, 9, 0, 7 };
			GlyphWidth["-"] = 12;
			Glyphs["."]
				=
				new double[] { 0, 0, 2, 0, 2, 3, 0, 3, 0, 0 };
			GlyphWidth["."] = 4;
			Glyphs["/"] =
				new double[] { 0, 0, 2, 0, 10, 19, 10, 20, 8, 20, 0, 1, 0, 0 };
			GlyphWidth["/"] = 12;
			Glyphs["0"]
				=
				new double[] { 4, 0, 5, 0, 5, 2, 2, 9, 2, 11, 5, 18, 8, 11, 8, 9, 5, 2, 5, 0, 6, 0, 10, 8, 10, 12, 6, 20, 4, 20, 0, 12, 0, 8, 4, 0 };
			GlyphWidth["0"] = 12;
			Glyphs["1"]
				=
				new double[] { 4, 0, 6, 0, 6, 20, 4, 20, 0, 16, 0, 13, 4, 17, 4, 0 };
			GlyphWidth["1"] = 8;
			Glyphs["2"]
				=
				new double[] { 0, 0, 10, 0, 10, 2, 3, 2, 10, 14, 10, 16, 6, 20, 5, 20, 0, 17, 0, 15, 5, 18, 8, 15, 0, 2, 0, 0 };
			GlyphWidth["2"] = 12;
			Glyphs["3"]
				=
				new double[] { 0, 0, 6, 0, 10, 4, 10, 8, 7, 11, 10, 14, 10, 16, 6, 20, 0, 20, 0, 18, 5, 18, 8, 15, 5, 12, 2, 12, 2, 10, 5, 10, 8, 7, 8, 5, 5, 2, 0, 2, 0, 0 };
			GlyphWidth["3"] = 12;
			Glyphs["4"] =
				new double[] { 7, 0, 9, 0, 9, 4, 12, 4, 12, 6, 9, 6, 9, 10, 7, 10, 7, 6, 2, 6, 6, 19, 6, 20, 4, 20, 0, 6, 0, 4, 7, 4, 7, 0 };
			GlyphWidth["4"] = 14;
			Glyphs["5"]
				=
				new double[] { 0, 0, 6, 0, 10, 4, 10, 8, 6, 12, 2, 12, 2, 18, 10, 18, 10, 20, 0, 20, 0, 10, 5, 10, 8, 7, 8, 5, 5, 2, 0, 2, 0, 0 };
			GlyphWidth["5"] = 12;
			Glyphs["6"]
				=
				new double[] { 4, 0, 5, 0, 5, 2, 2, 5, 2, 10, 5, 10, 8, 7, 8, 5, 5, 2, 5, 0, 6, 0, 10, 4, 10, 8, 6, 12, 2, 12, 4, 17, 7, 18, 8, 19, 8, 20, 6, 20, 2, 18, 0, 12, 0, 4, 4, 0 };
			GlyphWidth["6"] = 12;
			Glyphs["7"]
				=
				new double[] { 4, 0, 6, 0, 10, 18, 10, 20, 0, 20, 0, 16, 2, 16, 2, 18, 8, 18, 4, 0 };
			GlyphWidth["7"] = 12;
			Glyphs["8"]
				=
				new double[] { 4, 0, 5, 0, 5, 2, 2, 5, 2, 7, 5, 10, 8, 7, 8, 6, 5, 2, 5, 0, 6, 0, 10, 4, 10, 8, 7, 11, 10, 14, 10, 16, 6, 20, 5, 20, 5, 18, 8, 15, 5, 12, 2, 15, 5, 18, 5, 20, 4, 20, 0, 16, 0, 14, 3, 11, 0, 8, 0, 4, 4, 0 };
			GlyphWidth["8"] = 12;
			Glyphs["9"] =
				new double[] { 2, 0, 3, 0, 7, 2, 10, 8, 10, 16, 6, 20, 4, 20, 0, 16, 0, 12, 4, 8, 8, 8, 8, 10, 5, 10, 2, 13, 2, 15, 5, 18, 8, 15, 8, 8, 6, 4, 3, 2, 2, 2, 2, 0 };
			GlyphWidth["9"] = 12;
			Glyphs[":"] =
				new double[0];
			GlyphWidth[":"] = 0.5;
			Glyphs[";"] =
				new double[0];
			GlyphWidth[";"] = 0.5;
			Glyphs["<"]
				=
				new double[] { 0, 7, 9, 4, 10, 4, 10, 6, 4, 8, 10, 10, 10, 12, 9, 12, 0, 9, 0, 7 };
			GlyphWidth["<"] = 12;
			Glyphs["="]
				=
				new double[] { 0, 4, 10, 4, 10, 6, 0, 6, 0, 4 };
			// Second bar of "=" as part 1. Text is read one character at a time, so this key is
			// reached only through the numbered lookup for '=' and never as a base key.
			Glyphs["=1"] =
				new double[] { 0, 10, 10, 10, 10, 12, 0, 12, 0, 10 };
			GlyphWidth["="] = 12;
			Glyphs[">"]
				=
				new double[] { 0, 4, 1, 4, 10, 7, 10, 9, 1, 12, 0, 12, 0, 10, 6, 8, 0, 6, 0, 4 };
			GlyphWidth[">"] = 12;
			Glyphs["?"] =
				new double[0];
			GlyphWidth["?"] = 0.5;
			Glyphs["@"] =
				new double[0];
			GlyphWidth["@"] = 0.5;
			Glyphs["A"]
				=
				new double[] { 0, 0, 2, 0, 4, 5, 7, 5, 7, 7, 4, 7, 7, 16, 10, 7, 7, 7, 7, 5, 10, 5, 12, 0, 14, 0, 8, 20, 6, 20, 0, 0 };
			GlyphWidth["A"] = 16;
			Glyphs["Ä"]
				=
				new double[] { 0, 0, 2, 0, 4, 5, 7, 5, 7, 7, 4, 7, 7, 16, 10, 7, 7, 7, 7, 5, 10, 5, 12, 0, 14, 0, 8, 20, 6, 20, 0, 0 };
			// Accented letters reuse the plain outline and add their dots as numbered parts. The
			// dots rise to y = 24, which raises the top of the box in GetExtrudedTextBounds.
			Glyphs["Ä1"] =
				new double[] { 3, 21, 5, 21, 5, 24, 3, 24, 3, 21 };
			Glyphs["Ä2"] =
				new double[] { 9, 21, 11, 21, 11, 24, 9, 24, 9, 21 };
			GlyphWidth["Ä"] = 16;
			Glyphs["B"]
				=
				new double[] { 0, 0, 2, 0, 2, 18, 6, 18, 9, 15, 6, 12, 2.1, 12, 2.1, 10, 6, 10, 10, 6, 6, 2, 2, 2, 2, 0, 7, 0, 12, 5, 12, 7, 8, 11, 11, 14, 11, 16, 7, 20, 0, 20, 0, 0 };
			GlyphWidth["B"] = 14;
			Glyphs["C"]
				=
				new double[] { 4, 0, 10, 0, 10, 2, 5, 2, 2, 5, 2, 15, 5, 18, 10, 18, 10, 20, 4, 20, 0, 16, 0, 4, 4, 0 };
			GlyphWidth["C"] = 12;
			Glyphs["D"]
				=
				new double[] { 0, 0, 2, 0, 2, 18, 7, 18, 10, 15, 10, 5, 7, 2, 2, 2, 2, 0, 8, 0, 12, 4, 12, 16, 8, 20, 0, 20, 0, 0 };
			GlyphWidth["D"] = 14;
			Glyphs["E"]
				=
				new double[] { 0, 0, 10, 0, 10, 2, 2, 2, 2, 10, 8, 10, 8, 12, 2, 12, 2, 18, 10, 18, 10, 20, 0, 20, 0, 0 };
			GlyphWidth["E"] = 12;
			Glyphs["F"]
				=
				new double[] { 0, 0, 2, 0, 2, 10, 9, 10, 9, 12, 2, 12, 2, 18, 10, 18, 10, 20, 0, 20, 0, 0 };
			GlyphWidth["F"] = 12;
			Glyphs["G"]
				=
				new double[] { 4, 0, 12, 0, 12, 12, 7, 12, 7, 10, 10, 10, 10, 2, 5, 2, 2, 5, 2, 15, 5, 18, 12, 18, 12, 20, 4, 20, 0, 16, 0, 4, 4, 0 };
			GlyphWidth["G"] = 14;
			Glyphs["H"]
				=
				new double[] { 0, 0, 2, 0, 2, 10, 10, 10, 10, 0, 12, 0, 12, 20, 10, 20, 10, 12, 2, 12, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["H"] = 14;
			Glyphs["I"]
				=
				new double[] { 0, 0, 2, 0, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["I"] = 4;
			Glyphs["J"]
				=
				new double[] { 0, 0, 4, 0, 8, 4, 8, 20, 6, 20, 6, 5, 3, 2, 0, 2, 0, 0 };
			GlyphWidth["J"] = 10;
			Glyphs["K"]
				=
				new double[] { 0, 0, 2, 0, 2, 9, 10, 0, 12, 0, 12, 1, 4, 10, 12, 19, 12, 20, 10, 20, 2, 11, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["K"] = 14;
			Glyphs["L"]
				=
				new double[] { 0, 0, 10, 0, 10, 2, 2, 2, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["L"] = 12;
			Glyphs["M"]
				=
				new double[] { 0, 0, 2, 0, 2, 16, 6, 9, 8, 9, 12, 16, 12, 0, 14, 0, 14, 20, 12, 20, 7, 11, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["M"] = 16;
			Glyphs["N"]
				=
				new double[] { 0, 0, 2, 0, 2, 16, 11, 0, 13, 0, 13, 20, 11, 20, 11, 4, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["N"] = 15;
			Glyphs["O"]
				=
				new double[] { 5, 0, 6, 0, 6, 2, 2, 6, 2, 14, 6, 18, 10, 14, 10, 6, 6, 2, 6, 0, 7, 0, 12, 5, 12, 15, 7, 20, 5, 20, 0, 15, 0, 5, 5, 0 };
			GlyphWidth["O"] = 14;
			Glyphs["Ö"] =
				new double[] { 5, 0, 6, 0, 6, 2, 2, 6, 2, 14, 6, 18, 10, 14, 10, 6, 6, 2, 6, 0, 7, 0, 12, 5, 12, 15, 7, 20, 5, 20, 0, 15, 0, 5, 5, 0 };
			Glyphs["Ö1"] =
				new double[] { 2, 21, 4, 21, 4, 24, 2, 24, 2, 21 };
			Glyphs["Ö2"] =
				new double[] { 8, 21, 10, 21, 10, 24, 8, 24, 8, 21 };
			GlyphWidth["Ö"] = 14;
			Glyphs["P"] =
				new double[] { 0, 0, 2, 0, 2, 18, 6, 18, 10, 14, 6, 10, 2, 10, 2, 8, 7, 8, 12, 13, 12, 15, 7, 20, 0, 20, 0, 0 };
			GlyphWidth["P"] = 14;
			Glyphs["Q"]
				=
				new double[] { 5, 0, 6, 0, 6, 2, 2, 6, 2, 14, 6, 18, 10, 14, 10, 6, 8, 4, 6, 5, 5, 4, 7, 3, 6, 2, 6, 0, 7, 0, 9, 2, 13, 0, 14, 1, 10, 3, 12, 5, 12, 15, 7, 20, 5, 20, 0, 15, 0, 5, 5, 0 };
			GlyphWidth["Q"] = 16;
			Glyphs["R"]
				=
				new double[] { 0, 0, 2, 0, 2, 18, 6, 18, 10, 14, 6, 10, 2, 10, 2, 8, 6, 8, 10, 0, 12, 0, 12, 1, 8, 9, 12, 13, 12, 15, 7, 20, 0, 20, 0, 0 };
			GlyphWidth["R"] = 14;
			Glyphs["S"]
				=
				new double[] { 0, 2, 6, 0, 8, 0, 12, 4, 12, 6, 9, 10, 4, 12, 2, 15, 5, 18, 11, 17, 11, 19, 6, 20, 4, 20, 0, 16, 0, 14, 2, 11, 8, 8, 10, 5, 7, 2, 0, 4, 0, 2 };
			GlyphWidth["S"] = 14;
			Glyphs["T"]
				=
				new double[] { 5, 0, 7, 0, 7, 18, 12, 18, 12, 20, 0, 20, 0, 18, 5, 18, 5, 0 };
			GlyphWidth["T"] = 14;
			Glyphs["U"]
				=
				new double[] { 5, 0, 7, 0, 12, 5, 12, 20, 10, 20, 10, 6, 6, 2, 2, 6, 2, 20, 0, 20, 0, 5, 5, 0 };
			GlyphWidth["U"] = 14;
			Glyphs["Ü"] =
				new double[] { 5, 0, 7, 0, 12, 5, 12, 20, 10, 20, 10, 6, 6, 2, 2, 6, 2, 20, 0, 20, 0, 5, 5, 0 };
			Glyphs["Ü1"] =
				new double[] { 2, 21, 4, 21, 4, 24, 2, 24, 2, 21 };
			Glyphs["Ü2"] =
				new double[] { 8, 21, 10, 21, 10, 24, 8, 24, 8, 21 };
			GlyphWidth["Ü"] = 14;
			Glyphs["V"] =
				new double[] { 6, 0, 8, 0, 14, 19, 14, 20, 12, 20, 7, 4, 2, 20, 0, 20, 0, 19, 6, 0 };
			GlyphWidth["V"] = 16;
			Glyphs["W"] =
				new double[] { 4, 0, 6, 0, 9, 10, 12, 0, 14, 0, 18, 19, 18, 20, 16, 20, 13, 5, 10, 14, 8, 14, 5, 5, 2, 20, 0, 20, 0, 19, 4, 0 };
			GlyphWidth["W"] = 20;
			Glyphs["X"]
				=
				new double[] { 0, 0, 2, 0, 7, 8, 12, 0, 14, 0, 8, 10, 14, 19, 14, 20, 12, 20, 7, 12, 2, 20, 0, 20, 0, 19, 6, 10, 0, 1, 0, 0 };
			GlyphWidth["X"] = 16;
			Glyphs["Y"]
				=
				new double[] { 6, 0, 8, 0, 8, 10, 14, 19, 14, 20, 12, 20, 7, 12, 2, 20, 0, 20, 0, 19, 6, 10, 6, 0 };
			GlyphWidth["Y"] = 16;
			Glyphs["Z"]
				=
				new double[] { 0, 0, 12, 0, 12, 2, 3, 2, 12, 19, 12, 20, 0, 20, 0, 18, 9, 18, 0, 1, 0, 0 };
			GlyphWidth["Z"] = 14;
			Glyphs["["]
				=
				new double[] { 0, -2, 4, -2, 4, 0, 2, 0, 2, 20, 4, 20, 4, 22, 0, 22, 0, -2 };
			GlyphWidth["["] = 6;
			Glyphs["\\"]
				=
				new double[] { 8, 0, 10, 0, 2, 20, 0, 20, 8, 0 };
			GlyphWidth["\\"] = 12;
			Glyphs["]"] =
				new double[] { 0, -2, 4, -2, 4, 22, 0, 22, 0, 20, 2, 20, 2, 0, 0, 0, 0, -2 };
			GlyphWidth["]"] = 6;
			Glyphs["^"] =
				new double[] { 1, 19, 4, 22, 7, 19, 8, 21, 5, 24, 3, 24, 0, 21, 1, 19 };
			GlyphWidth["^"] = 10;
			Glyphs["_"] =
				new double[] { 0, -2, 10, -2, 10, 0, 0, 0, 0, -2 };
			GlyphWidth["_"] = 12;
			Glyphs["`"] =
				new double[] { 5, 18, 6, 19, 1, 23, 0, 22, 5, 18 };
			GlyphWidth["`"] = 8;
			Glyphs["a"]
				=
				new double[] { 3, 0, 10, 0, 10, 11, 7, 14, 1, 14, 1, 12, 6, 12, 8, 10, 8, 2, 4, 2, 2, 4, 4, 6, 8, 6, 8, 8, 3, 8, 0, 5, 0, 3, 3, 0 };
			GlyphWidth["a"] = 12;
			Glyphs["ä"]
				=
				new double[] { 3, 0, 10, 0, 10, 11, 7, 14, 1, 14, 1, 12, 6, 12, 8, 10, 8, 2, 4, 2, 2, 4, 4, 6, 8, 6, 8, 8, 3, 8, 0, 5, 0, 3, 3, 0 };
			Glyphs["ä1"] =
				new double[] { 1, 16, 3, 16, 3, 19, 1, 19, 1, 16 };
			Glyphs["ä2"] =
				new double[] { 7, 16, 9, 16, 9, 19, 7, 19, 7, 16 };
			GlyphWidth["ä"] = 12;
			Glyphs["b"]
				=
				new double[] { 0, 0, 2, 0, 2, 12, 6, 12, 8, 10, 8, 4, 6, 2, 2, 2, 2, 0, 7, 0, 10, 3, 10, 11, 7, 14, 2, 14, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["b"] = 12;
			Glyphs["c"]
				=
				new double[] { 3, 0, 8, 0, 8, 2, 4, 2, 2, 4, 2, 10, 4, 12, 8, 12, 8, 14, 3, 14, 0, 11, 0, 3, 3, 0 };
			GlyphWidth["c"] = 10;
			Glyphs["d"]
				=
				new double[] { 3, 0, 8, 0, 8, 2, 4, 2, 2, 4, 2, 10, 4, 12, 8, 12, 8, 0, 10, 0, 10, 20, 8, 20, 8, 14, 3, 14, 0, 11, 0, 3, 3, 0 };
			GlyphWidth["d"] = 12;
			Glyphs["e"]
				=
				new double[] { 3, 0, 10, 0, 10, 2, 4, 2, 2, 4, 2, 9, 5, 12, 8, 9, 8, 8, 2, 8, 2, 6, 10, 6, 10, 10, 6, 14, 4, 14, 0, 10, 0, 3, 3, 0 };
			GlyphWidth["e"] = 12;
			Glyphs["f"]
				=
				new double[] { 2, 0, 4, 0, 4, 12, 8, 12, 8, 14, 4, 14, 4, 16, 6, 18, 8, 18, 8, 20, 5, 20, 2, 17, 2, 14, 0, 14, 0, 12, 2, 12, 2, 0 };
			GlyphWidth["f"] = 10;
			Glyphs["g"]
				=
				new double[] { 1, -6, 6, -6, 10, -2, 10, 14, 3, 14, 0, 11, 0, 3, 3, 0, 8, 0, 8, 2, 4, 2, 2, 4, 2, 10, 4, 12, 8, 12, 8, -1, 5, -4, 1, -4, 1, -6 };
			GlyphWidth["g"] = 12;
			Glyphs["h"]
				=
				new double[] { 0, 0, 2, 0, 2, 12, 6, 12, 8, 10, 8, 0, 10, 0, 10, 11, 7, 14, 2, 14, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["h"] = 12;
			Glyphs["i"] =
				new double[] { 0, 0, 2, 0, 2, 14, 0, 14, 0, 0 };
			// Dot of "i" as part 1; the part loop then looks for "i2", finds no entry and stops.
			Glyphs["i1"] =
				new double[] { 0, 17, 2, 17, 2, 20, 0, 20, 0, 17 };
			GlyphWidth["i"] = 4;
			Glyphs["j"]
				=
				new double[] { 0, -6, 3, -6, 6, -3, 6, 14, 4, 14, 4, -2, 2, -4, 0, -4, 0, -6 };
			Glyphs["j1"] =
				new double[] { 4, 17, 6, 17, 6, 20, 4, 20, 4, 17 };
			GlyphWidth["j"] = 8;
			Glyphs["k"]
				=
				new double[] { 0, 0, 2, 0, 2, 9, 4, 10, 8, 0, 10, 0, 10, 1, 6, 11, 10, 13, 10, 14, 8, 14, 2, 11, 2, 20, 0, 20, 0, 0 };
			GlyphWidth["k"] = 12;
			Glyphs["l"] =
				new double[] { 2, 0, 4, 0, 4, 2, 3, 2, 2, 3, 2, 20, 0, 20, 0, 2, 2, 0 };
			GlyphWidth["l"] = 6;
			Glyphs["m"]
				=
				new double[] { 0, 0, 2, 0, 2, 12, 6, 12, 6, 0, 8, 0, 8, 12, 10, 12, 12, 10, 12, 0, 14, 0, 14, 11, 11, 14, 0, 14, 0, 0 };
			GlyphWidth["m"] = 16;
			Glyphs["n"]
				=
				new double[] { 0, 0, 2, 0, 2, 12, 6, 12, 8, 10, 8, 0, 10, 0, 10, 11, 7, 14, 0, 14, 0, 0 };
			GlyphWidth["n"] = 12;
			Glyphs["o"]
				=
				new double[] { 4, 0, 5, 0, 5, 2, 2, 5, 2, 9, 5, 12, 8, 9, 8, 5, 5, 2, 5, 0, 6, 0, 10, 4, 10, 10, 6, 14, 4, 14, 0, 10, 0, 4, 4, 0 };
			GlyphWidth["o"] = 12;
			Glyphs["ö"] =
				new double[] { 4, 0, 5, 0, 5, 2, 2, 5, 2, 9, 5, 12, 8, 9, 8, 5, 5, 2, 5, 0, 6, 0, 10, 4, 10, 10, 6, 14, 4, 14, 0, 10, 0, 4, 4, 0 };
			Glyphs["ö1"] =
				new double[] { 1, 16, 3, 16, 3, 19, 1, 19, 1, 16 };
			Glyphs["ö2"] =
				new double[] { 7, 16, 9, 16, 9, 19, 7, 19, 7, 16 };
			GlyphWidth["ö"] = 12;
			Glyphs["p"]
				=
				new double[] { 0, -6, 2, -6, 2, 12, 6, 12, 8, 10, 8, 4, 6, 2, 2, 2, 2, 0, 5, 0, 10, 3, 10, 11, 7, 14, 0, 14, 0, -6 };
			GlyphWidth["p"] = 12;
			Glyphs["q"]
				=
				new double[] { 3, 0, 8, 0, 8, 2, 4, 2, 2, 4, 2, 10, 4, 12, 8, 12, 8, -6, 10, -6, 10, 14, 3, 14, 0, 11, 0, 3, 3, 0 };
			GlyphWidth["q"] = 12;
			Glyphs["r"]
				=
				new double[] { 0, 0, 2, 0, 2, 12, 6, 12, 6, 10, 8, 10, 8, 14, 0, 14, 0, 0 };
			GlyphWidth["r"] = 10;
			Glyphs["s"]
				=
				new double[] { 0, 1, 6, 0, 7, 0, 10, 3, 10, 5, 8, 7, 3, 9, 2, 11, 4, 12, 9, 11, 9, 13, 4, 14, 3, 14, 0, 12, 0, 10, 2, 7, 7, 5, 8, 4, 6, 2, 0, 3, 0, 1 };
			GlyphWidth["s"] = 12;
			Glyphs["ß"]
				=
				new double[] { 0, 0, 2, 0, 2, 16, 4, 18, 8, 18, 10, 16, 10, 15, 8, 13, 7, 13, 7, 11, 8, 11, 10, 9, 10, 4, 8, 2, 7, 2, 7, 0, 9, 0, 12, 3, 12, 10, 10, 12, 12, 14, 12, 17, 9, 20, 3, 20, 0, 17, 0, 0 };
			GlyphWidth["ß"] = 14;
			Glyphs["t"]
				=
				new double[] { 2, 0, 4, 0, 4, 12, 8, 12, 8, 14, 4, 14, 4, 20, 2, 20, 2, 14, 0, 14, 0, 12, 2, 12, 2, 0 };
			GlyphWidth["t"] = 10;
			Glyphs["u"]
				=
				new double[] { 0, 3, 3, 0, 10, 0, 10, 14, 8, 14, 8, 2, 4, 2, 2, 4, 2, 14, 0, 14, 0, 3 };
			GlyphWidth["u"] = 12;
			Glyphs["ü"]
				=
				new double[] { 0, 3, 3, 0, 10, 0, 10, 14, 8, 14, 8, 2, 4, 2, 2, 4, 2, 14, 0, 14, 0, 3 };
			Glyphs["ü1"] =
				new double[] { 1, 16, 3, 16, 3, 19, 1, 19, 1, 16 };
			Glyphs["ü2"] =
				new double[] { 7, 16, 9, 16, 9, 19, 7, 19, 7, 16 };
			GlyphWidth["ü"] = 12;
			Glyphs["v"] =
				new double[] { 4, 0, 6, 0, 10, 14, 8, 14, 5, 4, 2, 14, 0, 14, 4, 0 };
			GlyphWidth["v"] = 12;
			Glyphs["w"] =
				new double[] { 3, 0, 5, 0, 7, 6, 9, 0, 11, 0, 14, 14, 12, 14, 10, 4, 8, 10, 6, 10, 4, 4, 2, 14, 0, 14, 3, 0 };
			GlyphWidth["w"] = 16;
			Glyphs["x"]
				=
				new double[] { 0, 0, 1, 0, 5, 5, 9, 0, 10, 0, 10, 2, 6, 7, 10, 12, 10, 14, 9, 14, 5, 9, 1, 14, 0, 14, 0, 12, 4, 7, 0, 2, 0, 0 };
			GlyphWidth["x"] = 12;
			Glyphs["y"]
				=
				new double[] { 0, -6, 4, -6, 10, 13, 10, 14, 8, 14, 5, 4, 2, 14, 0, 14, 0, 13, 4, 1, 2, -4, 0, -4, 0, -6 };
			GlyphWidth["y"] = 12;
			Glyphs["z"]
				=
				new double[] { 0, 0, 10, 0, 10, 2, 3, 2, 10, 13, 10, 14, 0, 14, 0, 12, 7, 12, 0, 1, 0, 0 };
			GlyphWidth["z"] = 12;
			Glyphs["{"]
				=
				new double[] { 4, -2, 6, -2, 6, 0, 5, 0, 4, 1, 4, 9, 3, 10, 4, 11, 4, 19, 5, 20, 6, 20, 6, 22, 4, 22, 2, 20, 2, 12, 0, 10, 2, 8, 2, 0, 4, -2 };
			GlyphWidth["{"] = 8;
			Glyphs["|"] =
				new double[] { 0, -3, 2, -3, 2, 23, 0, 23, 0, -3 };
			GlyphWidth["|"] = 4;
			Glyphs["}"]
				=
				new double[] { 0, -2, 2, -2, 4, 0, 4, 8, 6, 10, 4, 12, 4, 20, 2, 22, 0, 22, 0, 20, 1, 20, 2, 19, 2, 11, 3, 10, 2, 9, 2, 1, 1, 0, 0, 0, 0, -2 };
			GlyphWidth["}"] = 8;
			Glyphs["~"]
				=
				new double[] { 1, 10, 3, 11, 7, 9, 9, 10, 9, 12, 7, 11, 3, 13, 1, 12, 1, 10 };
			GlyphWidth["~"] = 12;
		}

		/// <summary>
		/// Returns the box the text would take before rotation and translation: X runs from 0 to
		/// l1, Y from 0 to the total advance, and Z covers the lowest and highest outline point
		/// scaled by l2 / 20, as in the mesh. Characters with no table entry are skipped and add no width.
		/// </summary>
		public static BoundsD GetExtrudedTextBounds(string text, double l1, double l2)
		{
			var bounds = new BoundsD();

			// Both start at 0, so the box always includes Z = 0. A descender such as "g" (down to
			// -6) lowers min, and an umlaut dot (up to 24) raises max.
			var max = 0.0;
			var min = 0.0;

			var x = 0D;
			foreach (var c in text)
			{
				// Unknown characters fall through with no width, as in the mesh code.
				if (Glyphs.ContainsKey(c + ""))
				{
					// Visits the base outline, then parts "1" to "5", and stops at the first
					// missing key.
					for (var i = 0; i <= 5; i++)
					{
						var l = c + (i == 0 ? "" : i + "");
						if (!Glyphs.ContainsKey(l)) break;
						var g = Glyphs[l];
						for (var j = 0; j < g.Length / 2; j++)
						{
							// Odd indices are glyph y values, which become Z in the mesh. The x
							// values do not matter here because the width comes from GlyphWidth.
							max = Math.Max(max, g[j * 2 + 1]);
							min = Math.Min(min, g[j * 2 + 1]);
						}

						// An empty outline adds its width here and again below, as the mesh code
						// does, so the box and the mesh agree on spacing.
						if (g.Length == 0)
							x += l2 * GlyphWidth[c + ""] / 20.0;
					}
					// Normal advance for every known character: with l2 = 10, "A" (width 16) moves
					// x by 8.
					x += l2 * GlyphWidth[c + ""] / 20.0;
                }
			}

			// The extrusion lies on X and the advance on Y, as the mesh places them.
			// With l2 = 20 and text "I", the box runs from (0, 0, 0) to (l1, 4, 20).
			bounds.SetMinMax(new Vector3D(0, 0, l2 * min / 20.0), new Vector3D(l1, x, l2 * max / 20.0));

            return bounds;
		}

        public static PseudoMesh PlaceExtrudedText(string text, double l1, double l2, double rx, double ry, double rz, double tx, double ty, double tz, Color32? color)
        {
			// Combines the rotation in radians with the translation; it is passed with each vertex
			// and normal to VerticesAdd.
			var h = new Matrix4D(new Vector3D(rx, ry, rz), new Vector3D(tx, ty, tz));
			var mesh = new PseudoMesh();

			// Running count of vertices added so far. Triangle indices are offsets from it because
			// every triangle gets three new vertices of its own and none are shared.
			var total = 0;
            // Cursor along local Y in final units, moved forward by each character's advance
            // scaled by l2 / 20.
            var x = 0.0;
            foreach (var c in text)
            {
                if (Glyphs.ContainsKey(c + ""))
                {
                    for (var i = 0; i <= 5; i++)
                    {
                        var l = c + (i == 0 ? "" : i + "");
                        if (!Glyphs.ContainsKey(l)) break;
						var g = Glyphs[l];

						//spaces
						if (g.Length == 0)
						{
							// Width is added here and again at the end of the character, so a
							// space advances 2 × 4 × l2 / 20; with l2 = 20 that is 8.
							x += l2 * GlyphWidth[c + ""] / 20.0;
							continue;
						}

						var vectors = new List<Vector2D>();
						// Drops the first pair. Because the last pair repeats it, the n/2 − 1
						// points that are kept still go once around. For "I" with l2 = 20 and x =
						// 0, this gives (2,0), (2,20), (0,20), (0,0).
						var pp = new Vector2D[g.Length / 2 - 1];
						for (var j = 1; j <= g.Length / 2 - 1; j++)
							pp[j - 1] = new Vector2D
							{
								X = l2 * g[j * 2 + 0] / 20.0 + x,
								Y = l2 * g[j * 2 + 1] / 20.0
							};
						for (var j = 0; j <= pp.Length - 1; j++)
							vectors.Add(pp[j]);

						// An outline with a single pair leaves no points and ends this character's
						// parts; its advance is still added below.
						if (vectors.Count == 0) break;

						// Appends the first point to close the loop once more; "I" becomes (2,0),
						// (2,20), (0,20), (0,0), (2,0).
						vectors.Add(vectors[0]);
						// From here on, the walls and caps use the spline's Points, not the raw
						// vectors.
						var sp = new BezierSpline(0, vectors, false);

						// Far-face copy of each outline point at X = l1, with outline x as Y and
						// outline y as Z; the near face at X = 0 is built inline below.
						var p1 = new Vector3D[sp.Points.Count];
						for (var j = 0; j <= sp.Points.Count - 1; j++)
							p1[j] = new Vector3D(l1, sp.Points[j].X, sp.Points[j].Y);

						// One quad of side wall per pair of consecutive points, split into two
						// triangles. The last pair reaches the closing point, so the wall goes all
						// the way round.
						for (var j = 0; j <= sp.Points.Count - 2; j++)
						{
							// y becomes the near point minus the far point, (-l1, 0, 0), and v1
							// becomes the edge direction on the far face. Their product,
							// normalised, is the flat normal shared by the quad's six vertices.
							var y = new Vector3D(0, sp.Points[j + 0].X, sp.Points[j + 0].Y);
							var v1 = new Vector3D(p1[j + 0].X, p1[j + 0].Y, p1[j + 0].Z);
							var w1 = new Vector3D(p1[j + 1].X, p1[j + 1].Y, p1[j + 1].Z);
							y -= v1;
							v1 = w1 - v1;
							var m = y * v1;
							m.Normalize();

							mesh.VerticesAdd(new Vector3D(0, sp.Points[j + 0].X, sp.Points[j + 0].Y), new Vector3D(m), h);
							mesh.VerticesAdd(new Vector3D(0, sp.Points[j + 1].X, sp.Points[j + 1].Y), new Vector3D(m), h);
							mesh.VerticesAdd(new Vector3D(p1[j + 0].X, p1[j + 0].Y, p1[j + 0].Z), new Vector3D(m), h);
							// First triangle: near j, near j+1, far j.
							mesh.TrianglesAdd(total, total + 1, total + 2);
							total += 3;

							mesh.VerticesAdd(new Vector3D(0, sp.Points[j + 1].X, sp.Points[j + 1].Y), new Vector3D(m), h);
							mesh.VerticesAdd(new Vector3D(p1[j + 0].X, p1[j + 0].Y, p1[j + 0].Z), new Vector3D(m), h);
							mesh.VerticesAdd(new Vector3D(p1[j + 1].X, p1[j + 1].Y, p1[j + 1].Z), new Vector3D(m), h);
							// Second triangle: near j+1, far j+1, far j (index order 0, 2, 1). It
							// crosses the shared diagonal in the opposite direction, so both
							// halves of the quad have the same winding.
							mesh.TrianglesAdd(total, total + 2, total + 1);
							total += 3;
						}

						// Triangulates the outline once and reuses the result for both caps.
						var lp = new Triangles2D();
						lp.LoadFromPolygon(sp.Points);
						foreach (var t in lp.Triangles)
						{
							// Far cap at X = l1, facing +X, wound 0, 1, 2.
							mesh.VerticesAdd(new Vector3D(l1, t.Point1.X, t.Point1.Y), new Vector3D(1, 0, 0), h);
							mesh.VerticesAdd(new Vector3D(l1, t.Point2.X, t.Point2.Y), new Vector3D(1, 0, 0), h);
							mesh.VerticesAdd(new Vector3D(l1, t.Point3.X, t.Point3.Y), new Vector3D(1, 0, 0), h);
							mesh.TrianglesAdd(total, total + 1, total + 2);
							total += 3;
						}

						foreach (var t in lp.Triangles)
						{
							// Near cap at X = 0, facing -X. The vertex order is reversed from the
							// far cap, so the two faces point away from each other.
							mesh.VerticesAdd(new Vector3D(0, t.Point1.X, t.Point1.Y), new Vector3D(-1, 0, 0), h);
							mesh.VerticesAdd(new Vector3D(0, t.Point2.X, t.Point2.Y), new Vector3D(-1, 0, 0), h);
							mesh.VerticesAdd(new Vector3D(0, t.Point3.X, t.Point3.Y), new Vector3D(-1, 0, 0), h);
							mesh.TrianglesAdd(total, total + 2, total + 1);
							total += 3;
						}
					}
					// Advance for the whole character after all its parts, so parts such as umlaut
					// dots share the base outline's position.
					x += l2 * GlyphWidth[c + ""] / 20.0;
				}
			}

			// One color for the whole mesh, applied only when a color is given.
			if (color.HasValue)
				mesh.SetColors((Color32)color);

			return mesh;
		}

		/// <summary>
		/// Builds the full mesh only to count its triangles.
		/// </summary>
		public override int TriangleCount(int quality) => GetMesh(quality).Triangles.Count;
	}
}
