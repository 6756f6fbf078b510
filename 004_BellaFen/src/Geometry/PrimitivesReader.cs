/*
 * Turns a line-based text of primitive commands into shape definitions and, through Read, into
 * meshes. ReadDefinitions splits each line on single spaces: the first token is an integer id, the
 * second names the command, and the rest are numeric parameters. Most placement commands end with
 * a rotation triple, whose values go through Helper.ToRad, followed by a position triple.
 * PlaceExtrudedText, PlacePly and PlaceUnion also take the lines that follow them from the same
 * enumerator, so the outer loop never sees those lines. A line that throws while being parsed
 * produces no shape, and parsing continues with the next line.
 */
using BellaFen.Algebra;
using BellaFen.Geometry.Mesh;
using BellaFen.Geometry.Solids.Detection;
using BellaFen.Geometry.Solids.Detection.ShapeDefinitions;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BellaFen.Geometry
{
    /// <summary>
    /// Stateless apart from what each call builds; both entry points are lazy iterators, so no line
    /// is parsed until the caller enumerates the result.
    /// </summary>
    public static class PrimitivesReader
    {
        #region floats

        /// <summary>
        /// Parses with the invariant culture, so "0.5" reads as one half on any machine locale;
        /// malformed text makes float.Parse throw, which ReadDefinitions catches for the whole
        /// line.
        /// </summary>
        public static float FloatParse(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        #endregion
        #region Read

        /// <summary>
        /// Deferred: each definition is read and meshed only as the caller advances the sequence.
        /// Definitions whose SupportsMeshGeneration is false are passed over and yield no mesh, so
        /// the output can hold fewer items than the input has commands.
        /// </summary>
        public static IEnumerable<PseudoMesh> Read(string input, double clashDistance, int level, bool showCaps)
        {
            foreach (ShapeDefinition shape in ReadDefinitions(input))
            {
                // The level argument is handed unchanged to each shape's GetMesh.
                if (shape.SupportsMeshGeneration)
                    yield return shape.GetMesh(level);
            }
        }

        #endregion

        #region single shapes

        /// <summary>
        /// Splitting on both CR and LF with RemoveEmptyEntries means CRLF pairs and blank lines
        /// leave no empty entries, e.g. "a\r\n\r\nb" becomes ["a", "b"].
        /// </summary>
        public static IEnumerable<ShapeDefinition> ReadDefinitions(string input)
        {
            return ReadDefinitions(input.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Walks the lines with an explicit enumerator so that multi-line commands can pull their
        /// extra lines from it. Each recognised line yields at most one definition, in input order.
        /// </summary>
        public static IEnumerable<ShapeDefinition> ReadDefinitions(IEnumerable<string> input)
        {
            // Buffer for the lines of one PLY block. It lives for the whole call and is emptied
            // after each finished block has been turned into a shape.
            List<string> ply = new List<string>();
            // The using block disposes the enumerator even when the caller stops enumerating
            // early.
            using (IEnumerator<string> enumerator = input.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string line = enumerator.Current;
                    // Reset to null for every line; a null value after the switch means the line
                    // produced nothing.
                    ShapeDefinition shape = null;
                    // C# forbids yield return inside a try that has a catch clause, so the result
                    // is kept in shape and yielded after the try.
                    try
                    {
                        // Split on single spaces only: two spaces in a row create an empty token
                        // and shift every later index, which usually makes the numeric parse of a
                        // later field fail.
                        string[] parts = line.Split(' ');
                        // A line with only one token, e.g. a lone number or keyword, is skipped.
                        if (parts.Length > 1)
                        {
                            // The match is exact and case-sensitive; an unknown command leaves
                            // shape null, so the line is dropped.
                            switch (parts[1])
                            {
                                case "SetTexture":
                                    // Layout: id SetTexture path [projection [ax ay az tx ty tz]].
                                    // Because of the split, the path cannot contain spaces.
                                    int id = Helper.ToInt(parts[0]);
                                    string path = parts[2];
                                    var projectionType = TextureShapeDefinition.TextureProjectionType.Uv;
                                    // With only three tokens the projection stays Uv, and no axis
                                    // or tiling is read.
                                    if (parts.Length >= 4) projectionType = TextureShapeDefinition.ParseProjectionType(parts[3]);
                                    var Axis = Vector3D.Zero;
                                    var Tiling = Vector3D.Zero;
                                    // Only the two plane-aligned projections read parts[4..9]; for
                                    // every other projection Axis and Tiling stay zero vectors and
                                    // any extra tokens are ignored.
                                    if (projectionType == TextureShapeDefinition.TextureProjectionType.PlaneAligned ||
                                        projectionType == TextureShapeDefinition.TextureProjectionType.PlaneAlignedLocal)
                                    {
                                        Axis = new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6])));
                                        Tiling = new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]));
                                    }

                                    shape = new TextureShapeDefinition(id, path, projectionType, Axis, Tiling);
                                    break;
                                case "ClearTexture":
                                    shape = new ClearTextureShapeDefinition(Helper.ToInt(parts[0]));
                                    break;
                                case "SetDiffuseColor":
                                    // The four floats are passed to UnityEngine.Color in red,
                                    // green, blue, alpha order; fewer than six tokens throws and
                                    // the line is dropped.
                                    shape = new ColorShapeDefinition(Helper.ToInt(parts[0]), new UnityEngine.Color(FloatParse(parts[2]), FloatParse(parts[3]), FloatParse(parts[4]), FloatParse(parts[5])));
                                    break;
                                case "PlaceBox":
                                    // Eleven tokens: three scalars in parts[2..4], rotation in
                                    // parts[5..7], position in parts[8..10].
                                    shape = new BoxShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]), Helper.ToDouble(parts[4]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6])), Helper.ToRad(Helper.ToDouble(parts[7]))),
                                        new Vector3D(Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]), Helper.ToDouble(parts[10])));
                                    break;
                                case "PlaceCone":
                                    // Same eleven-token layout as PlaceBox.
                                    shape = new ConeShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]), Helper.ToDouble(parts[4]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6])), Helper.ToRad(Helper.ToDouble(parts[7]))),
                                        new Vector3D(Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]), Helper.ToDouble(parts[10])));
                                    break;
                                case "PlaceCylinder":
                                    // Ten tokens: two scalars in parts[2..3], rotation in
                                    // parts[4..6], position in parts[7..9].
                                    shape = new CylinderShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6]))),
                                        new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9])));
                                    break;
                                case "PlaceEccentricCircularCone":
                                    // The long form has 17 tokens: two angles, seven scalars, then
                                    // rotation in parts[11..13] and position in parts[14..16]. Any
                                    // shorter line takes the 15-token form, in which parts[4] and
                                    // parts[5] are followed by two literal 1 values in the fifth
                                    // and sixth scalar slots and the remaining scalars come from
                                    // parts[6..8]. A 16-token line also takes the short form and
                                    // its last token is ignored; fewer than 15 tokens throws.
                                    if (parts.Length >= 17)
                                        shape = new EccentricCircularConeShapeDefinition(Helper.ToInt(parts[0]),
                                            Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])),
                                            Helper.ToDouble(parts[4]),
                                            Helper.ToDouble(parts[5]),
                                            Helper.ToDouble(parts[6]),
                                            Helper.ToDouble(parts[7]),
                                            Helper.ToDouble(parts[8]),
                                            Helper.ToDouble(parts[9]),
                                            Helper.ToDouble(parts[10]),
                                            new Vector3D(Helper.ToRad(Helper.ToDouble(parts[11])), Helper.ToRad(Helper.ToDouble(parts[12])), Helper.ToRad(Helper.ToDouble(parts[13]))),
                                            new Vector3D(Helper.ToDouble(parts[14]), Helper.ToDouble(parts[15]), Helper.ToDouble(parts[16]))
                                            );
                                    else
                                        shape = new EccentricCircularConeShapeDefinition(Helper.ToInt(parts[0]),
                                            Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])),
                                            Helper.ToDouble(parts[4]),
                                            Helper.ToDouble(parts[5]),
                                            1,
                                            1,
                                            Helper.ToDouble(parts[6]),
                                            Helper.ToDouble(parts[7]),
                                            Helper.ToDouble(parts[8]),
                                            new Vector3D(Helper.ToRad(Helper.ToDouble(parts[9])), Helper.ToRad(Helper.ToDouble(parts[10])), Helper.ToRad(Helper.ToDouble(parts[11]))),
                                            new Vector3D(Helper.ToDouble(parts[12]), Helper.ToDouble(parts[13]), Helper.ToDouble(parts[14]))
                                            );
                                    break;
                                case "PlaceEccentricRectangularPrism":
                                    // Only a 17-token form exists: two angles in parts[2..3],
                                    // seven scalars in parts[4..10], rotation in parts[11..13],
                                    // position in parts[14..16].
                                    shape = new EccentricRectangularPrismShapeDefinition(Helper.ToInt(parts[0]), Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])),
                                        Helper.ToDouble(parts[4]),
                                        Helper.ToDouble(parts[5]),
                                        Helper.ToDouble(parts[6]),
                                        Helper.ToDouble(parts[7]),
                                        Helper.ToDouble(parts[8]),
                                        Helper.ToDouble(parts[9]),
                                        Helper.ToDouble(parts[10]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[11])), Helper.ToRad(Helper.ToDouble(parts[12])), Helper.ToRad(Helper.ToDouble(parts[13]))),
                                        new Vector3D(Helper.ToDouble(parts[14]), Helper.ToDouble(parts[15]), Helper.ToDouble(parts[16]))
                                        );
                                    break;
                                case "PlaceEccentricTransitionElement":
                                    // Sixteen tokens: two angles, six scalars in parts[4..9],
                                    // rotation in parts[10..12], position in parts[13..15].
                                    shape = new EccentricTransitionElementShapeDefinition(Helper.ToInt(parts[0]), Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])),
                                        Helper.ToDouble(parts[4]),
                                        Helper.ToDouble(parts[5]),
                                        Helper.ToDouble(parts[6]),
                                        Helper.ToDouble(parts[7]),
                                        Helper.ToDouble(parts[8]),
                                        Helper.ToDouble(parts[9]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[10])), Helper.ToRad(Helper.ToDouble(parts[11])), Helper.ToRad(Helper.ToDouble(parts[12]))),
                                        new Vector3D(Helper.ToDouble(parts[13]), Helper.ToDouble(parts[14]), Helper.ToDouble(parts[15]))
                                        );
                                    break;
                                case "PlaceExtrudedSolid":
                                    List<Vector2D> singlePoints = new List<Vector2D>();
                                    // Fixed fields fill parts[0..9]: an int in parts[2], a scalar
                                    // in parts[3], rotation in parts[4..6] and position in
                                    // parts[7..9]. X,y pairs start at parts[10]. Integer division
                                    // drops an odd trailing token, e.g. 15 tokens give (15 - 10) /
                                    // 2 = 2 points from parts[10..13], and parts[14] is ignored.
                                    for (int i = 0; i < (parts.Length - 10) / 2; i++)
                                        singlePoints.Add(new Vector2D(Helper.ToDouble(parts[10 + i * 2]), Helper.ToDouble(parts[10 + i * 2 + 1])));

                                    // The point list comes from the end of the line but is passed
                                    // as the third argument, before rotation and position.
                                    shape = new ExtrudedSolidShapeDefinition(Helper.ToInt(parts[0]), Helper.ToInt(parts[2]), Helper.ToDouble(parts[3]), singlePoints,
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6]))),
                                        new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]))
                                        );
                                    break;
                                case "PlaceLine":
                                    List<Vector3D> points1 = new List<Vector3D>();
                                    // Rotation comes first here, in parts[2..4], then position in
                                    // parts[5..7], then x,y,z triples from parts[8]. For example,
                                    // 14 tokens give (14 - 8) / 3 = 2 points, and leftover tokens
                                    // are ignored.
                                    for (int i = 0; i < (parts.Length - 8) / 3; i++)
                                        points1.Add(new Vector3D(Helper.ToDouble(parts[8 + i * 3]), Helper.ToDouble(parts[8 + i * 3 + 1]), Helper.ToDouble(parts[8 + i * 3 + 2])));

                                    shape = new LineShapeDefinition(Helper.ToInt(parts[0]), points1,
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])), Helper.ToRad(Helper.ToDouble(parts[4]))),
                                        new Vector3D(Helper.ToDouble(parts[5]), Helper.ToDouble(parts[6]), Helper.ToDouble(parts[7]))
                                        );
                                    break;
                                case "PlaceDetectionCircles":
                                    List<Circle3D> circles = new List<Circle3D>();
                                    // Each circle takes six tokens after id and command: radius,
                                    // two angles, and centre x, y, z. 14 tokens give (14 - 2) / 6
                                    // = 2 circles. This command has no shape-wide rotation or
                                    // position.
                                    for (int i = 0; i < (parts.Length - 2) / 6; i++)
                                    {
                                        double r = Helper.ToDouble(parts[2 + i * 6]);
                                        // Only two angles are given; they go into Y and Z after
                                        // ToRad, and X is always 0.
                                        Vector3D Normal = new Vector3D(0, Helper.ToRad(Helper.ToDouble(parts[2 + i * 6 + 1])), Helper.ToRad(Helper.ToDouble(parts[2 + i * 6 + 2])));
                                        Vector3D Center = new Vector3D(Helper.ToDouble(parts[2 + i * 6 + 3]), Helper.ToDouble(parts[2 + i * 6 + 4]), Helper.ToDouble(parts[2 + i * 6 + 5]));
                                        circles.Add(new Circle3D(r, Normal, Center));
                                    }

                                    shape = new DetectionCirclesShapeDefinition(Helper.ToInt(parts[0]), circles);
                                    break;
                                case "PlacePolygonObject":
                                    // The outer x,y,z triples fill the first half of the numbers,
                                    // the inner triples the second half.
                                    List<Vector3D> polygonPoints = new List<Vector3D>();
                                    List<Vector3D> innerPoints = new List<Vector3D>();
                                    // The split point is (parts.Length - 2) / 6 triples, rounded
                                    // down. For example, 17 tokens hold 15 numbers, which make 5
                                    // triples; 15 / 6 = 2, so two triples go to the outer list and
                                    // three to the inner list. Numbers left over after the last
                                    // whole triple are ignored.
                                    for (int i = 0; i < (parts.Length - 2) / 3; i++)
                                        (i < (parts.Length - 2) / 6 ? polygonPoints : innerPoints).Add(new Vector3D(Helper.ToDouble(parts[2 + i * 3]), Helper.ToDouble(parts[3 + i * 3]), Helper.ToDouble(parts[4 + i * 3])));
                                    shape = new PolygonObjectShapeDefinition(Helper.ToInt(parts[0]), polygonPoints, innerPoints);
                                    break;
                                case "PlaceHexagonalSolid":
                                    // Ten tokens: two scalars, rotation in parts[4..6], position
                                    // in parts[7..9].
                                    shape = new HexagonalSolidShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6]))),
                                        new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]))
                                        );
                                    break;
                                case "PlaceOctagonalSolid":
                                    // Same ten-token layout as PlaceHexagonalSolid.
                                    shape = new OctagonalSolidShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6]))),
                                        new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]))
                                        );
                                    break;
                                case "PlaceRectangularTorus":
                                    // Twelve tokens: one angle in parts[2], three scalars in
                                    // parts[3..5], rotation in parts[6..8], position in
                                    // parts[9..11].
                                    shape = new RectangularTorusShapeDefinition(Helper.ToInt(parts[0]), Helper.ToRad(Helper.ToDouble(parts[2])),
                                        Helper.ToDouble(parts[3]),
                                        Helper.ToDouble(parts[4]),
                                        Helper.ToDouble(parts[5]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[6])), Helper.ToRad(Helper.ToDouble(parts[7])), Helper.ToRad(Helper.ToDouble(parts[8]))),
                                        new Vector3D(Helper.ToDouble(parts[9]), Helper.ToDouble(parts[10]), Helper.ToDouble(parts[11]))
                                        );
                                    break;
                                case "PlaceRotationalSolid":
                                    List<Vector2D> points2 = new List<Vector2D>();
                                    // Pairs start at parts[10] and run to the end. The loop reads
                                    // parts[i + 1] without checking, so an odd number of trailing
                                    // tokens runs past the array, the exception is caught and the
                                    // line yields no shape.
                                    for (int i = 10; i < parts.Length; i += 2)
                                        points2.Add(new Vector2D(Helper.ToDouble(parts[i]), Helper.ToDouble(parts[i + 1])));

                                    // The int in parts[3] is passed before the angle in parts[2],
                                    // the reverse of their order on the line.
                                    shape = new RotationalSolidShapeDefinition(Helper.ToInt(parts[0]),
                                        Helper.ToInt(parts[3]),
                                        Helper.ToRad(Helper.ToDouble(parts[2])),
                                        points2,
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6]))),
                                        new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]))
                                        );
                                    break;
                                case "PlaceSphere":
                                    // Nine tokens: a single scalar in parts[2], rotation in
                                    // parts[3..5], position in parts[6..8].
                                    shape = new SphereShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[3])), Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5]))),
                                        new Vector3D(Helper.ToDouble(parts[6]), Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8])));
                                    break;
                                case "PlaceSphericalSegment":
                                    // Thirteen tokens: three angles in parts[2..4], two scalars in
                                    // parts[5..6], rotation in parts[7..9], position in
                                    // parts[10..12].
                                    shape = new SphericalSegmentShapeDefinition(Helper.ToInt(parts[0]), Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])), Helper.ToRad(Helper.ToDouble(parts[4])),
                                        Helper.ToDouble(parts[5]),
                                        Helper.ToDouble(parts[6]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[7])), Helper.ToRad(Helper.ToDouble(parts[8])), Helper.ToRad(Helper.ToDouble(parts[9]))),
                                        new Vector3D(Helper.ToDouble(parts[10]), Helper.ToDouble(parts[11]), Helper.ToDouble(parts[12]))
                                        );
                                    break;
                                case "PlaceTorus":
                                    // Eleven tokens: one angle, two scalars in parts[3..4],
                                    // rotation in parts[5..7], position in parts[8..10].
                                    shape = new TorusShapeDefinition(Helper.ToInt(parts[0]), Helper.ToRad(Helper.ToDouble(parts[2])),
                                        Helper.ToDouble(parts[3]),
                                        Helper.ToDouble(parts[4]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6])), Helper.ToRad(Helper.ToDouble(parts[7]))),
                                        new Vector3D(Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]), Helper.ToDouble(parts[10]))
                                        );
                                    break;
                                case "PlaceTransitionElement":
                                    // Twelve tokens: four scalars in parts[2..5], rotation in
                                    // parts[6..8], position in parts[9..11].
                                    shape = new TransitionElementShapeDefinition(Helper.ToInt(parts[0]),
                                        Helper.ToDouble(parts[2]),
                                        Helper.ToDouble(parts[3]),
                                        Helper.ToDouble(parts[4]),
                                        Helper.ToDouble(parts[5]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[6])), Helper.ToRad(Helper.ToDouble(parts[7])), Helper.ToRad(Helper.ToDouble(parts[8]))),
                                        new Vector3D(Helper.ToDouble(parts[9]), Helper.ToDouble(parts[10]), Helper.ToDouble(parts[11]))
                                        );
                                    break;
                                case "PlaceTriangularSolid":
                                    // Eleven tokens: three scalars, rotation in parts[5..7],
                                    // position in parts[8..10].
                                    shape = new TriangularSolidShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]), Helper.ToDouble(parts[4]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6])), Helper.ToRad(Helper.ToDouble(parts[7]))),
                                        new Vector3D(Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9]), Helper.ToDouble(parts[10]))
                                        );
                                    break;
                                case "PlaceTruncatedRectangularPrism":
                                    // Thirteen tokens: five scalars in parts[2..6], rotation in
                                    // parts[7..9], position in parts[10..12].
                                    shape = new TruncatedRectangularPrismShapeDefinition(Helper.ToInt(parts[0]), Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]), Helper.ToDouble(parts[4]),
                                        Helper.ToDouble(parts[5]),
                                        Helper.ToDouble(parts[6]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[7])), Helper.ToRad(Helper.ToDouble(parts[8])), Helper.ToRad(Helper.ToDouble(parts[9]))),
                                        new Vector3D(Helper.ToDouble(parts[10]), Helper.ToDouble(parts[11]), Helper.ToDouble(parts[12]))
                                        );
                                    break;
                                case "PlaceExtrudedText":
                                    // The next whole line is taken as the text, spaces included,
                                    // and is never parsed as a command; the outer loop resumes
                                    // with the line after it.
                                    enumerator.MoveNext();
                                    string text = enumerator.Current;
                                    shape = new ExtrudedTextShapeDefinition(Helper.ToInt(parts[0]), text, Helper.ToDouble(parts[2]), Helper.ToDouble(parts[3]),
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[4])), Helper.ToRad(Helper.ToDouble(parts[5])), Helper.ToRad(Helper.ToDouble(parts[6]))),
                                        new Vector3D(Helper.ToDouble(parts[7]), Helper.ToDouble(parts[8]), Helper.ToDouble(parts[9])));
                                    break;
                                case "PlacePly":
                                    // The id is read into aspect now because the loop below
                                    // overwrites parts with each PLY line.
                                    int vertices = 0,
                                        faces = 0,
                                        edges = 0,
                                        aspect = Helper.ToInt(parts[0]);
                                    bool found = false;
                                    int startIndex = 0;
                                    // Every following line, header and body, goes into the ply
                                    // buffer. Element counts are added up from the header, so two
                                    // "element vertex" lines add together. Counting starts at
                                    // end_header, which counts as 1, and the block closes once
                                    // end_header plus one line per element has been seen. For
                                    // example, with 8 vertices and 6 faces the block ends at count
                                    // 15, which is the last face line.
                                    while (enumerator.MoveNext())
                                    {
                                        line = enumerator.Current;
                                        parts = line.Split(' ');
                                        // Element lines are expected as "element <name> <count>",
                                        // so the count is parts[2].
                                        if (line.StartsWith("element vertex "))
                                            vertices += Helper.ToInt(parts[2]);
                                        if (line.StartsWith("element face "))
                                            faces += Helper.ToInt(parts[2]);
                                        if (line.StartsWith("element edge "))
                                            edges += Helper.ToInt(parts[2]);
                                        // Lines before end_header are stored but not counted,
                                        // which is why the target adds 1 for end_header itself.
                                        if (line.StartsWith("end_header"))
                                        {
                                            found = true;
                                        }
                                        ply.Add(line);
                                        if (found)
                                        {
                                            startIndex++;
                                            if (startIndex == vertices + faces + edges + 1)
                                            {
                                                // The buffer is cleared only after a finished block
                                                // has been handed to PlacePly, and break returns
                                                // control to the outer loop. If the input ends
                                                // first, the while loop exits with shape still null.
                                                shape = new PlyShapeDefinition(aspect, PlyShapeDefinition.PlacePly(ply));
                                                ply.Clear();
                                                break;
                                            }
                                        }
                                    }

                                    break;
                                case "PlaceUnion":
                                    // Lines are collected up to the first line containing
                                    // "EndUnion" anywhere. That line is consumed but not kept, and
                                    // it ends the collection whichever union it belongs to. With
                                    // no such line, every remaining line is collected.
                                    List<string> lines = new List<string>();
                                    while (enumerator.MoveNext())
                                    {
                                        line = enumerator.Current;
                                        if (line.Contains("EndUnion")) break;

                                        lines.Add(line);
                                    }

                                    // The recursive call returns a deferred sequence: member lines
                                    // are parsed only when it is enumerated, each under that
                                    // call's own try/catch, so a bad member does not void the
                                    // union here.
                                    IEnumerable<ShapeDefinition> definitions = ReadDefinitions(lines);
                                    // In this case parts still holds the PlaceUnion line, because
                                    // the collecting loop never reassigns it; rotation is in
                                    // parts[2..4] and position in parts[5..7].
                                    shape = new UnionShapeDefinition(Helper.ToInt(parts[0]), definitions,
                                        new Vector3D(Helper.ToRad(Helper.ToDouble(parts[2])), Helper.ToRad(Helper.ToDouble(parts[3])), Helper.ToRad(Helper.ToDouble(parts[4]))),
                                        new Vector3D(Helper.ToDouble(parts[5]), Helper.ToDouble(parts[6]), Helper.ToDouble(parts[7]))
                                        );
                                    break;
                            }
                        }
                    }
                    catch
                    {
                    }
                    // A null shape, from an unknown command, a too-short line, a caught exception
                    // or an unfinished PLY block, yields nothing.
                    if (shape != null)
                        yield return shape;
                }
            }
        }

        #endregion
    }
}
