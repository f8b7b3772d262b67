/*
 * Builds a row of three skill slots under one root object and then changes how they look during a
 * battle. CreateComponent makes the root and calls CreateSkills, which fills the parallel per-slot
 * arrays: a filled slot gets a border, card art, a radial name and a rage bar, and an empty slot
 * gets two mirrored "add" halves. IncreaseSkill and DecreaseSkill animate a slot's scale between
 * 1.0 and 1.2, and ResetSkillsSize snaps all three back to 1.0. SetAccesStatus greys out or
 * restores a filled slot and refills its rage bar, so it relies on CreateSkills having run first.
 */
using UnityEngine;

public class ActiveSkillsInBattle : MonoBehaviour  {
	
	public	GameObject	mainObject;
	public	GameObject[] skillObject;
	public	GameObject[] activeSkillPicture;
	public	GameObject[] emptySkillPicture;	
	public	TextMesh[]	costObject;
	public	RageBarScript[] skillRageBars;
	public	int[]	rageCostInSectors;
	
	/// <summary>
	/// Holds the horizontal step between slots and is set on each CreateSkills call. It is static,
	/// so the most recently built instance sets the value for everyone.
	/// </summary>
	public	static	float	offsetSize = 0;


	/// <summary>
	/// Each entry stays null until SetAccesStatus first fills it from that slot's picture
	/// hierarchy.
	/// </summary>
	public	Renderer[][] skillRenderers = new Renderer[3][];
	
	public	static	ActiveSkillsInBattle	CreateComponent()
	{
		GameObject emptyObject = new GameObject("ActiveSkillsComponent");
		ActiveSkillsInBattle comp = emptyObject.AddComponent<ActiveSkillsInBattle>();
		comp.mainObject = emptyObject;
		
		comp.CreateSkills();
		
		return	comp;
	}
	
	
	public	void	CreateSkills() {
		float cardScaler = 0.73f;
		
		// Narrower screens get smaller cards. For example, a 4:3 screen has an aspect of 1.33,
		// which is below 1.49, so the scaler becomes 0.6.
		if (SpriteCreator.orthoCamera.aspect < 1.49f) {
			cardScaler = 0.6f;
		}
		
		Vector2 sizeAdd = SpriteCreator.GetSpriteSize("Atlases/Skills", "card_add.png");		
		sizeAdd *= cardScaler;
		
		
		skillObject = new GameObject[3];
		activeSkillPicture = new GameObject[3];
		emptySkillPicture = new GameObject[3];
		costObject = new TextMesh[3];
		skillRageBars = new RageBarScript[3];
		rageCostInSectors = new int[3];
		
		float pixelPerectScale = 0.414f;
		
		// The scaled add-card width plus a fixed gap is also the step used to place slot i at x =
		// i * offsetSize.
		offsetSize = sizeAdd.x + SpriteCreator.getRealSizeX(0.085f);
		
		for(int i=0;i<3;++i) {
			skillObject[i] = new GameObject("ActiveSlotInBattle_"+i);
			
			ZeroLevelMenu.SetParentAndPosition(mainObject,skillObject[i],new Vector3(0 + i*(sizeAdd.x + SpriteCreator.getRealSizeX(0.085f) ),0,0),false);
			
			MouseInput.MakeButton(skillObject[i],1.5f,2.5f,BattleMenu.OnActiveSkillClick);
			
			// For empty slots, activeSkillPicture[i] and skillRageBars[i] are left null, and
			// SetAccesStatus relies on that to skip them.
			if (i < Battle.currentBattle.player.activeSkills.Count && Battle.currentBattle.player.activeSkills[i].skillId != SkillType.NONE ) {
				int skillNumber = (int)Battle.currentBattle.player.activeSkills[i].skillId;
				
				activeSkillPicture[i] = new GameObject("ActiveSkillPicture");
			
				GameObject pictureBorderLeft = SpriteCreator.CreateSpriteFromAtlas("LeftPart","Atlases/Skills","active_skill_border.png",new Vector2(1.0f,0.5f),pixelPerectScale);	
				ZeroLevelMenu.SetParentAndPosition(activeSkillPicture[i],pictureBorderLeft,Vector3.zero,false);			
				GameObject pictureBorderRight = SpriteCreator.CreateSpriteFromAtlas("RightPart","Atlases/Skills","active_skill_border.png",new Vector2(0.0f,0.5f),pixelPerectScale,false,true);	
				ZeroLevelMenu.SetParentAndPosition(activeSkillPicture[i],pictureBorderRight,Vector3.zero,false);
				
				// The texture table is indexed by skillNumber - 1, while CardsCatalog.cards below
				// is indexed by skillNumber itself.
				GameObject pictureSpriteMain = SpriteCreator.CreateSpriteFromAtlas("SkillPicture","Atlases/Skills",SkillCard.cardTextureNames[skillNumber - 1],pixelPerectScale);				
				ZeroLevelMenu.SetParentAndPosition(activeSkillPicture[i],pictureSpriteMain,new Vector3(0,0.527f*pixelPerectScale,0.1f),false);
				
				GameObject skillLabelMain = new GameObject("SkillName");
				RadialText.CreateRadialText(skillLabelMain.transform, Vector3.zero, BaseSkill.GetSkillName(skillNumber),0.16f*pixelPerectScale,Color.white,1.1f/(pixelPerectScale*0.5f + 0.5f));
				ZeroLevelMenu.SetParentAndPosition(activeSkillPicture[i],skillLabelMain,new Vector3(0,-1.25f * pixelPerectScale,-0.2f) ,false);
				
				ZeroLevelMenu.SetParentAndPosition(skillObject[i],activeSkillPicture[i],new Vector3(0,0,-0.2f),false);
				activeSkillPicture[i].transform.localScale = Vector3.one;
				
				// Create rage bar
				rageCostInSectors[i] = Mathf.RoundToInt(CardsCatalog.cards[skillNumber].levels[Battle.currentBattle.player.activeSkills[i].cardLevel].rageCost / 10.0f );
				
				// A cost that rounds to zero is shown as a full 12-sector bar, the same as 120
				// rage.
				if (rageCostInSectors[i] == 0)
					rageCostInSectors[i] = 12;
				
				// The size argument works out to 0.55, because pixelPerectScale cancels against
				// the 0.414 divisor.
				skillRageBars[i] = RageBarScript.CreateRageBar(0.55f * pixelPerectScale / 0.414f, rageCostInSectors[i]);
				ZeroLevelMenu.SetParentAndPosition(skillObject[i],skillRageBars[i].mainObject,new Vector3(0,-2.5f*pixelPerectScale,-1.5f),false);
				
			} else {
				// The placeholder is built from two copies of card_add.png at double scale,
				// anchored at opposite horizontal pivots so that they meet at the slot's centre.
				GameObject noSkillLeft = SpriteCreator.CreateSpriteFromAtlas("NoCardLeft","Atlases/Skills",
				                                                             "card_add.png",new Vector2(0.0f,0.5f),
				                                                             2 * pixelPerectScale);			
				ZeroLevelMenu.SetParentAndPosition(skillObject[i],noSkillLeft,new Vector3(0,-0.25f * pixelPerectScale,0),false);
	
				
				GameObject noSkillRight = SpriteCreator.CreateSpriteFromAtlas("NoCardRight","Atlases/Skills",
				                                                              "card_add.png",new Vector2(1.0f,0.5f),
				                                                              2 * pixelPerectScale,false,true);
				ZeroLevelMenu.SetParentAndPosition(skillObject[i],noSkillRight,new Vector3(0,-0.25f * pixelPerectScale,0),false);
			}
		}		
	}
	
	
	public	void	IncreaseSkill(int skillIndex)
	{
		Timer.Add(0.25f,(float animationTime) => {
			// Mathf.Lerp clamps its third argument to [0,1], so the scale never leaves the range
			// 1.0 to 1.2.
			float newScale = Mathf.Lerp(1.0f,1.2f,animationTime);
			skillObject[skillIndex].transform.localScale = new Vector3(newScale,newScale,newScale);
		},null);		
	}
	
	
	
	
	public	void	DecreaseSkill(int skillIndex)
	{
		Timer.Add(0.25f,(float animationTime) => {
			float newScale = Mathf.Lerp(1.2f,1.0f,animationTime);
			skillObject[skillIndex].transform.localScale = new Vector3(newScale,newScale,newScale);
		},null);
	}
	
