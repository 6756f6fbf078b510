/*
 * Describes a message to show: its text, a title type with an optional custom title, and a button
 * type with up to three custom button labels. TitleTypes lists the title choices, with Custom
 * first as value 0.
 */
using System;
using System.Runtime.Serialization;

namespace UniversalPlantViewerApi.Model.Parameter
{
    [Serializable]
    [DataContract]
    public class GetMessageCallback
    {
        [DataMember]
        public string Message;
        [DataMember]
        public TitleTypes TitleType;
        [DataMember]
        public string CustomTitle;
        [DataMember]
        public ButtonTypes ButtonType;
        [DataMember]
        public string CustomTextButton1;
        [DataMember]
        public string CustomTextButton2;
        [DataMember]
        public string CustomTextButton3;
    }

    public enum TitleTypes
    {
        Custom = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
    }
}
