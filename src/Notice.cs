/// <summary>
/// Holds one notice, with an id, name, url, integer time and title, filled either by the
/// constructor or by readNoticeItemData from a MiniJSON object read through JsonUtil.
/// </summary>
public class Notice
{
    public string  _id;
	public string  noticeName;
	public string  url;
	public int  time;
    public string title;

    public Notice() { }

	public Notice(string _id, string noticeName, string url, int time, string _title)
	{
        this._id = _id;
		this.noticeName = noticeName;
		this.url = url;
		this.time = time;
        this.title = _title;
	}

    // JSON Data　から　データを得て　メッセージのargsに入れる
    public bool readNoticeItemData(string noticeData)
    {
        System.Collections.Generic.IDictionary<string, object> dic = MiniJSON.Json.Deserialize(noticeData) as System.Collections.Generic.IDictionary<string, object>;
        return readNoticeItemData(dic);
    }

    // JSON Data　から　データを得て　ユーザごとにのargsに入れる
    public bool readNoticeItemData(System.Collections.Generic.IDictionary<string, object> noticeData)
    {
        try
        {
            this._id = JsonUtil.ReadString(noticeData, "_id", "");
            this.noticeName = JsonUtil.ReadString(noticeData, "noticeName", "");
            this.url = JsonUtil.ReadString(noticeData, "url", "");
            // Unlike Message, time is read directly as an integer with 0 for a missing key, so a
            // missing time alone does not make the read fail.
            this.time = JsonUtil.ReadInt(noticeData, "time", 0);
            this.title = JsonUtil.ReadString(noticeData, "title", "");
        }
        catch (System.Exception e)
        {
            // Any exception logs its stack trace and returns false, and fields assigned before it
            // keep their new values.
            UnityEngine.Debug.LogError(e.StackTrace);
            return false;
        }
        return true;
    }
}
