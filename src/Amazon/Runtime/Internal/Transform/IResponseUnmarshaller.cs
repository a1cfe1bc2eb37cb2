/*
 * Extends IUnmarshaller<T,R> by building an AmazonServiceException from input, inner exception and
 * HTTP status.
 */
using System;
using System.Net;

namespace Amazon.Runtime.Internal.Transform
{
	public interface IResponseUnmarshaller<T, R> : IUnmarshaller<T, R>
	{
		AmazonServiceException UnmarshallException(R input, Exception innerException, HttpStatusCode statusCode);
	}
}
