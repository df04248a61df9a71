// The run objects that come in asset bundles (Resources/Text/assets, which the CDN serves): the
// bundle stand-in's Load finds each as the prefab "Bundles/<object name>" (LoadAssets' name:
// Himawari's type 1 row by its asset name, a pet's type 1000 + id row as pet_<asset name>).
using UnityEngine;

public static partial class Layouts
{
	static partial void RegisterAssets()
	{
		string[] lines = (Resources.Load("Text/assets") as TextAsset).text.Split('\n');
		for (int i = 3; i < lines.Length; i++)
		{
			string[] row = lines[i].Trim().Split(',');
			if (row.Length < 4)
			{
				continue;
			}
			int type = int.Parse(row[3]);
			string name = row[1].Split('/')[1];
			if (type == 1)
			{
				Prefab("Bundles/" + name, () => Character(PlayerCharacter.CHR_Himawari));
			}
			else if (type >= 1000 && type < 2000)
			{
				Prefab("Bundles/pet_" + name, () => Pet(type - 1000));
			}
		}
	}

	// A pet in the run: the renderer InitPet shows, the body PetFSM moves, the collider the ground
	// and traps meet, and PetFSM with the pet's id.
	static GameObject Pet(int id)
	{
		GameObject go = new GameObject("pet");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<PetFSM>().petId = id;
		return go;
	}
}
