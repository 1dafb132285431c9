/*
 * Builds each floor's pair of breakable stone columns in a random state and runs the growing
 * capsule collider that breaks them. Init saves the left pieces' rest poses, which both columns
 * reuse, then Reset rolls a state for each column. The terrain freezes piece physics with
 * LockConstraints while floors scroll and calls UnlockConstraints when they stop. FixedUpdate
 * grows the fullChargeAttack collider only on the manager whose _index matches currIndex while
 * Labyrinth.isAllAttack is set.
 */
using UnityEngine;
public class SacrificialRuinColumnManager : MonoBehaviour {
    enum StructureType {
      UNTOUCHED,
      DESTROYED_A,
      DESTROYED_B,
      MISSING
  }

  public GameObject col_Left_GO;
  public GameObject col_Right_GO;
  public GameObject[] col_LeftPieces_GO;
  public GameObject[] col_RightPieces_GO;
  /// <summary>
  /// Rest poses are taken from the left column in Init, and the right column is restored to the
  /// same local poses by index.
  /// </summary>
  public Vector3[] col_Pieces_Orig_V3 = new Vector3[6];
  public Quaternion[] col_Pieces_Orig_Quat = new Quaternion[6];
  public Rigidbody[] col_LeftPieces_RB;
  public Rigidbody[] col_RightPieces_RB;
  private Transform[] col_Pieces_T;
  public GameObject fullChargeAttack;

  private float speed = 2f;
  public bool isColReadyToBreak;
  public int currIndex;
  public int _index;

