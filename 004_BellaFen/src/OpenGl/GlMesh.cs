using BellaFen.Algebra;

namespace BellaFen.OpenGl
{
    /// <summary>
    /// A mesh as handed to OpenGL.
    /// </summary>
    public class GlMesh
    {
    }

    public class GlVertex
    {
        public Vector3D Position;
        public Vector3D Normal;
        public int Index;
    }

    public class GlTriangle
    {
        public GlVertex A;
        public GlVertex B;
        public GlVertex C;
    }
}
