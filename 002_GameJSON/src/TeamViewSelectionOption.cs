/*
 * Sets a team option's race and element sprites from the leader card, using the tutorial or normal
 * sprite collection as chosen by Game.tutorialMode.
 */
using UnityEngine;

public class TeamViewSelectionOption: MonoBehaviour
{
  public tk2dSprite raceSprite;
  public tk2dSprite elementSprite;
  public tk2dSprite banSprite;
  public tk2dSpriteCollectionData tutorialMode;
  public tk2dSpriteCollectionData nonTutorialMode;
  public void Setup(Team team)
  {
    raceSprite.Collection = Game.tutorialMode ? tutorialMode : nonTutorialMode;
    elementSprite.Collection = Game.tutorialMode ? tutorialMode : nonTutorialMode;
    // Without a leader or without cards, only raceSprite changes and the element sprite keeps its
    // earlier sprite.
    if (team.haveCards)
    {
      if (team.leaderCard != null)
      {
        raceSprite.SetSprite(Common.Race2SpriteWithoutBg(team.leaderCard.type));
        elementSprite.SetSprite(Common.Element2SpriteColorOnly(team.leaderCard.element));
      }
      else
      {
        raceSprite.SetSprite(Common.Element2Sprite(Element.ID.NONE));
      }
    }
    else
    {
      raceSprite.SetSprite("ELEMENT_NEW");
    }
    // The ban marker is always hidden.
    banSprite.gameObject.SetActive(false);
  }
}
