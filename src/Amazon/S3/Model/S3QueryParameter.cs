/*
 * Internal keys naming request settings. They cover the verb, key, range, timeouts, checksum
 * verification, signing inputs such as the query to sign and the canonicalized resource, and
 * multipart-upload listing markers.
 */
using System;

namespace Amazon.S3.Model
{
	internal enum S3QueryParameter
	{
		Action,
		Authorization,
		BucketVersion,
		CanonicalizedResource,
		ContentBody,
		ContentLength,
		ContentType,
		DestinationBucket,
		Expires,
		Key,
		Query,
		QueryToSign,
		Range,
		RequestAddress,
		RequestTimeout,
		RequestReadWriteTimeout,
		Url,
		Verb,
		VerifyChecksum,
		MaxUploads,
		KeyMarker,
		UploadIdMarker,
	}
}
