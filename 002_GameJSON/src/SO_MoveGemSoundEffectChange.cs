/// <summary>
/// While active with Owl_Slipper, the gem-move sound is switched to the special clip, and other
/// statuses leave it unchanged. Deactivation always restores the default gem-move clip.
/// </summary>
public class SO_MoveGemSoundEffectChange : SkillOutcome {

	public enum SoundStaus{
		Defalut,
		Owl_Slipper,		
		End
	}

	private SoundStaus _soundStatus;

	public SO_MoveGemSoundEffectChange(SoundStaus soundStatus){
		this._soundStatus = soundStatus;
	}

	protected override void _Activate(){
		switch (_soundStatus) {
		case SoundStaus.Owl_Slipper:
			Sound1.instance.moveGemSoundEffect = Sound1.Sound1AudioClip.moveGemSP;
			break;
		default:
			break;
		}
	}

	protected override void _DeActivate(){
		Sound1.instance.moveGemSoundEffect = Sound1.Sound1AudioClip.moveGem;
	}
}
