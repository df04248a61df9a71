/*
 * Restores the saved game state from PlayerPrefs into UserData.Instance when the component awakes.
 * Check compares a stored identifier with the device identifier and wipes PlayerPrefs when it is
 * missing or differs, so the base, item, character, level and pet reads that follow then find an
 * empty store. Save DES-encrypts a value through GlobalFunctions under the DataType name as key,
 * and Get decrypts it. Missing base and character records are filled with UserData defaults and
 * saved at once, while missing item, level and pet records leave UserData's collections untouched.
 */
using UnityEngine;
using System;

public class Database : MonoBehaviour
{
		public Database ()
		{
		}

		public static Database S = null;

		void Awake()
		{
				S = this;

				// Check runs here and again inside GetGameInfo; the second run finds the
				// identifier just written, so it does not wipe again.
				if(!Check())
				{
						Debug.LogError(@"game database invalid!");
				}
				GetGameInfo();
		}

		void OnDestroy()
		{
				S = null;
		}

		/// <summary>
		/// Returns false when no identifier was stored or it differs from this device's; in both
		/// cases HanderInvalid has already reset the store, so a following call returns true.
		/// </summary>
		public bool Check()
		{
				bool ret = true;
				string id = GlobalFunctions.GetIdentifier();
				if(!PlayerPrefs.HasKey(DataType.IDENTIFIER.ToString()))
				{
						HanderInvalid();
						ret = false;
				}
				else
				{
						string local = PlayerPrefs.GetString(DataType.IDENTIFIER.ToString());
						ret = local.Equals(id);
						if(!ret)
						{
								HanderInvalid();
						}
				}
				return ret;
		}
		private void HanderInvalid()
		{
				string id = GlobalFunctions.GetIdentifier();
				// DeleteAll removes every saved record, then only the identifier is written back,
				// unencrypted because it bypasses Save.
				PlayerPrefs.DeleteAll();
				PlayerPrefs.SetString(DataType.IDENTIFIER.ToString(), id);
		}

		public void Save(DataType type, string val)
		{
				string encrypt_val = GlobalFunctions.EncryptDES(val);
				PlayerPrefs.SetString(type.ToString(), encrypt_val);
		}

		/// <summary>
		/// A missing key yields an empty string, which the loaders treat as not saved yet.
		/// </summary>
		public string Get(DataType type)
		{
				string val = string.Empty;
				if (PlayerPrefs.HasKey(type.ToString())) {
						val = PlayerPrefs.GetString(type.ToString());
						val = GlobalFunctions.DecryptDES(val);
				} else {
						Debug.LogWarning(type + @" is not exist @database");
				}
				return val;
		}

		private void GetGameInfo ()
		{
				Check();
				GetBaseInfo ();
				GetItemInfo ();
				GetChrInfo ();
				GetLevelInfo ();
				GetPetInfo();
		}

		public void GetBaseInfo ()
		{
				UserData ud = UserData.Instance;
				ud.init();
				string baseinfo = Get (DataType.BASE);
				string exterinfo = Get (DataType.EXTER);
				string exterinfo1 = Get (DataType.EXTER1);
				string exterinfo2 = Get (DataType.EXTER2);
				// Each empty record takes UserData's default string and saves it so the next load
				// finds it; all four are then parsed into their objects.
				if (string.IsNullOrEmpty (baseinfo)) {
						baseinfo = ud.baseinfo;
						Save (DataType.BASE, ud.baseinfo);
						Debug.LogWarning (@"Game Base Info Reset! " + baseinfo);
				}
				if (string.IsNullOrEmpty (exterinfo)) {
						exterinfo = ud.exterinfo;
						Save (DataType.EXTER, ud.exterinfo);
				}

				if (string.IsNullOrEmpty (exterinfo1)) {
						exterinfo1 = ud.exterinfo1;
						Save (DataType.EXTER1, ud.exterinfo1);
				}

				if (string.IsNullOrEmpty (exterinfo2)) {
						exterinfo2 = ud.exterinfo2;
						Save (DataType.EXTER2, ud.exterinfo2);
				}

				ud.baseData.readUserData (baseinfo);
				ud.exData.readExterData (exterinfo);
				ud.exData1.readExterData (exterinfo1);
				ud.exData2.readExterData (exterinfo2);
		}

