/*
 * Parameters for drawing a line through a vertex array, with a drawing id, a width and a colour.
 * It also carries a visibility bitmask and a scale-per-bit value, sent as given.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class DrawLineParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Vector3[] Vertices;
        [DataMember]
        public double Width;
        [DataMember]
        public Color Color;
        [DataMember]
        public int VisibilityBitmask;
        [DataMember]
        public double ScalePerBit;
    }
}
