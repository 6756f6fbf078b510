/*
 * Tests check that Vector3 and Bounds round-trip through their Json.NET converters with an exact
 * JSON shape, and that the combined list and collection views walk their inner collections with
 * the larger member first when enumerating, indexing, searching and copying.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UniversalPlantViewerShared.Collections;
using UniversalPlantViewerShared.Json.Converter;
using Xunit;

namespace Shared.Tests
{
    public class JsonAndCollectionTests
    {
        [Fact]
        public void S5_Vector3AndBoundsGoThroughTheirConverters()
        {
            var settings = new JsonSerializerSettings { Converters = { new Vector3Converter(), new BoundsConverter() } };
            var bounds = new Bounds { min = new Vector3(-1f, 0f, 2f), max = new Vector3(3f, 4f, 6.5f) };

            string json = JsonConvert.SerializeObject(bounds, settings);
            Bounds back = JsonConvert.DeserializeObject<Bounds>(json, settings);

            Assert.Equal("{\"min\":{\"x\":-1.0,\"y\":0.0,\"z\":2.0},\"max\":{\"x\":3.0,\"y\":4.0,\"z\":6.5}}", json);
            Assert.Equal(new Vector3(-1f, 0f, 2f), back.min);
            Assert.Equal(new Vector3(3f, 4f, 6.5f), back.max);
            Assert.Null(JsonConvert.DeserializeObject<Vector3?>("null", settings));
            // A plain Exception is expected when BoundsConverter is registered without
            // Vector3Converter.
            Assert.Throws<Exception>(() => JsonConvert.SerializeObject(bounds, new BoundsConverter()));
        }

        [Fact]
        public void S6_CombinedViewsWalkLargerMembersFirst()
        {
            var list = new CombinedList<int>();
            list.AddCollection(new[] { 1, 2 });
            list.AddCollection(new List<int> { 3, 4, 5 });
            var collection = new CombinedCollection<int>();
            collection.AddCollection(new HashSet<int> { 1 });
            collection.AddCollection(new List<int> { 7, 8 });
            var copy = new int[4];
            collection.CopyTo(copy, 1);

            // The three-item list comes before the two-item array, so index 3 holds 1 and value 2
            // sits at index 4.
            Assert.Equal(new[] { 3, 4, 5, 1, 2 }, list);
            Assert.Equal(1, list[3]);
            Assert.Equal(4, list.IndexOf(2));
            // {7, 8} comes before {1}, and CopyTo starts at offset 1, so copy[0] keeps its default
            // 0.
            Assert.Equal(new[] { 0, 7, 8, 1 }, copy);
            Assert.Equal(3, collection.Count);
            Assert.Equal(1, collection[2]);
            Assert.True(collection.Contains(1) && !list.Contains(9));
            // Index 5 equals the total count of five, so it is out of range.
            Assert.Throws<IndexOutOfRangeException>(() => list[5]);
            // Single-item Add is expected to throw; items enter only through AddCollection.
            Assert.Throws<NotSupportedException>(() => collection.Add(9));
        }
    }
}
