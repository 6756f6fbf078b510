/*
 * Holds the content of a configuration file, either as raw bytes or as a Base64 string; both
 * fields are serialized.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class LoadCustomAttributeConfigurationFileParameter
    {
        [DataMember]
        public byte[] Content;
        [DataMember]
        public string ContentBase64;
    }
}
