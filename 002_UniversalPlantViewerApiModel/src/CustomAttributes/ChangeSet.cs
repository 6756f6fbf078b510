/*
 * Data contracts for a set of custom attribute changes. ChangeSet holds a list of ChangeSetLine
 * entries, and each entry pairs a source value with a custom value, plus the user, the timestamp
 * as text and a session flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.CustomAttributes
{
    [Serializable]
    [DataContract]
    public class ChangeSet
    {
        [DataMember]
        public List<ChangeSetLine> Changes;
    }

    [Serializable]
    [DataContract]
    public struct ChangeSetLine
    {
        [DataMember]
        public int Id;
        [DataMember]
        public string SourceValue;
        [DataMember]
        public string CustomValue;
        [DataMember]
        public string User;
        [DataMember]
        public string Timestamp;
        [DataMember]
        public bool IsSessionChange;
    }
}
