/*
 * Loads a CSV asset table from a remote server, falling back to a bundled text resource when the
 * download fails, and parses each row into an AssetsModel keyed by id. Start launches YieldText,
 * which parses the table and then chains into DownloadNecessaryAssets to fetch the map and notice
 * asset bundles the table lists. Both coroutines report progress through the public state string
 * and set download when loading ends. Other code reads the static S instance, the loaded map text
 * and the noticeWall textures, and queries the table through Get, the indexer, SearchType and
 * SearchTypes.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class AssetsManager : MonoBehaviour
{
		/// <summary>
		/// Static handle to the live instance; Awake replaces it and OnDestroy sets it back to
		/// null.
		/// </summary>
		public static AssetsManager S;

		//本地
		private string localUrl {
				get {
						string url = "jar:file://" + Application.dataPath + "!/assets/";
						return url;
				}
		}
	
		//服务器
		public string url {
				get {
						return "http://cdn.example/_public/shinFile/shin/Android/";
				}
		}
	
		//是否下载完成
		public bool download;
		//解析出的公告墙
		public Texture2D[] noticeWall;
	
	
		private UserData ud;
	
		//下载用的
		private WWW bundle;
		//配置表跳过的行数
		private int skip_line = 3;
	  	/// <summary>
	  	/// Parsed table keyed by asset id; AddTextRes refuses a repeated id, so the first row
	  	/// carrying an id wins.
	  	/// </summary>
	  	public Dictionary<int,AssetsModel> dic 
	  		= new Dictionary<int, AssetsModel>();
	
		public string state = string.Empty;
		public string map = string.Empty;
	
		void Awake()
		{
				if(S != null){
						dic.Clear();
				}
				S = this;
				ud = UserData.Instance;
		}
	
		void Start()
		{
				state = @"开始加载";
				StartCoroutine(YieldText());
		}
	
		void OnDestroy()
		{
				S = null;
		}
	
		void Clear()
		{
				dic.Clear();
		}

		public AssetsModel Get(int id)
		{
				if(dic.ContainsKey(id))
						return dic[id];
				return null;
		}

	
		//解析配置文件
		IEnumerator YieldText()
		{
				state = @"正在下载配置";
				WWW www = new WWW(@"http://cdn.example/_public/shinFile/shin/assets.csv");
				yield return www;
				state = @"正在解析配置";
				// On a download error the table is read from the bundled Text/assets resource
				// instead, so parsing runs before the bundle downloads start either way.
				if (!string.IsNullOrEmpty(www.error)) {
						Debug.LogError(@"download config error " + www.error + @" url: " + www.url);
						TextAsset asset = Resources.Load("Text/assets", typeof(TextAsset)) as TextAsset;
						ParseTxt(asset.text);
				} else {
						ParseTxt(Encoding.UTF8.GetString(www.bytes));
				}
				StartCoroutine(DownloadNecessaryAssets());
		}
	
	
		IEnumerator DownloadNecessaryAssets()
		{
				//新手阶段不需要，地图下载会卡
				if(ud.baseData.uiTutorialProgress < 1)
				{
						download = true;
						yield break;
				}
		
				List<Texture2D> list = new List<Texture2D>();

				int notice = 1;
				foreach (KeyValuePair<int, AssetsModel> key in dic) {
						if (key.Value.type == 0) {
								state = @"正在下载map " ;
								// The stored map version only rises: the bundle is requested at
								// the highest version seen so far, so a stored 5 and a row version
								// of 2 still request version 5.
								ud.exData2.minMapver = Mathf.Max(ud.exData2.minMapver,key.Value.version);
								bundle = WWW.LoadFromCacheOrDownload(url + key.Value.path + ".assetbundle", ud.exData2.minMapver);
				yield return bundle;
				// A failed bundle is logged and skipped, and the loop goes on with the next row.
				if (!string.IsNullOrEmpty (bundle.error)) {
										Debug.Log (@"error: " + bundle.error);
										download = true;
				} else {
										state = @"正在加载map";
										TextAsset txt = bundle.assetBundle.Load (AssetName (key.Value.path), typeof(TextAsset)) as TextAsset;
										if (txt != null)
												map = txt.text;
										txt = null;
										// Unload(false) releases the bundle but keeps the asset
										// already loaded from it.
										bundle.assetBundle.Unload (false);
										state = @"结束加载map";
										yield return new WaitForEndOfFrame ();
				}
				
						 }else if(key.Value.type == 2){
				// notice advances only after a notice loads, so the progress text numbers the
				// loaded notices 1, 2, 3 in dictionary order.
				state = @"正在下载公告" + notice;
				ud.exData2.minNoticever = Mathf.Max(ud.exData2.minNoticever,key.Value.version);
				bundle = WWW.LoadFromCacheOrDownload(url + key.Value.path + ".assetbundle", ud.exData2.minNoticever);
				yield return bundle;
							if (!string.IsNullOrEmpty (bundle.error)) {
										Debug.Log (@"error: " + bundle.error);
										download = true;
							} else {
										state = @"正在加载公告" + notice;
										list.Add ( bundle.assetBundle.Load (AssetName (key.Value.path), typeof(Texture2D)) as Texture2D);
										bundle.assetBundle.Unload (false);
										state = @"结束加载公告" + notice;
										yield return new WaitForEndOfFrame ();
										notice ++;
							}
						}
				}
				state = "结束加载资源";
				// Holds one texture per notice bundle that loaded, in dictionary enumeration
				// order.
				noticeWall = list.ToArray();
				ud.RefreshBase();
				if (bundle != null)
						bundle.Dispose();
				download = true;
		}
	
		/// <summary>
		/// Returns the second slash-separated part, e.g. "a/b/c" gives "b"; a path without a slash
		/// is returned whole.
		/// </summary>
		private static string AssetName(string path)
		{
				string[] parts = path.Split('/');
				return parts.Length > 1 ? parts[1] : path;
		}
	
		/// <summary>
		/// Returns the id of the first entry of the given type in enumeration order, or 0 when none
		/// matches.
		/// </summary>
		public int SearchType(int type)
		{
				foreach(KeyValuePair<int, AssetsModel> obj in dic){
						if(obj.Value.type == type){
								return obj.Key;
						}
				}
				return 0;
		}
	
		public int[] SearchTypes(int type)
		{
				List<int> list = new List<int>();
				foreach(KeyValuePair<int, AssetsModel> obj in dic){
						if(obj.Value.type == type){
								list.Add(obj.Key);
						}
				}
				return list.ToArray();
		}
		private void ParseTxt(string csv)
		{
				string[] lines = csv.Split('\n');
				string buffer = string.Empty;
				// The first skip_line lines are header rows; they are counted before the
				// blank-line check, so blank header lines still use up the count.
				int count = skip_line;
				foreach (string line in lines) {
						if (count-- > 0) {
								continue;
						}
						if (string.IsNullOrEmpty(line.Trim())) {
								continue;
						}
						// Columns are id, path, version and type; extra columns are ignored, while
						// rows with fewer than four columns or a non-integer id, version or type
						// are logged and dropped.
						string[] values = line.Split(',');
						if (values.Length < 4) {
								Debug.LogError(@"read table error");
								continue;
						}
						int id, version, type;
						if (!int.TryParse(values[0], out id)
						    || !int.TryParse(values[2], out version)
						    || !int.TryParse(values[3], out type)) {
								Debug.LogError(@"read table error");
								continue;
						}
						AssetsModel model = new AssetsModel();
						model.id = id;
						model.path = values[1];
						model.version = version;
						model.type = type;
						AddTextRes(model);
				}
		}
	
		private void AddTextRes(AssetsModel data)
		{
				if (dic.ContainsKey(data.id)) {
						Debug.LogError(@"read table error");
				} else {
						dic.Add(data.id, data);
				}
		}
	
		/// <summary>
		/// Same lookup as Get: an unknown id gives null.
		/// </summary>
		public AssetsModel this [int id] {
				get {
						if(dic.ContainsKey(id))
								return dic[id];
						return null;
				}
		}
	
}
