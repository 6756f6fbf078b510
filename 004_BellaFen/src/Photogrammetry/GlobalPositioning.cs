/*
 * Turns local model coordinates into north, east and elevation by offsetting them from a base GPS
 * fix tied to a model origin. It uses fixed meters per degree: _l for north, and _w scaled by the
 * cosine of the base latitude for east.
 */
using System;
using BellaFen.Algebra;

namespace BellaFen.Photogrammetry
{
    public class GlobalPositioning
    {
        const double _l = 111133.33333333333; // meters
        const double _w = 111316.66666666667; // meters
        readonly double _mw;

        readonly GlobalPositioningCoordinates _basePosition;
        readonly Vector3D _origin;

        public GlobalPositioning(Vector3D origin, GlobalPositioningCoordinates gps)
        {
            _origin = origin;
            _basePosition = gps;
            // Example: at 60° north the cosine is 0.5, so one degree east spans about 55658
            // meters.
            _mw = Math.Cos(Helper.ToRad(Math.Abs(gps.North))) * _w;
        }

        public GlobalPositioningCoordinates GetGlobalPositioningCoordinates(Vector3D v)
        {
            // North goes in vy, East goes in vx
            var north = _basePosition.North + ((v.Y - _origin.Y) / _l);
            var east = _basePosition.East + ((v.X - _origin.X) / _mw);
            var elevation = _basePosition.Elevation + (v.Z - _origin.Z);
            return new GlobalPositioningCoordinates(north, east, elevation);
        }
    }
}
