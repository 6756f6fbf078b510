/*
 * Extends the point-of-interest parameters with comment text and a numeric offset.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class PoIWithCommentParameter : PlacePoiParameter
    {
        [DataMember]
        public string Text;
        [DataMember]
        public double Offset;
    }
}
