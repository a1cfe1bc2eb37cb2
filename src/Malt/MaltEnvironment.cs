/*
 * Base URLs for the local, development and production Malt API; MaltApiBase.API_URL defaults to
 * the production one.
 */
using UnityEngine;

namespace Malt {
	public class MaltEnvironment {
		public const string LOCAL = "https://localhost/malt/api/v1/";
		public const string DEVELOPMENT = "http://malt-dev.example/api/v1/";
		public const string PRODUCTION = "https://malt.example/api/v1/";
	}
}
