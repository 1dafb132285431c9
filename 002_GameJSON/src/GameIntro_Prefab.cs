/*
 * An intro panel with a back button. SetUp assigns the title and body text and calls Commit on
 * each mesh so it shows the new text.
 */
using UnityEngine;

public class GameIntro_Prefab : ContainerObject
{

    public tk2dTextMesh title_TM;
    public tk2dTextMesh content_TM;
    public DialogButton_Prefab backBtn;

    public void SetUp(string in_title, string in_content)
    {
        title_TM.text = in_title;
        title_TM.Commit();

        content_TM.text = in_content;
        content_TM.Commit();
    }

}
