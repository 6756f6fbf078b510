/*
 * A serializable box given by three Vector3 points: its minimum, its centre and its maximum.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model
{
    [Serializable]
    [DataContract]
    public struct Bounds
    {
        [DataMember]
        public Vector3 Min;
        [DataMember]
        public Vector3 Center;
        [DataMember]
        public Vector3 Max;
    }
}
