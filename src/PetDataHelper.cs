using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State of the pet screens. The merge panel has five slots (selMergePets: pet id or -1, with
/// selMergePetsCnt pieces for a fragment); TmpPetItems is the pool still free to put into the slot
/// being chosen (copies of the saved pets minus what the other slots hold); GetMergePet turns the
/// five materials into a new pet. PetNewAdd is the "new pet" marker per tab (C, B, A, S,
/// fragments), kept in ExterData2.petRedPointNoti.
/// </summary>
public class PetDataHelper
{
	private const int SLOT_COUNT = 5;
	private const int FRAGMENT_TAB = 4;
	private const int FRAGMENT_REWARD = 10;
	/// <summary>
	/// Rates from low to high; the index is the rate's level.
	/// </summary>
	private static readonly string[] RATES = { "C", "B", "A", "S" };

	private static PetDataHelper _instance;

	public static PetDataHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PetDataHelper();
			}
			return _instance;
		}
	}

	public PetModel curPet;
	public Dictionary<int, PetData> TmpPetItems = new Dictionary<int, PetData>();
	public int inputCnt = 1;
	public bool[] PetNewAdd = new bool[5];
	public int[] selMergePets = new int[SLOT_COUNT];
	public int[] selMergePetsCnt = new int[SLOT_COUNT];
	public int selIndex;

	// What ResetPetSel saved for RecoverPetSel.
	private Dictionary<int, PetData> savedItems;
	private int savedPet = -1;
	private int savedCnt;

	private PetDataHelper()
	{
		ExterData2 ex2 = UserData.Instance.exData2;
		for (int i = 0; i < PetNewAdd.Length; i++)
		{
			PetNewAdd[i] = ex2.GetPetRedPoint(i);
		}
		Reset();
	}

	/// <summary>
	/// Empties every merge slot.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			selMergePets[i] = -1;
			selMergePetsCnt[i] = 0;
		}
		selIndex = 0;
		curPet = null;
		inputCnt = 1;
		savedItems = null;
	}

	/// <summary>
	/// Rebuilds the pool from the saved pets, leaving out what the slots other than selIndex hold
	/// (a whole pet leaves its card out, fragments leave their count out).
	/// </summary>
	public void UpdateTmpPet()
	{
		TmpPetItems.Clear();
		foreach (KeyValuePair<int, PetData> kv in UserData.Instance.petItems)
		{
			TmpPetItems.Add(kv.Key, Copy(kv.Value));
		}
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			int id = selMergePets[i];
			if (i == selIndex || id == -1 || !TmpPetItems.ContainsKey(id))
			{
				continue;
			}
			TmpPetItems[id].count -= UsedCount(i);
			if (TmpPetItems[id].count <= 0 || !IsFragment(id))
			{
				TmpPetItems.Remove(id);
			}
		}
	}

	/// <summary>
	/// Called when the picker opens for slot selIndex: saves the pool and the slot, then puts the
	/// slot's pet back into the pool so it can be chosen again.
	/// </summary>
	public void ResetPetSel()
	{
		savedItems = new Dictionary<int, PetData>();
		foreach (KeyValuePair<int, PetData> kv in TmpPetItems)
		{
			savedItems.Add(kv.Key, Copy(kv.Value));
		}
		savedPet = selMergePets[selIndex];
		savedCnt = selMergePetsCnt[selIndex];
		UpdateTmpPet();
	}

	/// <summary>
	/// The picker closed without a choice: the pool and the slot go back to what ResetPetSel saved.
	/// </summary>
	public void RecoverPetSel()
	{
		if (savedItems == null)
		{
			return;
		}
		TmpPetItems.Clear();
		foreach (KeyValuePair<int, PetData> kv in savedItems)
		{
			TmpPetItems.Add(kv.Key, kv.Value);
		}
		selMergePets[selIndex] = savedPet;
		selMergePetsCnt[selIndex] = savedCnt;
		savedItems = null;
	}

	public int GetSelectPetCnt(int petId)
	{
		return TmpPetItems.ContainsKey(petId) ? TmpPetItems[petId].count : 0;
	}

	/// <summary>
	/// A merge needs all five slots filled.
	/// </summary>
	public bool CheckIsValid()
	{
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			if (selMergePets[i] == -1 || PetManager.S.Get(selMergePets[i]) == null)
			{
				GameAlert.Show("请放满5个合成材料！");
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Merges the slots. The materials' basicrare add up, the materials are taken from the save and
	/// the pet is picked by weight among the rows whose minrare..maxrare holds the sum. As in the
	/// lottery, a whole pet already owned is picked again and on the third clash becomes its
	/// collectid entry. The result is added (10 pieces for a fragment) and the slots emptied.
	/// </summary>
	public int GetMergePet()
	{
		int sum = 0;
		int first = -1;
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			PetModel m = PetManager.S.Get(selMergePets[i]);
			if (m != null)
			{
				sum += m.basicrare;
				if (first == -1)
				{
					first = m.id;
				}
			}
		}
		if (first == -1)
		{
			return first;
		}
		ConsumeMaterials();
		int failCnt = 0;
		int petId = PickInRange(sum);
		while (petId != -1 && PetManager.S.dic[petId].collect == 0 && UserData.Instance.petItems.ContainsKey(petId))
		{
			failCnt++;
			if (failCnt >= 3)
			{
				petId = PetManager.S.dic[petId].collectid;
				break;
			}
			petId = PickInRange(sum);
		}
		if (petId == -1)
		{
			petId = first;
		}

		PetModel result = PetManager.S.Get(petId);
		GlobalFunctions.SavePetsData(petId, result.collect > 0 ? FRAGMENT_REWARD : 1);
		Reset();
		return petId;
	}

	/// <summary>
	/// Marks the tab of a pet just gained as new, in memory and in the save.
	/// </summary>
	public void SetPetRedPoint(int petId)
	{
		PetModel pet = PetManager.S.Get(petId);
		if (pet == null)
		{
			return;
		}
		int tab = pet.collect > 0 ? FRAGMENT_TAB : RateLevel(pet.rate);
		if (PetNewAdd[tab] && UserData.Instance.exData2.GetPetRedPoint(tab))
		{
			return;
		}
		PetNewAdd[tab] = true;
		UserData.Instance.exData2.SetPetRedPoint(tab, 1);
	}

	/// <summary>
	/// Fragments first when they already make a whole pet, then higher rates, then by id.
	/// </summary>
	public List<PetModel> SortChipList(List<PetModel> list)
	{
		List<PetModel> sorted = new List<PetModel>(list);
		sorted.Sort((a, b) =>
		{
			int c = IsComplete(b).CompareTo(IsComplete(a));
			if (c == 0)
			{
				c = RateLevel(b.rate).CompareTo(RateLevel(a.rate));
			}
			return c != 0 ? c : a.id.CompareTo(b.id);
		});
		return sorted;
	}

	private void ConsumeMaterials()
	{
		UserData ud = UserData.Instance;
		bool unequipped = false;
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			int id = selMergePets[i];
			if (id == -1 || !ud.petItems.ContainsKey(id))
			{
				continue;
			}
			ud.petItems[id].count -= UsedCount(i);
			if (ud.petItems[id].count > 0)
			{
				continue;
			}
			ud.petItems.Remove(id);
			if (ud.exData2.petIdRun == id)
			{
				ud.exData2.petIdRun = 0;
				unequipped = true;
			}
			if (ud.exData2.petIdFly == id)
			{
				ud.exData2.petIdFly = 0;
				unequipped = true;
			}
		}
		if (unequipped)
		{
			ud.RefreshBase();
		}
		ud.RefreshPet();
	}

	/// <summary>
	/// Weighted pick among the rows whose minrare..maxrare holds sum (even odds when their weights
	/// are all 0); -1 when no row holds it.
	/// </summary>
	private int PickInRange(int sum)
	{
		List<PetModel> rows = new List<PetModel>();
		int total = 0;
		foreach (PetModel m in PetManager.S.dic.Values)
		{
			if (m.minrare <= sum && sum <= m.maxrare)
			{
				rows.Add(m);
				total += Mathf.Max(m.weight, 0);
			}
		}
		if (rows.Count == 0)
		{
			return -1;
		}
		if (total <= 0)
		{
			return rows[Random.Range(0, rows.Count)].id;
		}
		int roll = Random.Range(0, total);
		foreach (PetModel m in rows)
		{
			roll -= Mathf.Max(m.weight, 0);
			if (roll < 0)
			{
				return m.id;
			}
		}
		return rows[rows.Count - 1].id;
	}

	/// <summary>
	/// Pieces a slot takes: its chosen count for a fragment, one for a whole pet.
	/// </summary>
	private int UsedCount(int slot)
	{
		return IsFragment(selMergePets[slot]) ? selMergePetsCnt[slot] : 1;
	}

	private bool IsFragment(int petId)
	{
		PetModel m = PetManager.S.Get(petId);
		return m != null && m.collect > 0;
	}

	private bool IsComplete(PetModel chip)
	{
		PetData owned;
		return UserData.Instance.petItems.TryGetValue(chip.id, out owned) && chip.collect > 0 && owned.count >= chip.collect;
	}

	private static int RateLevel(string rate)
	{
		int level = System.Array.IndexOf(RATES, rate);
		return level < 0 ? 0 : level;
	}

	private static PetData Copy(PetData src)
	{
		PetData copy = new PetData();
		copy.petid = src.petid;
		copy.level = src.level;
		copy.count = src.count;
		copy.lastTime = src.lastTime;
		return copy;
	}
}
