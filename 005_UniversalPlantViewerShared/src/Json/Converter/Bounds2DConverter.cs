/*
 * Converts Bounds2D values to and from a JSON object holding a Min corner and a Size, passing both
 * vectors through the same serializer so that a registered Vector2D converter formats them. Every
 * read and write first checks that such a converter is in serializer.Converters and throws if it
 * is not, so it must be added before this converter is used.
 */
using System;
using System.Linq;
using BellaFen.Algebra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UniversalPlantViewerShared.Json.Converter
{
    public class Bounds2DConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            AssertDependenciesResolved(serializer);

            Bounds2D bounds = (Bounds2D) value;

            JObject item = new JObject
            {
                ["Min"] = JToken.FromObject(bounds.Min, serializer),
                ["Size"] = JToken.FromObject(bounds.Size, serializer)
            };
            item.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            AssertDependenciesResolved(serializer);

            JObject item = JObject.Load(reader);
            // Keys are matched ignoring case, so "min" and "SIZE" load as well as the "Min"/"Size"
            // form written above.
            Vector2D min = (Vector2D) item.GetValue("Min", StringComparison.OrdinalIgnoreCase).ToObject(typeof(Vector2D), serializer);
            Vector2D size = (Vector2D) item.GetValue("Size", StringComparison.OrdinalIgnoreCase).ToObject(typeof(Vector2D), serializer);
            // The constructor is given the midpoint min + size / 2 and the size: Min (0,0) with
            // Size (4,2) passes (2,1) and (4,2).
            return new Bounds2D(min + size / 2.0d, size);
        }

        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Bounds2D);
        }

        private void AssertDependenciesResolved(JsonSerializer serializer)
        {
            if (!serializer.Converters.Any(c => c.CanConvert(typeof(Vector2D))))
            {
                throw new Exception("Vector2D serializer missing");
            }
        }
    }
}
