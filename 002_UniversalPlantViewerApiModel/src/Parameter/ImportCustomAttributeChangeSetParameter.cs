/*
 * Wraps a ChangeSet to import. ShowLoadScreen starts as true, but DataContract deserialization
 * does not run field initializers.
 */
using System;
using System.Runtime.Serialization;
using UniversalPlantViewerApi.Model.CustomAttributes;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ImportCustomAttributeChangeSetParameter
    {
        [DataMember]
        public ChangeSet ChangeSet;
        [DataMember]
        public bool ShowLoadScreen = true;
    }
}
