/*
 * Supplies app settings read from an XML file embedded as a resource in the assembly of the type a
 * subclass passes in. Every property except PlatformAssetBasePath opens that resource, parses the
 * whole document and returns one child element of its root. Nothing is cached, so this happens
 * again on every property access. String settings come back through the XElement string cast and
 * TestMode through the bool cast.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace AlviVel.Mobile.DataAccess.Config
{
	public interface IConfig
	{
		string InsuranceApiBaseUrl { get; }
		string ApiBaseUrl { get; }
		string PackApiBaseUrl { get; }
		string LocationApiBaseUrl { get; }
		string AuthBaseUrl { get; }
		string AwardBaseUrl { get; }
		string ActivityApiBaseUrl { get; }
		string HandlerBaseUrl { get; }

		string ServiceMessageStorageAccountBaseUrl { get; }

		string HockeyAppId { get; }

		string IoTHubHostName { get; }

		string MrGesturesKey { get; }

		string RaygunApiKey { get; }

		string PublicLinkHashSalt { get; }
		string PublicLinkHashKey { get; }

		string PlatformAssetBasePath { get; }

		string AlviVelLifeBaseUrl { get; }

		string AlviVelWebsiteBaseUrl { get; }

		string AlviVelPrizesBaseUrl { get; }

		string ValvoLioecret { get; }

		string ValvoLiohopBaseUrl { get; }

		bool TestMode { get; }
	}

	public abstract class Config : IConfig
	{
		/// <summary>
		/// Its Namespace and Assembly are all the loader needs to find the embedded config.
		/// </summary>
		private readonly Type _appType;

		/// <summary>
		/// platformAssetBasePath is stored as given; it is the only setting not taken from the XML.
		/// </summary>
		protected Config(Type appType, string platformAssetBasePath)
		{
			_appType = appType;
			PlatformAssetBasePath = platformAssetBasePath;
		}

		public string PlatformAssetBasePath { get; }

		public string IoTHubHostName => LoadStringFromResourceXml("pp-iot-hub-host");

		public string InsuranceApiBaseUrl => LoadStringFromResourceXml("pp-insurance-api-base-url");
		public string ApiBaseUrl => LoadStringFromResourceXml("pp-api-base-url");
		public string AwardBaseUrl => LoadStringFromResourceXml("pp-award-api-base-url");
		public string ActivityApiBaseUrl => LoadStringFromResourceXml("pp-activity-api-base-url");

		public string PackApiBaseUrl => LoadStringFromResourceXml("pp-pack-api-base-url");

		public string LocationApiBaseUrl => LoadStringFromResourceXml("pp-location-api-base-url");

		public string AuthBaseUrl => LoadStringFromResourceXml("pp-auth-base-url");

		public string HandlerBaseUrl => LoadStringFromResourceXml("pp-handler-base-url");

		public string ServiceMessageStorageAccountBaseUrl => LoadStringFromResourceXml("pp-servicemessage-base-url");

		public string HockeyAppId => LoadStringFromResourceXml("hockey-app-id");

		public string MrGesturesKey => LoadStringFromResourceXml("mr-gestures-key");

		public string RaygunApiKey => LoadStringFromResourceXml("raygun-api-key");

		public string AlviVelLifeBaseUrl => LoadStringFromResourceXml("pp-life-base-url");

		public string AlviVelWebsiteBaseUrl => LoadStringFromResourceXml("pp-website-base-url");

		public string ValvoLioecret => LoadStringFromResourceXml("pp-secret");

		public string AlviVelPrizesBaseUrl => LoadStringFromResourceXml("pp-prizes-base-url");

		public string ValvoLiohopBaseUrl => LoadStringFromResourceXml("pp-shop-base-url");

		/// <summary>
		/// The bool cast on XElement throws when the element is missing, whereas the string
		/// properties return null in that case.
		/// </summary>
		public bool TestMode => (bool)LoadFromResourceXml("pp-test-mode");

		private string LoadStringFromResourceXml(string key) => (string)LoadFromResourceXml(key);

		public string PublicLinkHashSalt => LoadStringFromResourceXml("pp-public-link-hash-salt");
		public string PublicLinkHashKey => LoadStringFromResourceXml("pp-public-link-hash-key");

		private XElement LoadFromResourceXml(string key)
		{
			// The resource must be embedded under the app type's namespace: for a type in
			// namespace A.B the name looked up is A.B.buildconfig.xml. If no such resource exists,
			// the stream is null and constructing the StreamReader throws.
			var resourceName = _appType.Namespace + ".buildconfig.xml";
			using (var resourceStream = _appType.Assembly.GetManifestResourceStream(resourceName))
			{
				using (var reader = new StreamReader(resourceStream))
				{
					var doc = XDocument.Parse(reader.ReadToEnd());
					// Only direct children of the root are searched, and the first element with
					// the key's name wins.
					return doc.Root.Element(key);
				}
			}
		}
	}
}
