/*
 * Checks that the Vector3D, BoundsD and Bounds2D JSON converters write fixed property names with a
 * decimal point on every number, read names in any letter case, give null for a null token, and
 * round-trip bounds through text.
 */
using System;
using BellaFen.Algebra;
using Newtonsoft.Json;
using UniversalPlantViewerShared.Json.Converter;
using Xunit;

namespace BellaFen.Core.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void S5_Vector3DBoundsDAndBounds2DRoundTrip()
        {
            var settings = new JsonSerializerSettings { Converters = { new Vector3DConverter(), new Vector2DConverter(), new BoundsDConverter(), new Bounds2DConverter() } };
            Assert.Equal("{\"X\":1.5,\"Y\":-2.0,\"Z\":3.0}", JsonConvert.SerializeObject(new Vector3D(1.5, -2, 3), settings));
            // Property names are matched without regard to case, so "x" and "z" are read as X and
            // Z.
            Assert.Equal(new Vector3D(1, 2, 3), JsonConvert.DeserializeObject<Vector3D>("{\"x\":1,\"Y\":2,\"z\":3}", settings));
            Assert.Null(JsonConvert.DeserializeObject<Vector3D?>("null", settings));

            var bounds = new BoundsD(new Vector3D(1, 2, 3), new Vector3D(2, 4, 6));
            var boundsBack = JsonConvert.DeserializeObject<BoundsD>(JsonConvert.SerializeObject(bounds, settings), settings);
            Assert.Equal(bounds.Min, boundsBack.Min);
            Assert.Equal(bounds.Max, boundsBack.Max);

            var flat = new Bounds2D(new Vector2D(2, 1), new Vector2D(4, 2));
            var json = JsonConvert.SerializeObject(flat, settings);
            // Bounds2D is built from centre and size: centre (2, 1) with size (4, 2) gives Min (0,
            // 0), and the text stores Min and Size.
            Assert.Equal("{\"Min\":{\"X\":0.0,\"Y\":0.0},\"Size\":{\"X\":4.0,\"Y\":2.0}}", json);
            Assert.Equal(flat.Center, JsonConvert.DeserializeObject<Bounds2D>(json, settings).Center);

            // BoundsD needs the Vector3D converter beside it.
            Assert.Throws<Exception>(() => JsonConvert.SerializeObject(bounds, new BoundsDConverter()));
        }
    }
}
