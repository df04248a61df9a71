/// <summary>
/// Holds one server message: id, user id, type, text, validity, time, sender name, items and
/// amount, all kept as strings except time. It is filled either by the constructor or by
/// readMessageItemData, which deserializes a MiniJSON object, copies each key through JsonUtil and
/// converts time from text to a long.
/// </summary>
public class Message
{
    public string _id;
    public string userId;
    public string type;
    public string message;
    public string valid;
    public long time;
    public string username;
    public string items;
    public string amount;
    public Message() { }

    public Message(string _id, string userId, string type, string message,string valid,long time,string username,string items,string amount)
    {
        this._id = _id;
        this.userId = userId;
        this.type = type;
        this.message = message;
        this.valid = valid;
        this.time = time;
        this.username = username;
        this.items = items;
        this.amount = amount;
    }

    // JSON Data　から　データを得て　メッセージのargsに入れる
    public bool readMessageItemData(string MessageData)
    {
        // JSON text that is not an object gives null here through the as cast.
        System.Collections.Generic.IDictionary<string, object> dic = MiniJSON.Json.Deserialize(MessageData) as System.Collections.Generic.IDictionary<string, object>;
        return readMessageItemData(dic);
    }

    // JSON Data　から　データを得て　ユーザごとにのargsに入れる
    public bool readMessageItemData(System.Collections.Generic.IDictionary<string, object> messageData)
    {
        try
        {
            this._id = JsonUtil.ReadString(messageData, "_id", "");
            this.userId = JsonUtil.ReadString(messageData, "userId", "");
            this.type = JsonUtil.ReadString(messageData, "type", "");
            this.message = JsonUtil.ReadString(messageData, "message", "");
            this.valid = JsonUtil.ReadString(messageData, "valid", "");
            // time arrives as text and is parsed to long; a missing key yields the empty string,
            // which long.Parse rejects, so the method returns false with the fields before time
            // already set and those after it unchanged.
            string temp = JsonUtil.ReadString(messageData, "time", "");
            this.time = long.Parse(temp);
            this.username = JsonUtil.ReadString(messageData, "username", "");
            this.items = JsonUtil.ReadString(messageData, "items", "");
            this.amount = JsonUtil.ReadString(messageData, "amount", "");
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError(e.StackTrace);
            return false;
        }
        return true;
    }
}
