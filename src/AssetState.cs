/*
 * Carries a description, a current step out of a count, and a progress value.
 */
using UnityEngine;

public struct AssetState {
	public string desc;
	public int curr, count;
	public float progress;

	public AssetState( string _desc , int _curr , int _count , float _progress ) {
		desc = _desc;
		curr = _curr;
		count = _count;
		progress = _progress;
	}
}