	public	void	ResetSkillsSize()	
	{
		skillObject[0].transform.localScale = Vector3.one;
		skillObject[1].transform.localScale = Vector3.one;
		skillObject[2].transform.localScale = Vector3.one;		
	}
	
	public	void	SetAccesStatus(bool isCanBeUsed,int skillIndex)
	{
		// Empty slots have neither a picture nor a rage bar, so the call returns before touching
		// either.
		if (activeSkillPicture[skillIndex] == null)
			return;

		// Both shaders are loaded on first use and kept in SkillCard's static fields, where every
		// slot shares them.
		if (SkillCard.sepiaShader == null)			
			SkillCard.sepiaShader = Resources.Load("Shaders/SepiaAlpha") as Shader;
		
		if (SkillCard.normalShader == null)	
			SkillCard.normalShader = Resources.Load("Shaders/SimpleAlpha") as Shader;		
		
		// Renderers are gathered once per slot, so any children added to the picture later are not
		// recoloured.
		if (skillRenderers[skillIndex] == null) {
			skillRenderers[skillIndex] = activeSkillPicture[skillIndex].gameObject.GetComponentsInChildren<Renderer>();					
		}
		
		
		
		foreach (Renderer rend in skillRenderers[skillIndex]) {
			if (rend != null) {
				// Text renderers are skipped, which leaves the skill name's shader unchanged.
				if (rend.material.shader.name != "GUI/Text Shader") {
					Color goalColor = new Color(1,1,1,1);
					if (isCanBeUsed == false)
						goalColor = new Color(0.5f, 0.5f, 0.5f, 0.6f);
					
					rend.material.shader = (isCanBeUsed == false) ? SkillCard.sepiaShader : SkillCard.normalShader;
				}
			}
		}
		
		// Rage is turned into a fraction of the 12-sector bar and then capped at the skill's own
		// cost. For example, 90 rage with a 4-sector cost gives min(0.75, 0.333), which is 0.333,
		// so the bar shows exactly as full as the skill needs.
		float currentRageValue = (Battle.currentBattle.player.rageCount / 120.0f);
		currentRageValue = Mathf.Min(currentRageValue,(float)rageCostInSectors[skillIndex] / 12.0f);
		skillRageBars[skillIndex].SetBarValue(currentRageValue);
		if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress) 
		{
			skillRageBars[skillIndex].SetInProgressMode(true);
		}  
		else 
		{
			skillRageBars[skillIndex].SetInProgressMode(false);
		}
	}
	
}
