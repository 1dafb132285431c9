/*
 * Unity component with no members of its own.
 */
using UnityEngine;

public class PassiveSkillV17_0_Melranor : MonoBehaviour
{
}
