/*
 * Describes a clipping setting. Mode picks the kind of clipping, and a nested descriptor carries
 * the details: VolumeClipping holds a Bounds box, and IntelliClipping holds a list of element
 * strings with an offset. The two descriptors are separate fields, so the one that does not match
 * Mode can stay null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ClippingDescriptor
    {
        [DataMember]
        public ClippingMode Mode;
        [DataMember]
        public VolumeClippingDescriptor VolumeClipping;
        [DataMember]
        public IntelliClippingDescriptor IntelliClipping;

        [Serializable]
        [DataContract]
        public class VolumeClippingDescriptor
        {
            [DataMember]
            public Bounds Bounds;
        }

        [Serializable]
        [DataContract]
        public class IntelliClippingDescriptor
        {
            [DataMember]
            public List<string> Elements;
            [DataMember]
            public double Offset;
        }
    }

    public enum ClippingMode
    {
        None = 0,
        Volume = 1,
        GridMeasure = 2,
        Intelli = 3,
    }
}
