/*
 * Drifts a terrain's rotation back and forth on x and y. Each frame UpdateRota picks speeds from
 * the running totals in record, rotates terrain_T, then adds the step to record, so each axis
 * turns back once its total passes ±20. Create seeds the base speeds. _UpdateMove only waits out
 * the move time before starting battle.
 */
using UnityEngine;

public class RotaTerrain : RepeatTerrain {
    protected float time;
    protected float maxTime;
    public float xSpeed = 1f;
    public float ySpeed = 1f;
    public float zSpeed = 1f;
    public float oXSpeed = 1f;
    public float oYSpeed = 1f;
    public float oZSpeed = 1f;
    protected float speed = 1f;
    public Vector3 record;
    public Transform terrain_T;

    public override void Create () {
        oXSpeed = xSpeed = UnityEngine.Random.Range (-0.8f, 0.8f);
        oYSpeed = ySpeed = UnityEngine.Random.Range (-0.8f, 0.8f);
        oZSpeed = zSpeed = UnityEngine.Random.Range (-0.8f, 0.8f);
    }

    public void UpdateRota () {
        // Past ±20 on an axis, a fresh base speed of the opposite sign is drawn, which turns the
        // drift around.
        if (record.x >= 20f) {
            xSpeed = UnityEngine.Random.Range (-0.1f, -0.8f);
            oXSpeed = xSpeed;
        } else if (record.x <= -20f) {
            xSpeed = UnityEngine.Random.Range (0.1f, 0.8f);
            oXSpeed = xSpeed;
        }
        if (record.y >= 20f) {
            ySpeed = UnityEngine.Random.Range (-0.1f, -0.8f);
            oYSpeed = ySpeed - 0.1f;
        } else if (record.y <= -20f) {
            ySpeed = UnityEngine.Random.Range (0.1f, 0.8f);
            oYSpeed = ySpeed;
        }
        // Between 5 and 20 from center, speed shrinks with distance by the factor (20 - |x|)/20 +
        // 0.1. That gives 0.85 at 5, 0.35 at 15 and 0.1 at 20.
        if (record.x >= 5f) {
            xSpeed = oXSpeed * ((20f - record.x) / 20f + 0.1f);
        } else if (record.x <= -5f) {
            xSpeed = oXSpeed * ((20f + record.x) / 20f + 0.1f);
        } else {
            // Near center, speed grows by its base per second and is clamped at the base, so it
            // ramps back to full after a reversal.
            xSpeed += oXSpeed * Time.deltaTime;
            if (xSpeed > oXSpeed && oXSpeed > 0f) {
                xSpeed = oXSpeed;
            } else if (xSpeed < oXSpeed && oXSpeed < 0f) {
                xSpeed = oXSpeed;
            }
        }
        if (record.y >= 5f) {
            ySpeed = oYSpeed * ((20f - record.y) / 20f + 0.1f);
        } else if (record.y <= -5f) {
            ySpeed = oYSpeed * ((20f + record.y) / 20f + 0.1f);
        } else {
            ySpeed += oYSpeed * Time.deltaTime;
            if (ySpeed > oYSpeed && oYSpeed > 0f) {
                ySpeed = oYSpeed;
            } else if (ySpeed < oYSpeed && oYSpeed < 0f) {
                ySpeed = oYSpeed;
            }
        }

        terrain_T.Rotate (new Vector3 (20f * Time.deltaTime * xSpeed * speed,
                          20f * Time.deltaTime * ySpeed * speed, 0f));

        // record is not scaled by speed, so it tracks the unscaled rotation.
        record += new Vector3 (20f * Time.deltaTime * xSpeed,
                                20f * Time.deltaTime * ySpeed,
                                20f * Time.deltaTime * zSpeed);
    }
    protected override void _UpdateMove () {
        _movedTime += Time.deltaTime;
        if (_movedTime > MyTerrain.timePerMove) {
            UpdateControl.myEvent -= _UpdateMove;
            Labyrinth.instance.EnterBattleZone(true);
        }
    }
}
