/*
 * Lays out the skill debug panel as a vertical stack of rows cloned from a template. Start clears
 * the list, publishes this object through the static instance and then calls
 * SkillInstance.AfterSRDebugerSkillConfigFunc. Each SkillNumberInterface_V16_1_A constructor
 * reaches AddSkillBlock through that field, so rows can be added only after Start. Every new row
 * re-lays out the whole list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SRF;
namespace SRDebugger.UI.Controls
{
    public class SRDebug_SkillConfig_V16_1_A : SRMonoBehaviourEx
    {

        public static SRDebug_SkillConfig_V16_1_A instance = null;
        public SRDebug_SkillConfig_Block block_Clone;

        public List<SRDebug_SkillConfig_Block> blockList = new List<SRDebug_SkillConfig_Block>();

        protected override void Start()
        {
            base.Start();

            blockList = new List<SRDebug_SkillConfig_Block>();

            // Set before the call below, so anything it runs that uses instance finds this panel.
            instance = this;

            SkillInstance.AfterSRDebugerSkillConfigFunc();
        }

        public void AddSkillBlock(string skillType, int id, float currentValue, float minValue = 1, float maxValue = 10, SkillNumberInterface numberInterface = null)
        {
            var block = (SRDebug_SkillConfig_Block)Instantiate(block_Clone);
            // Same parent as the template; the world position is kept here, then overwritten by
            // SetUpBlockPosition.
            block.transform.SetParent(block_Clone.transform.parent);

            var newRect = block.GetComponent<RectTransform>().rect;
            newRect.Set(block.GetComponent<RectTransform>().rect.x, -150f - blockList.Count * 300f, block.GetComponent<RectTransform>().rect.width, block.GetComponent<RectTransform>().rect.height);
            // Zero horizontal offsets put the row's left and right edges on its anchors; vertical
            // offsets are kept.
            block.GetComponent<RectTransform>().offsetMin = new Vector2(0, block.GetComponent<RectTransform>().offsetMin.y);
            block.GetComponent<RectTransform>().offsetMax = new Vector2(0, block.GetComponent<RectTransform>().offsetMax.y);

            block.SetupSkill( skillType,  id,  currentValue,  minValue,  maxValue,  numberInterface);
            blockList.Add(block);

            SetUpBlockPosition();
        }

        void SetUpBlockPosition()
        {
            for (int i = 0; i < blockList.Count; i++)
            {
                SRDebug_SkillConfig_Block block = blockList[i];
                // Row i sits at -150 - 300*i: row 0 at -150, row 1 at -450, row 2 at -750.
                block.transform.localPosition = new Vector3(block.transform.localPosition.x, -150f - i * 300f, 0);
            }

        }

     }
}
