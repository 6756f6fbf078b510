/*
 * Keeps two lists of Matrix4D, one for model-view and one for projection, and treats the last
 * element of each as its current matrix. MatrixMode picks which list PushMatrix, PopMatrix,
 * LoadIdentity and MultMatrix act on, and any other mode value makes them do nothing. Clear resets
 * both lists to a single IdentityMatrix entry and sets the mode to GL_MODELVIEW. The constructor
 * calls Clear, so the lists are set as soon as an instance exists.
 */
using System.Collections.Generic;
using System.Linq;

namespace BellaFen.OpenGl
{
    public class MatrixStack
    {
        /// <summary>
        /// The top of the stack is the list's last element, and the setter overwrites that slot in
        /// place rather than adding an entry.
        /// </summary>
        public Algebra.Matrix4D CurrentModelView
        {
            get => ModelView.Last();
            set => ModelView[ModelView.Count - 1] = value;
        }

        public Algebra.Matrix4D CurrentProjection
        {
            get => Projection.Last();
            set => Projection[Projection.Count - 1] = value;
        }

        public static Algebra.Matrix4D IdentityMatrix = new Algebra.Matrix4D();

        public List<Algebra.Matrix4D> ModelView;

        public List<Algebra.Matrix4D> Projection;


        public int MatrixMode;

        public void PopMatrix()
        {
            switch (MatrixMode)
            {
                case glConst.GL_MODELVIEW:
                    ModelView.RemoveAt(ModelView.Count - 1);
                    break;
                case glConst.GL_PROJECTION:
                    Projection.RemoveAt(Projection.Count - 1);
                    break;
            }
        }

        public void PushMatrix()
        {
            switch (MatrixMode)
            {
                case glConst.GL_MODELVIEW:
                    // Pushing adds the current top again, so later assignments through
                    // CurrentModelView replace only the new top, and PopMatrix brings back the
                    // earlier entry.
                    ModelView.Add(CurrentModelView);
                    break;
                case glConst.GL_PROJECTION:
                    Projection.Add(CurrentProjection);
                    break;
            }
        }

        public void Clear()
        {
            ModelView = new List<Algebra.Matrix4D>() { IdentityMatrix };
            Projection = new List<Algebra.Matrix4D>() { IdentityMatrix };
            MatrixMode = glConst.GL_MODELVIEW;
        }

        public void LoadIdentity()
        {
            switch (MatrixMode)
            {
                case glConst.GL_MODELVIEW:
                    CurrentModelView = IdentityMatrix;
                    break;
                case glConst.GL_PROJECTION:
                    CurrentProjection = IdentityMatrix;
                    break;
            }
        }

        public void MultMatrix(Algebra.Matrix4D m)
        {
            switch (MatrixMode)
            {
                case glConst.GL_MODELVIEW:
                    // This expands to CurrentModelView = CurrentModelView * m, so m is multiplied
                    // on the right of the current top.
                    CurrentModelView *= m;
                    break;
                case glConst.GL_PROJECTION:
                    CurrentProjection *= m;
                    break;
            }
        }

        public MatrixStack()
        {
            Clear();
        }
    }
}
