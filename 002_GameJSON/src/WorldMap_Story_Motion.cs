/*
 * Plays a ping-pong frame animation: whenever the current frame's delay runs out, it hides every
 * sprite and highlight, shows one sprite, moves the particle to that frame's offset, and lights
 * the matching highlight only while the world map view is in the story zone.
 */
using UnityEngine;

public class WorldMap_Story_Motion : MonoBehaviour
{
    public tk2dSprite dargon_Tk2dSprite;
    public ParticleSystem particle;
    public string[] spriteName;
    public float[] delay;
    public Vector2[] particleOffset;
    public tk2dSprite[] sprites;
    public tk2dSprite[] highLights;

    float nextTime;
    int index = 0;
    bool toward = true;
    public WorldMap_WorldMap_View worldMapView;

    void Update()
    {
        //Dargon Animation
        if (Time.time >= nextTime)
        {
            nextTime = Time.time + delay[index];
            // highLights, delay and particleOffset are indexed alongside sprites, so each needs at
            // least sprites.Length entries.
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].GetComponent<Renderer>().enabled = false;
                highLights[i].GetComponent<Renderer>().enabled = false;
            }
            sprites[index].GetComponent<Renderer>().enabled = true;
            particle.transform.localPosition = new Vector3(particleOffset[index].x, particleOffset[index].y, 0);

            if (worldMapView._currentZoneType == Zone.Type.STORY)
                highLights[index].GetComponent<Renderer>().enabled = true;
            if (toward)
                index++;
            else
                index--;

            if (index >= sprites.Length)
            {
                toward = !toward;
                // Bounces without repeating the end frame: with 4 sprites, index 4 becomes 2.
                index = index - 2;
            }
            if (index < 0)
            {
                toward = !toward;
                // Going down past 0, index -1 becomes 1, so frame 0 also shows only once per
                // bounce.
                index = 1;
            }
        }
    }
}
