using UnityEngine;

/// <summary>
/// Lays out one team skill: condition text on top, required monster icons in rows below, then the
/// skill description. It then sizes the background to fit all three.
/// </summary>
public class DesignatedTeamSkillConditionUIGroup : iMonoBehaviour {
    public class DesignatedTeamSkillUIModel
    {
        public TeamSkill teamSkill;
        public int[] MonsterID;
        public DesignatedTeamSkillUIModel(TeamSkill ts, int[] monsterID)
        {
            teamSkill = ts;
            MonsterID = monsterID;
        }
    }
    /// Main background
    public tk2dSlicedSprite Background;
    
    /// Texts
    /// The text view of team skill
    public TextContent TeamSkillDescriptionTextView;
    /// The text of Team skill conditon
    public TextContent TeamSkillConditionDescriptionTextView;
    public float TeamSkillConditionTopPadding = 20f;
    
    /// Monster icons
    /// The icons container, all monster icons are childs of this Gameobject.
    public GameObject MonsterIconsContainer;
    /// Max number of icon on each row
    public int NumberOfIconOnEachRow = 5;

    /// Space between left edge of icon-group and left edge of dialog.
    public float MonsterIconGroupRightPadding = 20f;
    
    /// Space between icon-group and condition description
    public float MonsterIconGroupTopPadding = 10f;
    
    /// The actual dimension of an icon, typically 85
    public float MonsterIconDimension = 85f;
    
    /// The value of the scale of each icons
    public float MonsterIconScale = 1f;

    /// Space between on icon to the next one on the RIGHT
    public float MonsterIconRightPadding = 10f;

    /// Space between two icons on the top and bottom.
    public float MonsterIconTopPadding = 10f;
    
    /// This is the size of the two short lines above and below the team-skill description
    public float LineLength = 440f;

    /// The distance between condition icons and the _LinePadding.
    public float LinePadding = 28f;

    /// <summary>
    /// Call to setup team-skill conditions UI.
    /// </summary>
    /// <param name="model"> The team-skill conditions setup info sent by validate server.
    /// The condition are listed in json format as the following:
    /// TEAMSKILLS = { "1":{"validate_team_monsters":[1009, 1018, 1051, 1046]}, ...}</param>
    public void Setup(DesignatedTeamSkillUIModel model)
    {
        // Both texts start at the left edge of a LineLength-wide column centred on the group. With
        // 440, x is -220.
        float TeamSkillDescriptionBoxLocalX = -1.0f * (float)LineLength / 2.0f;
        float TeamSkillConditionBoxLocalX = -1.0f * (float)LineLength / 2.0f;


        /// Format the team skill condition string
        /// since textmesh dosen't recognize the \n format, we need to replace the \n into ""
        string conditionDescription = model.teamSkill.conditionDescription.Replace("\n", "");
        TeamSkillConditionDescriptionTextView.lineLength = LineLength;
        TeamSkillConditionDescriptionTextView.Text = conditionDescription;
        TeamSkillConditionDescriptionTextView.gameObject.transform.localPosition = new Vector3(TeamSkillDescriptionBoxLocalX, -1.0f * this.TeamSkillConditionTopPadding, TeamSkillConditionDescriptionTextView.gameObject.transform.localPosition.z);
        float nextIconLocalX = TeamSkillConditionBoxLocalX;
        // Icons start below the rendered height of the condition text plus LinePadding, so the
        // text must be assigned before this line.
        float nextIconLocalY = TeamSkillConditionDescriptionTextView.gameObject.transform.localPosition.y - this.TeamSkillConditionDescriptionTextView.textmesh_Renderer.bounds.size.y - this.LinePadding;
        // This is the column within the current row. With the defaults, the third icon (index 2)
        // sits 2 × (85 + 10) = 190 right of the left edge.
        int currentIconRow = 0;

        // generate new monster icons.
        if (model.MonsterID != null && model.MonsterID.Length > 0)
        {
            foreach (int cardid in model.MonsterID)
            {
                CardIcon icon = CardIcon.Create(new Card(cardid, 1, 1, 0, 0, 0), MonsterIconsContainer.transform);
                icon.gameObject.transform.localPosition = new Vector3(nextIconLocalX + currentIconRow * this.MonsterIconDimension + currentIconRow * this.MonsterIconRightPadding, nextIconLocalY);
                icon.gameObject.transform.localScale = new Vector3(this.MonsterIconScale, this.MonsterIconScale, 1f);
                currentIconRow += 1;
                // After NumberOfIconOnEachRow icons, return to the left edge and drop one row of
                // dimension plus top padding, 95 with the defaults.
                if (currentIconRow >= NumberOfIconOnEachRow)
                {
                    currentIconRow = 0;
                    nextIconLocalX = TeamSkillConditionBoxLocalX;
                    nextIconLocalY -= (this.MonsterIconDimension + this.MonsterIconTopPadding);
                }
            }
        }

        /// set the team skill description text and adjust the position.
        TeamSkillDescriptionTextView.lineLength = LineLength;
        TeamSkillDescriptionTextView.Text = model.teamSkill.description;
        // The description is placed relative to nextIconLocalY, the y of the last icon row.
        TeamSkillDescriptionTextView.gameObject.transform.localPosition = new Vector3(TeamSkillDescriptionBoxLocalX, -1.0f * this.TeamSkillConditionTopPadding - this.TeamSkillConditionDescriptionTextView.textmesh_Renderer.bounds.size.y + nextIconLocalY - this.LinePadding, TeamSkillDescriptionTextView.gameObject.transform.localPosition.z);

        // The background height stacks the condition text, icon rows and description with their
        // paddings. With the defaults, 4 monsters add one 95 row and 7 add two.
        float dialogHeight = TeamSkillConditionTopPadding + TeamSkillConditionDescriptionTextView.textmesh_Renderer.bounds.size.y + LinePadding + MonsterIconGroupTopPadding;
        int monsterCount = model.MonsterID != null ? model.MonsterID.Length : 0;
        dialogHeight += ((MonsterIconDimension + MonsterIconTopPadding) * ( 1 + monsterCount / 5));
        dialogHeight += LinePadding + TeamSkillDescriptionTextView.textmesh_Renderer.bounds.size.y;
        this.Background.dimensions = new Vector2(LineLength, dialogHeight);
    }

    /// <summary>
    /// Called on every frame of the dialog's scale tween. It keeps the icon container just below
    /// the condition text as the text bounds change.
    /// </summary>
    public void OnParentScaleChange()
    {
        this.MonsterIconsContainer.transform.localPosition = new Vector3(this.MonsterIconsContainer.transform.localPosition.x, (-1.0f * (float) TeamSkillConditionDescriptionTextView.textmesh_Renderer.bounds.size.y) - MonsterIconGroupTopPadding, this.MonsterIconsContainer.transform.localPosition.z);
    }
}
