/*
 * An RGBA colour made of four byte channels, each from 0 to 255, serialized as a data contract.
 * The constructor sets all four in R, G, B, alpha order.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model
{
    [Serializable]
    [DataContract]
    public struct Color
    {
        [DataMember]
        public byte R;
        [DataMember]
        public byte G;
        [DataMember]
        public byte B;
        [DataMember]
        public byte Alpha;

        public Color(byte r, byte g, byte b, byte alpha)
        {
            R = r;
            G = g;
            B = b;
            Alpha = alpha;
        }
    }
}
