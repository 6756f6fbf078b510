/*
 * Carries one flag that tells the export whether to include all custom attributes.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ExportCustomAttributesParameter
    {
        [DataMember]
        public bool ExportAllAttributes;
    }
}
