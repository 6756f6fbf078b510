using System.Globalization;

namespace BellaFen.Smart3D
{
    /// <summary>
    /// Aspect id of a shape (the keys of Aspect.List). It is written as its number in front of a
    /// command, which is how the primitives reader reads it back.
    /// </summary>
    public struct Aspects
    {
        public int Id;

        public Aspects(int id)
        {
            Id = id;
        }

        public static implicit operator Aspects(int id) => new Aspects(id);

        public override string ToString() => Id.ToString(CultureInfo.InvariantCulture);
    }
}
