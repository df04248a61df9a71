/*
 * Holds the five string fields of one purchase request, each starting empty. PayUtils.buyDiamond
 * fills them, and dkPay serializes ToDictionary's result to JSON for the native pay call. Its
 * itemId and itemPrice keys are the names that NativeCallBack.DKOnPaymentSuccess reads.
 */
using System.Collections.Generic;

public class ShinItem
{
	// Value
	private string itemId = string.Empty;
	private string itemPrice = string.Empty;
	private string itemName = string.Empty;
	private string userData = string.Empty;
	/// <summary>
	/// buyDiamond sets this from getIDWithItemId, which can return null.
	/// </summary>
	private string itemMMId = string.Empty;

	public ShinItem()
	{
	}

	// Properties
	public string ItemId
	{
		get
		{
			string result = this.itemId;
			return result;
		}
		set
		{
			this.itemId = value;
		}
	}

	public string ItemPrice
	{
		get
		{
			string result = this.itemPrice;
			return result;
		}
		set
		{
			this.itemPrice = value;
		}
	}

	public string ItemName
	{
		get
		{
			string result = this.itemName;
			return result;
		}
		set
		{
			this.itemName = value;
		}
	}

	public string UserData
	{
		get
		{
			string result = this.userData;
			return result;
		}
		set
		{
			this.userData = value;
		}
	}

	public string ItemMMId
	{
		get
		{
			string result = this.itemMMId;
			return result;
		}
		set
		{
			this.itemMMId = value;
		}
	}

	// Method
	public Dictionary<string, object> ToDictionary()
	{
		// Key names are fixed; a change here changes the JSON sent to the activity.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("itemId", this.itemId);
		dictionary.Add("itemPrice", this.itemPrice);
		dictionary.Add("itemName", this.itemName);
		dictionary.Add("userData", this.userData);
		dictionary.Add("itemMMId", this.itemMMId);
		return dictionary;
	}
}
