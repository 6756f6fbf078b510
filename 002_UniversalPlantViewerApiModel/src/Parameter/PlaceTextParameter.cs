/*
 * Parameters for placing a text label: a drawing id, a position, an Euler rotation, the text, an
 * anchor, a colour, a size and a test flag. UnityTextAnchor lists nine anchors on a 3-by-3 grid,
 * where value = row * 3 + column, so MiddleRight = 1*3+2 = 5.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlaceTextParameter
    {
        [DataMember]
        public string DrawingId;
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 EulerRotation;
        [DataMember]
        public string Text;
        [DataMember]
        public UnityTextAnchor Alignment;
        [DataMember]
        public Color Color;
        [DataMember]
        public float Size;
        [DataMember]
        public bool TestMode;
    }

    public enum UnityTextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }
}
