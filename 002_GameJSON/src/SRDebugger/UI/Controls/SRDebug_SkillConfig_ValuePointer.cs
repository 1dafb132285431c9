/*
 * Turns horizontal drags of a pointer along a bar into a 0–1 fraction for its skill row.
 */
using UnityEngine;
using SRF;
using UnityEngine.EventSystems;

namespace SRDebugger.UI.Controls
{
    public class SRDebug_SkillConfig_ValuePointer : SRMonoBehaviourEx, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public RectTransform bar;
        public SRDebug_SkillConfig_Block block;


        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            transform.position = new Vector3(eventData.position.x, transform.position.y,0);
            // Past either end, x is set to half the bar width with the same sign.
            if (Mathf.Abs(transform.localPosition.x) > bar.rect.width/2f)
                transform.localPosition = new Vector3((bar.rect.width / 2f)*(transform.localPosition.x/Mathf.Abs(transform.localPosition.x)) , transform.localPosition.y, 0);

            // e.g. width 400: x -200 gives 0, x 0 gives 0.5, x 100 gives 0.75.
            block.UpdateNewSkillValue((transform.localPosition.x + bar.rect.width / 2f) / bar.rect.width);
        }


        public void OnEndDrag(PointerEventData eventData)
        {
        }



    }
}
