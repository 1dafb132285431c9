/*
 * Plays a monster's special-attack cut-in. Init shows the monster either as a Spine skeleton
 * playing its attack animation or as a mesh and texture copied from a drawn GUI enemy. It then
 * picks the vertical or horizontal effect set, tints the horizontal set by element and plays the
 * monster's sound or a fallback. A coroutine freezes the effect animation for the sound's length
 * and restores the music, and the object destroys itself 3 s after that length.
 */
using System;
using System.Collections;
using UnityEngine;

public class HiSaTsuWaSaEffect : iMonoBehaviour
{
	public void Init(int element, int id, PlayerMonsterData mData = null, ActiveSkillData activeSkill = null, int skinId = 0, MonsterEffectProperty.Direction direction = MonsterEffectProperty.Direction.HORIZONTAL, PlayerMonsterData oriMData = null, bool isTransferEffect = false)
	{
		// The skin id is mapped to a texture id first; that id selects the Spine prefab, the
		// offsets and the draw path.
		this.finalSkinId = MonsterSkinManager.GetInstance().GetSkinTextureIdWithSkinId(skinId);
		this.prefab = SpineMonsterManager.GetInstance().GetSpine(this.finalSkinId);
		if (this.prefab != null)
		{
			this.monster.GetComponent<MeshRenderer>().enabled = false;
			this.prefab.transform.parent = this.monster.transform;
			// Offsets are divided by 170 into the monster's local units after the fixed -195.5
			// drop is added.
			this.prefab.transform.localPosition = (new Vector3(0f, -195.5f) + SpineMonsterPosition.GetOffset(this.finalSkinId).GetCardOffset()) / 170f;
			this.prefab.transform.localScale = SpineMonsterPosition.GetOffset(this.finalSkinId).GetCardScale() / 170f;
			this.spine = this.prefab;
			Spine.AnimationState state = this.spine.GetComponent<Spine.Unity.SkeletonAnimation>().state;
			// Tries attack, then Attack, so either capitalisation is found.
			Spine.Animation animation = state.Data.skeletonData.FindAnimation("attack");
			if (animation == null)
			{
				animation = state.Data.skeletonData.FindAnimation("Attack");
			}
			state.SetAnimation(0, animation, false);
			// The duration feeds the pause length below; without a Spine prefab it stays 0.
			this.animationDuration = animation.Duration;
		}
		else
		{
			this.monster.GetComponent<MeshRenderer>().enabled = true;
			float width = 0f;
			float height = 0f;
			Transform drawnEnemy;
			// For texture id 6000 the enemy is drawn from its own id instead of the skin.
			if (this.finalSkinId == 6000)
			{
				drawnEnemy = Labyrinth.DrawGUIEnemy(id, ref width, ref height, 1f, 0);
			}
			else
			{
				drawnEnemy = Labyrinth.DrawGUIEnemy(this.finalSkinId, ref width, ref height, 1f, skinId);
			}
			// The drawn enemy is parked far below the scene and serves only as a source of texture
			// and mesh.
			drawnEnemy.transform.position = new Vector3(0f, -1E+06f, 0f);
			drawnEnemy.transform.parent = this.transform;
			Renderer monsterRenderer = this.monster.GetComponent<Renderer>();
			// A new material instance keeps the texture change off other renderers sharing the
			// original.
			monsterRenderer.material = new Material(monsterRenderer.material);
			monsterRenderer.material.mainTexture = drawnEnemy.GetComponent<Renderer>().material.mainTexture;
			this.monster.GetComponent<MeshFilter>().mesh = drawnEnemy.GetComponent<MeshFilter>().mesh;
		}
		switch (direction)
		{
		case MonsterEffectProperty.Direction.VERTICAL:
			this.vertical_GO.SetActive(true);
			this.horizontal_GO.SetActive(false);
			this.animName = "HiSaTsuWaSa-Vertical";
			// The vertical mesh replaces whatever mesh was set above.
			this.monster.GetComponent<MeshFilter>().mesh = this.vertical_Mesh;
			break;
		case MonsterEffectProperty.Direction.HORIZONTAL:
		{
			this.vertical_GO.SetActive(false);
			this.horizontal_GO.SetActive(true);
			this.animName = "HiSaTsuWaSa";
			Color startColor = new Color(1f, 1f, 1f, 1f);
			// Elements 1 to 5 give both beams and the first light particle one colour and the
			// second particle a lighter shade; any other element keeps the current colours.
			switch (element)
			{
			case 1:
				startColor = new Color(0.07058824f, 0.7019608f, 1f, 1f);
				this.bean1.material.color = startColor;
				this.bean2.material.color = startColor;
				this.lightParticle.startColor = startColor;
				this.lightParticle2.startColor = new Color(0.5372549f, 0.8509804f, 1f, 1f);
				break;
			case 2:
				startColor = new Color(0.96862745f, 0.46666667f, 0.07058824f, 1f);
				this.bean1.material.color = startColor;
				this.bean2.material.color = startColor;
				this.lightParticle.startColor = startColor;
				this.lightParticle2.startColor = new Color(1f, 0.7607843f, 0.5764706f, 1f);
				break;
			case 3:
				startColor = new Color(0.39215687f, 1f, 0.39215687f, 1f);
				this.bean1.material.color = startColor;
				this.bean2.material.color = startColor;
				this.lightParticle.startColor = startColor;
				this.lightParticle2.startColor = new Color(0.50980395f, 1f, 0.5137255f, 1f);
				break;
			case 4:
				startColor = new Color(1f, 1f, 0f, 1f);
				this.bean1.material.color = startColor;
				this.bean2.material.color = startColor;
				this.lightParticle.startColor = startColor;
				this.lightParticle2.startColor = new Color(1f, 1f, 0.5019608f, 1f);
				break;
			case 5:
				startColor = new Color(0.84705883f, 0f, 1f, 1f);
				this.bean1.material.color = startColor;
				this.bean2.material.color = startColor;
				this.lightParticle.startColor = startColor;
				this.lightParticle2.startColor = new Color(0.93333334f, 0.43529412f, 1f, 1f);
				break;
			}
			break;
		}
		// Any other direction shows the vertical set but leaves animName and the mesh unchanged.
		default:
			this.vertical_GO.SetActive(true);
			this.horizontal_GO.SetActive(false);
			break;
		}
		// The index comes from mData's skill matching the active skill, else 0; a negative result,
		// reachable only with mData set, loads the clip at mData's normal skill count instead.
		int skillIndex = (mData != null && activeSkill != null) ? mData.mData.findNormalSkillIndexBySkillID(activeSkill.normalSkill.skillId) : 0;
		if (isTransferEffect && (oriMData != null))
		{
			id = oriMData.mData.monsterId;
			// oriMData is non-null in this branch, so the index is 1 and the sound comes from the
			// original monster's id.
			skillIndex = ((oriMData == null) ? 0 : 1);
		}
		// The previous monster clip is unloaded before the next one loads.
		ResourcesManager.AudioLoader.MonsterSFX.Unload();
		if (skillIndex >= 0)
		{
			this.monsterSFX = ResourcesManager.AudioLoader.MonsterSFX.Load(id, skillIndex);
		}
		else
		{
			this.monsterSFX = ResourcesManager.AudioLoader.MonsterSFX.Load(id, mData.mData.normalSkillCount());
		}
		if (this.monsterSFX != null)
		{
			float volume = AudioController.bgm.volume;
			// Music drops to 30% while the clip plays; _AnimationDelay restores the saved volume.
			AudioController.bgm.volume = volume * 0.3f;
			AudioController.sfx.Play(this.monsterSFX, true, false);
			// The pause lasts at least a third of the attack animation: a 2 s clip with a 3 s
			// animation gives max(2, 1) = 2 s.
			this.monsterSFXLength = Mathf.Max(this.monsterSFX.length, this.animationDuration / 3f);
			this.animation.Play(this.animName);
			base.StartCoroutine(this._AnimationDelay(volume, this.animName));
		}
		else
		{
			this.monsterSFXLength = this.animationDuration / 3f;
			AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.cutIn), true, false);
			this.animation.Play(this.animName);
			base.StartCoroutine(this._AnimationDelay(AudioController.bgm.volume, this.animName));
		}
		// 3 s plus the pause outlasts the 0.9 s lead-in and pause in _AnimationDelay.
		UnityEngine.Object.Destroy(base.gameObject, 3f + this.monsterSFXLength);
	}

	private IEnumerator _AnimationDelay(float tempVol, string animationName)
	{
		// After 0.9 s the animation is held at speed 0 for monsterSFXLength, then resumed.
		yield return new WaitForSeconds(0.9f);
		this.animation[animationName].speed = 0f;
		yield return new WaitForSeconds(this.monsterSFXLength);
		this.animation[animationName].speed = 1f;
		AudioController.bgm.FadeIn(null);
		// Restores the volume captured before the drop; in the fallback path that is the unchanged
		// volume.
		AudioController.bgm.volume = tempVol;
		yield break;
	}

	public void PlayLightParticle()
	{
		this.lightParticle.Play();
		this.lightParticle2.Play();
	}

	public void StopLightParticle()
	{
		this.lightParticle.Stop();
		this.lightParticle2.Stop();
	}

	public void PlayFlareParticle()
	{
		this.flarePS.Play();
	}

	public void StopFlareParticle()
	{
		this.flarePS.Stop();
	}

	public GameObject spine;

	public GameObject monster;

	public GameObject monsterBlackUnder;

	public ParticleSystem lightParticle;

	public GameObject vertical_GO;

	public Mesh vertical_Mesh;

	public ParticleSystem flarePS;

	public GameObject horizontal_GO;

	public Mesh horizontal_Mesh;

	public ParticleSystem lightParticle2;

	public Renderer bean1;

	public Renderer bean2;

	public float monsterSFXLength;

	private string animName = string.Empty;

	private AudioClip monsterSFX;

	private float animationDuration;

	private int finalSkinId;

	public GameObject prefab;
}
