/*
 * While on, makes each element in _fromElement also count toward every element in _toElement by
 * _extraElementPercent. These values are held in the shared Element1AlsoActAsElementTotal
 * instance, which is created on first use. ActivateToOff applies the same pairs with the negated
 * percent, so overlapping skills each remove only their own share. The icon follows the first
 * source element, so _fromElement needs at least one entry. A gem-eaten handler also halves the
 * potency of listed elements.
 */
using UnityEngine;
using OBDEZA;

public class Element1AlsoActAsElement2_OnOff : OnOffActiveSkill {
	private readonly int[] _fromElement;
	private readonly int[] _toElement;
	private readonly float _extraElementPercent;
	private readonly int[] _decreasePotencyElement;
	private readonly float _decreasedPotencyPercent;
	
	public Element1AlsoActAsElement2_OnOff(int[] fromElement, int[] toElement, float extraElementPercent, 
		int[] decreasePotencyElement,float decreasedPotencyPercent)
		: base(PlayerMonsterGetType.WHOLE_TEAM,null) {
		
		_fromElement=fromElement;
		_toElement=toElement;
		_extraElementPercent=extraElementPercent;
		_decreasePotencyElement=decreasePotencyElement;
		_decreasedPotencyPercent=decreasedPotencyPercent;
		
		onOffASGroup = OnOffASGroup.Element1AlsoActAsElement2_OnOff;
		activeSkillType = 1; 

		switch (_fromElement[0]) {
		case 1:
			onIconIndex = IconIndex.ICON178;
			break;
		case 2:
			onIconIndex = IconIndex.ICON171;
			break;
		case 3:
			onIconIndex = IconIndex.ICON176;
			break;
		case 4:
			onIconIndex = IconIndex.ICON174;
			break;
		case 5:
			onIconIndex = IconIndex.ICON169;
			break;
		default:
			onIconIndex = IconIndex.ICON162;
			break;
		}
	}
	#region ON/OFF skill
	protected override void ActivateToOn(PlayerMonsterInstance playerMonster) {
		if (Element1AlsoActAsElementTotal.instance==null) {
			new Element1AlsoActAsElementTotal().Init();
		}
		// Every from/to pair gets the percent; for example, two sources and three targets make six
		// SetValue calls.
		for(int i=0;i<_fromElement.Length;i++){
			for(int j=0;j<_toElement.Length;j++){
				Element1AlsoActAsElementTotal.instance.SetValue(_fromElement[i],_toElement[j], _extraElementPercent);
			}
		}

		SkillInstance.eatGemEvent+=EatGemFunc;
	}

	protected override void ActivateToOff() {
		for(int i=0;i<_fromElement.Length;i++){
			for(int j=0;j<_toElement.Length;j++){
				Element1AlsoActAsElementTotal.instance.SetValue(_fromElement[i],_toElement[j], -_extraElementPercent);
			}
		}
		SkillInstance.eatGemEvent-=EatGemFunc;
	}

	private void EatGemFunc(int magnitude, int numOfLv2, int element, Vector3 eatPos,bool fullCharge,
		ref float percent, ref float additionalPercentToMagnitude,int originalElement, bool countAsActualErased) {
		
		// Halves only when originalElement is -1 and the erased element is listed in
		// _decreasePotencyElement. For example, percent 100 becomes 50.
		if (originalElement==-1 && System.Array.IndexOf(_decreasePotencyElement, element) != -1) {
			percent=percent * 0.5f;
		}
	}
	
	#endregion

}
