using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

using BellaFen.Utils;
using BellaFen.Algebra;
using BellaFen.Geometry;

using BellaFen.Smart3D;

namespace BellaFen.Geometry.Solids
{
    public class Body
    {
        /// <summary>
        /// Appends each parameter to text after a single space and returns the result. Each element
        /// is first replaced by 0.001 if it is NaN, then rounded to three decimals, and the rounded
        /// value is written back into the caller's array. Numbers are written with the current
        /// culture, and the final Replace turns every comma in the whole string, prefix included,
        /// into a dot, so a decimal-comma culture still yields dot decimals. Example: "A Place"
        /// with {2.34567, NaN} gives "A Place 2.346 0.001" and leaves the array as {2.346, 0.001}.
        /// </summary>
        public static string CommandString(string text, ref double[] parameters)
        {
            string val = text;
            for (int i = 0; i <= (parameters.Length - 1); i++)
            {
                if (double.IsNaN(parameters[i]))
                {
                    parameters[i] = 0.001;
                }
                parameters[i] = Math.Round(parameters[i], 3);
                val = val + " " + parameters[i];
            }
            val = val.Replace(",", ".");
            return val;
        }

        /// <summary>
        /// Returns true when V has been set to null. Otherwise the body is visible exactly when V's
        /// value converts to a non-zero number, so a value of 0 hides it.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (V == null)
                {
                    return true;
                }

