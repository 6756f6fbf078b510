/*
 * Sends a list of custom attribute definitions with an update mode. UpdateModes offers Full or
 * Append, and Append is the default because its value is 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UniversalPlantViewerApi.Model.CustomAttributes;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class SetCustomAttributeConfigParameter
    {
        [DataMember]
        public List<Definition> GeneralDefinitions;
        [DataMember]
        public UpdateModes UpdateMode;
    }

    public enum UpdateModes
    {
        Append = 0,
        Full = 1,
    }
}
