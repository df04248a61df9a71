/*
 * Wraps a channel identifier string, with implicit conversions in both directions so channel
 * values and plain strings can be used interchangeably. The static fields hold the known
 * identifiers. A default-constructed value holds a null string.
 */
using UnityEngine;

public struct SDKChannel
{
	string V;
	
	public SDKChannel(string aa)
	{
		this.V = aa;
	}
	
	public static string BAIDU13744 = "android_13744";
	public static string BAIDU12999 = "android_12999";
	public static string BAIDU14076 = "android_14076";
	public static string APPSTORE = "ios_0000";

	public override string ToString()
	{
		return this.V;
	}
	
	public static implicit operator string(SDKChannel id)
	{
		return id.ToString();
	}
	
	public static implicit operator SDKChannel(string id)
	{
		return new SDKChannel( id );
	}
}