  public float diff;
    private float zMove;
// === Function === 
  public void Init (int index) {
      col_Left_GO.transform.localPosition = new Vector3 (1.782f, 0f, 0f);
      col_Right_GO.transform.localPosition = new Vector3 (-1.782f, 0f, 0f);
      for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
        col_Pieces_Orig_V3[i] = col_LeftPieces_GO[i].transform.localPosition;
        col_Pieces_Orig_Quat[i] = col_LeftPieces_GO[i].transform.localRotation;
      }
      _index = index;
      Reset ();
  }

  public void Reset () {
      // Before each reroll, Reset moves the column root back on z by diff, which the terrain sets
      // when it recycles a floor.
      col_Left_GO.transform.parent.transform.localPosition = new Vector3 (0f, 0.236f, -4.17f - diff);
      int prefab_Rubble_Index = 2;
      isColReadyToBreak = false;
      col_Left_GO.SetActive (true);
      for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
        // Non-kinematic is the default here; the destroyed states below switch pieces to kinematic
        // so they hold their placement.
        col_LeftPieces_RB[i].isKinematic = false;
      }
      // Range(0, 5) returns 0 to 4. Value 4 matches no member and falls to default, so untouched
      // comes up two times in five.
      var structureType = (StructureType)UnityEngine.Random.Range (0, 5);
      switch (structureType) {
          case StructureType.UNTOUCHED:
          default:
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_LeftPieces_GO[i].transform.localPosition = col_Pieces_Orig_V3[i];
            col_LeftPieces_GO[i].transform.localRotation = col_Pieces_Orig_Quat[i];
          }
          isColReadyToBreak = true;
          break;
          case StructureType.DESTROYED_A:
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_LeftPieces_GO[i].transform.localPosition = col_Pieces_Orig_V3[i];
            col_LeftPieces_GO[i].transform.localRotation = col_Pieces_Orig_Quat[i];
          }
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_LeftPieces_RB[i].isKinematic = true;
          }
          // Range(1, Length) picks 1 to Length-1. Pieces below that index are hidden and the rest
          // stay shown, so six pieces and a pick of 3 leave pieces 3 to 5. At least one piece is
          // always hidden.
          prefab_Rubble_Index = UnityEngine.Random.Range (1, col_LeftPieces_GO.Length);
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_LeftPieces_GO[i].SetActive (prefab_Rubble_Index - i <= 0);
          }
          break;
          // Unlike DESTROYED_A, poses are not restored here, so pieces stay wherever physics last
          // left them.
          case StructureType.DESTROYED_B:
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_LeftPieces_RB[i].isKinematic = true;
          }
          prefab_Rubble_Index = UnityEngine.Random.Range (1, col_LeftPieces_GO.Length);
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_LeftPieces_GO[i].SetActive (prefab_Rubble_Index - i <= 0);
          }
          break;
          case StructureType.MISSING:
          col_Left_GO.SetActive (false);
          break;
      }

      col_Right_GO.SetActive (true);
      isColReadyToBreak = false;
      for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
        col_RightPieces_RB[i].isKinematic = false;
      }
      structureType = (StructureType)UnityEngine.Random.Range (0, 5);
      switch (structureType) {
          case StructureType.UNTOUCHED:
          default:
          for (int i = 0; i < col_RightPieces_GO.Length; i++) {
            col_RightPieces_GO[i].transform.localPosition = col_Pieces_Orig_V3[i];
            col_RightPieces_GO[i].transform.localRotation = col_Pieces_Orig_Quat[i];
          }
          // Only the untouched state sets isColReadyToBreak.
          isColReadyToBreak = true;
          break;
          case StructureType.DESTROYED_A:
          for (int i = 0; i < col_RightPieces_GO.Length; i++) {
            col_RightPieces_GO[i].transform.localPosition = col_Pieces_Orig_V3[i];
            col_RightPieces_GO[i].transform.localRotation = col_Pieces_Orig_Quat[i];
          }
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_RightPieces_RB[i].isKinematic = true;
          }
          prefab_Rubble_Index = UnityEngine.Random.Range (1, col_LeftPieces_GO.Length);
          for (int i = 0; i < col_RightPieces_GO.Length; i++) {
            col_RightPieces_GO[i].SetActive (prefab_Rubble_Index - i <= 0);
          }
          break;
          case StructureType.DESTROYED_B:
          for (int i = 0; i < col_LeftPieces_GO.Length; i++) {
            col_RightPieces_RB[i].isKinematic = true;
          }
          prefab_Rubble_Index = UnityEngine.Random.Range (1, col_LeftPieces_GO.Length);
          for (int i = 0; i < col_RightPieces_GO.Length; i++) {
            col_RightPieces_GO[i].SetActive (prefab_Rubble_Index - i <= 0);
          }
          break;
          case StructureType.MISSING:
          col_Right_GO.SetActive (false);
          break;
      }
      zMove = 0f;
      // The collider is switched off and returned to its start offset until FixedUpdate arms it
      // again.
      fullChargeAttack.GetComponent<CapsuleCollider>().enabled = false;
      fullChargeAttack.transform.localPosition = new Vector3 (0f, 0.7f, -1.05f);
  }

  public void LockConstraints () {
        for (var i = 0; i < col_LeftPieces_GO.Length; i++) {
            // FreezeAll holds the pieces still while the floors scroll; UnlockConstraints lifts it
            // when movement stops.
            col_LeftPieces_RB[i].constraints = RigidbodyConstraints.FreezeAll;
            col_RightPieces_RB[i].constraints = RigidbodyConstraints.FreezeAll;
        }
    }

  public void UnlockConstraints () {
      fullChargeAttack.GetComponent<CapsuleCollider>().enabled = false;
      for (var i = 0; i < col_LeftPieces_GO.Length; i++) {
          col_LeftPieces_RB[i].constraints = RigidbodyConstraints.None;
          col_RightPieces_RB[i].constraints = RigidbodyConstraints.None;
      }
  }
  private void FixedUpdate () {
    // Only the manager whose floor index equals currIndex reacts, so one column pair takes each
    // attack.
    if (_index == currIndex && Labyrinth.isAllAttack == true) {
        // The radius is reset to 0 and then raised by zMove, so it equals zMove, which grows by 5
        // per second. It reaches 1.5 after about 0.3 s of physics steps.
        fullChargeAttack.GetComponent<CapsuleCollider>().radius = 0f;
        fullChargeAttack.GetComponent<CapsuleCollider>().enabled = true;
        zMove += Time.deltaTime * 5;
        fullChargeAttack.GetComponent<CapsuleCollider>().radius += zMove;    
        for (var i = 0; i < col_LeftPieces_RB.Length; i++) {
            // Sleeping pieces are woken each step so they respond to the growing collider.
            if (col_LeftPieces_RB[i].IsSleeping()) col_LeftPieces_RB[i].WakeUp();
            if (col_RightPieces_RB[i].IsSleeping()) col_RightPieces_RB[i].WakeUp();
        }
        if (fullChargeAttack.GetComponent<CapsuleCollider>().radius >= 1.5f) {
            // Clearing the shared static flag ends the attack for every manager and disarms this
            // column.
            Labyrinth.isAllAttack = false;
            isColReadyToBreak = false;
        }
        
    } else {
        // While idle, the radius is held at 1.5, the size the attack ends at.
        fullChargeAttack.GetComponent<CapsuleCollider>().radius = 1.5f;
        zMove = 0f;
    }        
  }
  void OnTriggerEnter (Collider collision) {
      
      Debug.Log ("collision name" + collision.gameObject.name);
      // The sound plays only when the column is armed and the name matches exactly, and the flag
      // is then cleared, so it plays at most once per Reset.
      if (isColReadyToBreak && collision.gameObject.name == "FullChargeAttack") {
          Debug.Log("OnTriggerEnter");
          AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.stone_column_break), true, false);
          isColReadyToBreak = false;
      }
  }
}
