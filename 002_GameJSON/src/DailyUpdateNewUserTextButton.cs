/*
 * Pulses this object's material alpha between 1 and 0.5 once a second in ping-pong, until
 * StopAnimation halts every iTween on the object.
 */
using UnityEngine;

public class DailyUpdateNewUserTextButton : iMonoBehaviour
{
    private Color _tempColor = new Color(1, 1, 1, 1);

    public void StartAnimation()
    { 
        // Stopping first keeps a second call from running two tweens at once.
        StopAnimation();

        iTween.ValueTo(base.gameObject, iTween.Hash(new object[] {
            "from", 1f,
            "to",0.5f,
            "time",1f,
            "looptype", "pingPong",
            "onupdate", delegate(object i)
            {
                // Alpha is written only for values within 0 to 1.
                if((float)i >= 0f && (float)i <= 1f)
                {
                    _tempColor.a = (float)i;
                    renderer.material.color = _tempColor;
                };
            }
        }));
    }

    public void StopAnimation()
    {
        iTween.Stop(base.gameObject);
    }

    private void StartButtonOnUpdate(float i)
    {
    }
}
