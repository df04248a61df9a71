/*
 * Remembers in one static field which store panel name the player came from. Each from… method
 * overwrites it, and FromPanel reads it back; it is null until one of them runs.
 */
using UnityEngine;

public class Notice_Store_Lack : MonoBehaviour {
	
	
	private static string fromPanel = null;
	public static string FromPanel{
		get      { return fromPanel; }
		private  set { fromPanel = value; }
	}
	
	public static void fromPowerPanel(){
		fromPanel = "Panel_Store_Power";
	}
	
	public static void fromDiamondPanel(){
		fromPanel = "Popup_Store_Diamond";
	}
	
	public static void fromCoinPanel(){
		fromPanel = "Popup_Store_Coin";
	}

}
