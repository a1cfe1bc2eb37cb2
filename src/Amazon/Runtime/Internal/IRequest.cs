/*
 * Contract for a request's parts. Headers and Parameters expose read-only dictionary references.
 * The method, endpoint and resource path can be set. The body can be given as a byte array or as a
 * stream. It also carries a content-stream hash, the service name and the originating request.
 */
using System;

namespace Amazon.Runtime.Internal
{
	public interface IRequest
	{
		/// <summary>
		/// Only a getter exists, so callers add or change entries in the returned dictionary rather
		/// than replacing it.
		/// </summary>
		System.Collections.Generic.IDictionary<string, string> Headers
		{
			get;
		}

		bool UseQueryString
		{
			get;
			set;
		}

		System.Collections.Generic.IDictionary<string, string> Parameters
		{
			get;
		}

		string HttpMethod
		{
			get;
			set;
		}

		System.Uri Endpoint
		{
			get;
			set;
		}

		string ResourcePath
		{
			get;
			set;
		}

		byte[] Content
		{
			get;
			set;
		}

		System.IO.Stream ContentStream
		{
			get;
			set;
		}

		string ContentStreamHash
		{
			get;
		}

		string ServiceName
		{
			get;
		}

		AmazonWebServiceRequest OriginalRequest
		{
			get;
		}
	}
}
