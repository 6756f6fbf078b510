/*
 * Writes a Vector3D as a JSON object of uppercase X, Y and Z doubles and reads it back.
 * BoundsDConverter requires a converter for this type on its serializer.
 */
using System;
using BellaFen.Algebra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UniversalPlantViewerShared.Json.Converter
{
    public class Vector3DConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Vector3D vector3D = (Vector3D) value;

            JObject item = new JObject
            {
                ["X"] = vector3D.X,
                ["Y"] = vector3D.Y,
                ["Z"] = vector3D.Z
            };
            item.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null token gives null, which serves the Vector3D? type that CanConvert also
            // accepts.
            if (reader.TokenType == JsonToken.Null) return null;

            JObject item = JObject.Load(reader);
            // Unlike the Unity Vector3 reader, keys match ignoring case, so {"x":1,"Y":2,"z":3}
            // also yields (1,2,3). Values are read as doubles, so they keep their full precision.
            return new Vector3D(
                item.GetValue("X", StringComparison.OrdinalIgnoreCase).ToObject<double>(),
                item.GetValue("Y", StringComparison.OrdinalIgnoreCase).ToObject<double>(),
                item.GetValue("Z", StringComparison.OrdinalIgnoreCase).ToObject<double>());
        }

        public override bool CanRead { get; } = true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector3D) || objectType == typeof(Vector3D?);
        }
    }
}
