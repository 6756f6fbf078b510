namespace BellaFen.Geometry.Solids
{
    /// <summary>
    /// The row of the parameter tree that a cell belongs to; its Id is the cell's Key.
    /// </summary>
    public class TreeRow
    {
        public TreeRow(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
