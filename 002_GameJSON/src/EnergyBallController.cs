/*
 * Runs a floating collectible from idle through pickup to removal. Awake records the start
 * position and the particle systems, and Update then bobs the object 0.3 units up and down around
 * that position. PickUpItem swaps the trail effects, stops the bobbing and animates the object
 * either into the item box at Labyrinth.cardItemFinalPos or onto the first player monster, with
 * EndPickUpItem as the finish callback. EndPickUpItem2 then stops the particles and updates
 * Labyrinth.itemArray, advancing the battle when this was the last item. It destroys the object
 * and, for box drops, raises the collected count.
 */
using System.Collections;
using UnityEngine;

public class EnergyBallController : MonoBehaviour
{
    Vector3 oPos;
    bool isMoveUp;
    ParticleSystem[] effect_PS;
    float speed;
    int index;
    bool _dropToBox;

    void Awake()
    {
        oPos = transform.position;
        effect_PS = gameObject.GetComponentsInChildren<ParticleSystem>();
        // Only the first child system named "path" is stopped; it stays off until PickUpItem plays
        // it.
        foreach (ParticleSystem p in effect_PS)
        {
            if (p.name == "path")
            {
                p.Stop();
                break;
            }
        }
    }

    public void SetUp(bool dropToBox)
    {
        _dropToBox = dropToBox;
    }

    void Update()
    {
        // speed restarts at 0 at each turn and grows by 0.5 per second, so each half of the bob
        // starts slowly and speeds up.
        speed += Time.deltaTime * 0.5f;
        if (isMoveUp)
        {
            transform.position = Vector3.Lerp(transform.position, oPos + new Vector3(0, 0.3f, 0), Time.deltaTime * speed);

            // The lerp never reaches its target exactly, so the turn happens within 0.01 of the
            // 0.3 peak.
            if (transform.position.y - oPos.y > 0.29f)
            {
                isMoveUp = false;
                speed = 0;
            }
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, oPos - new Vector3(0, 0.3f, 0), Time.deltaTime * speed);

            if (transform.position.y - oPos.y < -0.29f)
            {
                isMoveUp = true;
                speed = 0;
            }
        }
    }

    public void PickUpItem()
    {
        foreach (ParticleSystem p in effect_PS)
        {
            if (p.name == "path")
            {
                p.Play();
                continue;
            }
            else if (p.name == "FlameTail")
            {
                p.Stop();
                continue;
            }
        }
        // Disabling the component stops Update, so the bobbing no longer fights the pickup
        // animation.
        enabled = false;
        if (_dropToBox)
        {
            transform.position += new Vector3(0, 0, -30);

            // Flight time is a quarter of the x position, with a floor of 0.3 s: x 2 gives 0.5 s,
            // while x 0.8 or any negative x gives 0.3 s. The x curve overshoots by 0.1 to 0.2 at
            // 20% of the time, and y reaches the box height at 64 to 80% of the time.
            float tempTime = transform.position.x / 2f * 0.5f;
            if (tempTime < 0.3f)
            {
                tempTime = 0.3f;
            }

            AniLib.Position_AniCurve(transform,
                new Keyframe[]{
                        new Keyframe(0,transform.position.x,0,0), //X
                        new Keyframe(tempTime * 0.2f,transform.position.x + Random.Range(0.1f , 0.2f),0,0),
                        new Keyframe(tempTime,Labyrinth.cardItemFinalPos.x,0,0)
                },
                new Keyframe[]{
                        new Keyframe(0,transform.position.y), //Y
                        new Keyframe(tempTime * 0.8f * Random.Range(0.8f,1),Labyrinth.cardItemFinalPos.y + Random.Range(-0.05f,0.1f)),
                        new Keyframe(tempTime,Labyrinth.cardItemFinalPos.y)
                },
                new Keyframe[]{
                        new Keyframe(0,transform.position.z), //Z
                        new Keyframe(tempTime,transform.position.z)
                }).CreateEnd(tempTime, AniEndAction.Destroy, EndPickUpItem);
        }
        else
        {
            // Only the first player monster is the target. Over 0.6 s, x backs off by a fifth of
            // the distance at 0.12 s, and y peaks 0.9 to 1.2 above the monster at about 0.22 to
            // 0.27 s. z stays 5 below the monster's z throughout.
            index = 0;

            AniLib.Position_AniCurve(transform,
                new Keyframe[]{
                        new Keyframe(0,transform.position.x,0,0), //X
                        new Keyframe(0.6f * 0.2f,transform.position.x - (Labyrinth.LevelPlayerMonster[index].myT.position.x - transform.position.x) * 0.2f,0,0),
                        new Keyframe(0.6f,Labyrinth.LevelPlayerMonster[index].myT.position.x,0,0)
                },
                new Keyframe[]{
                        new Keyframe(0,transform.position.y), //Y
                        new Keyframe(0.6f * 0.45f * Random.Range(0.8f,1), Labyrinth.LevelPlayerMonster[index].myT.position.y + Random.Range(0.9f,1.2f)),
                        new Keyframe(0.6f,Labyrinth.LevelPlayerMonster[index].myT.position.y)
                },
                new Keyframe[]{
                        new Keyframe(0,Labyrinth.LevelPlayerMonster[index].myT.position.z - 5), //Z
                        new Keyframe(0.6f,Labyrinth.LevelPlayerMonster[index].myT.position.z - 5)
                }).CreateEnd(0.6f, AniEndAction.Destroy, EndPickUpItem);
        }
    }

    IEnumerator WaitPickUpItemAnimation()
    {
        yield return new WaitForSeconds(1.42f);
        EndPickUpItem(transform);
    }

    /// <summary>
    /// The Transform argument is not used; the work runs in a coroutine so it can wait.
    /// </summary>
    public void EndPickUpItem(Transform t)
    {
        StartCoroutine(EndPickUpItem2());
    }

    IEnumerator EndPickUpItem2()
    {
        foreach (ParticleSystem p in effect_PS)
        {
            p.Stop();
        }

        yield return CoroutineControl.wait1;

        // When this is the only entry left, the list is cleared and play moves on. gameState 0
        // flags a new enemy and calls NextBattleZone(false), while gameState 2 only sets
        // moveToNextWaveAfterRetry. With more entries, this object is just removed, and an empty
        // list is left untouched.
        if (Labyrinth.itemArray.Count > 0)
        {
            if (Labyrinth.itemArray.Count == 1)
            {
                if (RestoreGameplay.gameState == 0)
                {
                    RestoreGameplay.useNewEnemy = true;
                    Labyrinth.instance.NextBattleZone(false);
                }
                else if (RestoreGameplay.gameState == 2)
                {
                    Labyrinth.moveToNextWaveAfterRetry = true;
                }

                Labyrinth.itemArray.Clear();
            }
            else
            {
                Labyrinth.itemArray.Remove(gameObject);
            }
        }
        // Destroy takes effect at the end of the frame, so the counter update below still runs.
        Destroy(gameObject);

        if (_dropToBox)
        {
            Labyrinth.totalGotItem++;
            Labyrinth.itemAmount_JText.text = "" + Labyrinth.totalGotItem;
        }
    }

    public void PlayAudio()
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.pickUpCard), true, false);
    }

    IEnumerator PlayCardAnimation()
    {
        yield return new WaitForSeconds(0.67f);
    }
}
