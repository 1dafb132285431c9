/*
 * Spawns a random candy prefab at SpawnPositoin every two seconds, after a random start delay of
 * up to 1.5 seconds. Each instance is kept in LinkedCandies so that DestoryCandies can stop the
 * spawning and remove every candy still alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Halloween_2017_CandySpawner : MonoBehaviour
{
    public List<GameObject> CandyPrefabs;
    public Transform SpawnPositoin;

    public List<GameObject> LinkedCandies;
    // Use this for initialization
    private void Start ()
    {
        InvokeRepeating("SpawnCandy",RandLib.Range(0f, 1.5f), 2f);
        LinkedCandies = new List<GameObject>();
	}

    // 제거하면 리스트에서도 삭제해줘야 충돌체크에서 문제가 생기지 않음.
    private void Update()
    {
        // Destroyed candies compare equal to null. Only the front entry is checked, so at most one
        // is dropped per frame.
        if(LinkedCandies != null && LinkedCandies.Count > 0 && LinkedCandies[0] == null)
        {
            LinkedCandies.RemoveAt(0);
        }
    }

    public void DestoryCandies()
    {
        CancelInvoke();

        if (LinkedCandies != null)
        {
            for(int i=0; i< LinkedCandies.Count; i++)
            {
                if (LinkedCandies[i] != null)
                {
                    Destroy(LinkedCandies[i]);
                }
            }
        }
    }

    private void SpawnCandy()
    {
        GameObject candy = Instantiate(CandyPrefabs[RandLib.Range(0, CandyPrefabs.Count)], SpawnPositoin.position, Quaternion.identity) as GameObject;
        LinkedCandies.Add(candy);
    }
}
