using System;
using System.Collections.Generic;
using BellaFen.Algebra;
using static System.Math;
using static System.Linq.Enumerable;
using static BellaFen.Algebra.Vector3D;

namespace BellaFen.Photogrammetry;

/// <summary>
/// Estimates a camera pose from image directions matched to world points by stepwise search.
/// Position is fitted first from angles between rays, then rotation. Needs at least three mapped
/// coordinates.
/// </summary>
public class CameraPoseGuesser
{
    private enum MoveMode { Rotation, Translation }

    /// <summary>
    /// Converts 2D angles into 3D direction vectors using spherical coordinates.
    /// </summary>
    /// <param name="v">2D point with X and Y components.</param>
    /// <returns>Converted 3D direction vector.</returns>
    private static Vector3D FromSpherical(Vector2D v)
    {
        // X acts as azimuth and Y as elevation, both in degrees, with z = -sin(Y). For example (0,
        // 0) gives (1, 0, 0), (90, 0) gives (0, 1, 0) and (0, 90) gives (0, 0, -1). Components are
        // rounded to three decimals.
        double x = Sin(Helper.ToRad(v.Y) + Helper.ToRad(90.0)) * Cos(Helper.ToRad(v.X));
        double y = Sin(Helper.ToRad(v.Y) + Helper.ToRad(90.0)) * Sin(Helper.ToRad(v.X));
        double z = Cos(Helper.ToRad(v.Y) + Helper.ToRad(90.0));

        return new Vector3D(Round(x, 3), Round(y, 3), Round(z, 3));
    }

    /// <summary>
    /// Calculates the angular distances between all provided vectors.
    /// </summary>
    /// <param name="input">List of directional 3D points.</param>
    /// <returns>Angles list (in degrees).</returns>
    private static List<double> GetAngles(IList<Vector3D> input)
    {
        if (input.Count < 3) throw new ArgumentException();

        List<double> angles = new List<double>();

        // Takes angles between neighbours and closes the ring from last to first, so n vectors
        // give n angles.
        for (int i = 0; i < input.Count - 1; i++)
            angles.Add(input[i].AngleTo(input[i + 1]));

        angles.Add(input[input.Count - 1].AngleTo(input[0]));

        return angles;
    }

    /// <summary>
    /// Gets a list of angles converted from spherical 2D to spherical 3D coordinates.
    /// </summary>
    /// <returns>A list with the calculated angles.</returns>
    private List<double> Angles2d() => GetAngles(MappedCoordinates.Select(mappedCoordinate => FromSpherical(mappedCoordinate.TwoD)).ToList());

    /// <summary>
    ///     Gets a list of angles between a 3D point and each of the points provided.
    /// </summary>
    /// <returns>A list with the calculated angles.</returns>
    private List<double> Angles3d(Vector3D cameraPosition) => 
        GetAngles(MappedCoordinates.Select(mappedCoordinate => mappedCoordinate.ThreeD - cameraPosition).ToList());

    /// <summary>
    ///     Calculates the angular distances of the 2D and 3D points with respect to the camera.
    /// </summary>
    /// <param name="rotation">Estimated rotation.</param>
    /// <param name="translation">Estimated translation.</param>
    /// <returns>A double representing the total angular error.</returns>
    private double AngularError(Vector3D rotation, Vector3D translation)
    {
        Matrix4D rotationMatrix = new Matrix4D(rotation.X, rotation.Y, rotation.Z, 0.0, 0.0, 0.0);

        return MappedCoordinates.Sum(mappedCoordinate =>
        {
            Vector3D member = rotationMatrix.Rotate((mappedCoordinate.ThreeD - translation).Normalized);
            return member.AngleTo(FromSpherical(mappedCoordinate.TwoD).Normalized);
        });
    }

