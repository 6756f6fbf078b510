namespace BellaFen.OpenGl
{
    /// <summary>
    /// OpenGL enumerants, with the values of the OpenGL headers.
    /// </summary>
    public static class glConst
    {
        public const int GL_MODELVIEW = 0x1700;
        public const int GL_PROJECTION = 0x1701;
    }
}
