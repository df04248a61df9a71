/*
 * Loads localized strings from a CSV asset at Awake, keyed by the first column. Columns 1 to 3
 * fill the Japanese, Korean and Chinese texts. text_en is never set by the parser, so it stays
 * empty. A quoted field may contain commas or line breaks: its pieces are collected in str until a
 * closing quoted token, then rejoined with the separator that Split removed. Get returns the text
 * for main_lang or for the language passed in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiLangText {
	public string text_en = string.Empty;
	public string text_ja = string.Empty;
	public string text_ko = string.Empty;
	public string text_ch = string.Empty;
}

public class TextResManager : MonoBehaviour {
	public TextAsset csvFile;
	public static TextResManager instance;
	
	private Dictionary<string, MultiLangText> text_lang_map = new Dictionary<string, MultiLangText>();
	
	public int skip_line = 1;


	public static Language main_lang = Language.CH;

	/// <summary>
	/// The entry that the current row's columns 1 to 3 are written into.
	/// </summary>
	MultiLangText last_text;

	void Awake()
	{
		if (instance != null){
			Clear();
		}
		instance = this;

		LoadByCSV(csvFile.text);

	}

	public void Clear(){
		text_lang_map.Clear();
	}

	public void LoadByCSV(string csv, bool append = false){
		// With append the new rows are merged into the existing map.
		if (!append) Clear();
		
		string[] lines = csv.Split('\n'); 
		string str = string.Empty;
		
		bool multiline_flg = false;
		int text_idx = 0;
		
		int lines_count = 0;
		foreach (string line in lines)
		{
			if (lines_count++ < skip_line) continue;
			
			string[] tokens = line.Split(','); 
			
			// The column index carries over while a quoted field spans lines, so the rest of that
			// row keeps its place.
			if (!multiline_flg) text_idx = 0;
			
			bool line_start = true;
			foreach (string token in tokens)
			{
				// The first token of a line was preceded by a line break and any later token by a
				// comma, so rejoining restores the original text.
				string sep = line_start ? "\n" : ",";
				line_start = false;
				// A token with a quote opens a field, unless quoted at both ends, and the next quoted
				// token closes it; commas and newlines between them are rejoined.
				if (token.Contains('\"'.ToString())){
					if (multiline_flg) {
						multiline_flg = false;
						str = str + sep + token;
						// Tokens "\"a" and " b\"" give str "\"a, b\"", and Substring strips the
						// outer quotes to leave "a, b".
						AddTextRes(str.Substring(1, str.Length - 2), text_idx);
					}
					else if (token.Length > 1 && token.StartsWith("\"") && token.EndsWith("\"")) {
						AddTextRes(token.Substring(1, token.Length - 2), text_idx);
					}
					else {
						str = token;
						multiline_flg = true;
						continue;
					}
				} else {

					if (multiline_flg){
						str = str + sep + token;
						continue;
					}


					AddTextRes(token, text_idx);
				}
				text_idx += 1;
			}
		}
		
	}

	private void AddTextRes(string text, int col_idx){
		switch (col_idx)
		{
		case 0 :
		{
			MultiLangText res = new MultiLangText();
			// For a repeated key the map keeps the earlier entry. The fresh object still receives
			// the row's other columns, but it is not stored.
			if (!text_lang_map.ContainsKey(text)){
				text_lang_map.Add(text, res);
				
			}
			last_text = res;
			break;
		}
		case 1 :
			last_text.text_ja = text;
			break;
		case 2 :
			last_text.text_ko = text;
			break;
		case 3 :
			last_text.text_ch = text;
			break;

		}
	}

	public string Get (string id){
		return Get(id, main_lang);
	}

	public string Get (string id, Language lang){
		// An id that is not in the map throws KeyNotFoundException.
		MultiLangText mlang_text = text_lang_map[id];
		switch (lang){
		case Language.JA :
			return mlang_text.text_ja;
		case Language.KO :
			return mlang_text.text_ko;
		case Language.CH :
			return mlang_text.text_ch;
		default :
			return mlang_text.text_en;
		}
	}
}
