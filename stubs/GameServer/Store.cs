// Stand-in for the game server's data and endpoints (users, scores, prizes, mail, notices, exchange codes, logs); not the real server's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace StandInServer
{
	public class User
	{
		public string Id, DevId, WeiboId, Name, Url = "";
		public List<string> WeiboFriends = new List<string>();
		public int LastScore, LastCoin, LastDistance;
		public string LastInformation = "";
	}

	public class ScoreRecord
	{
		public string UserId, Information;
		public int Score, Coin, Distance;
		public long Time;
	}

	public class Mail
	{
		public string Id, UserId, Type = "2", Username = "", Message = "", Items = "", Amount = "";
		public long Time;
		public bool Taken;
	}

	public class Prize
	{
		public string Id, UserId, Items = "";
		public int Score, Rank, Amount;
		public bool Taken;
	}

	public class NoticeEntry
	{
		public string Id, Title = "", NoticeName = "", Url = "";
		public bool Valid = true;
		public long Time, End;   // unix seconds; End 0 = no end
	}

	public class ExchangeCode
	{
		public string Code, Username = "", Message = "", Items = "", Amount = "";
	}

	/// <summary>What a new user is given: data/newuser.json.</summary>
	public class NewUserGifts
	{
		public List<Mail> Mails = new List<Mail>();
	}

	/// <summary>The server's state, kept in memory, and its endpoints. Every call runs under one lock.</summary>
	public class Store
	{
		static readonly JsonSerializerOptions ReadOpts = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
		static readonly JsonSerializerOptions WriteOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public readonly object Sync = new object();
		public List<User> Users { get; } = new List<User>();
		public Dictionary<string, ScoreRecord> Scores { get; } = new Dictionary<string, ScoreRecord>();
		public List<Mail> Mails { get; } = new List<Mail>();
		public List<Prize> Prizes { get; } = new List<Prize>();
		public List<NoticeEntry> Notices { get; }
		public List<ExchangeCode> Codes { get; }
		public HashSet<string> UsedCodes { get; } = new HashSet<string>();   // "userId|code"
		public List<Dictionary<string, string>> Logs { get; } = new List<Dictionary<string, string>>();
		readonly NewUserGifts gifts;
		readonly List<Prize> rankPrizes;   // data/prizes.json: the prize of each world rank
		int nextId = 1;

		public Store(string dataDir)
		{
			Notices = Load<List<NoticeEntry>>(dataDir, "notices.json") ?? new List<NoticeEntry>();
			Codes = Load<List<ExchangeCode>>(dataDir, "codes.json") ?? new List<ExchangeCode>();
			gifts = Load<NewUserGifts>(dataDir, "newuser.json") ?? new NewUserGifts();
			rankPrizes = Load<List<Prize>>(dataDir, "prizes.json") ?? new List<Prize>();
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (NoticeEntry n in Notices)
			{
				if (n.Time == 0) n.Time = now;
				if (n.Id == null) n.Id = NewId("n");
			}
		}

		static T Load<T>(string dir, string name) where T : class
		{
			string path = Path.Combine(dir ?? "data", name);
			return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), ReadOpts) : null;
		}

		public static string ToJson(object o) { return JsonSerializer.Serialize(o, WriteOpts); }
		string NewId(string prefix) { return prefix + nextId++; }
		static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
		public User FindUser(string id) { return Users.FirstOrDefault(u => u.Id == id); }

		/// <summary>Runs the endpoint at path (without slashes at the ends) with the posted fields; returns the HTTP status.</summary>
		public int Handle(string path, Dictionary<string, string> f, out string json)
		{
			lock (Sync)
			{
				Dictionary<string, object> r;
				int status = 200;
				switch (path)
				{
					case "user/set": r = Register(f); break;
					case "user/search": r = SearchUser(f); break;
					case "user/update": r = UpdateUser(f); break;
					case "score/updateRedis": r = UpdateScore(f); break;
					case "score/getRedis": r = GetRank(f); break;
					case "score/searchRedis": r = TopList(f); break;
					case "score/getScopeRedis": r = Window(f); break;
					case "score/friendList": r = FriendList(f); break;
					case "prize/search": r = Ok(); r["data"] = PendingPrizes(Get(f, "userId")).Select(PrizeJson).ToList(); break;
					case "prize/update": r = TakePrizes(f); break;
					case "message/get": r = MailReply(Get(f, "userId")); break;
					case "message/updateandget": r = TakeMail(f, ref status); break;
					case "message/update": r = TakeMailsOfType(f); break;
					case "notice/get": r = GetNotices(f); break;
					case "account/get_action_num": r = Redeem(f); break;
					case "log/add":
						var rec = new Dictionary<string, string>(f);
						rec.Remove("sign");
						rec["serverTime"] = NowMs().ToString();
						Logs.Add(rec);
						r = Ok(); r["number"] = Logs.Count;
						break;
					default: r = Fail(404, "no such endpoint: " + path); status = 404; break;
				}
				json = ToJson(r);
				return status;
			}
		}

		static string Get(Dictionary<string, string> f, string key) { return f.TryGetValue(key, out string v) ? v ?? "" : ""; }
		static Dictionary<string, object> Ok() { return new Dictionary<string, object> { { "r", 0 }, { "result", 0 }, { "resultMsg", "ok" } }; }
		// Refusals carry no "r": the callers treat a reply with "r" as success.
		static Dictionary<string, object> Fail(int code, string msg) { return new Dictionary<string, object> { { "result", code }, { "resultMsg", msg } }; }

		Dictionary<string, object> Register(Dictionary<string, string> f)
		{
			string dev = Get(f, "dev_id");
			if (dev.Length == 0) return Fail(1, "dev_id missing");
			User u = Users.FirstOrDefault(x => x.DevId == dev);
			if (u == null)
			{
				string id = (10001 + Users.Count).ToString();
				u = new User { Id = id, DevId = dev, WeiboId = Get(f, "weibo_id"), Name = Get(f, "username").Length > 0 ? Get(f, "username") : "玩家" + id };
				u.WeiboFriends = SplitIds(Get(f, "weiboList"));
				Users.Add(u);
				foreach (Mail m in gifts.Mails)
					AddMail(id, m.Type, m.Username, m.Message, m.Items, m.Amount);
			}
			var r = Ok();
			r["userId"] = u.Id; r["weibo_id"] = u.WeiboId ?? ""; r["username"] = u.Name;
			return r;
		}

		static List<string> SplitIds(string s)
		{
			return s.Split(new[] { ',', ';', '[', ']', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}

		static Dictionary<string, object> UserJson(User u)
		{
			return new Dictionary<string, object> { { "_id", u.Id }, { "weibo_id", u.WeiboId ?? "" }, { "username", u.Name }, { "url", u.Url ?? "" } };
		}

		Dictionary<string, object> SearchUser(Dictionary<string, string> f)
		{
			string weibo = Get(f, "weibo_id"), id = Get(f, "_id");
			User u = weibo.Length > 0 ? Users.FirstOrDefault(x => x.WeiboId == weibo) : FindUser(id);
			var r = Ok();
			r["data"] = u == null ? (object)(-1) : UserJson(u);
			return r;
		}

		Dictionary<string, object> UpdateUser(Dictionary<string, string> f)
		{
			User u = FindUser(Get(f, "_id"));
			if (u == null) return Fail(1, "no such user");
			if (f.ContainsKey("weibo_id")) u.WeiboId = Get(f, "weibo_id");
			if (Get(f, "username").Length > 0) u.Name = Get(f, "username");
			if (f.ContainsKey("url")) u.Url = Get(f, "url");
			if (f.ContainsKey("weiboList")) u.WeiboFriends = SplitIds(Get(f, "weiboList"));
			var r = Ok();
			r["data"] = UserJson(u);
			return r;
		}

		/// <summary>Stored best scores, best first (a tie goes to the earlier score).</summary>
		public List<ScoreRecord> Ranked()
		{
			return Scores.Values.OrderByDescending(s => s.Score).ThenBy(s => s.Time).ThenBy(s => s.UserId, StringComparer.Ordinal).ToList();
		}

		int RankOf(string userId) { return Ranked().FindIndex(s => s.UserId == userId) + 1; }

		Dictionary<string, object> UpdateScore(Dictionary<string, string> f)
		{
			User u = FindUser(Get(f, "userId"));
			if (u == null) return Fail(1, "no such user");
			if (!int.TryParse(Get(f, "score"), out int score) || !int.TryParse(Get(f, "coin"), out int coin) || !int.TryParse(Get(f, "distance"), out int dist))
				return Fail(2, "bad score");
			string info = Get(f, "information");
			u.LastScore = score; u.LastCoin = coin; u.LastDistance = dist; u.LastInformation = info;
			if (!Scores.TryGetValue(u.Id, out ScoreRecord rec) || score > rec.Score)
				Scores[u.Id] = new ScoreRecord { UserId = u.Id, Score = score, Coin = coin, Distance = dist, Information = info, Time = NowMs() };
			var r = Ok();
			r["newRank"] = RankOf(u.Id); r["totalNumber"] = Scores.Count; r["score"] = Scores[u.Id].Score;
			return r;
		}

		Dictionary<string, object> GetRank(Dictionary<string, string> f)
		{
			string id = Get(f, "userId");
			var r = Ok();
			int rank = RankOf(id);
			r["rank"] = rank > 0 ? rank : -1;
			r["totalNumber"] = Scores.Count;
			r["score"] = Scores.TryGetValue(id, out ScoreRecord s) ? s.Score : 0;
			return r;
		}

		/// <summary>The list shape the rank views read: ids in rank order, their score records and user infos.</summary>
		Dictionary<string, object> RankList(List<ScoreRecord> list)
		{
			var r = Ok();
			r["number"] = list.Count;
			r["totalNumber"] = Scores.Count;
			r["data"] = list.Select(s => (object)s.UserId).ToList();
			r["score"] = list.Select(s => (object)new Dictionary<string, object> {
				{ "_id", s.UserId }, { "score", s.Score }, { "time", s.Time }, { "coin", s.Coin }, { "distance", s.Distance }, { "information", s.Information } }).ToList();
			r["userInfoList"] = list.Select(s => (object)UserInfo(FindUser(s.UserId), s)).ToList();
			return r;
		}

		Dictionary<string, object> UserInfo(User u, ScoreRecord best)
		{
			var d = new Dictionary<string, object> {
				{ "_id", best.UserId }, { "username", u?.Name ?? best.UserId }, { "url", u?.Url ?? "" }, { "bestScore", best.Score },
				{ "coin", u?.LastCoin ?? best.Coin }, { "distance", u?.LastDistance ?? best.Distance }, { "information", u?.LastInformation ?? best.Information } };
			// Medals: the world rank prizes won at rank 1, 2 and 3; there are no friend prizes.
			for (int i = 1; i <= 3; i++)
			{
				d["allrank" + i] = Prizes.Count(p => p.UserId == best.UserId && p.Rank == i);
				d["frerank" + i] = 0;
			}
			return d;
		}

		Dictionary<string, object> TopList(Dictionary<string, string> f)
		{
			if (Scores.Count == 0)
			{
				var e = Ok(); e["data"] = -1; e["number"] = 0;
				return e;
			}
			int.TryParse(Get(f, "scope"), out int scope);
			return RankList(Ranked().Take(Math.Max(scope, 0)).ToList());
		}

		Dictionary<string, object> Window(Dictionary<string, string> f)
		{
			string id = Get(f, "userId");
			int rank = RankOf(id);
			if (rank == 0)
			{
				var e = Ok(); e["data"] = -1;
				return e;
			}
			int.TryParse(Get(f, "scope"), out int scope);
			scope = Math.Max(scope, 0);
			int from = Math.Max(rank - scope, 1);
			var r = RankList(Ranked().Skip(from - 1).Take(rank + scope - from + 1).ToList());
			r["rank"] = rank;
			return r;
		}

		/// <summary>The user and the users linked by Weibo friend lists (either way), ranked by their stored scores.</summary>
		Dictionary<string, object> FriendList(Dictionary<string, string> f)
		{
			User me = FindUser(Get(f, "userId"));
			if (me == null) return Fail(1, "no such user");
			var ids = new HashSet<string> { me.Id };
			foreach (User u in Users)
			{
				bool mine = !string.IsNullOrEmpty(u.WeiboId) && me.WeiboFriends.Contains(u.WeiboId);
				bool theirs = !string.IsNullOrEmpty(me.WeiboId) && u.WeiboFriends.Contains(me.WeiboId);
				if (mine || theirs) ids.Add(u.Id);
			}
			List<ScoreRecord> list = Ranked().Where(s => ids.Contains(s.UserId)).ToList();
			var r = RankList(list);
			r["rank"] = list.FindIndex(s => s.UserId == me.Id) + 1;
			return r;
		}

		static Dictionary<string, object> PrizeJson(Prize p)
		{
			return new Dictionary<string, object> { { "_id", p.Id }, { "score", p.Score }, { "rank", p.Rank }, { "items", p.Items }, { "amount", p.Amount } };
		}

		/// <summary>The user's untaken prize. With none, the seeded prize of the user's rank on the board becomes pending, unless one was given for their best score already.</summary>
		IEnumerable<Prize> PendingPrizes(string userId)
		{
			Prize seed = rankPrizes.FirstOrDefault(p => p.Rank == RankOf(userId));   // no score: rank 0, no prize
			if (seed != null && !Prizes.Any(p => p.UserId == userId && (!p.Taken || p.Score == Scores[userId].Score)))
				Prizes.Add(new Prize { Id = NewId("p"), UserId = userId, Score = Scores[userId].Score, Rank = seed.Rank, Items = seed.Items, Amount = seed.Amount });
			return Prizes.Where(p => p.UserId == userId && !p.Taken);
		}

		/// <summary>Takes the user's pending prize; its items arrive as a system mail, where the mail panel credits them.</summary>
		Dictionary<string, object> TakePrizes(Dictionary<string, string> f)
		{
			int n = 0;
			foreach (Prize p in Prizes.Where(p => p.UserId == Get(f, "userId") && !p.Taken))
			{
				p.Taken = true; n++;
				AddMail(p.UserId, "2", "系统", "世界排行第" + p.Rank + "名奖励", p.Items, p.Amount.ToString());
			}
			var r = Ok(); r["number"] = n;
			return r;
		}

		public Mail AddMail(string userId, string type, string username, string message, string items, string amount)
		{
			var m = new Mail { Id = NewId("m"), UserId = userId, Type = type ?? "2", Username = username ?? "", Message = message ?? "", Items = items ?? "", Amount = amount ?? "", Time = NowMs() };
			Mails.Add(m);
			return m;
		}

		Dictionary<string, object> MailReply(string userId)
		{
			var r = Ok();
			// Every field is a string, as Message.readMessageItemData reads them ("time" is parsed as a long):
			// whole days since the mail was sent, which UIMailDragItem shows (0 is "当天").
			r["data"] = Mails.Where(m => m.UserId == userId && !m.Taken).Select(m => (object)new Dictionary<string, object> {
				{ "_id", m.Id }, { "userId", m.UserId }, { "type", m.Type }, { "message", m.Message }, { "valid", "1" },
				{ "time", ((NowMs() - m.Time) / 86400000).ToString() }, { "username", m.Username }, { "items", m.Items }, { "amount", m.Amount } }).ToList();
			return r;
		}

		Dictionary<string, object> TakeMail(Dictionary<string, string> f, ref int status)
		{
			string user = Get(f, "userId");
			Mail m = Mails.FirstOrDefault(x => x.Id == Get(f, "_id") && x.UserId == user && !x.Taken);
			// An unknown or already taken message answers 404, so the caller's error path grants nothing.
			if (m == null) { status = 404; return Fail(1, "no such message"); }
			m.Taken = true;
			return MailReply(user);
		}

		Dictionary<string, object> TakeMailsOfType(Dictionary<string, string> f)
		{
			string user = Get(f, "userId"), type = Get(f, "type");
			int n = 0;
			foreach (Mail m in Mails.Where(m => m.UserId == user && !m.Taken && (m.Type == type || (type == "2" && m.Type != "1")))) { m.Taken = true; n++; }
			var r = MailReply(user);
			r["number"] = n;
			return r;
		}

		Dictionary<string, object> GetNotices(Dictionary<string, string> f)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			bool onlyValid = Get(f, "valid") != "0";
			var r = Ok();
			// "time": whole days since the notice was published, as UIMailDragItem shows it.
			r["data"] = Notices.Where(n => !onlyValid || (n.Valid && (n.End == 0 || n.End > now))).Select(n => (object)new Dictionary<string, object> {
				{ "_id", n.Id }, { "noticeName", n.NoticeName }, { "url", n.Url }, { "time", (now - n.Time) / 86400 }, { "title", n.Title } }).ToList();
			return r;
		}

		/// <summary>ExchangeCodeUI reads "result": "success", or any other text as the reason.</summary>
		Dictionary<string, object> Redeem(Dictionary<string, string> f)
		{
			User u = FindUser(Get(f, "user"));
			string number = Get(f, "number").Trim();
			ExchangeCode c = Codes.FirstOrDefault(x => string.Equals(x.Code, number, StringComparison.OrdinalIgnoreCase));
			string reason = u == null ? "no such user" : c == null ? "invalid code" : UsedCodes.Contains(u.Id + "|" + c.Code) ? "code already used" : null;
			if (reason != null) return new Dictionary<string, object> { { "result", reason }, { "resultMsg", reason } };
			UsedCodes.Add(u.Id + "|" + c.Code);
			AddMail(u.Id, "2", c.Username, c.Message, c.Items, c.Amount);
			return new Dictionary<string, object> { { "r", 0 }, { "result", "success" }, { "resultMsg", "ok" } };
		}
	}
}
