/*
 * Drives one row of the skill debug panel: a slider, a value label, a header and the icon of the
 * first level player monster. SetupSkill fills the row once. UpdateNewSkillValue takes a 0–1
 * fraction from the drag pointer, scales it by the slider's maximum and sends it to the label, the
 * linked SkillNumberInterface and the slider.
 */
using UnityEngine;
using SRF;
using UnityEngine.UI;

namespace SRDebugger.UI.Controls
{
    public class SRDebug_SkillConfig_Block : SRMonoBehaviourEx
    {
        
        public Text skillHeader;
        public GameObject pointer;
        public Slider persentSlider;
        public Text valueLabel;
        public Image characterImage;
        SkillNumberInterface _numberInterface;

        


        public void SetupSkill(string skillType, int id, float currentValue, float minValue = 1, float maxValue = 10, SkillNumberInterface numberInterface = null)
        {
            // Range is set first, since a Slider clamps its value to the current range.
            persentSlider.minValue = minValue;
            persentSlider.maxValue = maxValue;
            persentSlider.value = currentValue;
            valueLabel.text = "<color=#FFFFFF>"+persentSlider.value + "</color>";
            skillHeader.text = skillType+ " - " + id;
            _numberInterface = numberInterface;

            // The monster ID is padded to four digits, e.g. 7 becomes "0007".
            Texture2D tex = RalteZa.SpriteController.Instance.GetSpriteForMonsterID("Main", string.Format("{0:0000}", Labyrinth.LevelPlayerMonster[0].mData.mData.monsterId)).iconTexture;
            // Uses the full texture, a centered pivot and 100 pixels per unit.
            characterImage.sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100.0f);
        }

        public void UpdateNewSkillValue(float persent)
        {
            // With no linked interface, drags change nothing.
            if (_numberInterface != null)
            {
                // e.g. maxValue 10 and persent 0.25 give 2.5.
                valueLabel.text = "<color=#FFFFFF>" + persentSlider.maxValue * persent + "</color>";
                _numberInterface.SetValue(persentSlider.maxValue * persent);
                persentSlider.value = persentSlider.maxValue * persent;
            }
        }
    }
}
