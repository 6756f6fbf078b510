/*
 * Converts Unity Bounds to and from a JSON object with lowercase "min" and "max" corners. Each
 * corner is written and read through the serializer, so a registered Vector3 converter does the
 * vector work. Both directions first confirm that converter is present and throw before touching
 * the JSON if it is missing.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace UniversalPlantViewerShared.Json.Converter
{
    public class BoundsConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            AssertDependenciesResolved(serializer);

            Bounds bounds = (Bounds) value;

            JObject item = new JObject
            {
                ["min"] = JToken.FromObject(bounds.min, serializer),
                ["max"] = JToken.FromObject(bounds.max, serializer)
            };
            item.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            AssertDependenciesResolved(serializer);

            // Keys here are case-sensitive lowercase "min" and "max", unlike the BellaFen
            // converters.
            JObject item = JObject.Load(reader);
            // The box is rebuilt by assigning its two corners through the min and max setters, so
            // no center or extents arithmetic is done here.
            return new Bounds
            {
                min = (Vector3) item["min"].ToObject(typeof(Vector3), serializer),
                max = (Vector3) item["max"].ToObject(typeof(Vector3), serializer),
            };
        }

        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Bounds);
        }

        /// <summary>
        /// Only the explicit Converters list is searched, so a Vector3 converter supplied any other
        /// way does not satisfy this check and the exception is still thrown.
        /// </summary>
        private void AssertDependenciesResolved(JsonSerializer serializer)
        {
            if (!serializer.Converters.Any(c => c.CanConvert(typeof(Vector3))))
            {
                throw new Exception("Vector3 serializer missing");
            }
        }
    }
}
