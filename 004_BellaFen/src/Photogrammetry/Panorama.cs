using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BellaFen.Algebra;

namespace BellaFen.Photogrammetry
{
    public class Panorama
    {
        public string ImagePath;
        public Vector3D Rotation;
        public Vector3D Translation;
        /// <summary>
        /// Null unless the four-argument constructor is used.
        /// </summary>
        public List<MappedCoordinates> LinkedPoints;

        /// <summary>
        /// Parses the file name as six space-separated numbers, rotation x, y, z followed by
        /// translation x, y, z. Example: "10 0 90 1.5 2 0.3.jpg". Any other count leaves both
        /// vectors zero, and a piece that fails to parse leaves its component 0. Parsing uses the
        /// invariant culture.
        /// </summary>
        public Panorama(string imagePath)
            : this(imagePath, new Vector3D(), new Vector3D())
        {
            var fileName = Path.GetFileNameWithoutExtension(imagePath);
            ImagePath = imagePath;
            var pieces = fileName?.Split(' ');
            if (pieces == null || pieces.Length != 6) return;
            double.TryParse(pieces[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var r1);
            double.TryParse(pieces[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var r2);
            double.TryParse(pieces[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var r3);
            double.TryParse(pieces[3], NumberStyles.Float, CultureInfo.InvariantCulture, out var tx);
            double.TryParse(pieces[4], NumberStyles.Float, CultureInfo.InvariantCulture, out var ty);
            double.TryParse(pieces[5], NumberStyles.Float, CultureInfo.InvariantCulture, out var tz);
            Rotation = new Vector3D(r1, r2, r3);
            Translation = new Vector3D(tx, ty, tz);
        }

        public Panorama(string imagePath, Vector3D rotation, Vector3D translation)
        {
            ImagePath = imagePath;
            Rotation = rotation;
            Translation = translation;
        }

        public Panorama(string imagePath, Vector3D rotation, Vector3D translation, List<MappedCoordinates> linkedPoints)
        {
            ImagePath = imagePath;
            Rotation = rotation;
            Translation = translation;
            LinkedPoints = linkedPoints;
        }
    }
}
