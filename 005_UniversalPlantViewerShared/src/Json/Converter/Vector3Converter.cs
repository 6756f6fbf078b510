/*
 * Writes a Unity Vector3 as a flat JSON object of lowercase x, y and z floats and reads the same
 * shape back. The Bounds converter needs this kind of converter to be registered.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UniversalPlantViewerShared.Json.Converter
{
    public class Vector3Converter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Vector3 vector3 = (Vector3) value;

            JObject item = new JObject
            {
                ["x"] = vector3.x,
                ["y"] = vector3.y,
                ["z"] = vector3.z
            };
            item.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives null. Because CanConvert also accepts Vector3?, nullable members
            // reach this path.
            if (reader.TokenType == JsonToken.Null) return null;

            JObject item = JObject.Load(reader);
            // The keys are case-sensitive and all three must be present; for example
            // {"x":1,"y":2,"z":3} gives (1,2,3).
            return new Vector3(item["x"].ToObject<float>(), item["y"].ToObject<float>(), item["z"].ToObject<float>());
        }

        public override bool CanRead { get; } = true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Vector3) || objectType == typeof(Vector3?);
        }
    }
}
