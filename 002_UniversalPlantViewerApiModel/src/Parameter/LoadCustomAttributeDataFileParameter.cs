/*
 * Holds the content of a custom attribute data file, as raw bytes or as a Base64 string.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class LoadCustomAttributeDataFileParameter
    {
        [DataMember]
        public byte[] Content;
        [DataMember]
        public string ContentBase64;
    }
}
