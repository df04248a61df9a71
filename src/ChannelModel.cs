/*
 * Serializable record pairing an integer id with four text fields, desc, mm, cu and eg.
 */
using System;
using UnityEngine;


[Serializable]
public class ChannelModel{
	
        //id,desc,mm,cu,eg
		public int id;
		public string desc;
		public string mm;
		public string cu;
		public string eg;

}
