/// <summary>
/// Holds one sub-title for display: the constructor copies a SubName definition, plus the player's
/// progress and creation time looked up by id. The properties turn these into localized text, using
/// fixed labels while a hidden title or requirement is incomplete, and they derive completion and
/// newness.
/// </summary>
public class TitleData
{
  public int id;
  public int progress;
  public int maxProgress;

  public int category;
  /// <summary>
  /// Stays 0 unless the player record has a creation value; any positive value counts as completed.
  /// </summary>
  public int _created = 0;

  public bool hideTitle;
  public bool hideRequirement;

  public int rewardType;
	
  // Client
  // level
  public int subNameLevel = -1;
  
  // subtitle requirement
  public string requirement = string.Empty;

  public string rewardValue = string.Empty;

  public TitleData()
  {

  }

  public TitleData(GameJSON.SubName subName)
  {
    this.id = subName.id;
    this.subNameLevel = subName.subNameLevel;

    this.maxProgress = subName.maxProgress;
    this.requirement = subName.requirement;
    this.category = subName.category;
    this.hideTitle = subName.hideTitle;
    this.hideRequirement = subName.hideRequirement;
    this.rewardType = subName.rewardType;
    this.rewardValue = subName.rewardValue;
    
    // Without a player record, progress and _created stay 0.
    GameJSON.UserSubname reside = Game.GetUserSubNameInfo(subName.id);
    if (reside != null)
      
    {
      this.progress = reside.progress;
      this._created = reside.created;
    }
  }
	
  public string subTitleName
  {
    get
	  {
        if (hideTitle && !isCompleted)
            return Locale.t("LABEL_1050");
        return GetStaticSubTitleName(id);
	  }
  }
	
  public static string GetStaticSubTitleName(int id)
  {
    return Locale.t("SUB_TITLE_NAME_" + id);
  }
	  
  public string subTitleRequirement
  {
    get
	  {
        if (hideRequirement && !isCompleted)
            return Locale.t("LABEL_1051");
        return GetStaticSubTitleRequirement(id);
	  }
  }
	
  public static string GetStaticSubTitleRequirement(int id)
  {
    return Locale.t("SUB_TITLE_DESC_" + id);
  }

  public string progressDescription
  {
    get
    {
      return Locale.t("LABEL_966") + this.progress + " / " + this.maxProgress;
    }
  }

  private int created
  {
    get
    {
      return _created;
    }
  }

  public bool isNew
  {
    get
    {
      // new title should be no longer new after created[activated] AND after card period
      return created + Core.Config.CARD_IS_NEW_PERIOD >= Common.getTimeStamp();
    }
  }

  public bool isCompleted
  {
    get
    {
      // Example: progress 3 of 5 with _created 1 is complete, but any progress with maxProgress 0
      // is not.
      return (this.progress >= this.maxProgress || this._created > 0) && this.maxProgress > 0;
    }
  }
}
