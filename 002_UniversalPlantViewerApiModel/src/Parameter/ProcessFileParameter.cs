/*
 * Holds the content of a file to process, sent as raw bytes or as a Base64 string.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ProcessFileParameter
    {
        [DataMember]
        public byte[] Content;
        [DataMember]
        public string ContentBase64;
    }
}