    /// <summary>
    ///     Returns the move that minimizes the total angular error.
    /// </summary>
    /// <param name="moveMode">
    ///     Whether the move is a translation or a rotation.
    /// </param>
    /// <param name="currentPosition">
    ///     The current position (translation) of the camera.
    /// </param>
    /// <param name="currentRotation">
    ///     The current rotation of the camera.
    /// </param>
    /// <param name="distance">
    ///     The maximum distance of a single move.
    /// </param>
    /// <returns>A <see cref="Vector3D"/> representing the move.</returns>
    private Vector3D OptimalMove
        (MoveMode moveMode, Vector3D currentPosition, Vector3D currentRotation, double distance)
    {
        var directions = new[] { Zero, UnityForward, UnityBack, Right, Left, UnityUp, UnityDown };
        double[] errors = new double[directions.Length];

        for (int i = 0; i < directions.Length; i++)
        {
            if (moveMode == MoveMode.Rotation)
            {
                Vector3D newRotation = currentRotation + directions[i] * distance;
                errors[i] = AngularError(newRotation, currentPosition);
            }
            else
            {
                // Angles between rays to the world points do not change when the camera turns, so
                // position can be fitted before rotation.
                List<double> as3d = Angles3d(currentPosition + directions[i] * distance);
                List<double> as2d = Angles2d();

                List<double> delta = as3d
                    .Select((t, j) => (t - as2d[j]) * (t - as2d[j]))
                    .ToList();

                errors[i] = Sqrt(delta.Sum());
            }
        }

        int optimalIndex = 0;

        // The strict comparison keeps the earliest of equal errors, so Zero wins a tie and the
        // caller then shrinks the step.
        for (int i = 0; i < directions.Length; i++)
            if (errors[i] < errors[optimalIndex])
                optimalIndex = i;

        return directions[optimalIndex];
    }

    /// <summary>
    ///     Returns the estimated rotation of the camera using gradient descent.
    /// </summary>
    /// <param name="translation">
    ///     Current translation (position) of the camera.
    /// </param>
    /// <returns>An estimate of the rotation of the camera.</returns>
    private Vector3D GuessRotation(Vector3D translation)
    {
        // Starts unrotated with a step of 0.5 and shrinks it by 0.9 whenever no move helps. About
        // 66 shrinks take it below 0.0005.
        double distance = 0.5;
        var rotation = new Vector3D();

        do
        {
            var move = OptimalMove(MoveMode.Rotation, translation, rotation, distance);

            if (move != Zero)
                rotation += move * distance;
            else
                distance *= 0.9;
        }
        while (distance > 0.0005f);

        return rotation;
    }

    /// <summary>
    /// Returns the camera pose as a <see cref="Matrix4D"/>.
    /// </summary>
    /// <param name="seedPosition">
    /// Optional seed position to help in the calculation.
    /// </param>
    /// <returns>Pose of the camera as a 3D matrix.</returns>
    public Matrix4D Guess(Vector3D? seedPosition)
    {
        // Without a seed the search starts at the centroid of the first three world points. The
        // finer limit below takes about 110 shrinks from 0.5.
        var translation =
            seedPosition ?? (MappedCoordinates[0].ThreeD + MappedCoordinates[1].ThreeD + MappedCoordinates[2].ThreeD) / 3.0;
        double distance = 0.5;

        do
        {
            var move = OptimalMove(MoveMode.Translation, translation, new Vector3D(), distance);
            if (move != Zero)
                translation += move * distance;
            else
                distance *= 0.9;
        }
        while (distance > 0.000005f);
        var rotation = GuessRotation(translation);

        // Ray angles to the first three points are the same from a position and from its mirror
        // image across their plane. Both candidates are fitted, and the one with the smaller
        // rotation error is kept. The mirror is 2 * planePoint - translation.
        var plane = new Plane(MappedCoordinates[0].ThreeD, (MappedCoordinates[1].ThreeD - MappedCoordinates[0].ThreeD) *
            (MappedCoordinates[2].ThreeD - MappedCoordinates[0].ThreeD));
        var planePoint = plane.ClosestPointOnPlane(translation);
        var newTranslation = translation - 2.0 * (translation - planePoint);
        var newRotation = GuessRotation(newTranslation);

        if (AngularError(rotation, translation) > AngularError(newRotation, newTranslation))
        {
            rotation = newRotation;
            translation = newTranslation;
        }

        // Only the translation is rounded, to three decimals.
        return new Matrix4D(rotation.X, rotation.Y, rotation.Z, Round(translation.X, 3), Round(translation.Y, 3),
            Round(translation.Z, 3));
    }

    public List<MappedCoordinates> MappedCoordinates = new List<MappedCoordinates>();
}
