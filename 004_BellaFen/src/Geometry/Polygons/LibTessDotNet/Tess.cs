/*
 * Defines tessellation options for winding rule, output element kind and contour orientation, plus
 * a callback that takes a position, data objects and weights and returns an object.
 */
namespace BellaFen.Geometry.Polygons.LibTessDotNet
{
	public enum WindingRule
	{
		EvenOdd,
		NonZero,
		Positive,
		Negative,
		AbsGeqTwo
	}

	public enum ElementType
	{
		Polygons,
		ConnectedPolygons,
		BoundaryContours
	}

	public enum ContourOrientation
	{
		Original,
		Clockwise,
		CounterClockwise
	}

	public delegate object CombineCallback(Vec3 position, object[] data, double[] weights);
}
