using UnityEngine;

/// <summary>
/// The world map header's voting (poll) entry (the header keeps a reference; nothing else drives
/// it): shown while a poll is open.
/// </summary>
public class VotingController : MonoBehaviour
{
}
