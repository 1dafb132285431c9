// Stands in for 2D Toolkit's tk2dSpriteAnimator (plays sprite-frame clips). No clip library is loaded, so Play
// shows nothing.
using UnityEngine;

public partial class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play()
	{
	}
}
