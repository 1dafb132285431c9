// Stands in for 2D Toolkit's tk2dSpriteAnimator (plays sprite-frame clips). No clip library is loaded: it keeps
// which clip plays, whether it is paused, and the frame asked for.
using UnityEngine;

public partial class tk2dSpriteAnimator : MonoBehaviour
{
	public bool playAutomatically = false;

	string clipName;
	bool playing;
	bool paused;
	int frame;

	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public void Play()
	{
		playing = true;
		paused = false;
	}

	public void Play(string name)
	{
		clipName = name;
		frame = 0;
		Play();
	}

	public void Pause()
	{
		paused = true;
	}

	public void SetFrame(int currFrame)
	{
		frame = currFrame;
	}
}