                return (Helper.ToDouble(V.NumericValue) != 0);
            }
        }

        public double GlobalScale;

        /// <summary>
        /// Reads CHoles as consecutive triples of diameter, X and Y, and returns one circle per
        /// complete triple with radius half the diameter. Null or empty CHoles yields an empty
        /// list, and a trailing one or two cells that don't complete a triple are ignored. Example:
        /// seven cells give floor(7/3) = 2 circles, from cells 0–2 and 3–5, and cell 6 is dropped.
        /// </summary>
        public List<Algebra.Circle2D> CircularHoles
        {
            get
            {
                List<Circle2D> circles = new List<Circle2D>();
                if (CHoles == null)
                {
                    return circles;
                }
                if (CHoles.Count <= 0)
                {
                    return circles;
                }
                for (int i = 0; (i
                            <= ((Math.Floor(((double)CHoles.Count) / 3) - 1))); i++)
                {
                    circles.Add(new Circle2D()
                    {
                        Position = new Vector2D(double.Parse(CHoles[((i * 3) + 1)].NumericValue), double.Parse(CHoles[((i * 3) + 2)].NumericValue)),
                        Radius = (double.Parse(CHoles[(i * 3)].NumericValue) / 2)
                    });
                }
                return circles;
            }
        }

        public int Aspect;

        /// <summary>
        /// Read by index as sixteen elements. Elements 12, 13 and 14 are taken as the translation.
        /// The ToString overrides emit the matrix as four brace groups
        /// {0,4,8,12}{1,5,9,13}{2,6,10,14}{3,7,11,15}, so the translation ends each of the first
        /// three groups.
        /// </summary>
        public Matrix4D TransformationMatrix;

        public Matrix4D TransformationMatrix2;

        public Matrix4D TransformationMatrix3;

        /// <summary>
        /// Channel bytes run from 0 to 255. The ToString overrides divide each channel by 255 for
        /// glColor4d, so 255 becomes 1 and 128 about 0.502.
        /// </summary>
        public UnityEngine.Color32 Color;

        public void SetColor(byte r, byte g, byte b, byte a)
        {
            Color = new UnityEngine.Color32(r, g, b, a);
        }

        public TreeCell V = new TreeCell();

        public List<TreeCell> Vertices = new List<TreeCell>();

        /// <summary>
        /// Flat list read three cells at a time by CircularHoles: the diameter, then X, then Y of
        /// each hole.
        /// </summary>
        public List<TreeCell> CHoles = new List<TreeCell>();

        public List<TreeCell> Vertices2 = new List<TreeCell>();

        public TreeCell A1Max = new TreeCell();

        public TreeCell A1Min = new TreeCell();

        public TreeCell L1Max = new TreeCell();

        public TreeCell L1Min = new TreeCell();

        public TreeCell UsesParameter = new TreeCell();

        public TreeCell A1 = new TreeCell();

        public double Angle1Maximum
        {
            get
            {
                return Helper.ToDouble(A1Max.NumericValue);
            }
        }

        public double Angle1Minimum
        {
            get
            {
                return Helper.ToDouble(A1Min.NumericValue);
            }
        }

        public double Length1Maximum
        {
            get
            {
                return Helper.ToDouble(L1Max.NumericValue);
            }
        }

        public double Length1Minimum
        {
            get
            {
                return Helper.ToDouble(L1Min.NumericValue);
            }
        }

        public double Angle1
        {
            get
            {
                return Helper.ToDouble(A1.NumericValue);
            }
        }

        public TreeCell A2 = new TreeCell();

        public double Angle2
        {
            get
            {
                return Helper.ToDouble(A2.NumericValue);
            }
        }

        public TreeCell A3 = new TreeCell();

        public double Angle3
        {
            get
            {
                return Helper.ToDouble(A3.NumericValue);
            }
        }

        public TreeCell D1 = new TreeCell();

        public double Diameter1
        {
            get
            {
                return Helper.ToDouble(D1.NumericValue);
            }
        }

        public TreeCell D2 = new TreeCell();

        public double Diameter2
        {
            get
            {
                return Helper.ToDouble(D2.NumericValue);
            }
        }

        public TreeCell Ar1 = new TreeCell();

        public double AspectRatio1
        {
            get
            {
                return Helper.ToDouble(Ar1.NumericValue);
            }
        }

        public TreeCell Ar2 = new TreeCell();

        public double AspectRatio2
        {
            get
            {
                return Helper.ToDouble(Ar2.NumericValue);
            }
        }

        public TreeCell L1 = new TreeCell();

        public double Length1
        {
            get
            {
                return Helper.ToDouble(L1.NumericValue);
            }
        }

        public TreeCell L2 = new TreeCell();

        public double Length2
        {
            get
            {
                return Helper.ToDouble(L2.NumericValue);
            }
        }

        public TreeCell L3 = new TreeCell();

        public double Length3
        {
            get
            {
                return Helper.ToDouble(L3.NumericValue);
            }
        }

        public TreeCell L4 = new TreeCell();

        public double Length4
        {
            get
            {
                return Helper.ToDouble(L4.NumericValue);
            }
        }

        public TreeCell L5 = new TreeCell();

        public double Length5
        {
            get
            {
                return Helper.ToDouble(L5.NumericValue);
            }
        }

        public TreeCell L6 = new TreeCell();

        public double Length6
        {
            get
            {
                return Helper.ToDouble(L6.NumericValue);
            }
        }

        public TreeCell L7 = new TreeCell();

        public double Length7
        {
            get
            {
                return Helper.ToDouble(L7.NumericValue);
            }
        }

        public TreeCell R1 = new TreeCell();

        public double Radius1
        {
            get
            {
                return Helper.ToDouble(R1.NumericValue);
            }
        }

        public TreeCell EndType = new TreeCell();

        public TreeCell T1 = new TreeCell();

        /// <summary>
        /// Returns T1's NumericValue text as is, with no numeric conversion.
        /// </summary>
        public string Text
        {
            get
            {
                return T1.NumericValue;
            }
        }

        public TreeCell BSplineDegree = new TreeCell();

        /// <summary>
        /// Falls back to 1 only when the BSplineDegree field itself has been set to null; otherwise
        /// the cell's value goes through Helper.ToInt.
        /// </summary>
        public int BSplineDegree1
        {
            get
            {
                if (BSplineDegree != null)
                {
                    return Helper.ToInt(BSplineDegree.NumericValue);
                }
                return 1;
            }
        }

        public TreeCell N1 = new TreeCell();

        public TreeCell N2 = new TreeCell();

        public TreeCell N3 = new TreeCell();

        public TreeCell N5 = new TreeCell();

        public TreeCell Or1 = new TreeCell();

        public TreeCell ConduitDiameter = new TreeCell();

        public TreeCell EndPractice = new TreeCell();

        public TreeCell EndPreparation = new TreeCell();

        public TreeCell EndStandard = new TreeCell();

        public TreeCell HubOutsideDiameter = new TreeCell();

        public TreeCell HubThickness = new TreeCell();

        /// <summary>
        /// Builds a new vector from matrix elements 12, 13 and 14 on each read, so assigning to the
        /// returned vector does not change the matrix.
        /// </summary>
        public Vector3D Translation
        {
            get
            {
                Vector3D tmp = new Vector3D();
                tmp.X = TransformationMatrix[12];
                tmp.Y = TransformationMatrix[13];
                tmp.Z = TransformationMatrix[14];
                return tmp;
            }
        }

        public Vector3D Rotation
        {
            get
            {
                return TransformationMatrix.Angles();
            }
        }

        public TreeCell IdPort = new TreeCell();

        public TreeCell Ncd = new TreeCell();

        public TreeCell NcdUnitType = new TreeCell();

        public TreeCell PortIndex = new TreeCell();

        public TreeCell ResourceMgr = new TreeCell();

        public TreeCell SchedulePractice = new TreeCell();

        public TreeCell ScheduleThickness = new TreeCell();

        public TreeCell WallThickness = new TreeCell();

        public TreeCell Area = new TreeCell();

        public TreeCell Diameter = new TreeCell();

        public TreeCell PortStatus = new TreeCell();

        public TreeCell PortType = new TreeCell();

        public TreeCell Subtype = new TreeCell();

        public TreeCell Terminal = new TreeCell();

        public TreeCell Tightness = new TreeCell();

        public TreeCell ActualDepth = new TreeCell();

        public TreeCell ActualWidth = new TreeCell();

        public TreeCell LoadDepth = new TreeCell();

        public TreeCell LoadWidth = new TreeCell();

        public TreeCell NominalDepth = new TreeCell();

        public TreeCell NominalWidth = new TreeCell();

        public TreeCell FlangeOrHubOutsideDiameter = new TreeCell();

        public TreeCell FlangeOrHubThickness = new TreeCell();

        public TreeCell FlangeOrMechanicalGrooveWidth = new TreeCell();

        public TreeCell FlangeProjection = new TreeCell();

        public TreeCell FlangeProjectionOrSocketOffset = new TreeCell();

        public TreeCell FlowDirection = new TreeCell();

        public TreeCell LinerThicknessAtFaceOfFlange = new TreeCell();

        public TreeCell LinerThicknessAtInsideDiameter = new TreeCell();

        public TreeCell NpdUnitType = new TreeCell();

        public string Npd;

        public TreeCell PipingInsideDiameter = new TreeCell();

        public TreeCell PipingOutsideDiameter = new TreeCell();

        public TreeCell PipingPointBasis = new TreeCell();

        public TreeCell PressureRating = new TreeCell();

        public TreeCell RaisedFaceOrSocketDiameter = new TreeCell();

        public TreeCell RatingPractice = new TreeCell();

        public TreeCell ReinforcedWallThickness = new TreeCell();

        public TreeCell SeatingDepth = new TreeCell();

        public TreeCell SeatingOrGrooveOrSocketDepth = new TreeCell();

        public TreeCell TerminationClass = new TreeCell();

        public TreeCell TerminationSubclass = new TreeCell();

        public TreeCell WallThicknessOrGrooveSetback = new TreeCell();

        public TreeCell BoltCircleDiameter = new TreeCell();

        public TreeCell DefaultFoundation = new TreeCell();

        public TreeCell FootprintOffset = new TreeCell();

        public TreeCell HolesDistanceX = new TreeCell();

        public TreeCell HolesDistanceY = new TreeCell();

        public TreeCell HolesNumberX = new TreeCell();

        public TreeCell HolesNumberY = new TreeCell();

        public TreeCell LinerThickness = new TreeCell();

        public TreeCell NumberOfHoles = new TreeCell();

        public TreeCell Type = new TreeCell();

        public TreeCell CornerRadius = new TreeCell();

        public TreeCell CenterPointOffset = new TreeCell();

        public TreeCell CrossSectionShape = new TreeCell();

        public TreeCell Depth = new TreeCell();

        public TreeCell DimensionBaseOuter = new TreeCell();

        public TreeCell EndPrep = new TreeCell();

        public TreeCell FlangeWidth = new TreeCell();

        public TreeCell PortDepth = new TreeCell();

        public TreeCell SymbolDefinition = new TreeCell();

        public TreeCell Thickness = new TreeCell();

        public TreeCell Width = new TreeCell();

        public TreeCell ConnectorName = new TreeCell();

        public string AspectName;

        public string ForLoopName;

        public bool ShowLocalCoordinates;

        public string[] TranslationStrings;

        public string[] RotationStrings;


        public string[] Transformations;

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Does nothing in Body, and none of the shape classes here override it.
        /// </summary>
        public virtual void Code()
        {
        }
    }
    /// <summary>
    /// Box in its local frame: X runs from 0 to L1, Y is centred on 0 with extent L3, and Z is
    /// centred on 0 with extent L2. Example: L1 = 2, L2 = 1, L3 = 0.5 gives X from 0 to 2, Y ±0.25
    /// and Z ±0.5.
    /// </summary>
    public class Box : Body
    {

        /// <summary>
        /// Emits all six faces as two triangle strips of eight vertices each. They sit between a
        /// push and a pop, so whatever runs the script gets its matrix back after this body.
        /// </summary>
        public override string ToString()
        {
            List<string> value = new List<string>();
            double length = Helper.ToDouble(this.L1.NumericValue);
            double width = Helper.ToDouble(this.L2.NumericValue);
            double height = Helper.ToDouble(this.L3.NumericValue);
            value.Add("glPushMatrix()");
            // Matrix elements are rounded to four decimals and written with the invariant culture,
            // so the text uses dot decimals whatever the locale.
            value.Add("glMultMatrixd({" + (Math.Round(base.TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture)) + "," + Math.Round(base.TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture) + "}{" + Math.Round(base.TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture)) + "}{" + Math.Round(base.TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture)) + "," + Math.Round(base.TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture) + "}{" + (Math.Round(base.TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture)) + "," + Math.Round(base.TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture) + "})");
            value.Add("glColor4d(" + (this.Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            // The first strip walks the bottom face (Y = -height/2), up the X = length end and
            // over the top face (Y = +height/2). Consecutive vertex pairs share an edge, as a
            // triangle strip needs.
            value.Add("glBegin(5)");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glEnd()");
            // The second strip covers the +Z side, the X = 0 end and the -Z side in that order,
            // completing the faces the first strip leaves open.
            value.Add("glBegin(5)");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + 0.0.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (-height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + (height / 2.0).ToString(CultureInfo.InvariantCulture) + "," + (-width / 2.0).ToString(CultureInfo.InvariantCulture) + ")");
            value.Add("glEnd()");
            value.Add("glPopMatrix()");
            // Lines are joined with "\n", with no trailing newline.
            return string.Join("\n", value.ToArray());
        }
    }
    /// <summary>
    /// Frustum along local X, from a circle of diameter D1 at X = 0 to a circle of diameter D2 at X
    /// = L1. A D2 of 0 collapses the far end to a point.
    /// </summary>
    public class Cone : Body
    {
        /// <summary>
        /// Emits one side strip and two cap fans. With D1 = 5 there are 18 segments, so the strip
        /// gets 2 × 19 vertices and each fan gets 1 + 19.
        /// </summary>
        public override string ToString()
        {
            List<string> value = new List<string>();
            // 8 segments below a D1 of 0.1, 18 below 10, 36 below 100, else 72.
            int segments = 72;

            if (Helper.ToDouble(D1.NumericValue) < .1)
                segments = 8;
            else if (Helper.ToDouble(D1.NumericValue) < 10)
                segments = 18;
            else if (Helper.ToDouble(D1.NumericValue) < 100)
                segments = 36;
            value.Add("glPushMatrix()");
            // Unlike Box and Cylinder, matrix elements are written unrounded, though still with
            // the invariant culture.
            value.Add("glMultMatrixd( { " + this.TransformationMatrix[0].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[4].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[8].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[12].ToString(CultureInfo.InvariantCulture) + "} {" + this.TransformationMatrix[1].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[5].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[9].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[13].ToString(CultureInfo.InvariantCulture) + "} {" + this.TransformationMatrix[2].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[6].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[10].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[14].ToString(CultureInfo.InvariantCulture) + "} {" + this.TransformationMatrix[3].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[7].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[11].ToString(CultureInfo.InvariantCulture) + "," + this.TransformationMatrix[15].ToString(CultureInfo.InvariantCulture) + "} )");
            value.Add("glColor4d(" + ((double)this.Color.r / 255).ToString(CultureInfo.InvariantCulture) + "," + ((double)this.Color.g / 255).ToString(CultureInfo.InvariantCulture) + "," + ((double)this.Color.b / 255).ToString(CultureInfo.InvariantCulture) + "," + ((double)this.Color.a / 255).ToString(CultureInfo.InvariantCulture) + ")");
            double length = Helper.ToDouble(this.L1.NumericValue);
            double radius1 = Helper.ToDouble(this.D1.NumericValue) / 2.0;
            double radius2 = Helper.ToDouble(this.D2.NumericValue) / 2.0;
            value.Add("glBegin(5)");
            // Runs segments + 1 times so the last base point lands back at angle 2π, closing the
            // ring.
            for (int index = 0; index <= segments; index++)
            {
                double angle = ((double)index / (segments) * (2.0 * Math.PI));
                // Each pair joins the base point at step index with the far-end point at step
                // index + 1. The far circle is therefore sampled one step ahead, and its last
                // point lies one step past 2π.
                double nextAngle = ((double)(index + 1) / (segments) * (2.0 * Math.PI));
                double x = Math.Cos(angle) * radius1;
                double y = Math.Sin(angle) * radius1;
                double nextX = Math.Cos(nextAngle) * radius2;
                value.Add("glVertex3f(0," + x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + ")");
                value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + nextX.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin(((double)(index + 1) / (segments) * (2.0 * Math.PI))) * radius2).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            // Base cap: a fan centred at the origin, around the D1 circle.
            value.Add("glBegin(6)");
            value.Add("glVertex3f(0,0,0)");
            for (int index = 0; index <= segments; index++)
            {
                double x = Math.Cos(((double)index / (segments) * (2.0 * Math.PI))) * radius1;
                // The sine is negated here, while the side strip uses it unnegated. This fan
                // therefore travels the base circle in the opposite direction to the far cap fan.
                value.Add("glVertex3f(0," + x.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius1).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            // Far cap: a fan centred at (L1, 0, 0), using the same index + 1 sampling as the side
            // strip's far points.
            value.Add("glBegin(6)");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + ",0,0)");
            for (int index = 0; index <= segments; index++)
            {
                double nextX = Math.Cos(((double)(index + 1) / (segments) * (2.0 * Math.PI))) * radius2;
                value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + nextX.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin(((double)(index + 1) / (segments) * (2.0 * Math.PI))) * radius2).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glPopMatrix()");
            return string.Join("\n", value.ToArray());
        }
    }
    /// <summary>
    /// Straight cylinder along local X from 0 to L1, with diameter D1 at both ends.
    /// </summary>
    public class Cylinder : Body
    {

        public override string ToString()
        {
            List<string> value = new List<string>();
            // Segment count as in Cone.
            int segments = 72;

            if (Helper.ToDouble(D1.NumericValue) < .1)
                segments = 8;
            else if (Helper.ToDouble(D1.NumericValue) < 10)
                segments = 18;
            else if (Helper.ToDouble(D1.NumericValue) < 100)
                segments = 36;

            value.Add("glPushMatrix()");
            // Matrix elements are rounded to four decimals, as in Box.
            value.Add("glMultMatrixd({" + (Math.Round(base.TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture))) + "}{" + Math.Round(base.TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture)) + "}{" + Math.Round(base.TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture)) + "}{" + Math.Round(base.TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture)) + "})");
            value.Add("glColor4d(" + (this.Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            double length = Helper.ToDouble(this.L1.NumericValue);
            double radius1 = Helper.ToDouble(this.D1.NumericValue) / 2.0;
            // radius2 is read from D1 as well, so D2 has no effect on this shape.
            double radius2 = Helper.ToDouble(this.D1.NumericValue) / 2.0;
            value.Add("glBegin(5)");
            for (int index = 0; index <= segments; index++)
            {
                double angle = ((double)index / (segments) * (2.0 * Math.PI));
                double nextAngle = ((double)(index + 1) / (segments) * (2.0 * Math.PI));
                double x = Math.Cos(angle) * radius1;
                double y = Math.Sin(angle) * radius1;
                double nextX = Math.Cos(nextAngle) * radius2;
                // Z is negated on both rims, so this side strip runs the opposite way round from
                // Cone's side strip.
                value.Add("glVertex3f(0," + x.ToString(CultureInfo.InvariantCulture) + "," + (-y).ToString(CultureInfo.InvariantCulture) + ")");
                value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + nextX.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin(((double)(index + 1) / (segments) * (2.0 * Math.PI))) * radius2).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glBegin(6)");
            value.Add("glVertex3f(0,0,0)");
            for (int index = 0; index <= segments; index++)
            {
                double x = Math.Cos(((double)index / (segments) * (2.0 * Math.PI))) * radius1;
                // Here the base fan uses the unnegated sine and the far cap the negated one, the
                // reverse of Cone.
                value.Add("glVertex3f(0," + x.ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius1).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glBegin(6)");
            value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + ",0,0)");
            for (int index = 0; index <= segments; index++)
            {
                double nextX = Math.Cos(((double)(index + 1) / (segments) * (2.0 * Math.PI))) * radius2;
                value.Add("glVertex3f(" + length.ToString(CultureInfo.InvariantCulture) + "," + nextX.ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin(((double)(index + 1) / (segments) * (2.0 * Math.PI))) * radius2).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glPopMatrix()");
            return string.Join("\n", value.ToArray());
        }
    }
    /// <summary>
    /// Cone whose end circles can be tilted and offset from each other. The start circle of
    /// diameter D1 is centred at the origin, and the end circle of diameter D2 at (L1, -offsetY,
    /// -offsetZ).
    /// </summary>
    public class EccentricCircularCone : Body
    {

        public override string ToString()
        {
            List<string> value = new List<string>();
            // A1 and A2 go straight into Math.Sin and Math.Cos, so they are taken as radians. Each
            // one turns its circle about the Y axis, and 0 keeps the circle in the Y–Z plane.
            double angle1 = Helper.ToDouble(this.A1.NumericValue);
            double angle2 = Helper.ToDouble(this.A2.NumericValue);
            double length1 = Helper.ToDouble(this.L1.NumericValue);
            double length2 = Helper.ToDouble(this.L2.NumericValue);
            double length3 = Helper.ToDouble(this.L3.NumericValue);
            double radius1 = Helper.ToDouble(this.D1.NumericValue) / 2.0;
            double radius2 = Helper.ToDouble(this.D2.NumericValue) / 2.0;
            // The segment count is chosen from D1 only, with the same thresholds as Cone.
            int segments = 72;
            if (Helper.ToDouble(D1.NumericValue) < .1)
                segments = 8;
            else if (Helper.ToDouble(D1.NumericValue) < 10)
                segments = 18;
            else if (Helper.ToDouble(D1.NumericValue) < 100)
                segments = 36;
            value.Add("glPushMatrix()");
            value.Add("glMultMatrixd({" + (Math.Round(base.TransformationMatrix[0], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[4], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[8], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[12], 4).ToString(CultureInfo.InvariantCulture))) + "}{" + Math.Round(base.TransformationMatrix[1], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[5], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[9], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[13], 4).ToString(CultureInfo.InvariantCulture)) + "}{" + Math.Round(base.TransformationMatrix[2], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[6], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[10], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[14], 4).ToString(CultureInfo.InvariantCulture)) + "}{" + Math.Round(base.TransformationMatrix[3], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[7], 4).ToString(CultureInfo.InvariantCulture) + "," + (Math.Round(base.TransformationMatrix[11], 4).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(base.TransformationMatrix[15], 4).ToString(CultureInfo.InvariantCulture)) + "})");
            value.Add("glColor4d(" + (this.Color.r / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.g / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.b / 255.0).ToString(CultureInfo.InvariantCulture) + "," + (this.Color.a / 255.0).ToString(CultureInfo.InvariantCulture) + ")");
            // Both offsets are zero when L2 and L3 equal r1 - r2. Example: r1 = 5, r2 = 3, L2 = 2
            // and L3 = 0 give offsetY = 0 and offsetZ = 2, so the end circle's centre sits at (L1,
            // 0, -2).
            double offsetZ = (radius1 - radius2) - length3;
            double offsetY = (radius1 - radius2) - length2;
            value.Add("glBegin(5)");
            // In all three loops of this method, index counts down from segments to 0.
            for (int index = segments; index >= 0; index--)
            {
                // Start-circle point: the circle point (0, r1·cos t, r1·sin t) turned about Y by
                // angle1.
                value.Add("glVertex3f(" + (Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius1 * Math.Sin(angle1)).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(((double)index / (segments) * (2.0 * Math.PI))) * radius1).ToString(CultureInfo.InvariantCulture) + "," + (Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius1 * Math.Cos(angle1)).ToString(CultureInfo.InvariantCulture) + ")");
                // End-circle point for the same step, turned about Y by angle2, then shifted by L1
                // along X and by -offsetY and -offsetZ. Both rims use the same step here, unlike
                // Cone's one-step lag.
                value.Add("glVertex3f(" + ((Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius2 * Math.Sin(angle2)) + length1).ToString(CultureInfo.InvariantCulture) + "," + ((Math.Cos(((double)index / (segments) * (2.0 * Math.PI))) * radius2) - offsetY).ToString(CultureInfo.InvariantCulture) + "," + ((Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius2 * Math.Cos(angle2)) - offsetZ).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glBegin(6)");
            value.Add("glVertex3f(0, 0, 0)");
            for (int index = segments; index >= 0; index--)
            {
                // Negating the sine in X and Z gives the same start circle traversed in the
                // opposite direction from the side strip's start rim.
                value.Add("glVertex3f(" + (-Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius1 * Math.Sin(angle1)).ToString(CultureInfo.InvariantCulture) + "," + (Math.Cos(((double)index / (segments) * (2.0 * Math.PI))) * radius1).ToString(CultureInfo.InvariantCulture) + "," + (-Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius1 * Math.Cos(angle1)).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glBegin(6)");
            // End cap: a fan centred at the shifted end-circle centre, reusing the side strip's
            // end-circle points.
            value.Add("glVertex3f(" + length1.ToString(CultureInfo.InvariantCulture) + "," + (-offsetY).ToString(CultureInfo.InvariantCulture) + "," + (-offsetZ).ToString(CultureInfo.InvariantCulture) + ")");
            for (int index = segments; index >= 0; index--)
            {
                value.Add("glVertex3f(" + ((Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius2 * Math.Sin(angle2)) + length1).ToString(CultureInfo.InvariantCulture) + "," + ((Math.Cos(((double)index / (segments) * (2.0 * Math.PI))) * radius2) - offsetY).ToString(CultureInfo.InvariantCulture) + "," + ((Math.Sin(((double)index / (segments) * (2.0 * Math.PI))) * radius2 * Math.Cos(angle2)) - offsetZ).ToString(CultureInfo.InvariantCulture) + ")");
            }
            value.Add("glEnd()");
            value.Add("glPopMatrix()");
            return string.Join("\n", value.ToArray());
        }

        /// <summary>
        /// Builds a placement command for an eccentric cone from two radii, an orientation and two
        /// points, without touching any Body instance. It fills thirteen slots: diameters in 2 and
        /// 3, the length along the axis in 4, offsets in 5 and 6, three angles in 7 to 9, and
        /// point1 in 10 to 12. The text is aspect.ToString() plus " PlaceEccentricCircularCone",
        /// followed by the numbers as CommandString formats them.
        /// </summary>
        public static string SuperSymbolCommand(Aspects aspect, double radius1, double radius2, QuaternionD boundQuad, Vector3D point1, Vector3D point2)
        {

            double[,] rotMatrix = boundQuad.Convert2Rot();
            // The axis is the third column of the rotation matrix obtained from boundQuad.
            Vector3D axis = new Vector3D(rotMatrix[0, 2], rotMatrix[1, 2], rotMatrix[2, 2]);
            Vector3D direction = new Vector3D(point1, point2);
            // Flips the axis when the angle between direction and axis exceeds Helper.ToRad(90.0),
            // so the angle below is measured to the half of the axis that direction leans toward.
            if (direction.AngleTo(axis) > Helper.ToRad(90.0))
            {
                axis = -axis;
            }
            double angle = direction.AngleTo(axis);
            // A NaN angle is treated as 0, which makes offset 0 and parameters[4] the full
            // magnitude of direction.
            if (double.IsNaN(angle))
            {
                angle = 0.0;
            }
            // offset is the part of direction across the axis, and parameters[4] the part along
            // it. Example: magnitude 10 at an angle of 0.1 rad gives offset ≈ 0.998 and
            // parameters[4] ≈ 9.950.
            double offset = Math.Sin(angle) * direction.Magnitude;
            double[] parameters = new double[13];
            parameters[2] = radius1 * 2.0;
            // Diameters below 0.0001, zero and negative ones included, are replaced by 0.001.
            // Example: radius1 = 0.00004 doubles to 0.00008, which becomes 0.001.
            if (parameters[2] < 0.0001)
            {
                parameters[2] = 0.001;
            }
            else
            {
                parameters[1] = Helper.ToDeg(0.0);
            }
            parameters[3] = radius2 * 2.0;
            if (parameters[3] < 0.0001)
            {
                parameters[3] = 0.001;
            }
            else
            {
                parameters[0] = Helper.ToDeg(0.0);
            }
            parameters[4] = Math.Round(Math.Cos(angle) * direction.Magnitude, 3);
            parameters[5] = radius1 - radius2;
            // parameters[6] is r1 - r2 minus offset, rounded to three decimals. With r1 = 5, r2 =
            // 3 and offset 0.998 it is 1.002.
            parameters[6] = Math.Round(((radius1 - radius2) - offset), 3);
            // This branch is taken when the axis's X and Y both round to 0 at two decimals, that
            // is, when the axis lies close to the Z direction. The & operator evaluates both
            // tests.
            if ((((Math.Round(axis.Y, 2) == 0.0) & (Math.Round(axis.X, 2) == 0.0)) == true))
            {
                if (angle < 0.01)
                {
                    parameters[7] = 0.0;
                }
                else
                {
                    // The angle of direction's X–Y projection via Atan2, with X multiplied by the
                    // sign of axis.Z. Angles under 0.01 rad leave parameters[7] at 0.
                    parameters[7] = Helper.ToDeg(Math.Atan2(direction.Y, (direction.X * Math.Sign(axis.Z))));
                }
                parameters[9] = 0.0;
                // Only the sign of axis.Z matters here: a positive Z gives -90 and a negative Z
                // gives 90. parameters[9] is 0 in this branch.
                parameters[8] = -90 * Math.Sign(axis.Z);
            }
            else
            {
                if (angle < 0.01)
                {
                    parameters[7] = 0.0;
                }
                else
                {
                    // parameters[7] is the angle between two Vector3D products: axis with (0, 0,
                    // -1), and axis with direction. It is negated when axis is at least 0.01 from
                    // the product of those two.
                    Vector3D down = new Vector3D(0.0, 0.0, -1.0);
                    Vector3D reference = axis * down;
                    Vector3D normal = axis * direction;
                    parameters[7] = Helper.ToDeg(reference.AngleTo(normal));
                    if (axis.AngleTo(reference * normal) >= 0.01)
                    {
                        parameters[7] = -parameters[7];
                    }
                }
                // parameters[8] is Atan2 of -axis.Z against the axis's length in the X–Y plane,
                // and parameters[9] is Atan2 of axis.Y against axis.X, both passed through
                // Helper.ToDeg. Example: axis (1, 0, 0) gives Atan2 results of 0 and 0, and axis
                // (0, 1, 0) gives 0 and π/2.
                parameters[8] = Helper.ToDeg(Math.Atan2(-axis.Z, Math.Sqrt(Math.Pow(axis.X, 2.0) + Math.Pow(axis.Y, 2.0))));
                parameters[9] = Helper.ToDeg(Math.Atan2(axis.Y, axis.X));
            }
            // Slots 10 to 12 carry point1's coordinates unchanged.
            parameters[10] = point1.X;
            parameters[11] = point1.Y;
            parameters[12] = point1.Z;
            // CommandString rounds every slot to three decimals and replaces NaN with 0.001, so
            // the slots already rounded above keep their values.
            return Body.CommandString(aspect.ToString() + " PlaceEccentricCircularCone", ref parameters);
        }
    }

}
