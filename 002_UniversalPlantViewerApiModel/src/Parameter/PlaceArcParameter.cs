/*
 * Parameters for placing an arc: a drawing id, a position, an Euler rotation, a colour, and the
 * arc's angle and radius.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlaceArcParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 EulerRotation;
        [DataMember]
        public Color Color;
        [DataMember]
        public double Angle;
        [DataMember]
        public double Radius;
    }
}
