/*
 * Shows one character on the UI as an animated sprite plus a role sprite, both set up from the
 * CharacterManager model stored under the character's integer value. BodyManager creates it and
 * calls Refresh, and the other methods then adjust animation, tint, depth or a card image on the
 * same two sprites.
 */
using UnityEngine;

public class Body : MonoBehaviour 
{
	[SerializeField] UISpriteAnimation anima;
	[SerializeField] UISprite roleSpr;
	[HideInInspector]
	public PlayerCharacter chr = PlayerCharacter.CHR_DEFAULT;

	public void Refresh(PlayerCharacter _chr)
	{
		// CHR_DEFAULT hides both sprites and leaves chr at its previous value.
		if (_chr==PlayerCharacter.CHR_DEFAULT) 
		{
			roleSpr.enabled=false;
			this.anima.GetComponent<UISprite>().enabled=false;

		}
		else
		{
			this.chr = _chr;
			
			// An unknown character returns here after chr has already been updated, so the sprites
			// keep whatever they showed before.
			if( !CharacterManager.S.dic.ContainsKey((int)chr) ) return;
			
			CharacterModel model = CharacterManager.S.dic[(int)chr];
			
			if(anima!=null && roleSpr!=null && model!=null)
			{
				UISprite sprite = anima.GetComponent<UISprite>();
				sprite.enabled = true;
				// The sprite starts on the frame named prefix plus "1"; a namepre of "hero" gives
				// "hero1".
				sprite.spriteName=model.namepre+"1";
				sprite.MakePixelPerfect();
				
				anima.namePrefix = model.namepre;
				anima.wait = model.wait;
				anima.transform.localPosition = new Vector3(model.ani_x,model.ani_y,0);
				
				roleSpr.enabled = true;
				roleSpr.spriteName = model.ui_name;
				roleSpr.MakePixelPerfect();
			}
		}
	}

	public void SetActive(bool ac)
	{
		if(anima!=null)
		{
			// An inactive body stays on its first frame instead of animating.
			anima.justFirstFrame = !ac;
		}
	}

	public void SetColor(Color color)
	{
		if(anima!=null && roleSpr!=null)
		{
			anima.GetComponent<UISprite>().color = color;
			roleSpr.color = color;
		}
	}

	public void SetCard(int index)
	{
		// Unlike the other setters this has no null checks, so both sprites must be assigned;
		// index 3 gives "card3", shown at a fixed 175 by 220 scale.
		roleSpr.spriteName="card"+index;
		roleSpr.transform.localScale= new Vector3(175,220,0);
		anima.GetComponent<UISprite>().enabled=false;
	}


	public void SetDeep(int deep)
	{
		if(anima!=null && roleSpr!=null)
		{
			// The animation sits one depth above the role sprite, so it draws on top of it.
			anima.GetComponent<UISprite>().depth = deep+1;
			roleSpr.depth = deep;
		}
	}

	public void Dispose()
	{
		Destroy(gameObject);
	}

}
