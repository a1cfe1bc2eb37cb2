/*
 * Generic one-step conversion from input type R to result type T.
 */
namespace Amazon.Runtime.Internal.Transform
{
	public interface IUnmarshaller<T, R>
	{
		T Unmarshall(R input);
	}
}