		public void GetItemInfo ()
		{
				UserData ud = UserData.Instance;
				string iteminfo = Get (DataType.ITEM);
				if (!string.IsNullOrEmpty (iteminfo)) {
						ud.playerItems.Clear();
						// Records are joined with ';', and empty pieces such as one after a
						// trailing ';' are skipped. Unlike levels and pets, items go in with Add,
						// so each id must appear once.
						string[] strs = iteminfo.Split (';');
						foreach (string itemdata in strs) {
								if (string.IsNullOrEmpty (itemdata)) {
										continue;
								}
								PlayerItem item = new PlayerItem ();
								item.ReadItemData (itemdata);
								ud.playerItems.Add(item.id,item);
						}
				}
		}

		public void GetLevelInfo ()
		{
				UserData ud = UserData.Instance;
				string leveldata = Get (DataType.LEVEL);
				if (string.IsNullOrEmpty (leveldata)) {
						Debug.LogWarning ("level info is null now!");
				} else {
						ud.levelItems.Clear();
						string[] strs = leveldata.Split (';');
						foreach (string item in strs) {
								if (string.IsNullOrEmpty (item)) {
										continue;
								}
								LevelData level = new LevelData ();
								level.ReadLevelData (item);
								// A repeated level id replaces the earlier record, so the last one
								// in the string wins.
								if(ud.levelItems.ContainsKey(level.levelid))
								{
										ud.levelItems[level.levelid] = level;
								}
								else
								{
										ud.levelItems.Add(level.levelid, level);
								}
						}
				} 
		}

		public void GetPetInfo ()
		{
				UserData ud = UserData.Instance;
				string petdata = Get (DataType.PET);
				if (string.IsNullOrEmpty (petdata)) {
						Debug.LogWarning ("pet info is null now!");
				} else {
						ud.petItems.Clear();
						string[] strs = petdata.Split (';');
						foreach (string item in strs) {
								if (string.IsNullOrEmpty (item)) {
										continue;
								}
								PetData pet = new PetData ();
								pet.ReadPetData (item);
								if(ud.petItems.ContainsKey(pet.petid))
								{
										ud.petItems[pet.petid] = pet;
								}
								else
								{
										ud.petItems.Add(pet.petid, pet);
								}
						}
				} 
		}

		/// <summary>
		/// Loads the seven characters in this order, each appended to allCharacterArray; an
		/// exception stops the remaining ones and is only logged.
		/// </summary>
		private void GetChrInfo ()
		{
				try{
						GetChrInfo (DataType.CHR_DEFAUT);
						GetChrInfo (DataType.CHR_NENE);
						GetChrInfo (DataType.CHR_MASAO);
						GetChrInfo (DataType.CHR_BOCHAN);
						GetChrInfo (DataType.CHR_KAZAMA);
			
						GetChrInfo (DataType.CHR_SHIN_ASTRONAUT);
						GetChrInfo (DataType.CHR_HIMAWARI);
				}catch (Exception e)
				{
						Debug.LogError(@"error: " + e.StackTrace);
				}
		}

		/// <summary>
		/// Each case reads its record, substitutes and saves the matching default when it is empty,
		/// then parses it; the object is appended even for a type with no case, unread.
		/// </summary>
		public void GetChrInfo (DataType type)
		{
				UserData ud = UserData.Instance;
				CharacterData chrData = new CharacterData ();
				switch (type) {
				case DataType.CHR_DEFAUT:
						{
								string info = Get (DataType.CHR_DEFAUT);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_defaut;
										Save (DataType.CHR_DEFAUT, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				case DataType.CHR_NENE:
						{
								string info = Get (DataType.CHR_NENE);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_nene;
										Save (DataType.CHR_NENE, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				case DataType.CHR_MASAO:
						{
								string info = Get (DataType.CHR_MASAO);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_masao;
										Save (DataType.CHR_MASAO, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				case DataType.CHR_BOCHAN: 
						{
								string info = Get (DataType.CHR_BOCHAN);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_bochan;
										Save (DataType.CHR_BOCHAN, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				case DataType.CHR_KAZAMA:
						{
								string info = Get (DataType.CHR_KAZAMA);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_kazama;
										Save (DataType.CHR_KAZAMA, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				case DataType.CHR_SHIN_ASTRONAUT:
						{
								string info = Get (DataType.CHR_SHIN_ASTRONAUT);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_shinchan_astronaut;
										Save (DataType.CHR_SHIN_ASTRONAUT, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				case DataType.CHR_HIMAWARI:
						{
								string info = Get (DataType.CHR_HIMAWARI);
								if (string.IsNullOrEmpty (info)) {
										info = ud.chr_hima;
										Save (DataType.CHR_HIMAWARI, info);
								}
								chrData.readCharacterData(info);
								break;
						}
				}
				ud.allCharacterArray.Add(chrData);
		}

}
