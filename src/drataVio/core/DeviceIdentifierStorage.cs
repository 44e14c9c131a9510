namespace drataVio.core
{
	/// <summary>
	/// Simple not immutable DTO/DAO which is serialized (json) and stored in a file.
	/// 	- UDID is used for Unity's Analytics
	/// 	- Token is sent to the backend app to identificate itself using UI
	/// 	- ClientVersion is sent to the backend app to check if the app can work at all
	/// </summary>
	public sealed class DeviceIdentifierStorage
	{
		private const string FILE_NAME = "deviceIdentifier.data";

		public string token;
		public string udid;
		public string clientVersion;

		/// <summary>
		/// Tries to read this more or less constant sessiondata from a file.
		/// ATTENTION: DOESN'T CREATE A (PERSISTENT) TOKEN!
		/// </summary>
		public static DeviceIdentifierStorage TryReadFromFile()
		{
			FileSerializer<DeviceIdentifierStorage> serializer = new FileSerializer<DeviceIdentifierStorage>();
			DeviceIdentifierStorage storage = serializer.Load(FILE_NAME);
			// A missing file gives an instance with all fields null, so the first UpdateAndSave
			// with real values always writes.
			if (storage == null)
			{
				return new DeviceIdentifierStorage();
			}

			return storage;
		}

		public void UpdateAndSave(string token, string udid, string clientVersion)
		{
			// return if there is nothing to update
			if (this.token == token && this.udid == udid && this.clientVersion == clientVersion)
			{
				return;
			}

			this.token = token;
			this.udid = udid;
			this.clientVersion = clientVersion;

			// update file
			FileSerializer<DeviceIdentifierStorage> serializer = new FileSerializer<DeviceIdentifierStorage>();
			serializer.Save(FILE_NAME, this);
		}
	}
}
