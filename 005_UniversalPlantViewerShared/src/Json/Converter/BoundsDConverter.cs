/*
 * Converts BoundsD values to and from a JSON object of Min and Max corners. Each Vector3D is
 * handed to the serializer, so any registered converter for Vector3D, such as Vector3DConverter,
 * decides its JSON shape. Reads and writes both start by confirming that such a converter is
 * present.
 */
using System;
using System.Linq;
using BellaFen.Algebra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UniversalPlantViewerShared.Json.Converter
{
    public class BoundsDConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            AssertDependenciesResolved(serializer);

            BoundsD bounds = (BoundsD) value;

            JObject item = new JObject
            {
                ["Min"] = JToken.FromObject(bounds.Min, serializer),
                ["Max"] = JToken.FromObject(bounds.Max, serializer)
            };
            item.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            AssertDependenciesResolved(serializer);

            JObject item = JObject.Load(reader);
            // Keys are matched ignoring case, and Min and Max are assigned directly, so a read
            // after a write gives back the same corners.
            return new BoundsD
            {
                Min = (Vector3D)item.GetValue("Min", StringComparison.OrdinalIgnoreCase).ToObject(typeof(Vector3D), serializer),
                Max = (Vector3D)item.GetValue("Max", StringComparison.OrdinalIgnoreCase).ToObject(typeof(Vector3D), serializer)
            };
        }

        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(BoundsD);
        }

        /// <summary>
        /// The check runs before JObject.Load, so on failure the reader has not yet consumed the
        /// object.
        /// </summary>
        private void AssertDependenciesResolved(JsonSerializer serializer)
        {
            if (!serializer.Converters.Any(c => c.CanConvert(typeof(Vector3D))))
            {
                throw new Exception("Vector3D serializer missing");
            }
        }
    }
}
