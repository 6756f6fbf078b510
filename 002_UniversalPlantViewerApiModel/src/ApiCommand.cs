/*
 * Holds one viewer command as public fields and turns it into JSON text with
 * DataContractJsonSerializer. Serialize writes the object into a memory stream, rewinds it and
 * reads it back as a string. RequestId starts at -1 and Target at ThreeD unless the caller sets
 * them.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.IO;
using UniversalPlantViewerApi.Model.Parameter;

namespace UniversalPlantViewerApi.Model
{
    [Serializable]
    [DataContract]
    public class ApiCommand
    {
        [DataMember]
        public int RequestId = -1;
        [DataMember]
        public ApiTarget Target = ApiTarget.ThreeD;
        [DataMember]
        public string Model;
        [DataMember]
        public string Condition;
        [DataMember]
        public string ConditionCombineMode;
        [DataMember]
        public string Command;
        [DataMember]
        public string[] CommandParameters;
        [DataMember]
        public ParameterBase AdditionalParameters;
 
        public virtual string Serialize()
        {
            var jsonSerializer = new DataContractJsonSerializer(typeof(ApiCommand));
            using (var memoryStream = new MemoryStream())
            {
                var reader = new StreamReader(memoryStream);
                jsonSerializer.WriteObject(memoryStream, this);
                // WriteObject leaves the position at the end of the stream, so without this rewind
                // ReadToEnd would read nothing.
                memoryStream.Position = 0;
                return reader.ReadToEnd();
            }
        }
    }
}
