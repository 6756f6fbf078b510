/*
 * Declares an object pool and items that initialise and reset against a pool.
 */
namespace BellaFen.Geometry.Polygons.LibTessDotNet
{
	public interface ITypePool
	{
		object Get();
		void Return(object obj);
	}

	public interface Pooled<T> where T : class, Pooled<T>, new()
	{
		void Init(IPool pool);
		void Reset(IPool pool);
	}
}
