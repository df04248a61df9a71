/*
 * One row of the addskill table as filled by AddskillManager; price is text while every other
 * field is an integer, and nextLv and tmp come from the last two columns, past those named in the
 * column comment.
 */
using System;
using UnityEngine;


[Serializable]
public class AddskillModel{
	
        //id,shin,astronaut,shin_musasabi,shin_usagi,shin_pen,nene,bochan,kazama,himawaro,masao,changelevel,star,price
		public int id;
		public int shin;
		public int astronaut;
		public int shin_musasabi;
		public int shin_usagi;
		public int shin_pen;
		public int nene;
		public int bochan;
		public int kazama;
		public int himawaro;
		public int masao;
		public int changelevel;
		public int star;
		public string price;
		// 次のレベル追加
		public int nextLv;
		public int tmp;

}
