/*
 * Holds one row of the addcharacter table, with fields filled by AddcharacterManager from the CSV
 * columns in declared order.
 */
using System;
using UnityEngine;


[Serializable]
public class AddcharacterModel{
	
        //id,score,coin,superman,robot,mallet,magnet,cdtime,consume
		public int id;
		public int score;
		public int coin;
		public float superman;
		public float robot;
		public float mallet;
		public float magnet;
		public float cdtime;
		public string consume;

}
