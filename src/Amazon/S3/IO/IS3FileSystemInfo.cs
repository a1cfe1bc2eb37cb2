/*
 * Read-only view of a directory or file entry. It exposes existence, name, full name, extension,
 * last write time in local and UTC form, and its type. Delete removes the entry.
 */
using System;

namespace Amazon.S3.IO
{
	public interface IS3FileSystemInfo
	{
		bool Exists
		{
			get;
		}

		string Extension
		{
			get;
		}

		string FullName
		{
			get;
		}

		DateTime LastWriteTime
		{
			get;
		}

		DateTime LastWriteTimeUtc
		{
			get;
		}

		string Name
		{
			get;
		}

		FileSystemType Type
		{
			get;
		}

		void Delete();
	}
}
