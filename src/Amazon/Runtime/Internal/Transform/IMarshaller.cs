/*
 * Converts an input of type R into a result of type T in one call.
 */
namespace Amazon.Runtime.Internal.Transform
{
	internal interface IMarshaller<T, R>
	{
		T Marshall(R input);
	}
}
