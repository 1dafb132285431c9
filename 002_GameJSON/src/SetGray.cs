/*
 * At start, greys out the renderer's main texture by setting each pixel's colour to its grayscale
 * value while keeping alpha, then uploads the change. The texture must be readable.
 */
using UnityEngine;

public class SetGray : iMonoBehaviour {
    // Use this for initialization
    void Start() {

        Texture2D tex = null;
        tex = (Texture2D) renderer.material.mainTexture;
        MakeGrayscale(tex);
    }

    void MakeGrayscale(Texture2D tex) {
        Color[] pixels = tex.GetPixels();

        for(int i = 0; i < pixels.Length; i++) {
            float gray = pixels[i].grayscale;
            pixels[i] = new Color(gray, gray, gray, pixels[i].a);
        }

        tex.SetPixels(pixels);
        tex.Apply();
    }
}
