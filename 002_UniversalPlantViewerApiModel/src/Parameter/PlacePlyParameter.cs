/*
 * Parameters naming a drawing id, a colour and an array of Vector3 vertices for the shape to
 * place.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlacePlyParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Color Color;
        [DataMember]
        public Vector3[] Vertices;
    }
}
