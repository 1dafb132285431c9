/*
 * Slides this object along x between a closed position of -1055 and an open position of -3605 in
 * response to single-finger swipes that start on the scroll root's collider. At touch begin,
 * Update raycasts from the main camera and records the hit collider's name and x. At release it
 * compares the end x with that start and starts an iTween slide. The chat bubbles are turned off
 * while the cover exists and turned back on when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoverFlip : MonoBehaviour {
    public Transform scrollRoot_T;
    public Button detectArea;
    iScroll_Horizon scroll;

    // private
    private float initPosX;
    private float contentWidth = 640f;
    private float QUICK_MOVE_LIMIT = 30f;
    private float MOVE_LIMIT = 250f;
    /// <summary>
    /// Tracks which end the cover is at. It is set inside the tweens' update callbacks, so it flips
    /// on the first frame of a slide rather than at its end.
    /// </summary>
    private bool isClosed = true;
    float duration = 0.75f;
    private string initPosName = string.Empty;
    private float cameraDistance = 5000f;

	void Start () {
        // Always starts at the closed position, whatever x the object was placed at.
        this.gameObject.transform.localPosition = new Vector3(-1055f, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);

        ChatBubbleController.Deactivate();
    }
    void OnDestroy()
    {
        ChatBubbleController.Activate();
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            // 손가락 터치한 경우
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                if (Physics.Raycast(ray, out hit, cameraDistance))
                {
                    // 대상 스크롤 레이어 밖을 터치한 경우 무시한다.
                    if (hit.collider.name != scrollRoot_T.name)
                    {
                        continue;
                    }

                    // The collider name and hit x recorded here are what the release branch
                    // checks. Both are reset after every release.
                    initPosName = hit.collider.name;
                    initPosX = hit.point.x;
                }
            }
            // 손가락을 땐 경우
            if (Input.GetTouch(i).phase == TouchPhase.Ended ||
        Input.GetTouch(i).phase == TouchPhase.Canceled)
            {
                // A release is handled only when it is the sole touch, so multi-finger gestures
                // never move the cover.
                if (Input.touchCount != 1)
                {
                    continue;
                }
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                if (Physics.Raycast(ray, out hit, cameraDistance))
                {
                    if (initPosName != string.Empty && initPosName == scrollRoot_T.name)
                    {
                        // 퀵이동
                        if (initPosX > hit.point.x && isClosed)
                        {
                            OpenCover();
                        }
                        if (initPosX < hit.point.x && !isClosed)
                        {
                            CloseCover();
                        }
                    }
                }

                // Cleared even when the release raycast hits nothing, so a stale start cannot pair
                // with a later release.
                initPosName = string.Empty;
                initPosX = 0f;
            }
        }
    }

    private void OpenCover()
    {
        // 끝까지 넘기기
        iTween.ValueTo( this.gameObject, iTween.Hash(   "from",        this.gameObject.transform.localPosition.x,
                                                        "to",          -2550f-1055f,
                                                        "time",        duration,
                                                        "onupdate",    (System.Action<object>)((newVal) =>
                                                        {
                                                            float pos = (float)newVal;
                                                            this.gameObject.transform.localPosition = new Vector3(pos, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
                                                            isClosed = false;

                                                        })));
    }

    private void CloseCover()
    {
        // 처음 위치로 되돌리기
        iTween.ValueTo(this.gameObject, iTween.Hash("from", this.gameObject.transform.localPosition.x,
                                                        "to", -1055f,
                                                        "time", duration,
                                                        "onupdate", (System.Action<object>)((newVal) =>
                                                        {
                                                            float pos = (float)newVal;
                                                            this.gameObject.transform.localPosition = new Vector3(pos, this.gameObject.transform.localPosition.y, this.gameObject.transform.localPosition.z);
                                                            isClosed = true;
                                                        })));
    }
}
