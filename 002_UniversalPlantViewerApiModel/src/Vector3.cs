/*
 * A serializable vector with three double coordinates: X, Y and Z.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model
{
    [Serializable]
    [DataContract]
    public struct Vector3
    {
        [DataMember]
        public double X;
        [DataMember]
        public double Y;
        [DataMember]
        public double Z;
    }
}
