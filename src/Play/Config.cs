namespace Play {
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;

	public static class Config {

		public static string ClientVersion = StringTable.ok(1857401754);
		public static string ArchiveExtension = StringTable.ok(1857401742);
		public static string TempFolder = StringTable.ok(1857399802);

		public static string AppDataFolder = StringTable.ok(1857399802);
		public static string PathRegistryKey = StringTable.ok(1857401776);

		public static Dictionary<string, string> Data = new Dictionary<string, string>();
		public static Dictionary<string, string> Default = new Dictionary<string, string>();

		public static void Initialize() {
			Default.Add(StringTable.ok(1857401800), StringTable.ok(1857401825));
			Default.Add(StringTable.ok(1857401832), StringTable.ok(1857401825));
			Default.Add(StringTable.ok(1857401605), StringTable.ok(1857401661));
			Default.Add(StringTable.ok(1857401639), StringTable.ok(1857401825));
			Default.Add(StringTable.ok(1857401687), StringTable.ok(1857401668));
			Default.Add(StringTable.ok(1857401676), StringTable.ok(1857401715));
			try {
				if (!Directory.Exists(Path.GetDirectoryName(GetConfigFilePath()))) {
					Directory.CreateDirectory(Path.GetDirectoryName(GetConfigFilePath()));
				}
				if (File.Exists(GetConfigFilePath())) {
					var file = new StreamReader(GetConfigFilePath());
					string line;
					while ((line = file.ReadLine()) != null) {
						try {
							line = line.Replace(StringTable.ok(1857401722), string.Empty).Replace(StringTable.ok(1857401698), string.Empty);
							int index = line.IndexOf(StringTable.ok(1857400600));
							if (index > -1) {
								var key = line.Substring(0, index);
								var value = line.Substring(index + 1).Trim();
								Data.Add(key, value);
							}

						} catch (Exception) {
						}
					}
					file.Close();
				}
			} catch (Exception) {

			}
		}



		public static string GetConfigFilePath() {
			return Path.Combine(Utility.GetAppDataDirectory(), StringTable.ok(1857401706), StringTable.ok(1857401497));
		}

		public static bool IsSet(string k) {
			if (Data.ContainsKey(k))
				return true;

			return false;
		}

		public static string GetSetting(string setting) {
			if (IsSet(StringTable.ok(1857401484) + setting))
				return Get(StringTable.ok(1857401484) + setting);

			if (Default.ContainsKey(setting))
				return Default[setting];

			return StringTable.ok(1857401533);
		}

		public static void SetSetting(string setting, string value) {
			if (Default.ContainsKey(setting)) {
				Set(StringTable.ok(1857401484) + setting, value);
			}
		}

		public static void Unset(string k) {
			if (IsSet(k)) {
				Data.Remove(k);
				Save();
			}
		}

		public static void Set(string k, string v = "", string unset = "") {
			if (IsSet(k)) {
				Data[k] = v;
			} else {
				Data.Add(k, v);
			}
			if (unset.Length > 0 && IsSet(unset)) {
				Data.Remove(unset);
			}
			Save();
		}

		public static string Get(string k) {
			if (Data.ContainsKey(k))
				return Data[k];

			return string.Empty;
		}

		public static void Save() {
			string c = string.Empty;
			var keys = Data.Keys.ToList();
			keys.Sort();
			foreach (String key in keys) {
				c += key + StringTable.ok(1857400600) + Data[key] + StringTable.ok(1857401509);
			}

			try {
				File.WriteAllText(GetConfigFilePath(), c);
			} catch (Exception) {
			}

		}

		public static string GetStoredUser() {
			return (string)RemoteBridge.asi().qs(RemoteBridge.asj(), ":/=RJ8kV]8", null);
		}
		public static string GetStoredPassword() {
			return (string)RemoteBridge.asi().qs(RemoteBridge.asj(), ":/=Pf8kV]I", null);
		}

		public static void SetAutoLogin(string username, string password) {
			RemoteBridge.asi().cbm(RemoteBridge.asj(), "", new object[] { username, password });
		}

		public static void SetAutoUsername(string username) {
			RemoteBridge.asi().cbm(RemoteBridge.asj(), "", new object[] { username });
		}



		// A connection's timeout grows by 2.5 s with each step.
		public static int ConnTimeoutMs(int step) {
			return 2500 * step;
		}

		public static void UnsetAutoLogin() {
			Config.Unset(StringTable.ok(1857401570));
		}
	}
}
