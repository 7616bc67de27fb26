/*
 * Measures round-trip ping times to a game's data centers, read from quameLia.Data, and picks the
 * one with the lowest ping plus that entry's own added value. Probe stores a callback and starts a
 * BackgroundWorker. The worker fills the shared Results field, either from a cache file younger
 * than 1200 seconds or by probing afresh, and then rewrites the cache. The completion handler
 * hands Results to the callback.
 */
namespace Play
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Net.NetworkInformation;
    using Newtonsoft.Json;

    /// <summary>  
    /// Network 
    /// </summary>  
	public class Network
    {
		/// <summary>  
		/// 游戏ID
		/// </summary>  
		private int _game_id;
		/// <summary>  
		/// 执行线程
		/// </summary>  
		private BackgroundWorker _thread;
		/// <summary>  
		/// 回调
		/// </summary>  
		private Action<Dictionary<string, object>> _callback;
		/// <summary>  
		/// 探测结果
		/// </summary>  
		public Dictionary<string, object> Results = new Dictionary<string, object>();
		/// <summary>  
		/// 缓存位置与名称
		/// </summary>  
		private string _file_path = string.Empty;

		public Network(int gid)
        {
			this._game_id = gid;
			// Each game id goes into the file name, so each game keeps its own cache file under
			// the app data directory.
			_file_path = System.IO.Path.Combine(Utility.GetAppDataDirectory(), StringTable.ok(1857399069), StringTable.ok(1857332215), StringTable.ok(1857332197) + gid + StringTable.ok(1857332205));
        }

		/// <summary>  
		/// Ping 数据中心
		/// </summary>  
		/// <param name="callb">回调</param>  
		public void Probe(Action<Dictionary<string, object>> callb)
		{
			// The callback is stored before the worker starts because the completion handler reads
			// it; calling Probe again replaces both the callback and the worker.
			this._callback = callb;
			this._thread = new BackgroundWorker();
			this._thread.DoWork += new DoWorkEventHandler(_worker_DoWork);
			this._thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
			this._thread.RunWorkerAsync(1);
		}

		/// <summary>  
		/// Ping 主机 返回 Ping延迟 毫秒计，超时为 -1  
		/// </summary>  
		/// <param name="host"></param>  
		/// <returns></returns>  
		private int ping(string host)
		{
			// Any exception and any non-success status, including the 2000 ms timeout, fall
			// through to -1, which callers treat as unreachable.
			try
			{
				Ping pingSender = new Ping();
				PingReply reply = pingSender.Send(host, 2000);
				if (reply.Status == IPStatus.Success)
				{
					return (int)reply.RoundtripTime;
				}
			}
			catch (Exception)
			{
			}
			return -1;
		}

        /// <summary>  
        /// 从游戏获取数据中心列表
        /// </summary>  
        /// <param name="game_id"></param>  
        /// <returns>Dictionary<string, object></returns>  
        public Dictionary<string, object> GetDatacenter(int game_id)
        {
			int total;
			// If the data-center list is missing, this stays empty, and callers see failure by the
			// absence of the chosen-key entry.
			Dictionary<string, object> result = new Dictionary<string, object>();
			Dictionary<string, int> pings = new Dictionary<string, int>();
			if (quameLia.Data.ContainsKey(StringTable.ok(1857331990)))
			{
				try
				{
					if (quameLia.Data[StringTable.ok(1857331990)][game_id.ToString()] != null)
					{
						dynamic datacenters = quameLia.Data[StringTable.ok(1857331990)][game_id.ToString()].ToObject<Dictionary<string, object>>();
						int bestTotal = -1;
						foreach (dynamic item in datacenters)
						{
							string host = item.Value[StringTable.ok(1857331972)];
							total = -1;
							// Each host is pinged three times and the lowest successful reply is
							// kept; for example -1, 40 and 35 give bestPing 35.
							int host1Ping = ping(host);
							int host2Ping = ping(host);
							int host3Ping = ping(host);
							int bestPing = -1;
							if (host1Ping > -1)
							{
								if (bestPing == -1 || host1Ping < bestPing)
								{
									bestPing = host1Ping;
								}
							}
							if (host2Ping > -1)
							{
								if (bestPing == -1 || host2Ping < bestPing)
								{
									bestPing = host2Ping;
								}
							}
							if (host3Ping > -1)
							{
								if (bestPing == -1 || host3Ping < bestPing)
								{
									bestPing = host3Ping;
								}
							}
							// A data center with no successful reply gets no pings entry and can
							// never be chosen.
							if (bestPing > -1)
							{
								pings[item.Key] = bestPing;
								// The score adds the entry's own value to the ping, so a ping of
								// 35 plus 10 (45) beats a ping of 30 plus 20 (50).
								total = bestPing + (int)item.Value[StringTable.ok(1857331977)];
								if (total < bestTotal || bestTotal == -1)
								{
									bestTotal = total;
									result[StringTable.ok(1857399127)] = item.Key;
									result[StringTable.ok(1857399110)] = total;
									result[StringTable.ok(1857400136)] = item.Value[StringTable.ok(1857400136)];
								}
							}
						}
						result[StringTable.ok(1857333169)] = pings;
					}
				}
				catch(Exception ex)
				{
					// Entries written before the exception stay in result alongside this added
					// entry.
					result[StringTable.ok(1857332331)] = StringTable.ok(1857418072);
				}
			}
			return result;
		}

		/// <summary>  
		/// 执行类
		/// </summary>  
		/// <param name="sender"></param>  
		/// <param name="e"></param>  
		private void _worker_DoWork(object sender, DoWorkEventArgs e)
		{
			bool usedCache = false;
			// The value stays -1 when no file exists, which skips the cache.
			int fileModifySecond = -1;
			if (System.IO.File.Exists(this._file_path))
			{
				FileInfo fileInfo = new FileInfo(this._file_path);
				fileModifySecond = (int)(Utility.DateNow() - Utility.ToUnixTimestamp(fileInfo.LastWriteTimeUtc));
			}
			// The cache is used only when its age is above 0 and at most 1200 seconds; an age of
			// exactly 0 forces a fresh probe.
			if (fileModifySecond > 0 && fileModifySecond <= 1200)
			{
				try
				{
					string json = Rijndael.DecryptFromC(System.IO.File.ReadAllText(this._file_path), StringTable.ok(1857332030));
					Results = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
					// After deserialization the pings entry is a JSON object, so it is converted
					// back to the Dictionary<string, int> that GetDatacenter produces.
					Results[StringTable.ok(1857333169)] = ((dynamic)Results[StringTable.ok(1857333169)]).ToObject<Dictionary<string, int>>();
					usedCache = true;
				}
				catch (System.Exception ex)
				{
					usedCache = false;
				}
			}
			if (!usedCache)
			{
				int retry = 0;
				// The loop allows at most two GetDatacenter attempts and sleeps 2 seconds after
				// each failed one.
				while (!Results.ContainsKey(StringTable.ok(1857399127)))
				{
					Results = this.GetDatacenter(this._game_id);
					if (!Results.ContainsKey(StringTable.ok(1857399127)))
					{
						retry++;
						System.Threading.Thread.Sleep(2000);
						if(retry == 2)
						{
							break;
						}
					}
				}
				if (!Results.ContainsKey(StringTable.ok(1857399127)))
				{
					// As a fallback, pings holds one entry valued 0 and the total is set to 0, so
					// the callback still receives both keys.
					Results[StringTable.ok(1857333169)] = new Dictionary<string, int>();
					((dynamic)Results[StringTable.ok(1857333169)]).Add(StringTable.ok(1857401668), 0);
					Results.Add(StringTable.ok(1857399110), 0);
				}
				try
				{
					// The fallback result is cached too, so a failed probe is reused until the
					// file is older than 1200 seconds.
					string json = Newtonsoft.Json.JsonConvert.SerializeObject(Results);
					if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(this._file_path)))
					{
						System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(this._file_path));
					}
					// Write failures are ignored; Results is still delivered to the callback.
					System.IO.File.WriteAllText(this._file_path, Rijndael.EncryptForC(json, StringTable.ok(1857332030)));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>  
		/// 执行中(未使用)
		/// </summary>  
		/// <param name="sender"></param>  
		/// <param name="e"></param>  
		private void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
		}

		/// <summary>  
		/// 执行结束 调用回调  
		/// </summary>  
		/// <param name="sender"></param>  
		/// <param name="e"></param>  
		private void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// This runs after DoWork finishes, and the callback receives the Results dictionary
			// object itself.
			if(this._callback != null)
			{
				this._callback(Results);
			}
		}
    }
}
