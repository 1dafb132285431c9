/*
 * The status title bar. setCard hides mainTitle and shows the card's name and "ID." followed by
 * its monster id; setStars turns on the first numStars star objects and turns off the rest.
 */
using UnityEngine;

public class MenuTitleBar_Status : MenuTitleBar {

	public tk2dTextMesh textMonsterName;
	public tk2dTextMesh textMonsterID;

	public GameObject[] stars;

	public void setCard(Card card)
	{
		mainTitle.gameObject.SetActive(false);

		textMonsterName.text = card.name;
		textMonsterName.Commit();

		string monsterId = "ID." + card.monsterId;
		textMonsterID.text = monsterId;
		textMonsterID.Commit();
	}

	public void setStars(int numStars){
		// For example, numStars 3 with five stars turns on 0 to 2 and turns off 3 and 4. A value
		// of zero or less hides them all, and a value over the count shows them all.
		for(int i=0;i<this.stars.Length;i++){
			if(i< numStars){
				stars[i].SetActive(true);
			}else{
				stars[i].SetActive(false);
			}
		}
	}

}
