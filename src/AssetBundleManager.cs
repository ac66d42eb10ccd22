/*
 * Downloads the asset bundles listed in a manifest into Unity's cache and serves assets from them.
 * DownloadAssetBundleCoroutine fetches the manifest bundle first, because each content
 * AssetBundleData reads the manifest hash in its constructor to decide whether its cached copy is
 * current. It then downloads uncached bundles, reports progress through DL_STATUS and the
 * counters, and on success groups every bundle by its name with digits removed, keyed by those
 * digits as a number. The Load, Unload and Get methods resolve names through that grouping, so
 * they need a completed pass first. A shared downloadingCount caps concurrent transfers, and the
 * background download fills the cache with whatever is still missing.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using PrideTor;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
{
	/// <summary>
	/// Upper bound on concurrent transfers across all AssetBundleData coroutines; GetAssetBundle
	/// waits a frame at a time until downloadingCount drops below it.
	/// </summary>
	private const int MAX_DOWNDOADING_COUNT = 3;

	/// <summary>
	/// State of one bundle: URL, load flags and progress. The one-argument constructor marks the
	/// manifest bundle, which is fetched without a hash; the two-argument one is for content
	/// bundles.
	/// </summary>
	private class AssetBundleData
	{
		private bool isManifest;
		private string url;
		public string name;
		public string[] entryNames;
		public AssetBundle assetBundle;
		public bool isCrypte;
		public bool isError;
		public bool isDownloaded;
		public bool isLoad;
		public float progress;

		public AssetBundleData(string url)
		{
			this.url = url;
			this.name = string.Empty;
			this.isManifest = true;
		}

		public AssetBundleData(string url, string name)
		{
			this.url = url;
			this.name = name;

			// Requires the manager's manifest to be loaded already. When the cached version
			// matches this bundle's hash, the bundle counts as downloaded with full progress and
			// is left out of every download list.
			AssetBundleManifest assetBundleManifest = SingletonMonoBehaviour<AssetBundleManager>.Instance.assetBundleManifest;

			if (Caching.IsVersionCached(url, assetBundleManifest.GetAssetBundleHash(name)))
			{
				isDownloaded = true;
				progress = 1f;
			}

			// Bundles whose names contain csv or text, such as text2, hold one encrypted TextAsset
			// and are decrypted after download.
			if (name.Contains("csv"))
			{
				isCrypte = true;
			}

			if (name.Contains("text"))
			{
				isCrypte = true;
			}
		}

		/// <summary>
		/// Keeps only each asset's file name without folder or extension, so a path ending in
		/// /bg01.png is stored as bg01 and IsEntryName matches bare names.
		/// </summary>
		private void SetEntryNames(string[] names)
		{
			entryNames = new string[names.LongLength];

			int count = 0;
			foreach (string name in names)
			{
				entryNames[count] = Path.GetFileNameWithoutExtension(name);
				count++;
			}
		}

		/// <summary>
		/// Case-sensitive linear search. entryNames is set only by a successful GetAssetBundle, so
		/// calling this before that throws NullReferenceException.
		/// </summary>
		public bool IsEntryName(string name)
		{
			foreach (string s in entryNames)
			{
				if (string.Equals(s, name))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The assetBundle and entryNames fields are kept; resetting isLoad is what makes a later
		/// GetAssetBundle fetch the bundle again.
		/// </summary>
		public void Unload(bool isUnloadAll)
		{
			if (assetBundle == null)
			{
				return;
			}

			assetBundle.Unload(isUnloadAll);
			this.isLoad = false;
			Debug.Log("unload:" + name);
		}

		/// <summary>
		/// Takes the bundle from Unity's cache when the hash matches, otherwise from the URL,
		/// decrypts it if needed and records its entry names. With isDLCache the bundle is unloaded
		/// right away and only the cached copy remains, which is how bulk and background downloads
		/// avoid holding bundles in memory.
		/// </summary>
		public IEnumerator GetAssetBundle(bool isDLCache = false)
		{
			AssetBundle bundle = null;

			// Already in memory, so repeated Load calls return at once.
			if (isLoad)
			{
				yield break;
			}

				bool isLocalTest = SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest;

				// 多重ダウンロード制御
				while (SingletonMonoBehaviour<AssetBundleManager>.Instance.downloadingCount >= MAX_DOWNDOADING_COUNT)
				{
					// isError is set from outside when the bulk download fails, which releases
					// coroutines still waiting here before they take a slot.
					if (this.isError)
					{
						yield break;
					}
					yield return null;
				}
				// The slot is taken only after the wait and is given back at the decrement below.
				// No yield falls between the check and this increment, so two coroutines on the
				// main thread cannot both pass with one slot left.
				SingletonMonoBehaviour<AssetBundleManager>.Instance.downloadingCount++;

				if (isLocalTest)
				{
					WWW www = null;
					if (isManifest)
					{
						// The manifest has no hash to compare against, so it is fetched from the
						// URL every time.
						www = new WWW(url);
					}
					else
					{
						Hash128 hash128 = SingletonMonoBehaviour<AssetBundleManager>.Instance.assetBundleManifest.GetAssetBundleHash(name);
						// With the manifest hash, Unity returns the cached copy when the versions
						// match and downloads a replacement otherwise.
						www = WWW.LoadFromCacheOrDownload(url, hash128);
					}
					while (!www.isDone)
					{
						if (isError)
						{
							break;
						}
						this.progress = www.progress;
						// Clamped at zero so a negative reading never lowers the summed percentage
						// in DownloadAssetBundleCoroutine.
						if (this.progress < 0)
						{
							this.progress = 0;
						}
						yield return null;
					}

					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.Log(www.error);
						isError = true;
					}

					if (!isError)
					{
						bundle = www.assetBundle;
					}
					www.Dispose();
				}
				else
				{
					UnityWebRequest request = null;
					if (isManifest)
					{
						request = UnityWebRequest.GetAssetBundle(url);
					}
					else
					{
						Hash128 hash128 = SingletonMonoBehaviour<AssetBundleManager>.Instance.assetBundleManifest.GetAssetBundleHash(name);
						// Same hash-based caching as the local branch; the 0 CRC argument skips
						// CRC verification.
						request = UnityWebRequest.GetAssetBundle(url, hash128, 0);
					}
					request.Send();
					while (!request.isDone)
					{
						if (isError)
						{
							break;
						}
						this.progress = request.downloadProgress;
						if (this.progress < 0)
						{
							this.progress = 0;
						}
						yield return null;
					}

					if (!string.IsNullOrEmpty(request.error))
					{
						Debug.Log(request.error);
						isError = true;
					}

					if (!isError)
					{
						bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
					}
					request.Dispose();
				}

				// The slot is freed before decryption so queued bundles can start. The breaks on
				// isError in the polling loops still reach this line.
				SingletonMonoBehaviour<AssetBundleManager>.Instance.downloadingCount--;

			if (isError)
			{
				yield break;
			}

			// Forced to 1 even if polling ended between frames, so a finished bundle always adds a
			// full share to the overall percentage.
			this.progress = 1;

			// CRYPTEは複合化
			if (isCrypte)
			{
				// The downloaded bundle wraps a TextAsset named after the bundle. Its bytes are
				// decoded with Mcrypt, and the result is itself a bundle, loaded from memory. The
				// wrapper is unloaded first, so only the decrypted bundle stays in memory while
				// the cache keeps the encrypted form.
				AssetBundle crypteAssetBundle = bundle;

				TextAsset txt = crypteAssetBundle.LoadAsset<TextAsset>(String.Format("{0}", name));
				byte[] decryptedData = new Mcrypt().decode(txt.bytes, Mcrypt.MasterDataCryptKey);
				crypteAssetBundle.Unload(true);

				AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
				while (!acr.isDone)
				{
					yield return null;
				}

				assetBundle = acr.assetBundle;
			}
			else
			{
				assetBundle = bundle;
			}

			// Entry names come from the final bundle, so lookups see the decrypted assets rather
			// than the wrapper TextAsset.
			SetEntryNames(assetBundle.GetAllAssetNames());

			isDownloaded = true;

			isLoad = true;

			if (isDLCache)
			{
				assetBundle.Unload(true);
				isLoad = false;
			}
		}
	}

	/// <summary>
	/// NONE until a pass first runs. A pass then moves through READY while the cache gets ready,
	/// MANIFEST while the manifest is fetched and DOWNLOAD while bundles transfer, and ends in
	/// COMPLETE or ERROR.
	/// </summary>
	public enum DL_STATUS
	{
		NONE,
		ERROR,
		READY,
		MANIFEST,
		DOWNLOAD,
		COMPLETE
	}

	AssetBundleData manifestData;

	AssetBundleManifest assetBundleManifest;

	/// <summary>
	/// Maps a bundle name with its digits removed to its bundles keyed by those digits. For
	/// example, image1 and image2 sit under image with keys 1 and 2, and a name with no digits gets
	/// key 0.
	/// </summary>
	Dictionary<string, Dictionary<int, AssetBundleData>> assetBundleDataGroupDic;

	IEnumerator backgroundDownload;

	public bool IsLocalTest
	{
		get { return _isLocalTest; }
		set { _isLocalTest = value; }
	}
	bool _isLocalTest	= false;

	/// <summary>
	/// Shared transfer count that every AssetBundleData coroutine raises and lowers to enforce
	/// MAX_DOWNDOADING_COUNT.
	/// </summary>
	int downloadingCount;

	int dlCount;
	public int DLCount
	{
		get { return dlCount; }
	}

	int dlFileNum;
	public int DLFileNum
	{
	    get { return dlFileNum; }
	}

	/// <summary>
	/// 進捗度合い
	/// </summary>
	float dlPercent;
	public float DLPercent
	{
	    get { return dlPercent; }
	}

	DL_STATUS dlstatus;
	public DL_STATUS DownloadStatus
	{
		get { return dlstatus; }
	}

	/// <summary>
	/// Runs one full pass. It releases everything loaded before and fetches the manifest. It then
	/// downloads uncached bundles, skipping names that start with dl_ and, when targetFiles is not
	/// null, names missing from it. The lookup groups are rebuilt only after every download
	/// succeeds. Callers yield on this and then read DownloadStatus.
	/// </summary>
	public IEnumerator DownloadAssetBundleCoroutine(HashSet<string> targetFiles=null)
	{
		this.dlstatus = DL_STATUS.READY;

		string assetBundlePath = string.Empty;
		string assetManifestPath = string.Empty;

		//キャッシュの準備が出来るまで待機
		while (!Caching.ready)
		{
			yield return null;
		}

		// Unload(true) also destroys objects already taken from these bundles, so anything
		// obtained in an earlier pass becomes invalid.
		if (manifestData != null)
		{
			manifestData.Unload(true);
			manifestData = null;
		}

		if (assetBundleDataGroupDic != null)
		{
			foreach (Dictionary<int, AssetBundleData> menuBundleDataDic in assetBundleDataGroupDic.Values)
			{
				foreach (AssetBundleData bundleData in menuBundleDataDic.Values)
				{
					bundleData.Unload(true);
				}
			}
			assetBundleDataGroupDic.Clear();
		}
		_isLocalTest = false;
		//アセットバンドル準備
		if (_isLocalTest)
		{
			assetBundlePath = "file://" + Application.dataPath + "/../AssetBundles/Android/";
			assetManifestPath = assetBundlePath + "Android";
		}
		else
		{
			{
				assetBundlePath = Config.ASSETBUNDLEROOT + "Android/" + SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource + "/";
			}
			assetManifestPath = assetBundlePath + "Android";
		}

		Debug.Log("assetBundlePath:" + assetBundlePath);

		// マニフェストファイルを取得
		this.dlstatus = DL_STATUS.MANIFEST;

		// The manifest must be loaded before the content bundles below are constructed, because
		// their constructors read its hashes.
		this.manifestData = new AssetBundleData(assetManifestPath);

		yield return this.manifestData.GetAssetBundle();

		if (this.manifestData.isError)
		{
			this.dlstatus = DL_STATUS.ERROR;
			yield break;
		}

		// The manifest bundle stores one AssetBundleManifest asset under this fixed name; if it is
		// missing, the pass ends in ERROR.
		assetBundleManifest = this.manifestData.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		if (assetBundleManifest == null)
		{
			this.dlstatus = DL_STATUS.ERROR;
			yield break;
		}
        // モデル類のセット
		string[] assetNames = assetBundleManifest.GetAllAssetBundles();

		//すべてのアセットバンドルをリストにセット
		List<AssetBundleData> AssetBundleDataList = new List<AssetBundleData>();

		foreach (string assetName in assetNames)
		{
			string url = assetBundlePath + assetName;
			AssetBundleData AssetBundleData = new AssetBundleData(url, assetName);
			AssetBundleDataList.Add(AssetBundleData);
		}

		//通常はダウンロードしないが、バックグラウンドで先読みするリスト
		List<AssetBundleData> DLAssetList = new List<AssetBundleData>();


		foreach (AssetBundleData AssetBundleData in AssetBundleDataList)
		{
			//名前に "dl_"が入っているフォルダはスキップ
			if (AssetBundleData.name.StartsWith("dl_"))
			{
				continue;
			}

			//対象リストにない場合はスキップ
			if (targetFiles!=null && !targetFiles.Contains(AssetBundleData.name))
			{
				continue;
			}

			if (AssetBundleData.isDownloaded == false)
			{
				//リストに積む
				DLAssetList.Add(AssetBundleData);
			}
		}

		dlCount = 0;
		dlFileNum = DLAssetList.Count;
		dlPercent = 0;

		this.dlstatus = DL_STATUS.DOWNLOAD;

		//リストに積まれているアイテムをダウンロード開始
		foreach (var assetBundleData in DLAssetList)
		{
			// All downloads start at once; the shared counter lets at most three transfer
			// together, and true unloads each bundle once it is cached.
			StartCoroutine(assetBundleData.GetAssetBundle(true));
		}
		
		// ダウンロード待機
		bool isDLError = false;
		// With an empty list dlFileNum is 0, so the loop never runs and the division is never
		// reached. Example: four bundles at progress 1, 1, 0.5 and 0 give dlPercent 0.625 and
		// dlCount 2.
		while (this.dlCount < this.dlFileNum && !isDLError)
		{
			float dlp = 0;
			int dlc = 0;

			foreach (AssetBundleData AssetBundleData in DLAssetList)
			{
				if (AssetBundleData.isError)
				{
					isDLError = true;
					break;
				}

				dlp += AssetBundleData.progress;
                if (AssetBundleData.isDownloaded)
                {
                    dlc++;
                }
			}

			this.dlCount = dlc;

			// 進捗度
			dlPercent = dlp / dlFileNum;

			yield return null;
		}

		// Marking unfinished bundles as failed makes their coroutines leave the slot wait or the
		// polling loop. The group lookup is not rebuilt, so it stays empty after a failed pass.
		if (isDLError)
		{
			this.dlstatus = DL_STATUS.ERROR;

			foreach (AssetBundleData AssetBundleData in DLAssetList)
			{
				if (!AssetBundleData.isDownloaded)
				{
					AssetBundleData.isError = true;
				}
			}
			yield break;
		}

		this.dlstatus = DL_STATUS.COMPLETE;

		// Built from every bundle in the manifest, including dl_ and filtered ones, so those can
		// still be loaded on demand later.
		assetBundleDataGroupDic = new Dictionary<string, Dictionary<int, AssetBundleData>>();

		foreach (AssetBundleData AssetBundleData in AssetBundleDataList)
		{
			int number = GetNnumberInt(AssetBundleData.name);
			string name = RemoveNumberString(AssetBundleData.name);

			if (!assetBundleDataGroupDic.ContainsKey(name))
			{
				assetBundleDataGroupDic.Add(name, new Dictionary<int, AssetBundleData>());
			}

			// Two bundles that reduce to the same name and number, such as a1b and ab1, make Add
			// throw here.
			assetBundleDataGroupDic[name].Add(number, AssetBundleData);
		}
	}

	/// <summary>
	/// Loads the single bundle when the name carries a number, as in image2, or every bundle of the
	/// group one after another when it has none, as in image. A group name missing from the lookup
	/// throws KeyNotFoundException.
	/// </summary>
	public IEnumerator LoadAssetBundleCoroutine(string bundleName)
	{
		int number = GetNnumberInt(bundleName);

		bundleName = RemoveNumberString(bundleName);

		Dictionary<int, AssetBundleData> bundleDataGroup = assetBundleDataGroupDic[bundleName];

		if (number > 0)
		{
			yield return bundleDataGroup[number].GetAssetBundle();
		}
		else
		{
			foreach (AssetBundleData bundleData in bundleDataGroup.Values)
			{
				yield return bundleData.GetAssetBundle();
			}
		}
	}

	/// <summary>
	/// Resolves names the same way as LoadAssetBundleCoroutine; isUnloadAll true also destroys
	/// objects already taken from the bundle.
	/// </summary>
	public void UnloadAssetBundle(string bundleName, bool isUnloadAll=false)
	{
		int number = GetNnumberInt(bundleName);

		bundleName = RemoveNumberString(bundleName);

		Dictionary<int, AssetBundleData> bundleDataGroup = assetBundleDataGroupDic[bundleName];

		if (number > 0)
		{
			bundleDataGroup[number].Unload(isUnloadAll);
		}
		else
		{
			foreach (AssetBundleData bundleData in bundleDataGroup.Values)
			{
				bundleData.Unload(isUnloadAll);
			}
		}
	}
	//==========================
	/*
	 * アセットバンドルからデータを取り出す
	 */
	//==========================
	public T GetDataFromAssetBundle<T>(string bundleName, string assetName) where T : UnityEngine.Object
	{
		// Loads assetName as T from the numbered bundle, or from the first bundle of the group
		// that lists it by bare file name; returns null when no bundle lists it.
		int number = GetNnumberInt(bundleName);

        bundleName = RemoveNumberString(bundleName);
        try
		{
			Dictionary<int, AssetBundleData> bundleDataGroup = assetBundleDataGroupDic[bundleName];

			if (number > 0)
			{
				if (bundleDataGroup[number].IsEntryName(assetName))
				{
					return bundleDataGroup[number].assetBundle.LoadAsset<T>(String.Format("{0}", assetName));
				}
				Debug.Log("not found:" + bundleName + number + "/" + assetName);
			}
			else
			{
				foreach (AssetBundleData bundleData in bundleDataGroup.Values)
				{
					if (bundleData.IsEntryName(assetName))
					{
						return bundleData.assetBundle.LoadAsset<T>(String.Format("{0}", assetName));
					}
				}
				Debug.Log("not found:" + bundleName + "/" + assetName);
			}
		}
		catch (NullReferenceException e)
		{
			// A bundle that was never loaded has null entryNames or assetBundle, which throws
			// NullReferenceException and ends here with a null result. In a group search this
			// stops at the first such bundle, even if a later bundle holds the asset.
			Debug.Log(e.ToString());
		}
		return null;
	}

	/// <summary>
	/// Collects every asset of type T from the numbered bundle, or from each bundle of the group in
	/// dictionary order. If any of those bundles is not loaded, the call returns null rather than a
	/// partial list.
	/// </summary>
	public List<T> GetDataListFromAssetBundle<T>(string bundleName) where T : UnityEngine.Object
	{
		int number = GetNnumberInt(bundleName);

		bundleName = RemoveNumberString(bundleName);

		try
		{
			List<T> list = new List<T>();
			Dictionary<int, AssetBundleData> bundleDataGroup = assetBundleDataGroupDic[bundleName];

			if (number > 0)
			{
				list.AddRange(bundleDataGroup[number].assetBundle.LoadAllAssets<T>());
			}
			else
			{
				foreach (AssetBundleData bundleData in bundleDataGroup.Values)
				{
					list.AddRange(bundleData.assetBundle.LoadAllAssets<T>());
				}
			}

			return list;
		}
		catch (NullReferenceException e)
		{
			Debug.Log(e.ToString());
		}
		return null;
	}
	//==========================
	/*
	 * 未読込のアセットバンドルを読み込む
	 */
	//==========================
	public void StartBackgroundDownload(HashSet<string> ignoreFiles = null)
	{
		// 多重で呼ばれないよう制限
		if (backgroundDownload == null)
		{
			// Only StopBackgroundDownload clears this field, so once a run has finished, further
			// calls do nothing until Stop is called.
			StartCoroutine(backgroundDownload = BackgroundDownload(ignoreFiles));
		}
	}
	/// <summary>
	/// Caches, one at a time, every uncached bundle in the current manifest, including dl_ ones,
	/// except names in ignoreFiles. It builds its own AssetBundleData objects, so the lookup groups
	/// are untouched and each bundle is unloaded as soon as it is cached.
	/// </summary>
	public IEnumerator BackgroundDownload(HashSet<string> ignoreFiles)
	{
		// LOCALは再度ダウンロードしない
		if (_isLocalTest)
		{
			yield break;
		}

		// マニフェストが取れていないなら終わり
		if (manifestData == null || manifestData.isError || assetBundleManifest == null)
		{
			yield break;
		}

		string assetBundlePath = string.Empty;

		//キャッシュの準備が出来るまで待機
		while (!Caching.ready)
		{
			yield return null;
		}

		_isLocalTest = false;
		//アセットバンドル準備
			assetBundlePath = Config.ASSETBUNDLEROOT + "Android/" + SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource + "/";

		// モデル類のセット
		string[] assetNames = assetBundleManifest.GetAllAssetBundles();

		//すべてのアセットバンドルをリストにセット
		List<AssetBundleData> AssetBundleDataList = new List<AssetBundleData>();

		foreach (string assetName in assetNames)
		{
			string url = assetBundlePath + assetName;
			AssetBundleData AssetBundleData = new AssetBundleData(url, assetName);
			AssetBundleDataList.Add(AssetBundleData);
		}

		//通常はダウンロードしないが、バックグラウンドで先読みするリスト
		List<AssetBundleData> DLAssetList = new List<AssetBundleData>();


		foreach (AssetBundleData AssetBundleData in AssetBundleDataList)
		{
			// フィルターディクショナリにあるなら制御しない
			if (ignoreFiles != null && ignoreFiles.Contains(AssetBundleData.name))
			{
				continue;
			}

			if (AssetBundleData.isDownloaded == false)
			{
				//リストに積む
				DLAssetList.Add(AssetBundleData);
			}
		}

		//リストに積まれているアイテムをダウンロード開始
		foreach (var assetBundleData in DLAssetList)
		{
			// Waiting on each coroutine before starting the next keeps the background pass to one
			// transfer at a time.
			yield return StartCoroutine(assetBundleData.GetAssetBundle(true));
		}
	}

	public void StopBackgroundDownload()
	{
		if (backgroundDownload != null)
		{
			StopCoroutine(backgroundDownload);
			backgroundDownload = null;
		}
	}

	/// <summary>
	/// Empties Unity's bundle cache, so the next pass finds nothing cached and downloads everything
	/// again.
	/// </summary>
	public void CleanCache()
	{
		Caching.ClearCache();
	}
	//==========================
	//==========================
	static string RemoveNumberString(string original)
	{
		// Removes every digit anywhere in the name: image2 gives image and a1b2 gives ab.
		string[] numbers = {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};

		string buf = original;
		foreach (var number in numbers)
		{
			buf = buf.Replace(number, String.Empty);
		}

		return buf;
	}

	/// <summary>
	/// Joins every digit in the string and parses the result, so a1b2 gives 12 and image gives 0; a
	/// digit run too large for int fails to parse and also gives 0.
	/// </summary>
	static int GetNnumberInt(string str)
	{
		char[] chars = str.ToCharArray();
		string cs = String.Empty;

		foreach (char c in chars)
		{
			if (c >= '0' && c <= '9')
			{
				cs += c;
			}
		}

		int n;
		if (Int32.TryParse(cs, out n))
		{
			return n;
		}
		return 0;
	}
}
