/*
 * Data contracts that describe one custom attribute. A Definition gives its name, its data type,
 * three untyped string parameters, a read-only flag and a list of source definitions. Each source
 * definition names a source attribute with a filter and a default value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.CustomAttributes
{
    [Serializable]
    [DataContract]
    public class Definition
    {
        [DataMember]
        public string Name;
        [DataMember]
        public CustomAttributeDataType Mode;
        [DataMember]
        public string Parameter1;
        [DataMember]
        public string Parameter2;
        [DataMember]
        public string Parameter3;
        [DataMember]
        public bool ReadOnly;
        [DataMember]
        public List<CustomAttributeSourceDefinition> SourceDefinitions;
    }

    /// <summary>
    /// The numeric values are set explicitly, so the numbers sent for each data type stay fixed
    /// even if the members are reordered.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum CustomAttributeDataType
    {
        Calculation = 0,
        CodeList = 1,
        FreeText = 2,
        Numeric = 3,
        Unknown = 4,
        Color = 5,
    }

    [Serializable]
    [DataContract]
    public struct CustomAttributeSourceDefinition
    {
        [DataMember]
        public int Id;
        [DataMember]
        public string SourceAttribute;
        [DataMember]
        public string Filter;
        [DataMember]
        public string DefaultValue;
    }
}
