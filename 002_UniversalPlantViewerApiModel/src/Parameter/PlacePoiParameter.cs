/*
 * Parameters for placing a point of interest: its name, position, rotation, links, key-value
 * attributes, file path, colour, diameter, shape type and parent id. PointOfInterestType chooses
 * between a sphere and a custom mesh, and a Link pairs a display name with a URL.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PlacePoiParameter
    {
        [DataMember]
        public string Name;
        [DataMember]
        public Vector3 Position;
        [DataMember]
        public Vector3 Rotation;
        [DataMember]
        public List<Link> Links;
        [DataMember]
        public List<Attribute> Attributes;
        [DataMember]
        public string FilePath;
        [DataMember]
        public Color Color;
        [DataMember]
        public double Diameter;
        [DataMember]
        public PointOfInterestType Type;
        /// <summary>
        /// The parent id is a long, while the other ids in these parameters are ints or strings.
        /// </summary>
        [DataMember]
        public long ParentId;
    }

    public enum PointOfInterestType
    {
        Sphere = 0,
        CustomMesh = 1,
    }

    [Serializable]
    [DataContract]
    public struct Link
    {
        [DataMember]
        public string Name;
        [DataMember]
        public string Url;
    }
}
