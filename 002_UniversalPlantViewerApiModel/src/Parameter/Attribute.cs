/*
 * A pair of key and value strings, serialized as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public struct Attribute
    {
        [DataMember]
        public string Key;
        [DataMember]
        public string Value;
    }
}
