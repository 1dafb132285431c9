public partial class OverlayObject {

	/// <summary>FadeTo at once (no delay, nothing to run after).</summary>
	public void FadeTo(float alpha, float time) {
		FadeTo(alpha, time, 0f, null);
	}
}
