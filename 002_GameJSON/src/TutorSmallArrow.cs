/*
 * Moves this object along a chain of patrol points at constant speed, restarting from the first
 * point after the last. Awake keeps the component off, so Update does nothing until init has
 * copied the points, placed the object on the first one and turned it toward the second. Each
 * frame Update moves forward and switches to the next segment once the previous point is passed.
 */
using UnityEngine;

//mang Mũi tên đến ô quy định 1 cách nhỏ
public class TutorSmallArrow : MonoBehaviour
{
    //move straight at  a constant speed:
    Transform myT;
    float speed;

    float[] patrolXs;
    float[] patrolYs;
    int patrolCounter;

    float counter;

    float tmpDistance;
    float tmpDistance1, tmpDistance2;
    int previousPatrolCounter;
    float distanceThisFrame;

    public void Awake()
    {
        // Stays disabled so Update never reads the patrol arrays before init fills them.
        this.enabled = false;
    }

    /// <summary>
    /// patrolArray needs at least two points, since index 1 is read at once; later positions keep
    /// the current z rather than the points' z.
    /// </summary>
    public void init(Vector3[] patrolArray, float speed)
    {
        this.speed = speed;

        myT = transform;

        myT.position = new Vector3(patrolArray[0].x, patrolArray[0].y, patrolArray[0].z);
        patrolCounter = 1;
        patrolXs = new float[patrolArray.Length];
        patrolYs = new float[patrolArray.Length];

        for (int i = 0; i < patrolArray.Length; i++)
        {
            patrolXs[i] = patrolArray[i].x;
            patrolYs[i] = patrolArray[i].y;
        }

        // Up vector (0,0,-1) keeps the forward axis aimed at the target within the XY plane, which
        // the forward Translate in Update relies on.
        myT.LookAt(new Vector3(patrolXs[patrolCounter], patrolYs[patrolCounter], myT.position.z), new Vector3(0, 0, -1));

        this.enabled = true;
    }


    void Update()
    {

        distanceThisFrame = speed * Time.deltaTime;
        myT.Translate(Vector3.forward * distanceThisFrame);

        //main furthuring:
        previousPatrolCounter = patrolCounter - 1 < 0 ? patrolXs.Length - 1 : patrolCounter - 1;
        float segmentDistance = (patrolXs[previousPatrolCounter] - patrolXs[patrolCounter]) * (patrolXs[previousPatrolCounter] - patrolXs[patrolCounter]) +
                     (patrolYs[previousPatrolCounter] - patrolYs[patrolCounter]) * (patrolYs[previousPatrolCounter] - patrolYs[patrolCounter]);
        float travelledDistance = (myT.position.x - patrolXs[previousPatrolCounter]) * (myT.position.x - patrolXs[previousPatrolCounter]) +
                     (myT.position.y - patrolYs[previousPatrolCounter]) * (myT.position.y - patrolYs[previousPatrolCounter]);
        // Both are squared lengths: for a segment (0,0) to (3,0), segmentDistance is 9, and at
        // x=3.2 travelledDistance is 10.24, so the target counts as passed.
        if (travelledDistance > segmentDistance)
        {
            // Past the last point the object jumps back to point 0 and heads for point 1.
            if (patrolCounter + 1 >= patrolXs.Length)
            {
                myT.position = new Vector3(patrolXs[0], patrolYs[0], myT.position.z);
                patrolCounter = 1;
            }
            else
            {
                myT.position = new Vector3(patrolXs[patrolCounter], patrolYs[patrolCounter], myT.position.z);
                patrolCounter++;
            }
            
            myT.LookAt(new Vector3(patrolXs[patrolCounter], patrolYs[patrolCounter], myT.position.z), new Vector3(0, 0, -1));
            myT.Translate(Vector3.forward * tmpDistance);
        }
    }

}
