/*
 * Fades the alpha of every vertex colour of this object's mesh toward a target at a fixed rate.
 * Awake fills the mesh with white vertex colours if it has none, then disables the component.
 * FadeIn, FadeOut and MyStart work out a rate from the first vertex's alpha and enable Update,
 * which moves all vertices each frame. When the next step would pass the target, Update sets the
 * target exactly and disables itself. SetAlpha sets a value at once and stops any fade.
 */
using UnityEngine;

public class Animate_AlphaVertex : AnimateEffect {
    Mesh mesh;
    public float displayAlpha; //this is able to accept display alpha above 1.0
    float alphaVelocity;
    bool isFadeIn;
    float _targetAlpha;

	void Awake () {
        mesh = gameObject.GetComponent<MeshFilter>().mesh;
        // Without vertex colours there would be no alpha to write, so every vertex starts opaque
        // white.
        if (mesh.colors.Length == 0)
        {
            Color[] allColor = new Color[mesh.vertices.Length];
            for (int i = 0; i < allColor.Length; i++) allColor[i] = Color.white;
            mesh.colors = allColor;
        }
        enabled = false;
	}

    public void SetAlpha(float a)
    {
        // Disabling here cancels a running fade so it cannot overwrite the value set.
        enabled = false;
        Color[] allColor = mesh.colors;
        for (int i = 0; i < allColor.Length; i++)
        {
            allColor[i].a = a;
        }
        mesh.colors = allColor;
    }

    public void FadeOut(float time = 0.5f)
    {
        enabled = true;
        _targetAlpha = 0;
        // The rate comes from the first vertex only, so all vertices shift by the same amount per
        // second. Example: alpha 1 with the default 0.5 s gives -2 per second.
        alphaVelocity = (_targetAlpha - mesh.colors[0].a) / time;
        isFadeIn = false;
    }

    public void FadeIn(float time = 0.5f)
    {
        // An already opaque mesh is left alone and Update is not started.
        if (mesh.colors[0].a >= 1) return;
        enabled = true;
        _targetAlpha = 1;
        alphaVelocity = (_targetAlpha - mesh.colors[0].a) / time;
        isFadeIn = true;
    }

    public void MyStart(float targetAlpha, float time)
    {
        enabled = true;
        _targetAlpha = targetAlpha;
        alphaVelocity = (targetAlpha - mesh.colors[0].a) / time;
        // The sign of the rate decides which overshoot test Update uses.
        if (alphaVelocity > 0){
            isFadeIn = true;
        }else{
            isFadeIn = false;
        }
    }
	
    void Update()
    {
        // Mesh.colors returns a copy, so every change must be assigned back to take effect.
        Color[] allColor = mesh.colors;
        if (isFadeIn)
        {
            // Tests the next frame's value against the target. If it would pass, all vertices get
            // the target exactly and the fade ends.
            if (allColor[0].a + alphaVelocity * Time.deltaTime > _targetAlpha)
            {
                for (int i = 0; i < allColor.Length; i++) allColor[i].a = _targetAlpha;
                mesh.colors = allColor;
                enabled = false;
                return;
            }
        }
        else
        {
            if (allColor[0].a + alphaVelocity * Time.deltaTime < _targetAlpha)
            {
                for (int i = 0; i < allColor.Length; i++) allColor[i].a = _targetAlpha;
                mesh.colors = allColor;
                enabled = false;
                return;
            }
        }
        for (int i = 0; i < allColor.Length; i++)
        {
            allColor[i].a = allColor[i].a + alphaVelocity * Time.deltaTime;
        }
        mesh.colors = allColor;
    }
}
