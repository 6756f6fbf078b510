/*
 * Gathers the command-specific parameter objects into one serializable container, which ApiCommand
 * carries as AdditionalParameters. Each field serves one kind of command: drawing and placing
 * geometry, loading and exporting custom attributes, drawing filters, clipping, messages, file
 * processing and points of interest. A caller fills the field its command needs, and the other
 * fields keep their default of null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class ParameterBase
    {
        [DataMember]
        public DrawLineParameter DrawLine;
        [DataMember]
        public PlaceTextParameter PlaceText;
        [DataMember]
        public PlaceArcParameter PlaceArc;
        [DataMember]
        public PlacePlyParameter PlacePly;
        [DataMember]
        public PlaceObjParameter PlaceObj;
        [DataMember]
        public ImportCustomAttributeChangeSetParameter ImportCustomAttributeChangeSet;
        [DataMember]
        public SetCustomAttributeConfigParameter SetCustomAttributeConfiguration;
        [DataMember]
        public LoadCustomAttributeConfigurationFileParameter LoadCustomAttributeConfiguration;
        [DataMember]
        public LoadCustomAttributeDataFileParameter LoadCustomAttributeDataFile;
        [DataMember]
        public List<string> IntelliPidDrawingFilter;
        [DataMember]
        public ClippingDescriptor ClippingFilter;
        [DataMember]
        public ExportCustomAttributesParameter ExportCustomAttributes;
        [DataMember]
        public GetMessageCallback GetMessageCallback;
        [DataMember]
        public ProcessFileParameter ProcessFile;
        [DataMember]
        public PlacePoiParameter PlacePoi;
        /// <summary>
        /// This field is typed as PoIWithCommentParameter, a subclass of PlacePoiParameter, so it
        /// adds comment text and an offset to the point-of-interest fields.
        /// </summary>
        [DataMember]
        public PoIWithCommentParameter PlacePoIWithComment;
    }
}
