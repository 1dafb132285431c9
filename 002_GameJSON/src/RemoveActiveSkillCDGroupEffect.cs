/*
 * Moves the i-th effect to a world position; i must be a valid index into the array.
 */
using UnityEngine;

public class RemoveActiveSkillCDGroupEffect : MonoBehaviour
{
	public RemoveActiveSkillCDEffect[] removeActiveSkillCDEffect;

	public void Init(Vector3 pos, int i)
	{
		removeActiveSkillCDEffect[i].transform.position = pos;
	}
}
